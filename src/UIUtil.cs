/*
 * Gives a uniform scale of 2 divided by the screen height, so 1080 pixels become 2 units.
 */
using UnityEngine;

public static class UIUtil {
	// 画面の高さが 2 になる大きさ
	public static Vector3 UI3DDefaultScale() {
		float scale = 2.0f / Screen.height;
		return new Vector3(scale, scale, scale);
	}
}
