using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the engine would, on a new data path, and keeps what it logs.
public static class Fresh
{
	public static readonly List<string> Logs = new List<string>();

	static Fresh()
	{
		Application.logMessageReceived += (message, trace, type) => Logs.Add(message);
	}

	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "novel-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}

	public static Global Start(string dataPath = null, bool debugBuild = true)
	{
		Host.Reset();
		Debug.isDebugBuild = debugBuild;
		Global.isApplicationQuit = false;
		Application.persistentDataPath = dataPath ?? NewDataPath();
		Logs.Clear();
		Global global = Global.gi();
		Host.Frame();
		return global;
	}
}
