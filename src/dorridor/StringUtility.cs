using System;
using System.Linq;

namespace dorridor
{
    /// <summary>
    /// String related helper functions.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// Removes prefix from string.
        /// </summary>
        /// <param name="text">Input text.</param>
        /// <param name="prefix">Prefix to remove, if exists.</param>
        /// <returns>Output text.</returns>
        public static string DeletePrefix(this string text, string prefix)
        {
            // StartsWith here compares using the current culture. An empty prefix returns the text
            // unchanged. For example, "m_speed" with prefix "m_" gives "speed".
            return (text.StartsWith(prefix)) ? text.Substring(prefix.Length, text.Length - prefix.Length) : text;
        }

        /// <summary>
        /// Remove text sufix.
        /// </summary>
        /// <param name="text">Input text.</param>
        /// <param name="suffix">Suffix to remove, if exists.</param>
        /// <returns>Output text.</returns>
        public static string DeleteSuffix(this string text, string suffix)
        {
            // For example, "PlayerTag" with suffix "Tag" gives "Player". Text without the suffix
            // is returned unchanged.
            return (text.EndsWith(suffix)) ? text.Substring(0, text.Length - suffix.Length): text;
        }
    }
}
