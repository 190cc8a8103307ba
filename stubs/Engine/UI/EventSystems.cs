// Stand-in for Unity's uGUI event system (UnityEngine.EventSystems): handler interfaces, event data,
// ExecuteEvents, EventTrigger, EventSystem and the input module / raycaster bases. No pointer device or
// geometry exists here: the host clicks and drags an object through EventSystem.SimulateClick / SimulateDrag.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public abstract class AbstractEventData
    {
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public GameObject selectedObject
        {
            get => m_EventSystem.currentSelectedGameObject;
            set => m_EventSystem.SetSelectedGameObject(value, this);
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = PointerInputModule.kMouseLeftId;
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector3 worldPosition;

        public void Clear()
        {
            gameObject = null;
            worldPosition = Vector3.zero;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// Only the seven handler interfaces listed are implemented, so entries for Drop, Scroll,
    /// Select, BeginDrag, EndDrag and the other remaining types are kept but never run; Unity's
    /// EventTrigger handles every type in the enum.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IDragHandler, IDeselectHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> m_Delegates;
        public List<Entry> triggers
        {
            get => m_Delegates ??= new List<Entry>();
            set => m_Delegates = value;
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            // An entry whose callback is null throws NullReferenceException here, whereas Unity
            // skips it. The loop runs over a copy, so entries added or removed by a callback only
            // take part in later events.
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        // Runs the function on every active, enabled component of target that implements T; true if any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T handler)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                // An exception from one handler leaves this method, so later components on the
                // object are not called; Unity's ExecuteEvents catches it, logs it and goes on
                // with the rest.
                functor(handler, eventData);
                any = true;
            }
            return any;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold { get; set; } = 10;
        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable() { current = this; }
        /// <summary>
        /// Only one system is tracked. Enabling a second one makes it current, and disabling the
        /// current one leaves null even if another is still enabled, whereas Unity keeps a list and
        /// gives the first enabled one.
        /// </summary>
        protected override void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == currentSelectedGameObject) return;
            var old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            // Only the old object is told that it was deselected, and the new one gets no select
            // event, unlike Unity, which sends OnSelect to it.
            ExecuteEvents.Execute(old, pointer, ExecuteEvents.deselectHandler);
        }

        // The pointer on target at point (world space); the controller's ray hits it there until the pointer leaves.
        static PointerEventData Pointer(GameObject target, Vector3 point)
        {
            if (current == null) current = new GameObject("EventSystem").AddComponent<EventSystem>();
            Physics.s_Pointed = target;
            Physics.s_PointedAt = point;
            return new PointerEventData(current) { pointerPress = target, rawPointerPress = target, eligibleForClick = true,
                pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = point } };
        }

        // For the host: a drag on one object as a pointer would do it (enter, down, drag, up, exit; no handler of begin
        // or end drag exists), move being the frames and the change in between. The pointer is at the fraction at of the
        // object's width (0 its left edge, 1 its right edge).
        public static void SimulateDrag(GameObject target, float at, System.Action move)
        {
            var r = ((RectTransform)target.transform).rect;
            var data = Pointer(target, target.transform.TransformPoint(new Vector3(r.x + at * r.width, r.center.y, 0)));
            try
            {
                data.pointerDrag = target;
                data.dragging = true;
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
                move();
                ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerExitHandler);
            }
            finally { Physics.s_Pointed = null; }
        }

        // For the host: a click as a pointer would do it (down, selection, up, click) on one object, at its position.
        public static bool SimulateClick(GameObject target)
        {
            try { return Click(target, Pointer(target, target.transform.position)); }
            finally { Physics.s_Pointed = null; }
        }

        static bool Click(GameObject target, PointerEventData data)
        {
            bool any = ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            bool selects = false;
            foreach (var c in target.GetComponents<Component>())
                if (c is UnityEngine.UI.Selectable s && s.IsInteractable()) selects = true;
            current.SetSelectedGameObject(selects ? target : null, data);
            any |= ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            any |= ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            return any;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
            if (pointerEvent.pointerDrag == null || !pointerEvent.dragging) return;
            ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
        }
    }

    public class StandaloneInputModule : PointerInputModule { }
}
