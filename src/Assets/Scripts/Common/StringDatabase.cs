/*
 * Looks up display text by key from the Data/StringTable JSON, loaded on first use; an unknown key
 * comes back as itself.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public static class StringDatabase
{
	static Dictionary<string, string> stringTable;

	public static string GetString(string key)
	{
		if (stringTable == null)
		{
			TextAsset textAsset = Resources.Load("Data/StringTable") as TextAsset;
			stringTable = JsonMapper.ToObject<Dictionary<string, string>>(textAsset.text);
		}

		string text;
		if (stringTable.TryGetValue(key, out text))
			return text;

		return key;
	}
}
