/*
 * Checks start-up: the NovelPanel is built, the language defaults to CnZh, five kanban are
 * counted, labels are localized and an interstitial is requested.
 */
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void StartUpBuildsUiLoadsDataAndRequestsAnAd()
	{
		Global global = Fresh.Start();
		Assert.Equal("NovelPanel", global.GetNovelPanel().name);
		Assert.Equal(eLanguage.CnZh, global.saveData.mLanguage);
		Assert.Equal(5, global.GetKanbanNum());
		Assert.NotEqual("Share_HashTag", LC.Label("Share_HashTag"));
		Assert.Contains(Fresh.Logs, l => l.StartsWith("InterstitialAd.LoadAd"));
	}
}
