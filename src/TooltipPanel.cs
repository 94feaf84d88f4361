/*
 * Returns a size set on the component, which is 240 by 120 unless changed.
 */
using UnityEngine;

public class TooltipPanel : MonoBehaviour {

	public Vector2 mSize = new Vector2( 240, 120 );

	public Vector2 GetSize() {
		return mSize;
	}
}
