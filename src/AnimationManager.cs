/*
 * Plays animation clips as offsets from an object's current local position, and waits for a number
 * of frames while respecting a pause level. PlayOnceRelativeAnimation plays the clip on a fresh
 * dummy object and adds a RelativeAnimationPlayer to it. Each frame, that player copies the start
 * position plus the dummy's local position onto the target. The static sPlayings table maps each
 * target to its one live player, so a second request either returns the running state or stops the
 * old player and replaces it. A player leaves the table when it ends, is stopped, loses its target
 * or is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationManager {

	// 再生中の相対アニメーション: 動かす対象 => ダミー側のプレイヤー
	private static Dictionary<GameObject, RelativeAnimationPlayer> sPlayings = new Dictionary<GameObject, RelativeAnimationPlayer>();

	// pauseLevel 以下のポーズ状態のフレームだけを数えて待つ
	public static IEnumerator WaitForSecondsByPauseLevel( float sec, Global.ePauseState pauseLevel ) {
		// Util.Count turns the seconds into frames. Frames where the pause state is above
		// pauseLevel are not counted, so the wait stretches across a pause.
		int count = Util.Count(sec);
		while( count > 0 ) {
			yield return null;
			if ( Global.gi().GetPauseState() <= pauseLevel ) {
				count--;
			}
		}
	}

	// clip の位置カーブを go の今の位置からの相対移動として一度再生する
	//	isRestoreOnEnd: 再生が終わったら go を開始位置に戻す (false なら最後のオフセットのまま)
	//	isReplaceRunning: 再生中のものがあれば止めて差し替える (false なら再生中のものを続け、その状態を返す)
	public static AnimationState PlayOnceRelativeAnimation( GameObject go, AnimationClip clip, bool isRestoreOnEnd, bool isReplaceRunning ) {
		RelativeAnimationPlayer playing;
		if ( sPlayings.TryGetValue( go, out playing ) && playing ) {
			if ( !isReplaceRunning ) {
				return playing.GetState();
			}
			playing.Stop();
		}

		// ダミーがクリップを再生し、その localPosition を go の開始位置に足す
		GameObject dummy = new GameObject( go.name + "_RelativeAnimation" );
		// An identity transform makes the dummy's localPosition equal to the clip's curve values,
		// which Update reads back as the offset.
		SoldanexVec.LocalAllIdentity( dummy.transform );
		AnimationState state = SoldanexAnim.PlayClip( dummy, clip, PlayMode.StopAll );
		RelativeAnimationPlayer player = dummy.AddComponent<RelativeAnimationPlayer>();
		player.Setup( go, state, isRestoreOnEnd );
		sPlayings[go] = player;
		return state;
	}

	// 止めて go を開始位置に戻す
	public static void StopOnceRelativeAnimation( GameObject go ) {
		RelativeAnimationPlayer playing;
		if ( sPlayings.TryGetValue( go, out playing ) && playing ) {
			playing.Stop();
		}
	}

	public class RelativeAnimationPlayer : MonoBehaviour {
		GameObject mTarget;
		Animation mAnimation;
		AnimationState mState;
		Vector3 mStartPos;
		bool mIsRestoreOnEnd;
		bool mIsEnd;

		public void Setup( GameObject target, AnimationState state, bool isRestoreOnEnd ) {
			mTarget = target;
			mAnimation = GetComponent<Animation>();
			mState = state;
			mStartPos = target.transform.localPosition;
			mIsRestoreOnEnd = isRestoreOnEnd;
		}

		public AnimationState GetState() {
			return mState;
		}

		public void Stop() {
			End( true );
		}

		void End( bool isRestore ) {
			if ( Finish( isRestore ) ) {
				Destroy( gameObject );
			}
		}

		bool Finish( bool isRestore ) {
			if ( mIsEnd ) {
				return false;
			}
			mIsEnd = true;
			if ( mTarget ) {
				// On a natural end without restore, the target keeps the last offset: its start
				// position plus the dummy's final local position.
				mTarget.transform.localPosition = isRestore ? mStartPos : mStartPos + transform.localPosition;
			}
			RelativeAnimationPlayer playing;
			// The (object) cast compares references rather than using Unity's destroyed-object
			// test, so the entry is still removed after the target was destroyed. The playing ==
			// this check leaves alone an entry that now belongs to a replacement player.
			if ( (object)mTarget != null && sPlayings.TryGetValue( mTarget, out playing ) && playing == this ) {
				sPlayings.Remove( mTarget );
			}
			return true;
		}

		void Update() {
			if ( mIsEnd ) {
				return;
			}
			if ( !mTarget ) {
				End( false );
				return;
			}
			if ( mAnimation.isPlaying ) {
				mTarget.transform.localPosition = mStartPos + transform.localPosition;
			} else {
				End( mIsRestoreOnEnd );
			}
		}

		// シーン切り替えなどでダミーごと消された時も go を戻す
		void OnDestroy() {
			Finish( true );
		}
	}
}
