/*
 * Checks what EffectManager spawns. Copies land under the novel panel or at world positions, and
 * textures and labels are sized and filled. Delayed shots wait for frames, life counts end
 * effects, and cached copies are reused only while they are inactive.
 */
using UnityEngine;
using Xunit;
public class EffectTests
{
	static Vector3 P = new Vector3(10, 20, 0);
	/// <summary>
	/// Counts every Transform in the scene, so a spawned copy shows up as one more.
	/// </summary>
	static int N() => Object.FindObjectsOfType<Transform>().Length;
	[Fact]
	public void ShotsSpawnPrefabsAtPos()
	{
		Transform np = Fresh.Start().GetNovelPanel();
		var m = EffectManager.gi();
		var tex = new Texture2D(256, 128);
		var a = m.Shot2DByTexture(tex, P, 0).transform;
		Assert.Equal(np, a.parent);
		Assert.Equal(P, a.localPosition);
		Assert.Same(tex, a.Find("Texture").GetComponent<UITexture>().mainTexture);
		Assert.Equal(new Vector3(256, 128, 1), a.Find("Texture").localScale);
		var b = m.Shot2DLabel("hi", P).transform;
		Assert.Equal(np, b.parent);
		Assert.Equal(P, b.localPosition);
		Transform bl = b.Find("Label");
		Assert.Equal("hi", bl.GetComponent<UILabel>().text);
		var r = Quaternion.Euler(0, 90, 0);
		var c = m.Shot3DLabel("yo", P, r).transform;
		Assert.Equal(P, c.position);
		Assert.Equal(r, c.rotation);
		Assert.Equal("yo", c.Find("Label").GetComponent<UILabel>().text);
		Host.Frame();
		// The 2D label starts below its rest position and is back at y 0 after 30 more frames.
		Assert.True(bl.localPosition.y < 0);
		Host.Frames(30);
		Assert.Equal(0f, bl.localPosition.y);
	}
	[Fact]
	public void ShotActivatesCopyShot2DKeepsScaleTextureSizedDelayZeroAtOnce()
	{
		Transform np = Fresh.Start().GetNovelPanel();
		np.localScale = Vector3.one * 2;
		var m = EffectManager.gi();
		var o = new GameObject("o");
		o.SetActive(false);
		o.transform.localScale = new Vector3(2, 3, 4);
		Assert.True(m.Shot(o, P, Quaternion.identity).activeSelf);
		var s = m.Shot2D(o, P);
		Assert.True(s.activeSelf);
		Assert.Equal(np, s.transform.parent);
		Assert.Equal(P, s.transform.localPosition);
		// The copy keeps the source's own scale even though the panel above it is scaled by 2.
		Assert.Equal(new Vector3(2, 3, 4), s.transform.localScale);
		var t = m.Set2DByTexture(new Texture2D(256, 128), P, 0.5f).transform;
		Assert.Equal(np, t.parent);
		Assert.Equal(P, t.localPosition);
		// A scale of 0.5 on a 256 by 128 texture gives 128 by 64.
		Assert.Equal(new Vector3(128, 64, 1), t.localScale);
		int n = N();
		m.Shot(o, P, Quaternion.identity, 0f, Global.ePauseState.eAllActive);
		Assert.Equal(n + 1, N());
		m.Shot(o, P, Quaternion.identity, 0.1f, Global.ePauseState.eAllActive);
		// A delay of 0.1 spawns nothing at once; the copy appears within the next 10 frames.
		Assert.Equal(n + 1, N());
		Host.Frames(10);
		Assert.Equal(n + 2, N());
	}
	[Fact]
	public void LifeCountEndsEffectAndCacheReusesInactiveCopy()
	{
		Fresh.Start();
		var m = EffectManager.gi();
		var a = m.Shot2DLabel("a", P, 2);
		var b = m.Shot3DLabel("b", P, Quaternion.identity);
		Host.Frame();
		Assert.True(a);
		Host.Frame();
		// An effect with a life count of 2 survives one frame and is destroyed after the second.
		Assert.False(a);
		Host.Frames(30);
		Assert.True(b);
		GameObject o = new GameObject("o"), o2 = new GameObject("o2");
		var e = m.ShotCached(o, P, Quaternion.identity);
		e.gameObject.AddComponent<Effect>().SetLifeCount(1);
		Host.Frame();
		// A cached effect that ends is deactivated, not destroyed.
		Assert.True(e && !e.gameObject.activeSelf);
		Assert.NotSame(e, m.ShotCached(o2, P, Quaternion.identity));
		e.gameObject.SetActive(true);
		Assert.NotSame(e, m.ShotCached(o, P, Quaternion.identity));
		e.gameObject.SetActive(false);
		var e2 = m.ShotCached(o, Vector3.one, Quaternion.identity);
		// Only an inactive copy of the same source is reused, and reuse reactivates it and moves
		// it.
		Assert.Same(e, e2);
		Assert.True(e.gameObject.activeSelf);
		Assert.Equal(Vector3.one, e.transform.position);
		e.gameObject.SetActive(false);
		m.ClearEffectCache();
		// Clearing the cache destroys the kept copy.
		Assert.False(e);
		Assert.NotSame(e, m.ShotCached(o, P, Quaternion.identity));
	}
}
