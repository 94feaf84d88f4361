/*
 * Resets a transform to identity and picks the dominant axis direction of a vector. Ties go to x,
 * and a non-positive x gives eLeft, so (0, 0) gives eLeft.
 */
using UnityEngine;

public static class SoldanexVec {
	public static void LocalAllIdentity( Transform t ) {
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	// x, y の大きい方の向き
	public static eDirection GetDirectionXY( Vector3 v ) {
		if ( Mathf.Abs(v.x) >= Mathf.Abs(v.y) ) {
			return v.x > 0.0f ? eDirection.eRight : eDirection.eLeft;
		}
		return v.y > 0.0f ? eDirection.eUp : eDirection.eDown;
	}
}
