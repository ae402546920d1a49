// Stand-in for the Unity engine's events (UnityEngine.Events) and event system (UnityEngine.EventSystems):
// listeners are called in the order they were added; the event system tracks the selected object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) { listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public int GetPersistentEventCount() { return 0; }
        protected IEnumerable<T> Listeners<T>() { return listeners.ToList().Cast<T>(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (var l in Listeners<UnityAction>()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (var l in Listeners<UnityAction<T0>>()) l(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in Listeners<UnityAction<T0, T1>>()) l(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        public static EventSystem current
        {
            get { return _current != null ? _current : (_current = new GameObject("EventSystem").AddComponent<EventSystem>()); }
            set { _current = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get { return false; } }

        /// <summary>Selects an object, sending OnDeselect to the old one and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            var old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old != null) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
            if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject { get { return EventSystem.current.currentSelectedGameObject; } }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public GameObject pointerPress;
        public int clickCount = 1;
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> _triggers = new List<Entry>();
        public List<Entry> triggers { get { return _triggers; } set { _triggers = value; } }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in _triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
    }

    public static class ExecuteEvents
    {
        /// <summary>The first object from go up its parents that handles a click, or null.</summary>
        public static GameObject GetClickHandler(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<IPointerClickHandler>().Length > 0) return t.gameObject;
            return null;
        }

        /// <summary>Sends a pointer click to the first object from go up its parents that handles one, as a user's click does.</summary>
        public static bool Click(GameObject go)
        {
            go = GetClickHandler(go);
            if (go == null) return false;
            var handlers = go.GetComponents<IPointerClickHandler>();
            var data = new PointerEventData(EventSystem.current) { pointerPress = go };
            foreach (var h in handlers) if (!(h is Behaviour b) || b.isActiveAndEnabled) h.OnPointerClick(data);
            return handlers.Length > 0;
        }
    }
}
