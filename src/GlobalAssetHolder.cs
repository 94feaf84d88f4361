/*
 * Holds a font reference set on the component, with no behaviour of its own.
 */
using UnityEngine;

public class GlobalAssetHolder : MonoBehaviour {

	public Font mCnZhFont;
}
