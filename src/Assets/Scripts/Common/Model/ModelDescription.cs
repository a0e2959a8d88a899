/*
 * Holds a version number and a default value per key. The C# type of each default (string, int or
 * float) is kept in the boxed value, and ModelSettings uses it to decide how to parse overrides.
 */
using System.Collections.Generic;

namespace Common.Model
{
    public class ModelDescription
    {
        public readonly int version;

        internal readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

        public ModelDescription(int version)
        {
            this.version = version;
        }

        public void AddDescription(string key, string defaultValue)
        {
            // Adding a key again replaces both its value and its type.
            defaults[key] = defaultValue;
        }

        public void AddDescription(string key, int defaultValue)
        {
            defaults[key] = defaultValue;
        }

        public void AddDescription(string key, float defaultValue)
        {
            defaults[key] = defaultValue;
        }
    }
}
