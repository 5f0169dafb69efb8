// Stand-in for the Unity engine, which cannot run here: the UI components and events the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
        public float fillAmount = 1f;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>
    /// Nothing here calls onClick or reads interactable. Unlike Unity's Button, a click is not
    /// turned into onClick, and a non-interactable button is not blocked.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToList())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToList())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public bool dragging;
        public GameObject pointerDrag;
    }

    public enum EventTriggerType
    {
        /// <summary>
        /// There is no OnPointerExit here, so PointerExit entries are never called, unlike Unity's
        /// EventTrigger, which handles that event too.
        /// </summary>
        PointerEnter,
        PointerExit,
        Drop,
    }

    /// <summary>
    /// The event system hands a pointer event to this object through OnPointerEnter and OnDrop, which
    /// call the entries of that event type.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);

        public void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);

        void Execute(EventTriggerType eventID, BaseEventData eventData)
        {
            foreach (var entry in triggers.Where(entry => entry.eventID == eventID).ToList())
            {
                entry.callback.Invoke(eventData);
            }
        }
    }
}
