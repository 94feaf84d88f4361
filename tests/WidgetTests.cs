/*
 * Tests input, localization, label and arrow widgets, transform tracing and the mapping of network
 * errors. Input is faked by setting Input fields and stepping frames, and Touches feeds one touch
 * array per frame, with an empty array acting as the release. The localization tests start in CnZh
 * and switch to JpJa, which reports itself as the default. The arrow tests read back the Line and
 * Tip renderers of the TargetArrow prefab.
 */
using UnityEngine;
using NCMB;
using Xunit;

public class WidgetTests
{
	static Touch T(float x, float y) { return new Touch { position = new Vector2(x, y) }; }
	static MyInput Touches(params Touch[][] frames)
	{
		MyInput m = MyInput.gi();
		foreach (Touch[] f in frames) { Input.touches = f; Host.Frame(); }
		return m;
	}
	static GameObject Arrow() { return (GameObject)Object.Instantiate(Resources.Load("Prefab/TargetArrow")); }
	static LineRenderer LR(GameObject a, string n) { return a.transform.Find(n).GetComponent<LineRenderer>(); }
	/// <summary>
	/// Gives the label authored text so a test can see whether the localizer overwrites it.
	/// </summary>
	static UILabel Label(out LabelLocalizer l, string key)
	{
		GameObject go = new GameObject("L");
		l = go.AddComponent<LabelLocalizer>();
		l.mKey = key;
		UILabel label = go.GetComponent<UILabel>();
		label.text = "authored";
		return label;
	}

	[Fact]
	public void PressIsTouchDownForOneFrameAndCanBeTaken()
	{
		Fresh.Start();
		MyInput m = MyInput.gi();
		// A press counts as touch-down only on its first frame; SetTouchDownUsed clears
		// touch-down, but decide-down still reports the press.
		Input.SetMouseButton(0, true);
		Host.Frame();
		Assert.True(m.IsTouchDown());
		m.SetTouchDownUsed();
		Assert.False(m.IsTouchDown());
		Assert.True(m.IsDecideDown());
		Host.Frame();
		Assert.False(m.IsDecideDown());
		Assert.True(m.IsTouch());
	}

	[Fact]
	public void FastReleaseFlicksInItsDirectionSlowDoesNot()
	{
		Fresh.Start();
		// A fast move of 100 left and 10 up is a left flick, a move of 10 left and 100 up is an up
		// flick, and a 10-pixel move is too short to flick.
		MyInput m = Touches(new[] { T(300, 300) }, new[] { T(200, 310) }, new Touch[0]);
		Assert.True(m.IsFlickDetected());
		Assert.Equal(eDirection.eLeft, m.GetFlickDirection());
		Touches(new[] { T(300, 300) }, new[] { T(290, 400) }, new Touch[0]);
		Assert.Equal(eDirection.eUp, m.GetFlickDirection());
		Touches(new[] { T(300, 300) }, new[] { T(300, 290) }, new Touch[0]);
		Assert.False(m.IsFlickDetected());
	}

	[Fact]
	public void TwoTouchesPanAndPinchWheelStepsAndSpace()
	{
		Fresh.Start();
		Input.touchSupported = true;
		// The spacing grows from 100 to 200, so the pinch rate is 2; the midpoint moves from 150
		// to 186, a pan of 36 normalized by 720.
		MyInput m = Touches(new[] { T(100, 100), T(200, 100) }, new[] { T(86, 100), T(286, 100) });
		Assert.Equal(2f, m.GetPinchRate(), 3);
		Assert.Equal(36f / 720, m.GetPanMoveNormalized().x, 4);
		Touches(new Touch[0]);
		// One wheel step down gives a pinch rate of 0.93.
		Input.mouseScrollDelta = new Vector2(0, -1);
		Host.Frame();
		Assert.Equal(0.93f, m.GetPinchRate(), 4);
		// Space counts as a touch-down only in a debug build.
		Input.SetKey(KeyCode.Space, true);
		Host.Frame();
		Assert.True(m.IsTouchDown());
		Input.SetKey(KeyCode.Space, false);
		Debug.isDebugBuild = false;
		Input.SetKey(KeyCode.Space, true);
		Host.Frame();
		Assert.False(m.IsTouchDown());
	}

