using System;

namespace dorridor
{
    /// <summary>
    /// Delegate helper functions.
    /// </summary>
    public static class ActionUtility
    {
        /// <summary>
        /// Calls the action if there is one.
        /// </summary>
        public static void SafeInvoke(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
