/*
 * Each frame moves this object to the traced transform's position plus a fixed world offset,
 * without following its rotation.
 */
using UnityEngine;

public class TransformTrace : MonoBehaviour {

	private Transform mTraceTrans;
	private Vector3 mRelativePosition;

	public void SetTraceTrans(Transform trans, Vector3 relativePosition)
	{
		mTraceTrans = trans;
		mRelativePosition = relativePosition;
	}

	void Update()
	{
		if (mTraceTrans)
		{
			transform.position = mTraceTrans.position + mRelativePosition;
		}
	}

}
