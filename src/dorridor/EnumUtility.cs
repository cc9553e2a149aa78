using System;
using System.Collections.Generic;
using System.Linq;

namespace dorridor
{
    /// <summary>
    /// Enum helper functions.
    /// </summary>
    public static class EnumUtility
    {
        /// <summary>
        /// Every value of the enum T.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The value of T with the given name; throws on an unknown name.
        /// </summary>
        public static T ParseEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
