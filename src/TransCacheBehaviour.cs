using UnityEngine;

public abstract class TransCacheBehaviour : MonoBehaviour {

	// 派生クラスが Awake を空で隠しても、Start より前にキャッシュを用意できるように OnEnable で呼ぶ
	protected void OnEnable() {
		InitCacheField();
	}

	public abstract bool InitCacheField();
}
