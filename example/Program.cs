// The start: does Unity's part (data path, frames, quit) and drives the game's own code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// The first argument, if there is one, picks the data folder; otherwise a novel-example
		// folder under the system temp path is used.
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "novel-example");
		Say("data path " + Application.persistentDataPath);

		Global global = Global.gi();
		Host.Frame();
		Say("Global started: language " + global.GetLanguageStr() + ", kanban count " + global.GetKanbanNum()
			+ ", novel panel " + global.GetNovelPanel().name);

		global.MyLoadLevel("Novel");
		int frames = 0;
		// Frames are run until the global stops reporting a level load, and frames counts how many
		// that took.
		while (global.IsLoadingLevel()) { Host.Frame(); frames++; }
		Say("scene changed from " + global.GetPreLevel() + " to " + global.GetStageName() + " behind the loading screen in " + frames + " frames");

		GameObject engine = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/NovelEngine"));
		LayerManager layers = engine.GetComponentInChildren<LayerManager>();
		// Asks layer 0 to show Texture/Sample0 with a time of 10. The loop below runs ten frames
		// and prints the texture's alpha and position after each one.
		layers.doImage(new Dictionary<string, string> { { "storage", "Texture/Sample0" }, { "layer", "0" }, { "time", "10" } });
		UITexture image = GameObject.Find("NovelPanel").GetComponentInChildren<UITexture>();
		for (int i = 0; i < 10; i++)
		{
			Host.Frame();
			Say("image alpha " + image.alpha.ToString("F2") + " at " + image.transform.localPosition);
		}

		global.Save();
		// FileInfo.Length throws if Save did not write this file.
		string save = Path.Combine(Application.persistentDataPath, "save", "save.dat");
		Say("saved " + new FileInfo(save).Length + " bytes to " + save);

		Host.Quit();
		Say("quit");
	}

	static void Say(string text)
	{
		Console.WriteLine("example: " + text);
	}
}
