/// <summary>
/// Num stays last as the count of items, and SaveData sizes its flag array with it.
/// </summary>
public enum eStoreItem {
	NoAd,
	Num
}
