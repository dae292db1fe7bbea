// Stand-in for UnityEngine.EventSystems (EventSystem, event data, handler interfaces, ExecuteEvents and
// the touch input module's pointer logic): the Unity engine is not available here.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class BaseEventData
    {
        readonly EventSystem _system;
        public BaseEventData(EventSystem eventSystem) { _system = eventSystem; }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject
        {
            get { return _system.currentSelectedGameObject; }
            set { _system.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public int clickCount { get; set; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

        // The components of go that take T, in component order; disabled behaviours and inactive objects take nothing.
        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T t && (!(c is Behaviour b) || b.enabled)) list.Add(t);
            return list;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { EngineHost.Report(e); }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var go = GetEventHandler<T>(root);
            if (go != null) Execute(go, eventData, callbackFunction);
            return go;
        }
    }

    // Unity keeps one EventSystem component in the scene; here it is a plain object the player drives.
    public class EventSystem
    {
        static EventSystem _current;
        /// <summary>
        /// Reading current creates an EventSystem when none is set, where Unity gives null if the
        /// scene has none.
        /// </summary>
        public static EventSystem current { get { return _current ?? (_current = new EventSystem()); } set { _current = value; } }

        GameObject _selected;
        public GameObject currentSelectedGameObject { get { return _selected; } }
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call during selection returns silently here, while Unity logs an error for
            // it before returning.
            if (alreadySelecting || selected == _selected) return;
            alreadySelecting = true;
            try
            {
                ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.deselectHandler);
                _selected = selected;
                ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }

        // Touch input module: a press on target at pos. A press on what cannot take the selection clears it.
        public PointerEventData PointerDown(GameObject target, Vector2 pos)
        {
            // clickCount is always 1, since nothing here raises it for presses close together in
            // time as Unity's input module does, so double clicks never happen.
            var data = new PointerEventData(this) { position = pos, pressPosition = pos, eligibleForClick = true, clickCount = 1 };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != _selected) SetSelectedGameObject(null, data);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            return data;
        }

        /// <summary>
        /// A drag begins whenever this is called, however far the pointer has moved, whereas
        /// Unity's input module waits for the drag threshold and first sends
        /// initializePotentialDrag.
        /// </summary>
        public void BeginDrag(PointerEventData data)
        {
            data.eligibleForClick = false;
            data.dragging = true;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
        }

        public void Drag(PointerEventData data, Vector2 pos)
        {
            data.delta = pos - data.position;
            data.position = pos;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        // Release over target: pointer up to the pressed object, click when released over it, then end of drag.
        public void PointerUp(GameObject target, PointerEventData data, Vector2 pos)
        {
            data.delta = pos - data.position;
            data.position = pos;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (data.eligibleForClick && data.pointerPress != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) == data.pointerPress)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            // No drop event reaches the object under the release point, which Unity's input module
            // sends before ending a drag.
            if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerPress = null;
            data.pointerDrag = null;
        }
    }
}
