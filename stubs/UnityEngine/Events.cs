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

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) { listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() { listeners.Clear(); }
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
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        public static EventSystem current
        {
            get { return _current != null ? _current : (_current = new GameObject("EventSystem").AddComponent<EventSystem>()); }
        }

        public GameObject currentSelectedGameObject { get; private set; }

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
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { }

    public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Select, Deselect }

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
        public List<Entry> triggers { get { return _triggers; } }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in _triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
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
            var data = new PointerEventData(EventSystem.current);
            foreach (var h in handlers) if (!(h is Behaviour b) || b.isActiveAndEnabled) h.OnPointerClick(data);
            return handlers.Length > 0;
        }
    }
}
