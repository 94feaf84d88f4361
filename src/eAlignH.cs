/// <summary>
/// eLeft is -1, eAuto 0 and eRight 1, so the value can serve as a sign.
/// </summary>
public enum eAlignH {
	eLeft = -1,
	eAuto = 0,
	eRight = 1
}
