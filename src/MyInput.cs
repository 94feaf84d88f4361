/*
 * Polls mouse and touch input once per frame through a lazily created singleton and exposes the
 * results through getters. Update clears the one-frame flags and detects a press. It also measures
 * each frame's drag so that a flick can be found on release, and derives pinch rate and pan from
 * multi-touch, the middle mouse button or the wheel. The getters report what the latest Update
 * computed, and SetTouchDownUsed hides that frame's press from later IsTouchDown readers.
 */
using UnityEngine;

public class MyInput : MonoBehaviour
{
	public const int MOUSE_DRAG = 0;
	public const float FLICK_MOVE_SPD = 0.03f;

	private static MyInput instance;

	private static GameObject container;

	private float mScreenShortEdgeInv;
	private bool mIsTouch;
	private bool mIsFlickDetected;
	private eDirection mFlickDirection;
	private bool mIsTouchDown;
	private bool mIsTouchDownUsed;
	private bool mIsTwoTouch;
	private Vector2 mTouchPrePosition;
	private Vector2 mPanMoveNormalized;
	private float mPinchRate;
	private float mPreMaxLength;
	private Vector3 mPreTouchPosition = Vector3.zero;
	private Vector3 mTouchMove = Vector3.zero;


	// static method to get instance of the class:
	public static MyInput gi()
	{
		if (!instance)
		{
			container = new GameObject();
			container.name = "MyInput";
			instance = container.AddComponent<MyInput>();
		}

		return instance;
	}

	void Awake()
	{
		// Movement is normalized by the shorter screen edge, e.g. 1/1080 on a 1080×1920 screen;
		// the size is read only here.
		mScreenShortEdgeInv = 1f / Mathf.Min (Screen.width, Screen.height);
	}

	void Update()
	{
		mIsTouchDown = false;
		mIsTouchDownUsed = false;
		mIsFlickDetected = false;

		bool isTouch = Input.touchCount == 1 || Input.GetMouseButton(MOUSE_DRAG);
		Vector2 curTouchPosition = GetTouchCenter();
		if(isTouch)
		{
			Vector3 curPosition = Input.mousePosition;
			if(mIsTouch)
			{
				mTouchMove = curPosition - mPreTouchPosition;
			}
			else
			{
				mTouchMove = Vector3.zero;
				mIsTouchDown = true;
			}
			mPreTouchPosition = curPosition;
		}
		else
		{
			if(mIsTouch && Input.touchCount == 0)
			{
				Vector3 norm = mTouchMove * mScreenShortEdgeInv;
				// Only the last frame's delta counts, and it must exceed 3% of the short edge,
				// e.g. 32.4 pixels on a 1080-pixel edge; the check runs only once no touch
				// remains.
				if(norm.sqrMagnitude > FLICK_MOVE_SPD * FLICK_MOVE_SPD)
				{
					mIsFlickDetected = true;
					mFlickDirection = SoldanexVec.GetDirectionXY(norm);
				}

			}
		}

		bool isTwoTouch = Input.touchCount > 1 ||			// マルチタッチ
			Input.GetMouseButton(2) ||							// マウスドラッグ
				Input.mouseScrollDelta != Vector2.zero;			// マウホイ
		if( isTwoTouch )
		{
			float rate = 1f;
			float maxLengthBetweenTouch = CalcTouchMaxLength();
			if(Input.mouseScrollDelta != Vector2.zero)
			{
				// Each wheel step scales by 7%, e.g. a y delta of 1 gives 1.07 and -1 gives 0.93.
				rate = 1f + Input.mouseScrollDelta.y * 0.07f;
			}
			if(mIsTwoTouch)
			{
				Vector2 panMove = curTouchPosition - mTouchPrePosition;
				// On touch devices the rate is the current widest spread between touches over the
				// previous one; on the first multi-touch frame the rate stays 1 (or the wheel
				// value) and pan is left as it was.
				if(Input.touchSupported && mPreMaxLength > 0f)
				{
					rate = maxLengthBetweenTouch / mPreMaxLength;
				}
				mPanMoveNormalized = panMove / Screen.height;
			}
			mPinchRate = rate;
			mPreMaxLength = maxLengthBetweenTouch;
		}

		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Space))
		{
			mIsTouchDown = true;
		}

		mIsTouch = isTouch;
		mIsTwoTouch = isTwoTouch;
		mTouchPrePosition = curTouchPosition;
	}


	float CalcTouchMaxLength()
	{
		if (Input.touchSupported && Input.touchCount > 1)
		{
			float dis = 0f;
			for(int i=0;i<Input.touchCount;i++)
			{
				for(int ii=i+1;ii<Input.touchCount;ii++)
				{
					dis = Mathf.Max((Input.touches[i].position - Input.touches[ii].position).magnitude, dis);
				}
			}
			return dis;
		}
		return 0f;
	}

	public Vector2 GetTouchCenter()
	{
		if(Input.touchCount > 0)
		{
			Vector2 ret = Vector2.zero;
			foreach(var touch in Input.touches)
			{
				ret += touch.position;
			}
			ret /= Input.touchCount;
			return ret;
		}
		else
		{
			return Input.mousePosition;
		}
	}

	public bool IsTouch()
	{
		return mIsTouch;
	}

	public bool IsTouchDown()
	{
		return mIsTouchDown && !mIsTouchDownUsed;
	}

	public bool IsFlickDetected()
	{
		return mIsFlickDetected;
	}

	public eDirection GetFlickDirection()
	{
		return mFlickDirection;
	}

	public void SetTouchDownUsed()
	{
		mIsTouchDownUsed = true;
	}

	public Vector2 GetPinchCenter()
	{
		return mTouchPrePosition / Screen.height;
	}

	public Vector2 GetPanMoveNormalized()
	{
		return mPanMoveNormalized;
	}

	public float GetPinchRate()
	{
		return mPinchRate;
	}

	public bool IsTwoTouch()
	{
		return mIsTwoTouch;
	}

	public bool IsDecideDown()
	{
		return mIsTouchDown;
	}

	public bool IsSkipHold()
	{
		return false;
	}

	public bool IsSkipDown()
	{
		return false;
	}

	public static bool IsKeyShift()
	{
		return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
	}
}
