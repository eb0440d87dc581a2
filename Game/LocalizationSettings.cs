/*
 * Stores localization settings as a ScriptableObject and converts language code text to the
 * LanguageCode enum.
 */
using UnityEngine;
using System;

[Serializable]
public class LocalizationSettings : ScriptableObject {
	public string[] sheetTitles;
	public bool useSystemLanguagePerDefault = true;
	public string defaultLangCode = "EN";

    public static LanguageCode GetLanguageEnum(string langCode)
    {
        langCode = langCode.ToUpper();
        foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
        {
            // Compares enum names to the upper-cased code, so "en" matches EN; no match logs an
            // error and returns EN.
            if (code + "" == langCode)
                return code;
        }
        Debug.LogError("ERORR: There is no language: [" + langCode + "]");
        return LanguageCode.EN;
    }
}
