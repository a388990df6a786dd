// Stand-in for the CGoogleAnalytics plugin: LogEvent prints the event.
using UnityEngine;

public static class CGoogleAnalytics
{
    public static void LogEvent(string category, string action, string label, long value) =>
        Debug.Log("Analytics: " + category + " " + action + " " + label + " " + value);
}
