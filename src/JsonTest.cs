/*
 * Passes the assigned text asset's contents to JsonManager.JsonDeserialize at Start, then logs
 * each returned key followed by its array's elements.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System;

public class JsonTest : MonoBehaviour
{
    public TextAsset tx_;
	void Start ()
    {
        Dictionary<string,Array> data = JsonManager.JsonDeserialize(tx_.text);
        Dictionary<string,Array>.Enumerator enumerator = data.GetEnumerator();
        while(enumerator.MoveNext()){
            string temp = string.Empty;
            Array array = enumerator.Current.Value;
            for(int i = 0 ; i < array.Length;++i){
                // The separator is added after every element, including the last, so each logged
                // line ends with " , ".
                temp = temp + array.GetValue(i) + " , ";
            }
            Debug.Log(enumerator.Current.Key + " || " + temp);
        }
    }
}
