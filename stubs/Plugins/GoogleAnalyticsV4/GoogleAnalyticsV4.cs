// Stands in for the Google Analytics plugin v4 (global GoogleAnalyticsV4, EventHitBuilder): hits are
// recorded for tests in Events ("category|action|label|value") and Timings
// ("category|interval|name|label"); nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static readonly List<string> Events = new List<string>();
    public static readonly List<string> Timings = new List<string>();

    static GoogleAnalyticsV4()
    {
        EngineHost.ResetHooks += () =>
        {
            Events.Clear();
            Timings.Clear();
        };
    }

    /// <summary>
    /// A builder with no category or action is recorded here as it is, with no check; the plugin
    /// logs an error and drops such a hit.
    /// </summary>
    public void LogEvent(EventHitBuilder builder)
    {
        LogEvent(builder.category, builder.action, builder.label, builder.value);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Events.Add(eventCategory + "|" + eventAction + "|" + eventLabel + "|" + value);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        Timings.Add(timingCategory + "|" + timingInterval + "|" + timingName + "|" + timingLabel);
    }
}

public class EventHitBuilder
{
    internal string category;
    internal string action;
    internal string label;
    internal long value;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        label = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        value = eventValue;
        return this;
    }
}
