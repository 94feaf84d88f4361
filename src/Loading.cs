/*
 * Fades a UIWidget cover in over mEaseInTime frames and holds it opaque until LoadEnd. It then
 * fades the cover out over mEaseOutTime frames and destroys the object. IsLoadViewReady becomes
 * true once the fade-in is complete and stays true only until LoadEnd. A zero ease-in time shows
 * full alpha at once, and a zero fade-out time destroys the object immediately.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	public const int EASE_TIME_DEFAULT = 15;

	UIWidget mCover;
	int mEaseInTime = EASE_TIME_DEFAULT;
	int mEaseOutTime = EASE_TIME_DEFAULT;
	int mCount;
	bool mIsLoadEnd;

	void Awake() {
		mCover = GetComponent<UIWidget>();
		mCover.alpha = 0.0f;
	}

	// -1 でデフォルトのフレーム数
	public void SetEaseTime( int inFrames, int outFrames ) {
		mEaseInTime = ( inFrames < 0 ) ? EASE_TIME_DEFAULT : inFrames;
		mEaseOutTime = ( outFrames < 0 ) ? EASE_TIME_DEFAULT : outFrames;
		ApplyAlpha();
	}

	public bool IsLoadViewReady() {
		return !mIsLoadEnd && mCount >= mEaseInTime;
	}

	public void LoadEnd() {
		mIsLoadEnd = true;
		mCount = mEaseOutTime;
		if ( mCount <= 0 ) {
			Destroy( gameObject );
			return;
		}
		ApplyAlpha();
	}

	void Update() {
		if ( !mIsLoadEnd ) {
			if ( mCount < mEaseInTime ) {
				mCount++;
			}
		} else {
			mCount--;
			if ( mCount <= 0 ) {
				Destroy( gameObject );
				return;
			}
		}
		ApplyAlpha();
	}

	void ApplyAlpha() {
		int easeTime = mIsLoadEnd ? mEaseOutTime : mEaseInTime;
		mCover.alpha = ( easeTime <= 0 ) ? 1.0f : Mathf.Clamp01( (float)mCount / easeTime );
	}
}
