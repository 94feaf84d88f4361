/*
 * Evaluates a cubic Bezier curve with Bernstein weights: t = 0 gives p0, t = 1 gives p3, and t =
 * 0.5 weights the points 1/8, 3/8, 3/8, 1/8.
 */
using UnityEngine;

// 3次ベジェ曲線
public class Bezier {
	public Vector3 p0, p1, p2, p3;

	public Bezier( Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3 ) {
		this.p0 = p0;
		this.p1 = p1;
		this.p2 = p2;
		this.p3 = p3;
	}

	public Vector3 GetPointAtTime( float t ) {
		float u = 1.0f - t;
		return p0 * (u * u * u) + p1 * (3.0f * u * u * t) + p2 * (3.0f * u * t * t) + p3 * (t * t * t);
	}
}
