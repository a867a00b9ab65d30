// Stand-in for the Unity engine: Input, the keyboard, mouse and touch screen of a machine where nobody presses anything.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        G = 103,
        H = 104,
        J = 106,
        Mouse0 = 323
    }

    public enum TouchPhase
    {
        Began = 0
    }

    public struct Touch
    {
        public int fingerId { get; }

        public TouchPhase phase { get; }

        public Vector2 position { get; }
    }

    public class Input
    {
        /// <summary>Whether more than one finger is tracked at once; kept as set.</summary>
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>The fingers on the screen: none.</summary>
        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        /// <summary>Whether the virtual button (such as "Jump") went down this frame: never.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }
    }
}
