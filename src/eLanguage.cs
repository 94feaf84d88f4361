/// <summary>
/// Languages that SaveData stores; GetLanguageStr passes them to MyLocalize.GetLangStr.
/// </summary>
public enum eLanguage {
	JpJa,
	UsEn,
	CnZh
}
