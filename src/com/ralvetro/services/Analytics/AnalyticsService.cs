/*
 * Sends custom events to Unity Analytics: either a bare named event, or a fixed event name
 * carrying one integer, "score" for Score and "value" for Fortune_Wheel_Won. The results of the
 * calls are ignored.
 */
using System.Collections.Generic;

namespace com.ralvetro.services.Analytics
{
    public static class AnalyticsService
    {
        public static void Report(string eventName)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName);
        }

        public static void ReportScore(int score)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Score", new Dictionary<string, object> { { "score", score } });
        }

        public static void ReportFortuneWheelWon(int value)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Fortune_Wheel_Won", new Dictionary<string, object> { { "value", value } });
        }
    }
}
