/*
 * Each test starts the game through Global with Fresh.Start, and starts again with an earlier
 * start's persistentDataPath wherever a save must be read back. Named saves and the save-control
 * buttons start level loads, so the tests run frames with Host.Frame and Host.Frames before they
 * check progress. Results are read from the save data, from localized texts, from the log in
 * Fresh.Logs and from the quality settings.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Calls ShowSaveControlGui on every Update, so the save-control buttons are drawn when a frame
	/// runs and GUI.Click can press them.
	/// </summary>
	class Gui : MonoBehaviour { void Update() { Global.gi().ShowSaveControlGui(); } }
	static Global Named(string n) { var g = Fresh.Start(); Assert.True(g.SetupNamedSave(n)); return g; }
	/// <summary>
	/// Stores n reads under the key "k" and returns that start's data path; setting the count
	/// writes the save, which later starts or file copies reuse.
	/// </summary>
	static string SaveWith(int n) { Fresh.Start().SetNovelPathReadCounts("k", n); return Application.persistentDataPath; }

	[Fact]
	public void SaveIsReadBackByTheNextStart()
	{
		var g = Fresh.Start(); var p = Application.persistentDataPath;
		g.saveData.EnableItem(eStoreItem.NoAd); g.Save();
		Assert.True(g.GetNovelPanel().parent.Find("FPSPanel/Saving").GetComponent<UILabel>().enabled);
		Assert.True(Fresh.Start(p).saveData.HasItem(eStoreItem.NoAd));
		Assert.DoesNotContain(Fresh.Logs, l => l.StartsWith("non-chinese"));
	}

	[Fact]
	public void SaveFileIsEncodedAndKeepsTheLanguageWhichTheStartForcesBack()
	{
		var g = Fresh.Start(); var p = Application.persistentDataPath; var f = p + "/save/save.dat";
		g.TryChangeLanguage(eLanguage.UsEn); g.Save();
		Assert.NotEqual(new byte[] { 0, 1, 0, 0, 0 }, File.ReadAllBytes(f).Take(5));
		using (var s = File.OpenRead(f))
			Assert.Equal(eLanguage.UsEn, ((SaveData)new BinaryFormatter().Deserialize(new EncryptionStream(s))).mLanguage);
		Assert.Equal(eLanguage.CnZh, Fresh.Start(p).saveData.mLanguage);
	}

	[Fact]
	public void WithoutSaveDatTheAndroidExternalThenFilesSaveIsRead()
	{
		// Each save.dat is added to p in turn: android-files alone gives 2, adding
		// android-external gives its 1, and adding save/ gives 2 again, so save/ wins over
		// android-external, which wins over android-files.
		string a = SaveWith(1), b = SaveWith(2), p = Fresh.NewDataPath();
		void Put(string from, string dir) { Directory.CreateDirectory(p + dir); File.Copy(from + "/save/save.dat", p + dir + "/save.dat"); }
		Put(b, "/android-files/save"); Assert.Equal(2, Fresh.Start(p).GetNovelPathReadCounts("k"));
		Put(a, "/android-external/save"); Assert.Equal(1, Fresh.Start(p).GetNovelPathReadCounts("k"));
		Put(b, "/save"); Assert.Equal(2, Fresh.Start(p).GetNovelPathReadCounts("k"));
	}

	[Fact]
	public void ReadCountsAreSavedWhenSet()
	{
		var g = Fresh.Start(SaveWith(4));
		Assert.Equal(4, g.GetNovelPathReadCounts("k"));
		Assert.Equal(0, g.GetNovelPathReadCounts("j"));
		// An unknown key and a null key both read as zero.
		Assert.Equal(0, g.GetNovelPathReadCounts(null));
	}

	[Fact]
	public void ChangedLanguageChangesLookups()
	{
		var g = Fresh.Start();
		Assert.True(g.IsNeedCnZhFont()); Assert.NotNull(g.GetCnZhFont());
		Assert.True(g.TryChangeLanguage(eLanguage.UsEn));
		Assert.Equal("UsEn", g.GetLanguageStr()); Assert.Equal("Juggling", LC.Label("Title")); Assert.False(g.IsNeedCnZhFont());
	}

	[Fact]
	public void SameLanguageIsRefusedAndBroadcastReappliesKeptLabels()
	{
		var g = Fresh.Start(null, false);
		// Asking for the language already in use is refused, and CnZh does not count as the
		// default language.
		Assert.False(g.TryChangeLanguage(eLanguage.CnZh)); Assert.False(MyLocalize.IsDefaultLanguage());
		// Builds a label whose authored text is localized by the key Title; keep sets
		// mDontDestroy.
		UILabel L(bool keep) { var go = new GameObject(); var l = go.AddComponent<UILabel>(); l.text = "authored"; var z = go.AddComponent<LabelLocalizer>(); z.mKey = "Title"; z.mDontDestroy = keep; return l; }
		UILabel k = L(true), d = L(false); Host.Frame();
		Assert.Equal("杂耍", k.text);
		g.TryChangeLanguage(eLanguage.JpJa); g.BroadcastLangChanged();
		Assert.True(MyLocalize.IsDefaultLanguage());
		// After the switch to the default JpJa, the kept label is back to its authored text while
		// the other still shows the CnZh title, so the broadcast reached only the kept one.
		Assert.Equal("authored", k.text); Assert.Equal("杂耍", d.text);
	}

	[Fact]
	public void ProgressOfANamedSave()
	{
		var g = Named("2");
		Assert.Equal(2, g.CalcOpenMaxLevelIdx()); Assert.Equal(2, g.CalcClearLevelNum()); Assert.Equal(1, g.CalcClearLevelInRange(1));
		Assert.Equal(1, g.CalcMovieViewNum());
	}

	[Fact]
	public void CompletionMoviesKanbanAndCreditTexts()
	{
		var g = Named("1");
		Assert.Equal(1, g.CalcOpenMaxLevelIdx()); Assert.Equal(1, g.CalcClearLevelInRange(6));
		Assert.False(g.IsAllCompleteStage("tutorial"));
		Assert.True(g.IsMovieOpen(MovieItem.Opening)); Assert.False(g.IsMovieOpen(MovieItem.Ending)); Assert.False(g.IsMovieOpen(MovieItem.EndingAfter));
		g = Named("9");
		Assert.Equal(5, g.CalcOpenMaxLevelIdx()); Assert.Equal(6, g.CalcClearLevelNum()); Assert.Equal(3, g.CalcClearLevelInRange(3));
		Assert.True(g.IsAllCompleteStage("tutorial")); Assert.False(g.IsAllCompleteStage("none"));
		Assert.True(g.IsMovieOpen(MovieItem.Ending)); Assert.True(g.IsMovieOpen(MovieItem.EndingAfter));
		// Kanban texts are indexed from zero: index 0 is stage 1 and index 4 is stage 5, each in
		// the current language.
		g.TryChangeLanguage(eLanguage.CnZh); Assert.StartsWith("这是第1关", g.LoadKanbanText(0));
		g.TryChangeLanguage(eLanguage.UsEn); Assert.StartsWith("This is the kanban of stage 5", g.LoadKanbanText(4));
		// A text that cannot be found comes back as its own path.
		Assert.Equal("Kanban/none.txt", MyLocalize.LoadText("Kanban/none.txt"));
		Assert.StartsWith("Credits", g.LoadCreditText().text);
	}

	[Fact]
	public void ShareCollectionLogsCountsHashtagAndUrl()
	{
		Named("2").ShareCollection();
		// The logged line is "Share: ", then the Share_Collection label filled with the eight
		// counts, then " #" with the hashtag label, a space and the app URL.
		Assert.Contains("Share: " + string.Format(LC.Label("Share_Collection"), 0, 6, 0, 5, 1, 3, 2, 3) + " #" + LC.Label("Share_HashTag") + " " + LC.Label("Share_AppUrl"), Fresh.Logs);
	}

	[Fact]
	public void PrivilegeEnablesEveryItem()
	{
		var g = Fresh.Start(); Assert.False(g.saveData.HasItem(eStoreItem.NoAd));
		g.ApplyPrivilege(); Assert.True(g.saveData.HasItem(eStoreItem.NoAd));
	}

	[Fact]
	public void SaveControlButtonsLoadNamedSavesAndFlipAds()
	{
		var g = Fresh.Start(); var go = new GameObject(); Object.DontDestroyOnLoad(go); go.AddComponent<Gui>();
		// Presses a button, checks that one frame starts a level load, waits 60 frames for it and
		// returns the cleared-level count.
		int Click(string b) { GUI.Click(b); Host.Frame(); Assert.True(g.IsLoadingLevel()); Host.Frames(60); return g.CalcClearLevelNum(); }
		Assert.Equal(6, Click("All Comp")); Assert.Equal(1, Click("From B")); Assert.Equal(2, Click("From C"));
		Assert.Equal(3, Click("From Ex")); Assert.Equal(0, Click("Save Reset"));
		Click("Invalid Ads"); Assert.True(g.saveData.HasItem(eStoreItem.NoAd));
		Click("Valid Ads"); Assert.False(g.saveData.HasItem(eStoreItem.NoAd));
	}

	[Fact]
	public void UnknownNamedSaveWarnsAndReleaseBuildRefuses()
	{
		var g = Named("9"); Host.Frames(60);
		// An unknown name is still accepted and starts a load, logs Cannot Find 7 and leaves save
		// 9's cleared count at 6.
		Assert.True(g.SetupNamedSave("7")); Assert.True(g.IsLoadingLevel());
		Assert.Contains(Fresh.Logs, l => l.Contains("Cannot Find 7")); Assert.Equal(6, g.CalcClearLevelNum());
		Host.Frames(60); Debug.isDebugBuild = false;
		// Outside a debug build the name is refused at once, no load starts and progress stays at
		// 6.
		Assert.False(g.SetupNamedSave("0")); Assert.False(g.IsLoadingLevel()); Assert.Equal(6, g.CalcClearLevelNum());
	}

	[Fact]
	public void QualityFollowsTheSave()
	{
		var g = Fresh.Start(); g.ApplyQualitySettings(); Assert.Equal(2, QualitySettings.GetQualityLevel());
		g.saveData.mSettings.mQualityLevel = eQualityLevel.eLow; g.ApplyQualitySettings();
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		// With eLow saved, IsQualityGrEq holds for eLow but not for eMiddle, so it tests whether
		// the saved level is at least the one given.
		Assert.True(g.IsQualityGrEq(eQualityLevel.eLow)); Assert.False(g.IsQualityGrEq(eQualityLevel.eMiddle));
	}
}
