// Stands in for Unity's Screen: a phone in portrait, 1080 x 1920 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }
}
