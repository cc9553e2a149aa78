// Stands in for Unity's Time: frame time advanced by Engine.Step, timeScale honoured.
namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float seconds)
        {
            unscaledTime += seconds;
            // There is no cap here, unlike Unity, where Time.maximumDeltaTime (a third of a second
            // by default) limits how far one frame moves time.
            deltaTime = seconds * _timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
