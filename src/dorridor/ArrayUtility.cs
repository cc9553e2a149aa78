using System.Collections.Generic;

namespace dorridor
{
    /// <summary>
    /// Array and list helper functions.
    /// </summary>
    public static class ArrayUtility
    {
        /// <summary>
        /// A random element of the list, or default(T) when it is empty.
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Puts the elements in a random order, in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T t = list[i];
                list[i] = list[j];
                list[j] = t;
            }
        }
    }
}
