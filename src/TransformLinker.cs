/*
 * Keeps the TargetArrow on this object stretched between a source transform and a target transform
 * or fixed point. It rebuilds the arrow only when an endpoint moves, and pulses the line width
 * every frame.
 */
using UnityEngine;

[RequireComponent(typeof(TargetArrow))]
public class TransformLinker : MonoBehaviour
{
	private const float AMP_RATE = 0.2f;

	private TargetArrow mArrow;
	private Transform mFrom;
	private Transform mTo;
	private Vector3 mFromPos;
	private Vector3 mToPos;
	private float mWidthCenter;
	private bool mIsUseTransLink;
	private int mCount;
	private int mLap = 60;

	public void SetWidth(float width)
	{
		mWidthCenter = width;
	}

	void Awake()
	{
		mArrow = GetComponent<TargetArrow>();
		mWidthCenter = AMP_RATE;
		mIsUseTransLink = false;
		mCount++;
	}

	public void SetFromTo(Transform from, Transform to)
	{
		mFrom = from;
		mTo = to;
		mIsUseTransLink = true;
	}

	public void SetFromTo(Transform from, Vector3 to)
	{
		mFrom = from;
		mToPos = to;
		mTo = null;
		mIsUseTransLink = false;
		// Built here, as Update rebuilds only when from moves (a from at the origin never would).
		if (from != null)
		{
			mFromPos = from.position;
			mArrow.SetFromTo(mFromPos, to);
		}
		Update ();
	}

	void Update()
	{
		if (mFrom != null && mTo != null)
		{
			if (mFromPos != mFrom.position || mToPos != mTo.position)
			{
				mArrow.SetFromTo(mFrom.position, mTo.position);
				mFromPos = mFrom.position;
				mToPos = mTo.position;
			}
		}
		else if(mFrom != null && mIsUseTransLink == false)
		{
			if(mFromPos != mFrom.position)
			{
				mArrow.SetFromTo(mFrom.position, mToPos);
				mFromPos = mFrom.position;
			}
		}
		else
		{
			// Reached when from is gone, before any SetFromTo, or when a linked target transform
			// has been destroyed; the whole object is removed.
			Destroy(this.gameObject);
		}
        mCount++;
		// Width swings by ±20% around the center on a 60-frame sine, e.g. mCount 15 gives sin(π/2)
		// = 1 and a width of 1.2 times the center.
		float amp = AMP_RATE * Mathf.Sin((mCount % mLap) / (float)mLap * 2f * Mathf.PI);
		float width = mWidthCenter * (1f + amp);
        mArrow.SetLineWidth(width);
	}
}
