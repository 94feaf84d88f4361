/// <summary>
/// Wraps a float into [0, m): Mod(-30, 360) gives 330.
/// </summary>
public static class SoldanexMath {
	// 負の値でも [0, m) に収める
	public static float Mod( float value, float m ) {
		float result = value % m;
		if ( result < 0.0f ) {
			result += m;
		}
		if ( result >= m ) {
			result = 0.0f;
		}
		return result;
	}
}
