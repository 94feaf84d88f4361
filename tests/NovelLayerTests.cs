/*
 * Tests the image, freeimage, layopt and moveanim commands of a LayerManager taken from a newly
 * instantiated NovelEngine prefab, each given a dictionary of named string arguments. The results
 * are read back from the UITexture components under NovelPanel after stepping frames. Alpha and
 * bright are given in 0–255. The expected positions show a default centre of (400,300), with z
 * equal to minus the layer number and 1 for the base layer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NovelLayerTests
{
	static GameObject eng;
	static LayerManager New()
	{
		Fresh.Start();
		eng = (GameObject)Object.Instantiate(Resources.Load("Prefab/NovelEngine"));
		Host.Frame();
		return eng.GetComponentInChildren<LayerManager>();
	}
	/// <summary>
	/// Pairs alternating keys and values, e.g. D("layer","0") gives layer → "0"; a repeated key
	/// keeps its last value.
	/// </summary>
	static Dictionary<string, string> D(params string[] a)
	{
		var d = new Dictionary<string, string>();
		for (int i = 0; i < a.Length; i += 2) d[a[i]] = a[i + 1];
		return d;
	}
	/// <summary>
	/// Passing true also returns textures on inactive children.
	/// </summary>
	static UITexture[] T() => GameObject.Find("NovelPanel").GetComponentsInChildren<UITexture>(true);
	static Vector3 P(int i) => T()[i].transform.localPosition;

	[Fact]
	public void ImageFadesInAtDefaultsAndTellsNovelEngine()
	{
		var lm = New();
		// Without time, the image fades from alpha 0 to 1 over one frame and sits at the centre.
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0"));
		Assert.Equal(0f, T()[0].alpha);
		Host.Frame();
		Assert.Equal(1f, T()[0].alpha);
		Assert.Equal("Sample0", T()[0].mainTexture.name);
		Assert.Equal(new Vector3(400, 300, 0), P(0));
	}

	[Fact]
	public void FreeimageAtDefaultTimeRemovesLayerNextFrame()
	{
		var lm = New();
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0"));
		Host.Frame();
		// At the default time, freeimage removes the texture after one frame.
		lm.doFreeimage(D("layer", "0"));
		Host.Frame();
		Assert.Empty(T());
	}

	[Fact]
	public void LayoptAtOnceAndOverTime()
	{
		var lm = New();
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0"));
		Host.Frame();
		// Without time, layopt applies at once: alpha 64 gives 64/255 and bright 128 sets red to
		// 128/255. With time 4, both are partway (about 0.63 at the midpoint) after 2 frames and
		// reach 1 after 4.
		lm.doLayopt(D("layer", "0", "alpha", "64", "bright", "128"));
		Assert.Equal(64 / 255f, T()[0].alpha, 3);
		Assert.Equal(128 / 255f, T()[0].color.r, 3);
		lm.doLayopt(D("layer", "0", "alpha", "255", "bright", "255", "time", "4"));
		Host.Frames(2);
		Assert.InRange(T()[0].alpha, 0.5f, 0.8f);
		Assert.InRange(T()[0].color.r, 0.6f, 0.9f);
		Host.Frames(2);
		Assert.Equal(1f, T()[0].alpha, 3);
		Assert.Equal(1f, T()[0].color.r, 3);
	}

	[Fact]
	public void MoveanimOnBaseMovesLayerBackAndCameraAndComesBack()
	{
		var lm = New();
		var cam = new GameObject("Cam");
		cam.AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.localRotation = Quaternion.Euler(10, 0, 0);
		var back = new GameObject("Back");
		back.transform.parent = new GameObject("PM").AddComponent<NGUIPanelManager>().transform;
		back.transform.localPosition = new Vector3(1, 2, 0);
		lm.doImage(D("storage", "Texture/Sample0", "layer", "base"));
		lm.doImage(D("storage", "Texture/Sample1", "layer", "0"));
		Host.Frame();
		// Moveanim goes out and back over its time: with time 6 the layer is at +30 after 3 frames
		// and back after 6. On the base layer it also shifts Back by 30 and turns the main camera
		// 6 degrees about y, then restores both.
		lm.doMoveanim(D("layer", "0", "y", "30", "time", "6"));
		Host.Frames(3);
		Assert.Equal(new Vector3(400, 330, 0), P(1));
		Assert.Equal(new Vector3(1, 2, 0), back.transform.localPosition);
		Assert.Equal(Quaternion.Euler(10, 0, 0), cam.transform.localRotation);
		Host.Frames(3);
		lm.doMoveanim(D("layer", "base", "x", "30", "time", "6"));
		Host.Frames(3);
		Assert.Equal(new Vector3(430, 300, 1), P(0));
		Assert.Equal(new Vector3(31, 2, 0), back.transform.localPosition);
		Assert.Equal(6f, cam.transform.localRotation.eulerAngles.y, 3);
		Host.Frames(3);
		Assert.Equal(new Vector3(400, 300, 1), P(0));
		Assert.Equal(new Vector3(400, 300, 0), P(1));
		Assert.Equal(new Vector3(1, 2, 0), back.transform.localPosition);
		Assert.Equal(Quaternion.Euler(10, 0, 0), cam.transform.localRotation);
	}

	[Fact]
	public void Image_PositionsByXYLeftTopAndPosNames()
	{
		var lm = New();
		// x and y set the position directly; left/top come out 32 and 16 higher (100,50 gives
		// 132,66), and pos right_center gives (500,300).
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0", "x", "10", "y", "20"));
		lm.doImage(D("storage", "Texture/Sample0", "layer", "1", "left", "100", "top", "50"));
		lm.doImage(D("storage", "Texture/Sample0", "layer", "2", "pos", "right_center"));
		Assert.Equal(new Vector3(10, 20, 0), P(0));
		Assert.Equal(new Vector3(132, 66, -1), P(1));
		Assert.Equal(new Vector3(500, 300, -2), P(2));
	}

	[Fact]
	public void Image_SecondImageInheritsAndCrossFadesToLayerAlpha()
	{
		var lm = New();
		// The first image sets the layer's alpha and bright to 128. The second keeps the layer's
		// position and crossfades: halfway through 4 frames both are at 64/255, and then only
		// Sample0 remains at 128/255.
		lm.doImage(D("storage", "Texture/Sample1", "layer", "0", "x", "10", "y", "20", "time", "4", "alpha", "128", "bright", "128"));
		Host.Frames(4);
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0"));
		Host.Frames(2);
		var t = T();
		Assert.Equal(2, t.Length);
		Assert.Equal(64 / 255f, t[0].alpha, 3);
		Assert.Equal(64 / 255f, t[1].alpha, 3);
		Assert.Equal(new Vector3(10, 20, 0), P(1));
		Host.Frames(2);
		t = T();
		Assert.Single(t);
		Assert.Equal("Sample0", t[0].mainTexture.name);
		Assert.Equal(128 / 255f, t[0].alpha, 3);
		Assert.Equal(128 / 255f, t[0].color.r, 3);
		lm.doImage(D("storage", "Texture/Sample1", "layer", "0", "left", "0"));
		Assert.Equal(32f, P(1).x);
	}

	[Fact]
	public void Image_SlideFadesMoveTexturesOverFadedistance()
	{
		var lm = New();
		// A slide up starts 600 above its resting y of 300 and arrives after 8 frames. With
		// fadedistance 100 and time 4, after 2 frames the old texture is 50 right and the new one
		// 50 left of centre.
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0", "fadetype", "up"));
		Assert.Equal(900f, P(0).y);
		Host.Frames(8);
		Assert.Equal(300f, P(0).y);
		lm.doImage(D("storage", "Texture/Sample1", "layer", "0", "fadetype", "left", "fadedistance", "100", "time", "4"));
		Host.Frames(2);
		Assert.Equal(450f, P(0).x);
		Assert.Equal(350f, P(1).x);
		Host.Frames(2);
		Assert.Equal(400f, P(0).x);
		Assert.Single(T());
	}

	[Fact]
	public void Image_FlipsGiveWhatTheirNamesSay()
	{
		var lm = New();
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0"));
		lm.doImage(D("storage", "Texture/Sample0", "layer", "1", "fliplr", "true"));
		lm.doImage(D("storage", "Texture/Sample0", "layer", "2", "flipud", "true"));
		lm.doImage(D("storage", "Texture/Sample0", "layer", "3", "fliplr", "true", "flipud", "true"));
		// Each entry is uvRect.y, uvRect.height and y rotation: fliplr turns the texture 180
		// degrees about y, flipud inverts the UV rect vertically, and the two combine.
		Assert.Equal(new[] { "0,1,0", "0,1,180", "1,-1,0", "1,-1,180" }, T().Select(t => t.uvRect.y + "," + t.uvRect.height + "," + System.Math.Round(t.transform.localRotation.eulerAngles.y)));
	}

	[Fact]
	public void MissingStorageAndUnknownLayerChangeNothing()
	{
		var lm = New();
		lm.doImage(D("storage", "Texture/Sample0", "layer", "0", "time", "4"));
		Host.Frames(4);
		// A missing texture or an unknown layer leaves the shown image unchanged.
		lm.doImage(D("storage", "Texture/None", "layer", "1"));
		lm.doImage(D("storage", "Texture/None", "layer", "0"));
		lm.doFreeimage(D("layer", "5"));
		lm.doLayopt(D("layer", "5", "alpha", "0"));
		lm.doMoveanim(D("layer", "5", "x", "9"));
		Host.Frame();
		Assert.Single(T());
		Assert.Equal(1f, T()[0].alpha);
		Assert.Equal(new Vector3(400, 300, 0), P(0));
		Assert.Equal("Sample0", T()[0].mainTexture.name);
		// This layer fades out to half alpha after one frame and is gone two frames later.
		lm.doFreeimage(D("layer", "0"));
		Host.Frame();
		Assert.Equal(0.5f, T()[0].alpha, 2);
		Host.Frames(2);
		Assert.Empty(T());
	}
}
