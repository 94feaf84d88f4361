/*
 * Builds opaque grays, and colours that take their RGB from one colour and their alpha from
 * another.
 */
using UnityEngine;

public static class SoldanexColor {
	public static Color Gray( float v ) {
		return new Color(v, v, v, 1.0f);
	}

	// rgb の色に alphaFrom のアルファ
	public static Color GetColorWithAlpha( Color rgb, Color alphaFrom ) {
		return new Color(rgb.r, rgb.g, rgb.b, alphaFrom.a);
	}
}
