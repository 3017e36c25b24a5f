/*
 * Holds localized strings loaded from a JSON text asset, where each key maps to an array of
 * translations ordered like languageHash. GetVaule picks the entry for the current game language
 * and appends each found lookup to a text history. ArabicString reorders a string for
 * right-to-left display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
	[SerializeField]
	private TextAsset keywordData;

	/// <summary>
	/// Stays null until Awake deserializes keywordData, so lookups depend on Awake having run.
	/// </summary>
	private Dictionary<string, Array> keywordDataContainer_ = null;
	
	private string kvHistory = string.Empty;

	public string KVHistory { get { return kvHistory; } set { kvHistory = value; } }

	string[] languageHash = { "korean", "english", "japanese", "chinese", "german", "french", "spanish",
		"portuguess", "italian", "russian", "vietnamese", "thai", "indonesian", "turkish", "arabic" };

	void Awake()
	{
		if (keywordData != null)
		{
			keywordDataContainer_ = JsonManager.JsonDeserialize(keywordData.text);
		}
	}

	public string GetVaule(string key)
	{
		string language;
		EnumClass.EnumLanguage gameLanguage = Singleton<GameManager>.instance.Language;
		language = gameLanguage.ToString();

		int index = 0;

		// Matches the language enum name against languageHash; a name not in the list falls back
		// to index 0, the first translation.
		for (int i = 0; i < languageHash.Length; ++i)
		{
			if (languageHash[i] == language)
			{
				index = i;
				break;
			}
		}

		// Missing keys return empty and are not added to the history.
		if (!keywordDataContainer_.ContainsKey(key))
		{
			return string.Empty;
		}

		string vaule = keywordDataContainer_[key].GetValue(index).ToString();
		kvHistory += string.Format("{0} == {1}\n", key, vaule);
		return vaule;
	}

	/// <summary>
	/// Returns every key that contains key as a substring.
	/// </summary>
	public List<string> GetKeyList(string key)
	{
		return keywordDataContainer_.Keys.Where(param => !(param.IndexOf(key) == -1)).ToList();
	}
	
	/// <summary>
	/// Splits s into runs of printable ASCII (codes 33 to 126, which excludes spaces) and runs of
	/// everything else. Other runs are keyed 0, 1, 2… and reversed; ASCII runs are keyed from 1001
	/// upward and kept as is. For example, three Arabic letters followed by "12" become the
	/// reversed letters and then "12". Leading newlines are trimmed.
	/// </summary>
	public string ArabicString(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return s;
		}

		char[] sCharArray = s.ToCharArray();

		int orderForArabic = 0;
		int orderForNormal = 1000;
		bool inNormalRun = false;

		StringBuilder sb = new StringBuilder();
		Dictionary<int, List<char>> flippedCharArrayList = new Dictionary<int, List<char>>();
		flippedCharArrayList.Add(orderForArabic, new List<char>());
		for (int i = 0; i < sCharArray.Length; i++)
		{
			if (sCharArray[i] > 32 && sCharArray[i] < 127)
			{
				if (inNormalRun == false)
				{
					inNormalRun = !inNormalRun;
					orderForNormal++;
					flippedCharArrayList.Add(orderForNormal, new List<char>());
				}
				flippedCharArrayList[orderForNormal].Add(sCharArray[i]);
			}
			else
			{
				if (inNormalRun == true)
				{
					inNormalRun = !inNormalRun;
					orderForArabic++;
					flippedCharArrayList.Add(orderForArabic, new List<char>());
				}
				flippedCharArrayList[orderForArabic].Add(sCharArray[i]);
			}
		}

		foreach (var item in flippedCharArrayList)
		{
			if (item.Key < 1000)
			{
				char[] rebuildString = flippedCharArrayList[item.Key].ToArray();
				Array.Reverse(rebuildString);
				sb.Append(rebuildString);
			}
			else
			{
				sb.Append(flippedCharArrayList[item.Key].ToArray());
			}
		}

		return sb.ToString().TrimStart('\n');
	}

	public bool HasKey(string key)
	{
		return keywordDataContainer_.ContainsKey(key);
	}
}
