/*
 * Counts down a frame lifetime given by SetLifeCount. At zero it deactivates an object that has
 * EffectCached, which returns it to the pool, and destroys any other. A negative count never
 * expires.
 */
using UnityEngine;

public class Effect : MonoBehaviour {
	int mLifeCount = -1;

	// SendMessage("SetLifeCount", frames) で呼ばれる
	public void SetLifeCount( int life ) {
		mLifeCount = life;
	}

	void Update() {
		if ( mLifeCount < 0 ) {
			return;
		}
		mLifeCount--;
		if ( mLifeCount <= 0 ) {
			mLifeCount = -1;
			// キャッシュされたエフェクトは破棄せずにプールへ戻す
			if ( GetComponent<EffectCached>() ) {
				gameObject.SetActive( false );
			} else {
				Destroy( gameObject );
			}
		}
	}
}
