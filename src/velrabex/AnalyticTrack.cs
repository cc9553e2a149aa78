/*
 * Each method sends one named event to Analytics.LogEvent with a new parameter dictionary built
 * for that call. The level events carry the level number, and the complete and lose events also
 * carry the time and loss count as given.
 */
using System.Collections.Generic;
using StandIn;

namespace velrabex
{
    /// <summary>
    /// Game events and errors sent to the analytics service.
    /// </summary>
    public static class AnalyticTrack
    {
        public static void LogStartLevel(int level)
        {
            Analytics.LogEvent("level_start", new Dictionary<string, object> { { "level", level } });
        }

        public static void LogCompleteLevel(int level, float time, int loses)
        {
            Analytics.LogEvent("level_complete", new Dictionary<string, object> { { "level", level }, { "time", time }, { "loses", loses } });
        }

        public static void LogLoseLevel(int level, float time, int loses)
        {
            Analytics.LogEvent("level_lose", new Dictionary<string, object> { { "level", level }, { "time", time }, { "loses", loses } });
        }

        /// <summary>
        /// The message is sent as the event's only parameter.
        /// </summary>
        public static void LogError(string message)
        {
            Analytics.LogEvent("error", new Dictionary<string, object> { { "message", message } });
        }
    }
}
