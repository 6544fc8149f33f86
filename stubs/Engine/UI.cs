// Engine stand-in: the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A UI element: it has a RectTransform and a colour. Nothing is drawn.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        /// <summary>
        /// A new Text starts with null text in this stub, whereas Unity's Text starts with an empty
        /// string.
        /// </summary>
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public UnityEvent onClick { get; } = new UnityEvent();
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Calls its listeners in the order they were added.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);
        /// <summary>
        /// List.Remove drops only the first matching listener here, while Unity's RemoveListener
        /// drops every matching one, so a listener added twice still runs once after one removal.
        /// </summary>
        public void RemoveListener(UnityAction call) => _calls.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0, T1, T2>
    {
        readonly List<UnityAction<T0, T1, T2>> _calls = new List<UnityAction<T0, T1, T2>>();

        public void AddListener(UnityAction<T0, T1, T2> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => _calls.Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> call in _calls.ToArray())
                call(arg0, arg1, arg2);
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>A click on the button, as the UI gives one: only when it is active, enabled and interactable.</summary>
        public static void Click(UI.Button button) => Guard(() =>
        {
            if (button.isActiveAndEnabled && button.interactable)
                button.onClick.Invoke();
        });
    }
}
