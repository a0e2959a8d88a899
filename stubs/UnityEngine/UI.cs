// Stand-in of the Unity engine (not Unity's code): Canvas, Sprite, UnityEvent and the UI components.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Nothing in this stub reads this flag, unlike Unity, where a Selectable that is not
        /// interactable ignores pointer and navigation input.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class GridLayoutGroup : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }
}
