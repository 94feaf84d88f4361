/*
 * Draws a curved arrow as a cubic Bezier that starts at this object's position. One LineRenderer
 * follows the curve sampled at DIVISION+1 points, and a second draws a straight tip over the last
 * stretch. SetDotLinker can replace the line with DIVISION particle dots, which Update moves along
 * the stored samples.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetArrow : MonoBehaviour
{
	private const int DIVISION = 20;
	private const float TIP_LEN = 0.5f;

	private List<GameObject> mDots = new List<GameObject>();

	private Bezier mLinePath;
	private LineRenderer mLine, mTip;
	private int mCount;
	private List<Vector3> mLinePoints = new List<Vector3>();

	private const float MEASURE_TIME = 0.05f;
	private float mKeyPointHeight = 2f;

	void Awake()
	{
		mCount = 0;
		Vector3 tipCenterPoint = new Vector3(0, 0, 1f);
		mLinePath = new Bezier(Vector3.zero, 
			new Vector3(0, 0, TIP_LEN), new Vector3(0, 0, TIP_LEN), tipCenterPoint
		);
		mLine = transform.FindChild("Line").GetComponent<LineRenderer>();
		mTip = transform.FindChild("Tip").GetComponent<LineRenderer>();
		mLine.SetVertexCount(DIVISION+1);
		mTip.SetVertexCount(2);

		SetBezierPoints (Vector3.zero, new Vector3(0, 0, TIP_LEN), new Vector3(0, 0, TIP_LEN), new Vector3(0, 0, 1f));
	}

	public void SetKeyPointHeight(float height)
	{
		mKeyPointHeight = height;
	}

	public void SetFromTo(Vector3 from, Vector3 to)
	{
		transform.position = from;
		Vector3 toVec = to - from;
		// Control points at 20% and 80% of the way, lifted by the key point height, make the curve
		// arc above the straight path.
		Vector3 keyPoint0 = toVec * 0.2f + Vector3.up * mKeyPointHeight;
		Vector3 keyPoint1 = toVec * 0.8f + Vector3.up * mKeyPointHeight;
		SetBezierPoints(Vector3.zero, keyPoint0, keyPoint1, toVec);
	}

	public void SetColor(Color c)
	{
		mLine.SetColors (c, c);
		mTip.SetColors (c, c);
		foreach (var dot in mDots)
		{
			dot.GetComponent<ParticleSystem> ().startColor = c;
		}
	}

	void Update()
	{
		mCount++;
		UpdateDots ();
	}

	void UpdateDots()
	{
		if(mDots.Count > 0)
		{
			float count = mLinePoints.Count - 1;
			float invSec = 1f / (mLinePoints.Count - 1);
			for(int i = 0;i < mDots.Count;i++)
			{
				Transform dotTrans = mDots[i].transform;
				// Movement is counted in frames: 20 dots give a lap of 1000 frames for a full
				// pass, and offset spaces them 1/20 apart.
				int lap = 1000 * mDots.Count / DIVISION;
				float offset = (float)i / mDots.Count;

				float s = (float)mCount / lap + offset;
				s = SoldanexMath.Mod(s, 1f);

				int idx = Mathf.FloorToInt(s * count);
				// E.g. s = 0.425 with 21 samples gives idx 8 and rate 0.5, midway between samples
				// 8 and 9; because s stays below 1, idx + 1 is at most 20.
				float rate = (s - idx * invSec) * count;

				dotTrans.localPosition = Vector3.Lerp(mLinePoints[idx], mLinePoints[idx + 1], rate);
			}
		}
	}

	public void SetLineWidth(float width)
	{
		mLine.SetWidth(width, width);
	}

	public void SetDotLinker(GameObject dotOrigin)
	{
		foreach (var old in mDots)
		{
			GameObject.Destroy(old);
		}
		mDots.Clear();
		for(int i = 0;i < DIVISION;i++)
		{
			GameObject dot = GameObject.Instantiate<GameObject>(dotOrigin);
			Transform dotTrans = dot.transform;
			dotTrans.parent = transform;
			SoldanexVec.LocalAllIdentity(dotTrans);
			mDots.Add(dot);
		}
		mLine.enabled = false;
		UpdateDots ();
	}

	private void SetBezierPoints(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		mLinePath.p0 = p0;
		mLinePath.p1 = p1;
		mLinePath.p2 = p2;
		mLinePath.p3 = p3;

		// End speed is estimated over the last 5% of the parameter, so tipRate spans roughly 0.5
		// units of length; for Awake's default curve the speed is about 1.43, tipRate about 0.35,
		// and the line stops at t = 0.65 where the tip begins.
		float moveSpeed = (mLinePath.GetPointAtTime(1f) - mLinePath.GetPointAtTime(1-MEASURE_TIME)).magnitude / MEASURE_TIME;
		float tipRate = 0;
		if(moveSpeed > 0f)
		{
			tipRate = 0.5f / moveSpeed;
			tipRate = Mathf.Clamp(tipRate, 0, 1);
		}

		mLinePoints.Clear();
		for(int i = 0; i <= DIVISION; i++)
		{
			float rate = (float)i / DIVISION * (1f - tipRate);
			Vector3 p = mLinePath.GetPointAtTime(rate);
			mLine.SetPosition(i, p);
			mLinePoints.Add(p);
		}
		mTip.SetPosition(0, mLinePath.GetPointAtTime(1));
		mTip.SetPosition(1, mLinePath.GetPointAtTime(1f - tipRate));
	}
}
