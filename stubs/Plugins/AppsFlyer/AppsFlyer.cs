// Stands in for the AppsFlyer Unity plugin (global static AppsFlyer): events are recorded for tests
// in Events ("name|value", or "name|k=v;k=v" for a rich event); nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static readonly List<string> Events = new List<string>();

    static AppsFlyer()
    {
        EngineHost.ResetHooks += Events.Clear;
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Events.Add(eventName + "|" + eventValue);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = eventValues == null ? string.Empty : string.Join(";", eventValues.Select(kv => kv.Key + "=" + kv.Value));
        Events.Add(eventName + "|" + values);
    }
}
