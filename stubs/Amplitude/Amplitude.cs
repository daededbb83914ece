// Stand-in for the Amplitude analytics SDK (the service can't be had): records and prints each event; only what src/ calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    // Every logged event in order, for tests to read: (name, a copy of its properties).
    public static readonly List<(string name, Dictionary<string, object> properties)> Recorded = new List<(string, Dictionary<string, object>)>();
    public static readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();

    static Amplitude instance;
    public static Amplitude Instance { get { return instance ?? (instance = new Amplitude()); } }

    public bool logging;
    public string apiKey;

    public void init(string apiKey) { this.apiKey = apiKey; }
    public void useAdvertisingIdForDeviceId() { }
    public void trackSessionEvents(bool enabled) { }

    public void setUserProperties(IDictionary<string, object> properties)
    {
        foreach (var kv in properties) UserProperties[kv.Key] = kv.Value;
    }

    public void logEvent(string evt) { logEvent(evt, null); }

    public void logEvent(string evt, IDictionary<string, object> eventParams)
    {
        var props = eventParams == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventParams);
        Recorded.Add((evt, props));
        Debug.Log("[analytics] " + evt + " {" + string.Join(", ", props.Select(kv => kv.Key + ": " + Show(kv.Value))) + "}");
    }

    // A list value (e.g. an array of language codes) prints as [a, b].
    static string Show(object value)
    {
        if (value is System.Collections.IEnumerable list && !(value is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
        return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