	[Fact]
	public void GetFormatAndLoadTextInTheCurrentLanguage()
	{
		Fresh.Start();
		// Format fills the placeholders in order; an unknown key comes back as is, and so does the
		// path of a missing file.
		Assert.Equal("杂耍", LC.Label("Title"));
		Assert.Equal("莎草纸 1/2 看板 3/4 影片 5/6 通关 7/8", MyLocalize.Format("Share_Collection", 1, 2, 3, 4, 5, 6, 7, 8));
		Assert.StartsWith("这是第1关的看板。", MyLocalize.LoadText("Kanban/stage1.txt"));
		Assert.Equal("x", LC.Common("x"));
	}

	[Fact]
	public void FallsBackToKeyKeepsFirstRowAndReadsHeader()
	{
		Global g = Fresh.Start();
		Assert.Equal("Nope", MyLocalize.Get("Nope"));
		Assert.False(MyLocalize.Exists("Nope"));
		Assert.Equal("Kanban/none.txt", MyLocalize.LoadText("Kanban/none.txt"));
		// CnZh is not the default language; after switching to JpJa it is, and LoadText also finds
		// the file without its .txt extension.
		Assert.False(MyLocalize.IsDefaultLanguage());
		g.TryChangeLanguage(eLanguage.JpJa);
		Assert.True(MyLocalize.IsDefaultLanguage());
		Assert.StartsWith("ステージ1の看板です。", MyLocalize.LoadText("Kanban/stage1"));
	}

	[Fact]
	public void LocalizersApplyTheLanguageAndRemoveThemselves()
	{
		Fresh.Start();
		LabelLocalizer l;
		UILabel label = Label(out l, "Title");
		GameObject go = new GameObject("T");
		Texture2D tex = Resources.Load<Texture2D>("Texture/Sample1");
		// The texture is stored at the index of the CnZh enum value.
		go.AddComponent<TextureLocalizer>().mTextures[(int)eLanguage.CnZh] = tex;
		// After one frame each localizer applies its value, and the label localizer then removes
		// itself.
		Host.Frame();
		Assert.Equal("杂耍", label.text);
		Assert.True(label.GetComponent<LabelLocalizer>() == null);
		Assert.Same(tex, go.GetComponent<UITexture>().mainTexture);
	}

	[Fact]
	public void DefaultLanguageKeepsAuthoredTextOutsideDebugBuilds()
	{
		Global g = Fresh.Start();
		g.TryChangeLanguage(eLanguage.JpJa);
		// In the default language outside a debug build the authored text is kept; mDontDestroy
		// keeps the localizer so that BroadcastLangChanged in a debug build can apply the key.
		Debug.isDebugBuild = false;
		LabelLocalizer l;
		UILabel label = Label(out l, "Title");
		l.mDontDestroy = true;
		Host.Frame();
		Assert.Equal("authored", label.text);
		Debug.isDebugBuild = true;
		g.BroadcastLangChanged();
		Assert.Equal("ジャグリング", label.text);
	}

	[Fact]
	public void LabelSlidesUpIntoPlaceAndHolds()
	{
		Fresh.Start();
		GameObject go = new GameObject("E"), child = new GameObject("Label");
		child.AddComponent<UILabel>();
		child.transform.parent = go.transform;
		// The child label starts 1 unit below its place, is partway up after 5 more frames and
		// settles at 0 within 30 more.
		go.AddComponent<LabelEffect>().SetLabelString("hi");
		Host.Frame();
		Assert.Equal(-1f, child.transform.localPosition.y);
		Host.Frames(5);
		Assert.InRange(child.transform.localPosition.y, -0.9f, -0.1f);
		Host.Frames(30);
		Assert.Equal(0f, child.transform.localPosition.y, 4);
		Assert.Equal("hi", child.GetComponent<UILabel>().text);
	}

	[Fact]
	public void ArrowArchesBetweenTwoTransformsAndFollowsThem()
	{
		Fresh.Start();
		GameObject a = new GameObject("A"), b = new GameObject("B"), arr = Arrow();
		b.transform.position = new Vector3(4, 0, 0);
		// Over 60 frames the width of 1 oscillates between 0.8 and 1.2, and with a key point
		// height of 4, point 10 of the line rises 2.5–3 units.
		arr.GetComponent<TargetArrow>().SetKeyPointHeight(4);
		TransformLinker lk = arr.GetComponent<TransformLinker>();
		lk.SetFromTo(a.transform, b.transform);
		lk.SetWidth(1);
		LineRenderer line = LR(arr, "Line"), tip = LR(arr, "Tip");
		float lo = 9, hi = 0;
		for (int i = 0; i < 60; i++) { Host.Frame(); lo = Mathf.Min(lo, line.startWidth); hi = Mathf.Max(hi, line.startWidth); }
		Assert.Equal(0.8f, lo, 3);
		Assert.Equal(1.2f, hi, 3);
		Assert.InRange(line.GetPosition(10).y, 2.5f, 3f);
		Assert.Equal(new Vector3(4, 0, 0), tip.GetPosition(0));
		Assert.Equal(line.GetPosition(20), tip.GetPosition(1));
		a.transform.position = new Vector3(1, 1, 0);
		Host.Frame();
		Assert.Equal(a.transform.position, arr.transform.position);
		// Positions are local to the arrow, which follows the from transform: moving that to
		// (1,1,0) puts the target end at (3,-1,0).
		Assert.Equal(new Vector3(3, -1, 0), tip.GetPosition(0));
		// Destroying the target, or passing a null source, destroys the arrow on the next frame.
		Object.Destroy(b);
		Host.Frame();
		Assert.True(arr == null);
	}

