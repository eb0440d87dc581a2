using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Localised text by key. Each sheet is a TextAsset in Resources/Language/ holding one flat JSON
/// object of key to text, {"key": "text", ...}; the default sheet is "Default". Sheets are read
/// once and cached. A key missing from its sheet returns the key itself.
/// </summary>
public static class Language
{
	private const string defaultSheetName = "Default";

	private static Dictionary<string, Hashtable> m_sheets = new Dictionary<string, Hashtable>();

	public static string Get(string key)
	{
		return Get(key, defaultSheetName);
	}

	public static string Get(string key, string sheet)
	{
		// An unset key (a translator with no key) has no text.
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		string text = GetSheet(sheet)[key] as string;
		return text != null ? text : key;
	}

	private static Hashtable GetSheet(string sheet)
	{
		Hashtable table;
		if (!m_sheets.TryGetValue(sheet, out table))
		{
			TextAsset asset = Resources.Load("Language/" + sheet) as TextAsset;
			if (asset != null)
			{
				table = MiniJsonExtensions.hashtableFromJson(asset.text);
			}
			if (table == null)
			{
				// A missing or unreadable sheet is reported once and then answers with the keys.
				Debug.LogWarning("Language sheet '" + sheet + "' not found in Resources/Language");
				table = new Hashtable();
			}
			m_sheets.Add(sheet, table);
		}
		return table;
	}
}
