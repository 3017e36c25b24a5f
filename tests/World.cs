using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start scene every test begins from: a reset world holding only a Detector, after one frame.
/// </summary>
public static class World
{
    public static void Start()
    {
        EngineHost.Reset();
        new GameObject("Detector").AddComponent<Detector>();
        EngineHost.Frame();
    }
}
