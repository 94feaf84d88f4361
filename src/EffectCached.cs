/*
 * Pools copies of effect objects, keyed by their origin. Create reuses an inactive copy from the
 * origin's list when there is one; otherwise it instantiates a new copy and records the origin on
 * it. OnDisable puts a copy that has an origin back into the list, and OnDestroy takes it out.
 * Deactivating an effect, as Effect does at the end of its life, is therefore how a copy returns
 * to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCached : MonoBehaviour {
	// origin => 再利用を待っている非アクティブなコピー
	private static Dictionary<GameObject, List<EffectCached>> sPool = new Dictionary<GameObject, List<EffectCached>>();

	GameObject mOrigin;

	public static EffectCached Create( GameObject origin ) {
		List<EffectCached> pool;
		if ( sPool.TryGetValue( origin, out pool ) ) {
			while( pool.Count > 0 ) {
				EffectCached cached = pool[pool.Count - 1];
				pool.RemoveAt( pool.Count - 1 );
				// Entries that were destroyed, or that were reactivated elsewhere, are dropped
				// from the list instead of being reused.
				if ( cached && !cached.gameObject.activeSelf ) {
					cached.gameObject.SetActive( true );
					return cached;
				}
			}
		}

		GameObject obj = (GameObject)Object.Instantiate( origin );
		obj.SetActive( true );
		EffectCached ret = obj.GetComponent<EffectCached>();
		if ( !ret ) {
			ret = obj.AddComponent<EffectCached>();
		}
		ret.mOrigin = origin;
		return ret;
	}

	// 待機中のコピーを破棄してプールを空にする
	public static void ClearPool() {
		var pools = sPool;
		sPool = new Dictionary<GameObject, List<EffectCached>>();
		foreach( var pool in pools.Values ) {
			foreach( var cached in pool ) {
				if ( cached ) {
					cached.mOrigin = null;
					Destroy( cached.gameObject );
				}
			}
		}
	}

	// 非アクティブになったらプールへ戻る
	void OnDisable() {
		if ( !mOrigin ) {
			return;
		}
		List<EffectCached> pool;
		if ( !sPool.TryGetValue( mOrigin, out pool ) ) {
			pool = new List<EffectCached>();
			sPool[mOrigin] = pool;
		}
		if ( !pool.Contains( this ) ) {
			pool.Add( this );
		}
	}

	void OnDestroy() {
		List<EffectCached> pool;
		if ( (object)mOrigin != null && sPool.TryGetValue( mOrigin, out pool ) ) {
			pool.Remove( this );
		}
		mOrigin = null;
	}
}
