// Stand-in for the Unity engine: Screen, a fixed plain display (1920 x 1080 pixels, no notch).
namespace UnityEngine
{
    public class Screen
    {
        private const int Width = 1920;
        private const int Height = 1080;

        public static int width
        {
            get { return Width; }
        }

        public static int height
        {
            get { return Height; }
        }

        /// <summary>The part of the screen that nothing covers: here all of it.</summary>
        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }
    }
}
