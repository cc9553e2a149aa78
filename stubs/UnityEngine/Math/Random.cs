// Stands in for UnityEngine.Random (Unity is not on this machine): one shared generator;
// Range(int, int) excludes the maximum, Range(float, float) and value include it; InitState
// reseeds it so a test can repeat a run.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>
        /// A value in [min, max); min when they are equal; in (max, min] when max is below min.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return min + _random.Next(max - min);
            }
            if (min == max)
            {
                return min;
            }
            return max + 1 + _random.Next(min - max);
        }

        /// <summary>
        /// A value in [min, max], both ends included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// A value in [0, 1], both ends included.
        /// </summary>
        public static float value
        {
            get { return (float)(_random.Next() / (double)(int.MaxValue - 1)); }
        }
    }
}
