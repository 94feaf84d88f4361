/*
 * Moves a GameObject's local transform toward a target over a number of frames, and plays a legacy
 * clip on an object. SetNextPosRotScale reuses or adds one PosRotScaleMover per object and
 * restarts it, so a new call replaces any running move, starting from the current pose. PlayClip
 * adds the clip to the object's Animation under its name and returns the clip's state.
 */
using UnityEngine;

public static class SoldanexAnim {

	// go の local 位置・回転・スケールを delay 秒後から seconds 秒かけて目標へ
	public static void SetNextPosRotScale( GameObject go, Vector3 localPos, Quaternion localRot, Vector3 localScale, float seconds, float delay ) {
		PosRotScaleMover mover = go.GetComponent<PosRotScaleMover>();
		if ( !mover ) {
			mover = go.AddComponent<PosRotScaleMover>();
		}
		mover.Begin( localPos, localRot, localScale, Util.Count(seconds), Util.Count(delay) );
	}

	public static AnimationState PlayClip( GameObject go, AnimationClip clip, PlayMode mode ) {
		Animation anim = go.GetComponent<Animation>();
		if ( !anim ) {
			anim = go.AddComponent<Animation>();
		}
		// A clip with no name is stored as "clip", because AddClip, Play and the indexer all look
		// it up by name.
		string clipName = string.IsNullOrEmpty( clip.name ) ? "clip" : clip.name;
		anim.AddClip( clip, clipName );
		anim.Play( clipName, mode );
		return anim[clipName];
	}

	public class PosRotScaleMover : MonoBehaviour {
		Vector3 mFromPos, mToPos, mFromScale, mToScale;
		Quaternion mFromRot, mToRot;
		Vector3 mRotDelta;
		int mDelayCount;
		int mMoveTime;
		int mCount;
		bool mIsMoving;

		public void Begin( Vector3 localPos, Quaternion localRot, Vector3 localScale, int moveTime, int delayCount ) {
			mToPos = localPos;
			mToRot = localRot;
			mToScale = localScale;
			mMoveTime = moveTime;
			mDelayCount = delayCount;
			mIsMoving = true;
			if ( mDelayCount <= 0 ) {
				StartMove();
			}
		}

		void StartMove() {
			mFromPos = transform.localPosition;
			mFromRot = transform.localRotation;
			mFromScale = transform.localScale;
			// 回転は差分のオイラー角を最短方向で補間
			Vector3 delta = ( Quaternion.Inverse(mFromRot) * mToRot ).eulerAngles;
			mRotDelta = new Vector3( ShortAngle(delta.x), ShortAngle(delta.y), ShortAngle(delta.z) );
			mCount = 0;
			if ( mMoveTime <= 0 ) {
				Finish();
			}
		}

		static float ShortAngle( float angle ) {
			angle = SoldanexMath.Mod( angle, 360f );
			return angle > 180f ? angle - 360f : angle;
		}

		void Update() {
			if ( !mIsMoving ) {
				return;
			}
			if ( mDelayCount > 0 ) {
				mDelayCount--;
				if ( mDelayCount > 0 ) {
					return;
				}
				StartMove();
				if ( !mIsMoving ) {
					return;
				}
			}

			mCount++;
			// The last step lands exactly on the target through Finish. With moveTime 4, the rates
			// used are 0.25, 0.5 and 0.75, and then the target itself.
			if ( mCount >= mMoveTime ) {
				Finish();
				return;
			}
			float rate = (float)mCount / mMoveTime;
			transform.localPosition = Vector3.Lerp( mFromPos, mToPos, rate );
			transform.localRotation = mFromRot * Quaternion.Euler( mRotDelta * rate );
			transform.localScale = Vector3.Lerp( mFromScale, mToScale, rate );
		}

		void Finish() {
			transform.localPosition = mToPos;
			transform.localRotation = mToRot;
			transform.localScale = mToScale;
			mIsMoving = false;
		}
	}
}
