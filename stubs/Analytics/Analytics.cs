// Stands in for the analytics and crash-reporting service. Events are only written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StandIn
{
    public static class Analytics
    {
        public static void LogEvent(string eventName, IDictionary<string, object> parameters)
        {
            Debug.Log("[Analytics] event " + eventName + " {" +
                      string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
