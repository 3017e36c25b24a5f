using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Metadata : IEnumerable
{
    private Dictionary<string, object> dataContainer_;

    public Metadata()
    {
        // An initial capacity of 10 is only a sizing hint, and more entries can still be added.
        dataContainer_ = new Dictionary<string, object>(10);
    }

    /// <summary>
    ///     Metadata의 indexer입니다.
    ///     없는 데이터 요청 시 null이 반환됩니다.
    /// </summary>
    /// <param name="key">The key.
    /// </param>
    public object this[string key]
    {
        get
        {
            // Missing keys yield null instead of KeyNotFoundException, so callers must null-check
            // before using the value.
            if(dataContainer_.ContainsKey(key) == false)
            {
                return null;
            }
            return dataContainer_[key];
        }
    }

    /// <summary>
    ///     Removes all metadata
    /// </summary>
    public void Clear()
    {
        dataContainer_.Clear();
    }

    /// <summary>
    ///     Adds metadata
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public void Add(string key, object value)
    {
        // Dictionary.Add throws ArgumentException on a duplicate key and ArgumentNullException on
        // a null key.
        dataContainer_.Add(key, value);
    }

    /// <summary>
    ///     Adds IEnumerator for using foreach.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        // Enumeration yields KeyValuePair<string, object> items boxed as object through the
        // non-generic interface.
        return dataContainer_.GetEnumerator();
    }
}
