/*
 * Registers itself as the static instance in Awake and finds its Label and Saving children. While
 * debug mode enables the FPS label, each frame shows the frame rate from Time.deltaTime.
 * StartSaving shows the Saving label for Util.Count(1.0f) frames and then hides it.
 */
using UnityEngine;

public class FPSPanel : MonoBehaviour, IUseToggleDebug {
	private static FPSPanel instance;

	UILabel mFPSLabel;
	UILabel mSavingLabel;
	int mSavingCount;

	public static FPSPanel gi() {
		return instance;
	}

	// UIRoot2DNovel と一緒に Global の Awake 中に生成されるので、ここで Global.gi() は呼ばない
	void Awake() {
		instance = this;
		mFPSLabel = transform.Find("Label").GetComponent<UILabel>();
		mSavingLabel = transform.Find("Saving").GetComponent<UILabel>();
	}

	public void SetDebugMode( bool isDebugMode ) {
		mFPSLabel.enabled = isDebugMode;
	}

	public void StartSaving() {
		mSavingCount = Util.Count(1.0f);
		mSavingLabel.enabled = true;
	}

	void Update() {
		if ( mFPSLabel.enabled && Time.deltaTime > 0.0f ) {
			mFPSLabel.text = string.Format( "FPS:{0:0.0}", 1.0f / Time.deltaTime );
		}

		if ( mSavingCount > 0 ) {
			mSavingCount--;
			if ( mSavingCount <= 0 ) {
				mSavingLabel.enabled = false;
			}
		}
	}
}
