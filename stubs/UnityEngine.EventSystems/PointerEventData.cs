// Stands in for Unity's UnityEngine.EventSystems BaseEventData and PointerEventData (uGUI); draws nothing.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// One pointer's state as EventSystem.Tap and EventSystem.Drag hand it to the handlers.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public InputButton button { get; set; }
    }
}