	[Fact]
	public void ArrowToAFixedPointFromTheOrigin()
	{
		Fresh.Start();
		GameObject arr = Arrow();
		arr.GetComponent<TransformLinker>().SetFromTo(new GameObject("A").transform, new Vector3(0, 0, 5));
		Host.Frame();
		Assert.Equal(new Vector3(0, 0, 5), LR(arr, "Tip").GetPosition(0));
		Assert.True(arr != null);
		GameObject b = new GameObject("B");
		TransformLinker lk = Arrow().GetComponent<TransformLinker>();
		// Linking a transform to itself and then relinking it to a point is accepted.
		lk.SetFromTo(b.transform, b.transform);
		lk.SetFromTo(b.transform, new Vector3(2, 0, 0));
		Host.Frame();
		Assert.Equal(new Vector3(2, 0, 0), LR(lk.gameObject, "Tip").GetPosition(0));
		arr.GetComponent<TransformLinker>().SetFromTo(null, Vector3.one);
		Host.Frame();
		Assert.True(arr == null);
	}

	[Fact]
	public void DotsMoveAlongThePathAndTakeTheColour()
	{
		Fresh.Start();
		GameObject arr = Arrow(), dot = new GameObject("Dot");
		dot.AddComponent<ParticleSystem>();
		arr.GetComponent<TransformLinker>().SetFromTo(new GameObject("A").transform, new Vector3(4, 0, 0));
		TargetArrow ta = arr.GetComponent<TargetArrow>();
		ta.SetDotLinker(dot);
		// SetColor tints the dots, the tip's end colour and the line's start colour.
		ta.SetColor(Color.red);
		LineRenderer line = LR(arr, "Line");
		// With a dot linker the line is hidden and dots are added as children; child 2 starts at
		// the origin and reaches half of line point 1 after 25 frames.
		Assert.False(line.enabled);
		Assert.Equal(22, arr.transform.childCount);
		Transform d = arr.transform.GetChild(2);
		Assert.Equal(Color.red, d.GetComponent<ParticleSystem>().startColor);
		Assert.Equal(Color.red, LR(arr, "Tip").endColor);
		Assert.Equal(Color.red, line.startColor);
		Assert.Equal(Vector3.zero, d.localPosition);
		Host.Frames(25);
		Assert.Equal(line.GetPosition(1) * 0.5f, d.localPosition);
	}

	[Fact]
	public void TraceFollowsWithTheOffsetUntilTheTargetIsGone()
	{
		Fresh.Start();
		GameObject t = new GameObject("T");
		TransformTrace tr = new GameObject("F").AddComponent<TransformTrace>();
		// The follower keeps the target position plus the offset, and holds its last position once
		// the target is destroyed.
		tr.SetTraceTrans(t.transform, Vector3.up);
		t.transform.position = new Vector3(2, 0, 0);
		Host.Frame();
		Assert.Equal(new Vector3(2, 1, 0), tr.transform.position);
		Object.Destroy(t);
		Host.Frame();
		Assert.Equal(new Vector3(2, 1, 0), tr.transform.position);
	}

	[Fact]
	public void TimeoutMapsToItsLabelOtherErrorsDoNot()
	{
		string label;
		// Only the timeout message maps to a label; any other error returns false with an empty
		// label.
		Assert.True(SoldanexException.TryHandleNcmbException(new NCMBException("The request timed out"), out label));
		Assert.Equal("Error_TimeOut", label);
		Assert.False(SoldanexException.TryHandleNcmbException(new NCMBException("Other"), out label));
		Assert.Equal("", label);
	}
}
