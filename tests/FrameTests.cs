/*
 * Tests that drive a single Global through simulated frames, covering level loading, ads, pause,
 * play speed, waits, tooltips, relative animations, debug keys and the 3D UI panel. Each test
 * begins with Fresh.Start, which gives a reset host, a new data path, an empty log and one frame
 * already run. Host.Frame advances one frame, and the timing checks fit a step of 1/30 s. Ad and
 * sound calls are checked only by counting prefixed lines in the captured log.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using PS = Global.ePauseState;
public class FrameTests
{
	/// <summary>
	/// W yields the given coroutine and then records the frame on which it resumed, so at stays -1
	/// while that coroutine has not finished.
	/// </summary>
	class R : MonoBehaviour { public int at = -1; public IEnumerator W(Coroutine c) { yield return c; at = Time.frameCount; } }
	/// <summary>
	/// Finds a child by path under UIRoot2DNovel and returns null when it is absent, which the
	/// loading-screen check relies on.
	/// </summary>
	static Transform UI(string p) => GameObject.Find("UIRoot2DNovel").transform.Find(p);
	/// <summary>
	/// Counts the captured log lines that start with the prefix, e.g. "BannerView.LoadAd", which is
	/// how the tests count ad calls.
	/// </summary>
	static int Ads(string s) => Fresh.Logs.FindAll(l => l.StartsWith(s)).Count;
	static AnimationState Play(GameObject go)
	{
		// The legacy clip clamps at its end: local x rises from 0 to 10 over 0.2 s, which is six
		// frames at 1/30 s, and then holds at 10.
		var c = new AnimationClip { wrapMode = WrapMode.ClampForever, legacy = true };
		var k = new AnimationCurve();
		k.AddKey(0, 0);
		k.AddKey(0.2f, 10);
		c.SetCurve("", typeof(Transform), "localPosition.x", k);
		return AnimationManager.PlayOnceRelativeAnimation(go, c, false, true);
	}
	[Fact]
	public void LoadLevelChangesSceneBehindLoadingScreen()
	{
		var g = Fresh.Start();
		var junk = new GameObject("junk");
		// A cached effect is reparented under NovelPanel and hidden; the load is expected to
		// destroy it even though NovelPanel itself survives.
		var kept = EffectManager.gi().ShotCached(new GameObject("fx"), Vector3.zero, Quaternion.identity);
		kept.transform.parent = UI("NovelPanel");
		kept.gameObject.SetActive(false);
		g.MyLoadLevel("S1", -1, 2);
		Assert.True(g.IsLoadingLevel());
		Assert.NotNull(UI("Loading(Clone)"));
		// A second load while one is in progress only logs a line and is dropped, so the stage
		// ends as S1, not S2.
		g.MyLoadLevel("S2");
		Assert.Contains(Fresh.Logs, l => l.StartsWith("call MyLoadLvel"));
		// After 14 frames the old stage is still current, and the switch lands on the next frame.
		Host.Frames(14);
		Assert.Equal("Main", g.GetStageName());
		Host.Frame();
		Assert.False(g.IsLoadingLevel());
		Assert.Equal("S1", g.GetStageName());
		Assert.Equal("Main", g.GetPreLevel());
		// A destroyed Unity object converts to false, so these checks assert that the load
		// destroyed the objects.
		Assert.False(junk);
		Assert.False(kept);
		Assert.True(g && UI("NovelPanel"));
		// The loading screen outlives the stage switch by two frames.
		Host.Frames(2);
		Assert.Null(UI("Loading(Clone)"));
	}
	[Fact]
	public void BannerMovesFpsPanelAndInterstitialIsShownThenRequestedAgain()
	{
		var g = Fresh.Start();
		var fps = UI("FPSPanel");
		Assert.True(g.RequestBanner(AdPosition.Bottom));
		// A bottom banner moves the FPS panel to (-200,-300) and a top banner moves it to
		// (-200,-360); hiding the banner leaves the panel where it is.
		Assert.Equal(new Vector3(-200, -300, 0), fps.localPosition);
		// Repeating a request for the same position returns true but loads no second ad.
		Assert.True(g.RequestBanner(AdPosition.Bottom));
		Assert.Equal(1, Ads("BannerView.LoadAd"));
		g.RequestBanner(AdPosition.Top);
		Assert.Equal(new Vector3(-200, -360, 0), fps.localPosition);
		g.RequestBanner(AdPosition.Bottom);
		g.HideBanner();
		Assert.Equal(new Vector3(-200, -360, 0), fps.localPosition);
		Assert.Equal(3, Ads("BannerView.Hide"));
		// RequestInterstitial is false here, while TryShowOrRequestInterstitial returns true and
		// gives one Show and two LoadAd lines in all, counting the one from start-up.
		Assert.False(g.RequestInterstitial());
		Assert.True(g.TryShowOrRequestInterstitial());
		Assert.Equal(2, Ads("InterstitialAd.LoadAd"));
		Assert.Equal(1, Ads("InterstitialAd.Show"));
	}
	[Fact]
	public void AdsCountDownAndNoAdRequestsAndShowsNothing()
	{
		var g = Fresh.Start();
		// The interstitial countdown fires on the second update after start.
		Assert.False(g.UpdateAndCheckIsNextShowInterstitial());
		Assert.True(g.UpdateAndCheckIsNextShowInterstitial());
		g = Fresh.Start();
		// With NoAd owned, every ad call returns false and logs nothing; the log is cleared first
		// so that only these calls are counted.
		g.saveData.EnableItem(eStoreItem.NoAd);
		g.HideBanner();
		Fresh.Logs.Clear();
		Assert.False(g.RequestBanner(AdPosition.Bottom));
		Assert.False(g.RequestInterstitial());
		Assert.False(g.TryShowOrRequestInterstitial());
		Assert.False(g.UpdateAndCheckIsNextShowInterstitial());
		Assert.Equal(0, Ads("Banner") + Ads("Interstitial"));
	}
	[Fact]
	public void PauseStopsParticlesAndLoopSoundsButModel()
	{
		var g = Fresh.Start();
		var go = new GameObject("p");
		var ps = go.AddComponent<ParticleSystem>();
		var a = go.AddComponent<AudioSource>();
		var m = new GameObject("model").AddComponent<AudioSource>();
		a.loop = m.loop = true;
		a.Play();
		m.Play();
		Assert.True(g.SetPauseState(PS.eAllStop));
		// Setting the state it already has returns false.
		Assert.False(g.SetPauseState(PS.eAllStop));
		Assert.Equal(PS.eAllStop, g.GetPauseState());
		// The pause pauses the particles and stops the looping source on p, while the looping
		// source on the object named model keeps playing.
		Assert.True(ps.isPaused && !a.isPlaying && m.isPlaying);
		Assert.True(g.SetPauseState(PS.eAllActive));
		Assert.True(!ps.isPaused && a.isPlaying);
	}
	[Fact]
	public void PauseChangeLastsAFrameAndDelayedShotWaitsOutThePause()
	{
		var g = Fresh.Start();
		// The change flag holds on the frame of the change and on the next one, and clears on the
		// second frame after.
		Assert.False(g.IsChangePauseState());
		g.SetPauseState(PS.eAllStop);
		Assert.True(g.IsChangePauseState());
		Host.Frame();
		Assert.True(g.IsChangePauseState());
		Host.Frame();
		Assert.False(g.IsChangePauseState());
		var o = new GameObject("o");
		o.SetActive(false);
		// Two delayed shots of an inactive object are fired while paused. After 3 frames (0.1 s)
		// one clone exists; the other waits out the pause and appears on the third frame after
		// resuming.
		EffectManager.gi().Shot(o, Vector3.zero, Quaternion.identity, 0.1f, PS.eAllActive);
		EffectManager.gi().Shot(o, Vector3.zero, Quaternion.identity, 0.1f, PS.eAllStop);
		Host.Frames(3);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "o(Clone)");
		g.SetPauseState(PS.eAllActive);
		Host.Frames(2);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "o(Clone)");
		Host.Frame();
		Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "o(Clone)").Length);
	}
	[Fact]
	public void PlaySpeedIsProductOfRates()
	{
		var g = Fresh.Start();
		// The speed is the product of the rates, 2 × 3 × 0.5 = 3. With a 1/30 s step the scaled
		// delta is 3/30 = 0.1, and the reverse-scaled delta is (1/30)/3 = 1/90.
		g.mViewPlaySpeedDirectionRate = 2;
		g.mViewPlaySpeedSettingRate = 3;
		g.mViewPlaySpeedTimeConditionRate = 0.5f;
		Host.Frame();
		Assert.Equal(3f, g.GetViewPlaySpeed());
		Assert.Equal(0.1f, g.GetDeltaTimeWithSpeed(), 5);
		Assert.Equal(1 / 90f, g.GetDeltaTimeWithReverseSpeed(), 5);
	}
	[Fact]
	public void WaitsEndAfterCountFramesOrOnDecide()
	{
		var g = Fresh.Start();
		var r = new GameObject("r").AddComponent<R>();
		// Runs n frames while R waits on the coroutine, pressing Decide before frame decideAt, and
		// returns the frames passed until it ended, or -1 if it did not end.
		int Wait(Coroutine c, int n, int decideAt = -1)
		{
			r.at = -1;
			int f = Time.frameCount;
			r.StartCoroutine(r.W(c));
			for (int i = 1; i <= n; i++)
			{
				if (i == decideAt) Input.PressButton("Decide");
				Host.Frame();
			}
			return r.at < 0 ? -1 : r.at - f;
		}
		// 0.1 s takes three frames; WaitOrDecide(1f) would need 30 frames, but Decide pressed
		// before frame 2 ends it on frame 2.
		Assert.Equal(3, Wait(g.WaitForSeconds(0.1f), 5));
		Assert.Equal(3, Wait(g.WaitOrDecide(0.1f), 5));
		Assert.Equal(2, Wait(g.WaitOrDecide(1f), 4, 2));
		// WaitForDecide does not end by time alone; the next Decide press ends it.
		Assert.Equal(-1, Wait(g.WaitForDecide(), 40));
		Input.PressButton("Decide");
		Host.Frame();
		Assert.NotEqual(-1, r.at);
	}
	[Fact]
	public void TooltipSitsByCursorQuarterAndGrows()
	{
		var g = Fresh.Start();
		var cam = UI("2DCamera").GetComponent<Camera>();
		GameObject t = null;
		// Creates a tooltip, places it at the cursor or at p with the given alignment, and returns
		// its offset from p in NovelPanel space. Its scale starts at (0,0,1) and is one after
		// three frames.
		Vector3 Tip(Vector3 p, eAlignH h = 0, eAlignV v = 0, bool mouse = false)
		{
			t = new GameObject("t");
			t.AddComponent<TooltipPanel>();
			Input.mousePosition = p;
			if (mouse) g.SetTooltipPanel(t);
			else g.SetTooltipPanel(t, p, h, v);
			Assert.Equal(Vector3.forward, t.transform.localScale);
			Host.Frames(3);
			Assert.Equal(Vector3.one, t.transform.localScale);
			return t.transform.localPosition - g.GetNovelPanel().InverseTransformPoint(cam.ScreenToWorldPoint(p));
		}
		// Near the top right the tip sits 120 left of and 60 below the cursor; near the bottom
		// left it sits 120 right and 60 above. Explicit right/top alignment gives the down-left
		// offset even there.
		Assert.Equal(new Vector3(-120, -60), Tip(new Vector3(1000, 600), 0, 0, true));
		var old = t;
		Assert.Equal(new Vector3(120, 60), Tip(new Vector3(100, 100)));
		// Setting a new tooltip destroys the previous one, and ReleaseTooltipPanel destroys the
		// current one.
		Assert.False(old);
		Assert.Equal(new Vector3(-120, -60), Tip(new Vector3(100, 100), eAlignH.eRight, eAlignV.eTop));
		g.ReleaseTooltipPanel();
		Assert.False(t);
	}
	[Fact]
	public void GrayBackSwitchesSprite()
	{
		var g = Fresh.Start();
		var s = UI("GrayPanel/GrayBack").GetComponent<UISprite>();
		g.SetGrayBack(true);
		Assert.True(s.enabled);
		g.SetGrayBack(false);
		Assert.False(s.enabled);
	}
	[Fact]
	public void WaitStopsRelativeAnimationAtItsEndNotWhenStopped()
	{
		var g = Fresh.Start();
		var go = new GameObject("go");
		var s = Play(go);
		// The wait stops the animation at its end: after frame six the 0.2 s clip is done, x
		// returns to 0 and the state is destroyed.
		g.WaitPlayOnceRelativeAnimation(go, s);
		Host.Frames(5);
		Assert.True(go.transform.localPosition.x > 8);
		Host.Frame();
		Assert.Equal(0f, go.transform.localPosition.x);
		Assert.False(s);
		g.WaitPlayOnceRelativeAnimation(go, Play(go));
		Host.Frame();
		// After the first animation is stopped by hand, the earlier wait must not stop the new
		// one, which clamps at x = 10 past its end.
		AnimationManager.StopOnceRelativeAnimation(go);
		s = Play(go);
		Host.Frames(8);
		Assert.True(s.enabled && s.normalizedTime > 1);
		Assert.Equal(10f, go.transform.localPosition.x);
	}
	[Fact]
	public void DebugKeysToggleDrawAndSave()
	{
		var g = Fresh.Start();
		var lab = UI("FPSPanel/Label").GetComponent<UILabel>();
		// The first U press leaves debug draw, NGUI raycast debugging and the FPS label all off;
		// after a release, a second press turns all three on.
		Input.SetKey(KeyCode.U, true);
		Host.Frame();
		Assert.False(g.isDebugDraw || NGUIDebug.debugRaycast || lab.enabled);
		Input.SetKey(KeyCode.U, false);
		Input.SetKey(KeyCode.U, true);
		Host.Frame();
		Assert.True(g.isDebugDraw && NGUIDebug.debugRaycast && lab.enabled);
		// Q writes save/save.dat under the persistent data path and plays a sound.
		Input.SetKey(KeyCode.Q, true);
		Host.Frame();
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/save/save.dat"));
		Assert.Contains("PlayOneShot: Success", Fresh.Logs);
		// A restart outside a debug build leaves the FPS label disabled.
		Fresh.Start(null, false);
		Host.Frame();
		Assert.False(UI("FPSPanel/Label").GetComponent<UILabel>().enabled);
	}
	[Fact]
	public void UI3DPanelIsOnUI3DLayer()
	{
		var p = Fresh.Start().GetUI3DPanel();
		Assert.Equal(Global.LAYER_UI3D, p.gameObject.layer);
		Assert.Equal(UIUtil.UI3DDefaultScale(), p.localScale);
		Assert.Same(p, Global.gi().GetUI3DPanel());
	}
}
