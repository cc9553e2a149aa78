// Stands in for Unity's UnityEngine.EventSystems.EventSystem (uGUI); draws nothing.
// There are no input modules and no raycasts: the host (the example) delivers taps and drags to
// an object with Tap and Drag.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private const int DragSteps = 4;

        // The enabled event systems in the order they were enabled; the first is current.
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        static EventSystem()
        {
            Engine.Resetting += () => s_EventSystems.Clear();
        }

        protected EventSystem()
        {
        }

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// In Unity this runs the input modules; here pointer input comes only through Tap and Drag.
        /// </summary>
        protected virtual void Update()
        {
        }

        /// <summary>
        /// A touch on target: down, up, click, each sent to the nearest object from target upwards
        /// that has an enabled handler for it, as Unity bubbles them. Returns whether the touch
        /// could reach the object (see CanReach) and some handler got an event.
        /// </summary>
        public static bool Tap(GameObject target)
        {
            if (!CanReach(target))
            {
                return false;
            }
            var data = new PointerEventData(current);
            bool handled = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            handled |= ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            handled |= ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            return handled;
        }

        /// <summary>
        /// A horizontal drag that starts on target and moves dx in screen units: down, begin drag,
        /// four drag events with a delta of dx / 4 each, then up and end drag in Unity's release
        /// order; no click. Each goes to the nearest object from target upwards that has an
        /// enabled handler for it. Returns as Tap does.
        /// </summary>
        public static bool Drag(GameObject target, float dx)
        {
            if (!CanReach(target))
            {
                return false;
            }
            var data = new PointerEventData(current);
            bool handled = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            handled |= ExecuteHierarchy<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            data.delta = new Vector2(dx / DragSteps, 0f);
            for (int i = 0; i < DragSteps; i++)
            {
                handled |= ExecuteHierarchy<IDragHandler>(target, h => h.OnDrag(data));
            }
            data.delta = Vector2.zero;
            handled |= ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            handled |= ExecuteHierarchy<IEndDragHandler>(target, h => h.OnEndDrag(data));
            return handled;
        }

        /// <summary>
        /// Pointer input reaches target only while an event system is enabled, the object is
        /// active in the hierarchy, and no enabled CanvasGroup on it or above it is non-interactable
        /// or lets raycasts through.
        /// </summary>
        private static bool CanReach(GameObject target)
        {
            var system = current;
            if (system == null || !system.enabled || target == null || !target.activeInHierarchy)
            {
                return false;
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && (!group.interactable || !group.blocksRaycasts))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calls the T handlers of the nearest object from target upwards that has one; as in
        /// Unity, a handler that is a disabled Behaviour does not count.
        /// </summary>
        private static bool ExecuteHierarchy<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, call))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Execute<T>(GameObject go, System.Action<T> call) where T : class, IEventSystemHandler
        {
            var handlers = new List<T>();
            foreach (var component in go.GetComponents<Component>())
            {
                var behaviour = component as Behaviour;
                if (component is T handler && (behaviour == null || behaviour.enabled))
                {
                    handlers.Add(handler);
                }
            }
            foreach (var handler in handlers)
            {
                call(handler);
            }
            return handlers.Count > 0;
        }
    }
}
