/// <summary>
/// Four directions, which SoldanexVec.GetDirectionXY returns for a vector's dominant axis.
/// </summary>
public enum eDirection {
	eLeft,
	eRight,
	eUp,
	eDown
}
