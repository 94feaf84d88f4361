/// <summary>
/// eBottom is -1, eAuto 0 and eTop 1, matching the signs in eAlignH.
/// </summary>
public enum eAlignV {
	eBottom = -1,
	eAuto = 0,
	eTop = 1
}
