/// <summary>
/// Language codes, named upper-case as LocalizationSettings.GetLanguageEnum compares them; EN is
/// the fallback. The set follows the columns of LocalizedTextAsset.Language.
/// </summary>
public enum LanguageCode
{
	EN,
	FR,
	IT,
	DE,
	ES
}
