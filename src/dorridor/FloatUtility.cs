using System;
using System.Collections.Generic;

namespace dorridor
{
    /// <summary>
    /// Float helper functions.
    /// </summary>
    public static class FloatUtility
    {
        /// <summary>
        /// Seconds as rich text, from the largest non-zero unit down to whole seconds, each unit
        /// label in a &lt;size&gt; tag: 75.4 with size 20 gives "1&lt;size=20&gt;m&lt;/size&gt; 15&lt;size=20&gt;s&lt;/size&gt;".
        /// </summary>
        public static string ToTimeString(this float seconds, string d, string h, string m, string s, int size)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, (int)seconds));
            List<string> parts = new List<string>();
            if (time.Days > 0)
            {
                parts.Add(Part(time.Days, d, size));
            }
            if (parts.Count > 0 || time.Hours > 0)
            {
                parts.Add(Part(time.Hours, h, size));
            }
            if (parts.Count > 0 || time.Minutes > 0)
            {
                parts.Add(Part(time.Minutes, m, size));
            }
            parts.Add(Part(time.Seconds, s, size));
            return string.Join(" ", parts.ToArray());
        }

        private static string Part(int value, string unit, int size)
        {
            return string.Format("{0}<size={1}>{2}</size>", value, size, unit);
        }
    }
}
