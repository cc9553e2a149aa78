// Stands in for Unity's UnityEngine.EventSystems.PointerEventData (uGUI); draws nothing.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// One pointer's state as EventSystem.Tap and EventSystem.Drag hand it to the handlers.
    /// </summary>
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        /// <summary>
        /// How far the pointer moved since the last event.
        /// </summary>
        public Vector2 delta { get; set; }
    }
}
