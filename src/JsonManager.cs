/*
 * Thin wrappers over Json.NET, plus a reader for objects whose every value is a string array.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class JsonManager
{
    public static T JsonDeserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    public static string JsonSerialize<T>(T data)
    {
        return JsonConvert.SerializeObject(data);
    }

    /// <summary>
    /// Reads a table whose values are arrays, as the keyword data is.
    /// </summary>
    public static Dictionary<string, Array> JsonDeserialize(string json)
    {
        Dictionary<string, Array> table = new Dictionary<string, Array>();
        // Input must be a JSON object of string arrays, e.g. {"k":["a","b"]} gives key k with a
        // two-element Array; keys arrive already unique, so Add cannot collide.
        foreach (KeyValuePair<string, string[]> pair in JsonConvert.DeserializeObject<Dictionary<string, string[]>>(json))
        {
            table.Add(pair.Key, pair.Value);
        }
        return table;
    }
}
