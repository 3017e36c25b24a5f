using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: a scene that holds only a Detector, run for a few seconds of game time (the first
/// argument, 5 by default); what the game logs is printed.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        new GameObject("Detector").AddComponent<Detector>();
        EngineHost.RunUntil(() => false, seconds);
        Debug.Log("Keyword table: " + DataManager.instance.GetKeyList(string.Empty).Count + " keys");
    }
}
