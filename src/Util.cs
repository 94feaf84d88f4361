/*
 * Converts between 0..255 and 0..1 values, and between frames and seconds at
 * Global.FRAMERATE_DEFAULT. It also reparents a transform while keeping its local values.
 */
using UnityEngine;

public static class Util {
	// 0..255 -> 0..1
	public static float Normal( int value ) {
		return value / 255.0f;
	}

	// 0..1 -> 0..255
	public static int InvNormal( float value ) {
		return Mathf.RoundToInt(value * 255.0f);
	}

	// フレーム数 -> 秒
	public static float Sec( int frames ) {
		return (float)frames / Global.FRAMERATE_DEFAULT;
	}

	// 秒 -> フレーム数
	public static int Count( float sec ) {
		// The result is rounded to the nearest frame, so Count(Sec(n)) gives n back.
		return Mathf.RoundToInt(sec * Global.FRAMERATE_DEFAULT);
	}

	// ローカルの位置・回転・スケールを保ったまま親を付け替える
	public static void SetParentWithLocal( GameObject child, GameObject parent ) {
		child.transform.SetParent(parent ? parent.transform : null, false);
	}
}
