// Stand-in for Unity's UI (UnityEngine.EventSystems): the data handed to event handlers; a test fills it in as the input would.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }

        /// <summary>The object being dragged, if any.</summary>
        public GameObject pointerDrag { get; set; }
    }
}
