// Stands in for the BH Flurry analytics plugin (BHAnalytics, BHFlurry): no Flurry here, the
// events are recorded for tests and logged.
using System.Collections.Generic;
using UnityEngine;

public class BHAnalytics
{
    private static BHAnalytics singleton;
    public static BHAnalytics Singleton => singleton ?? (singleton = new BHAnalytics());

    public List<(string Name, bool Timed, Dictionary<string, string> Parameters)> Events = new List<(string, bool, Dictionary<string, string>)>();

    public void FlurryLogEvent(string name, bool timed, Dictionary<string, string> parameters)
    {
        Events.Add((name, timed, parameters));
        Debug.Log("Flurry event: " + name + (parameters == null ? "" : " " + string.Join(", ", parameters)));
    }
}

public class BHFlurry
{
    private static BHFlurry singleton;
    public static BHFlurry Singleton => singleton ?? (singleton = new BHFlurry());

    public List<(string Name, Dictionary<string, string> Parameters)> EndedEvents = new List<(string, Dictionary<string, string>)>();

    public void EndEvent(string name, Dictionary<string, string> parameters)
    {
        EndedEvents.Add((name, parameters));
        Debug.Log("Flurry end event: " + name);
    }
}
