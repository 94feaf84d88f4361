/// <summary>
/// Three quality levels from low to high; Settings starts at eHigh.
/// </summary>
public enum eQualityLevel {
	eLow,
	eMiddle,
	eHigh
}
