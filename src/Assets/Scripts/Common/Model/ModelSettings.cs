/*
 * Holds a copy of a description's defaults that Set can override from text. The current value's
 * type decides how the text is parsed, and text that doesn't parse is ignored.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Common.Model
{
    public class ModelSettings
    {
        private readonly Dictionary<string, object> values;

        internal ModelSettings(Dictionary<string, object> defaults)
        {
            // The dictionary is copied, so Set never changes the description's defaults.
            values = new Dictionary<string, object>(defaults);
        }

        public string GetString(string key)
        {
            return (string)values[key];
        }

        public int GetInt(string key)
        {
            // Unboxing needs the exact type, so GetInt on a key whose default was a float throws
            // InvalidCastException. A missing key throws KeyNotFoundException.
            return (int)values[key];
        }

        public float GetFloat(string key)
        {
            return (float)values[key];
        }

        internal void Set(string key, string text)
        {
            object current;
            if (!values.TryGetValue(key, out current))
            {
                // Keys that have no default are ignored.
                return;
            }
            int intValue;
            float floatValue;
            if (current is string)
            {
                values[key] = text;
            }
            else if (current is int && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
            {
                values[key] = intValue;
            }
            else if (current is float && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
            {
                values[key] = floatValue;
            }
        }
    }
}
