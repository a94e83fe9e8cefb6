// Stand-in for Unity's EventSystems: the event system, event data, handler interfaces, and the dispatch of the host's touches to them as Unity's input module does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject
        {
            get { return system != null ? system.currentSelectedGameObject : null; }
            set { if (system != null) system.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
    }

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
        static EventSystem currentField;
        GameObject selected;
        bool selectionGuard;

        // The first active and enabled event system; with none, uGUI gets no input (as in Unity).
        public static EventSystem current
        {
            get
            {
                if (currentField != null && currentField.isActiveAndEnabled) return currentField;
                return Host.FindObjects(typeof(EventSystem), false).Cast<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled);
            }
            set { currentField = value; }
        }

        public GameObject currentSelectedGameObject { get { return selected != null ? selected : null; } }
        public bool alreadySelecting { get { return selectionGuard; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selectionGuard) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            selectionGuard = true;
            try
            {
                if (selected == this.selected) return;
                GameObject old = this.selected;
                this.selected = selected;
                UiEvents.Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer));
                UiEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally { selectionGuard = false; }
        }

        // Unity's input module clears the pointers and the selection when the event system turns off.
        protected override void OnDisable()
        {
            UiEvents.Clear(this);
            if (currentField == this) currentField = null;
        }
    }

    // Unity's ExecuteEvents plus the touch part of its StandaloneInputModule, driven by the host's pointer events.
    static class UiEvents
    {
        static PointerEventData pointer;
        static bool released;

        static bool Valid(Component c) { return c != null && (!(c is Behaviour b) || b.isActiveAndEnabled); }
        static IEnumerable<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return Enumerable.Empty<T>();
            return go.GetComponents<Component>().Where(c => c is T && Valid(c)).Cast<T>().ToList();
        }

        internal static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            bool any = false;
            foreach (T h in Handlers<T>(go))
            {
                any = true;
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }
        internal static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
        internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(go);
            if (handler != null) Execute(handler, call);
            return handler;
        }

        // Enter goes to the object and every parent, exit to the same chain, as Unity's HandlePointerExitAndEnter.
        static void Enter(GameObject go, PointerEventData data)
        {
            for (Transform t = go.transform; t != null; t = t.parent) Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            data.pointerEnter = go;
        }
        static void Exit(PointerEventData data)
        {
            GameObject go = data.pointerEnter;
            data.pointerEnter = null;
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
        }

        internal static void Down(GameObject go, Vector2 pos)
        {
            EventSystem es = EventSystem.current;
            if (es == null || go == null) return;
            if (pointer != null) Finish();
            var data = new PointerEventData(es) { position = pos, pressPosition = pos, eligibleForClick = true };
            pointer = data;
            released = false;   // a release whose handler turned the event system off (and so ended the touch early) is over
            GameObject selectable = GetEventHandler<ISelectHandler>(go);
            if (selectable != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            Enter(go, data);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            data.pointerPress = pressed ?? GetEventHandler<IPointerClickHandler>(go);
            data.pointerDrag = GetEventHandler<IDragHandler>(go);
        }

        internal static void Drag(GameObject go, Vector2 pos, Vector2 delta)
        {
            PointerEventData data = pointer;
            if (data == null || released || EventSystem.current == null) return;
            data.position = pos;
            data.delta = delta;
            if (data.pointerDrag == null) return;
            // Dragging starts on the first move after the press here. Unity's input module waits
            // until the pointer passes the drag threshold, and it also sends begin-drag and
            // end-drag events, which this stub has no handler interfaces for.
            if (!data.dragging)
            {
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
            }
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        internal static void Up(GameObject go, Vector2 pos)
        {
            PointerEventData data = pointer;
            if (data == null || released) return;
            data.position = pos;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            released = true;
        }

        internal static void Click(GameObject go, Vector2 pos)
        {
            PointerEventData data = pointer;
            if (data == null || !released || EventSystem.current == null) return;
            GameObject handler = GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == handler && data.eligibleForClick)
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            data.eligibleForClick = false;
        }

        // After a release the touch leaves its objects (exit), at the next frame's input step.
        static void Finish()
        {
            PointerEventData data = pointer;
            pointer = null;
            released = false;
            data.pointerPress = null;
            data.pointerDrag = null;
            data.dragging = false;
            Exit(data);
        }

        // Each frame: end a released touch, then send update-selected and submit (Return / "Submit") to the selected object.
        internal static void Process()
        {
            if (pointer != null && released) Finish();
            EventSystem es = EventSystem.current;
            GameObject selected = es != null ? es.currentSelectedGameObject : null;
            if (selected == null) return;
            var data = new BaseEventData(es);
            Execute<IUpdateSelectedHandler>(selected, h => h.OnUpdateSelected(data));
            // Submit is sent here even when an update-selected handler has used the event. Unity's
            // input module skips navigation in that case, and it also sends move and cancel
            // events, which this stub never sends.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown("Submit"))
                Execute<ISubmitHandler>(es.currentSelectedGameObject, h => h.OnSubmit(data));
        }

        // A full tap (down, up, click, exit) on one object, for the host's `click TEXT` on a uGUI control.
        internal static void Tap(GameObject go)
        {
            Vector3 p = go.transform.position;
            var pos = new Vector2(p.x, p.y);
            Down(go, pos);
            Up(go, pos);
            Click(go, pos);
            if (pointer != null) Finish();
        }

        internal static void Clear(EventSystem es)
        {
            if (pointer != null) Finish();
            if (es.currentSelectedGameObject != null) es.SetSelectedGameObject(null);
        }
        internal static void Reset() { pointer = null; released = false; }
    }
}
