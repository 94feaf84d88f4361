/*
 * Slides the child named Label up into its resting place once, when the component starts.
 */
using UnityEngine;

public class LabelEffect : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	//!< 初期化
	//--------------------------------------------------------------------------------
	void Start ()
	{
		AnimationClip clip = new AnimationClip ();

		AnimationCurve curve = new AnimationCurve ();

		// Over 0.3 seconds local y rises from -1 to 0; ClampForever then holds it at 0 instead of
		// looping, and legacy is needed to play the clip through the Animation component.
		curve.AddKey (0f, -1f);
		curve.AddKey (0.3f, 0f);

		clip.SetCurve ("Label", typeof(Transform), "localPosition.y", curve);

		clip.wrapMode = WrapMode.ClampForever;
		clip.legacy = true;

		gameObject.AddComponent (typeof(Animation));
		GetComponent<Animation> ().AddClip (clip, "clip");
		GetComponent<Animation> ().Play ("clip");
	}

	public void SetLabelString( string label )
	{
		transform.Find ("Label").GetComponent<UILabel> ().text = label;
	}

	//--------------------------------------------------------------------------------
	//!< 更新
	//--------------------------------------------------------------------------------
	void Update ()
	{
	}
}
