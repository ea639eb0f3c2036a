// Stand-in for Unity Analytics: a custom event is printed as "Analytics: <event> k=v ...".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            Console.WriteLine("Analytics: " + customEventName +
                (eventData == null ? "" : string.Concat(eventData.Select(kv => " " + kv.Key + "=" + kv.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
