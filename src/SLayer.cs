/*
 * Holds one layer's textures and transition numbers, and starts two kinds of motion through
 * SoldanexAnim and AnimationManager. changeToNext slides next in from the fade side and layer out
 * the other way. setMoveanim swings the layer out and back as a relative animation.
 */
using UnityEngine;
using System.Collections.Generic;

// LayerManager の 1 レイヤー分: 今のテクスチャ(layer)と入ってくるテクスチャ(next)
public class SLayer {
	public const int MOVEANIM_TIME_DEFAULT = 30;

	public UITexture layer;
	public UITexture next;
	public int count;
	public int transitionTime;
	public int alpha;
	public int fadeType;
	public int fadeDistance;

	// スライド系のフェードでは next がフェード側から入り、layer が反対側へ出ていく
	public void changeToNext( int time ) {
		Vector3 slide;
		switch( (LayerManager.eFadeType)fadeType ) {
		case LayerManager.eFadeType.eLeft:
			slide = new Vector3( fadeDistance, 0, 0 );
			break;
		case LayerManager.eFadeType.eRight:
			slide = new Vector3( -fadeDistance, 0, 0 );
			break;
		case LayerManager.eFadeType.eUp:
			slide = new Vector3( 0, -fadeDistance, 0 );
			break;
		case LayerManager.eFadeType.eDown:
			slide = new Vector3( 0, fadeDistance, 0 );
			break;
		// Fade types other than the four directions slide nothing.
		default:
			return;
		}

		float sec = Util.Sec( time );
		if ( next && next != layer ) {
			Transform t = next.transform;
			Vector3 to = t.localPosition;
			// next starts one slide away and moves back to where it was. With eLeft and
			// fadeDistance 100, it goes from x - 100 to x, while layer goes to x + 100.
			t.localPosition = to - slide;
			SoldanexAnim.SetNextPosRotScale( next.gameObject, to, t.localRotation, t.localScale, sec, 0.0f );
		}
		if ( layer ) {
			Transform t = layer.transform;
			SoldanexAnim.SetNextPosRotScale( layer.gameObject, t.localPosition + slide, t.localRotation, t.localScale, sec, 0.0f );
		}
	}

	public void setMoveanim( Dictionary<string, string> attributes ) {
		AnimationClip clip = getMoveanimClip( attributes );
		if ( clip && layer ) {
			// Restore is on, so the layer returns to its place afterwards. Replace is off, so a
			// swing that is already running finishes instead of restarting.
			AnimationManager.PlayOnceRelativeAnimation( layer.gameObject, clip, true, false );
		}
	}

	// x, y だけずれて戻る time フレームのクリップ
	public static AnimationClip getMoveanimClip( Dictionary<string, string> attributes ) {
		if ( !attributes.ContainsKey("x") && !attributes.ContainsKey("y") ) {
			return null;
		}
		int time = MOVEANIM_TIME_DEFAULT;
		if ( attributes.ContainsKey("time") ) {
			// time is in frames, and a missing time gives 30 frames, which Util.Sec turns into
			// seconds.
			time = int.Parse( attributes["time"] );
		}
		float sec = Util.Sec( time );

		AnimationClip clip = new AnimationClip();
		clip.name = "moveanim";
		clip.legacy = true;
		if ( attributes.ContainsKey("x") ) {
			clip.SetCurve( "", typeof(Transform), "localPosition.x", OutAndBackCurve( int.Parse( attributes["x"] ), sec ) );
		}
		if ( attributes.ContainsKey("y") ) {
			clip.SetCurve( "", typeof(Transform), "localPosition.y", OutAndBackCurve( int.Parse( attributes["y"] ), sec ) );
		}
		return clip;
	}

	static AnimationCurve OutAndBackCurve( float offset, float sec ) {
		AnimationCurve curve = new AnimationCurve();
		curve.AddKey( 0.0f, 0.0f );
		// Keys at zero, half and full time: an x of 20 peaks at 20 halfway through and comes back
		// to 0.
		curve.AddKey( sec / 2, offset );
		curve.AddKey( sec, 0.0f );
		return curve;
	}
}
