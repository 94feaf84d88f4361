/*
 * Spawns visual effects as clones of a given prefab, placed in world space or as UI children of
 * the novel panel, through a lazily created singleton. The 2D helpers load a prefab from Resources
 * and pass it through Shot2D for parenting. They then fill its child UITexture or UILabel. A
 * positive life adds an Effect and sends it SetLifeCount; zero or negative leaves the clone with
 * no Effect attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{
	private static EffectManager instance;

	private static GameObject container;

	private Dictionary<string, List<GameObject>> mCachedEffect;

	// static method to get instance of the class:
	public static EffectManager gi()
	{
		// Unity's bool check also treats a destroyed instance as absent, so a new host object is
		// created in that case too.
		if (!instance)
		{
			container = new GameObject();
			container.name = "EffectManager";
			instance = container.AddComponent<EffectManager>();
		}

		return instance;
	}

	public IEnumerator ShotCR(GameObject origin, Vector3 pos, Quaternion rot, float delay, Global.ePauseState pauseLevel)
	{
		if (delay > 0f)
		{
			// The wait follows the given pause level; with a zero or negative delay the clone is
			// made during the call itself.
			yield return StartCoroutine (AnimationManager.WaitForSecondsByPauseLevel (delay, pauseLevel));
		}
		Shot(origin, pos, rot);
	}

	public void Shot(GameObject origin, Vector3 pos, Quaternion rot, float delay, Global.ePauseState pauseLevel)
	{
		// This overload does not return the spawned object; callers that need it use the
		// three-argument Shot.
		StartCoroutine(ShotCR(origin, pos, rot, delay, pauseLevel));
	}

	public GameObject Shot(GameObject origin, Vector3 pos, Quaternion rot)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(origin, pos, rot);
		obj.SetActive(true);

		return obj;
	}

	public EffectCached ShotCached(GameObject origin, Vector3 pos, Quaternion rot)
	{
		EffectCached ret = EffectCached.Create(origin);
		ret.transform.position = pos;
		ret.transform.rotation = rot;
		return ret;
	}

	public void ClearEffectCache()
	{
		EffectCached.ClearPool();
	}

	public GameObject Shot2D(GameObject origin, Vector3 pos)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(origin, pos, Quaternion.identity);
		if (!obj.activeSelf) {
			obj.SetActive (true);
		}
		// Assigning transform.parent keeps the world transform and so rewrites localScale, hence
		// the prefab scale is saved and restored; pos is then applied again as a local position
		// under the panel.
		Vector3 orgScale = obj.transform.localScale;
		obj.transform.parent = Global.gi ().GetNovelPanel ();
		obj.transform.localPosition = pos;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = orgScale;

		return obj;
	}
	
	public GameObject Set2DByTexture(Texture2D tex, Vector3 pos, float scale = 1f)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/UITexture"));
		Transform parentNode = Global.gi ().GetNovelPanel ().transform;
		obj.GetComponent<UITexture> ().mainTexture = tex;
		obj.transform.parent = parentNode;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = Quaternion.identity;
		// The quad is sized in texture pixels times scale, e.g. a 256×128 texture at scale 0.5
		// becomes 128×64.
		obj.transform.localScale = new Vector3(tex.width * scale, tex.height * scale, 1f);
		return obj;
	}

	public GameObject Shot2DByTexture(Texture2D tex, Vector3 pos, int life)
	{
		GameObject obj = Shot2D((GameObject)Resources.Load("Prefab/Effect/Texture2D"), pos);
		GameObject childObj = obj.transform.Find("Texture").gameObject;
		childObj.GetComponent<UITexture>().mainTexture = tex;
		childObj.transform.localScale = new Vector3(tex.width, tex.height, 1f);
		if (life > 0)
		{
			obj.AddComponent<Effect>();
			obj.SendMessage("SetLifeCount",life);
		}
		return obj;
	}

	public GameObject Shot2DLabel(string str, Vector3 pos, int life = -1, float size = 20)
	{
		GameObject obj = Shot2D((GameObject)Resources.Load("Prefab/Effect/Label2D"), pos);
		obj.transform.FindChild ("Label").GetComponent<UILabel> ().text = str;
		if (life > 0) {
			obj.AddComponent<Effect> ();
			obj.SendMessage ("SetLifeCount", life);
		}
		return obj;
	}

	public GameObject Shot3DLabel(string str, Vector3 pos, Quaternion rot, int life = -1)
	{
		GameObject obj = Shot((GameObject)Resources.Load("Prefab/Effect/Label3D"), pos, rot);
		obj.transform.FindChild ("Label").GetComponent<UILabel> ().text = str;
		if (life > 0)
		{
			obj.AddComponent<Effect>();
			obj.SendMessage("SetLifeCount",life);
		}
		return obj;
	}

}
