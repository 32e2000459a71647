// Shared helper for the tests: a fresh save folder, the host's scene, frames and input.
using System;
using System.IO;
using System.Reflection;
using GameHost;
using UnityEngine;
using Xunit;

// the engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
	// A new empty save folder, set as the save setting.
	public static string NewSaveDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
		return dir;
	}

	// Reset the engine and the game's singletons, build the scene, run the first frame.
	public static MainGame Start()
	{
		GameScene.Reset();
		MainGame game = GameScene.Build();
		HostCommands.Frame();
		return game;
	}

	// A new save folder holding the given save lines, then the scene's start and its first second.
	public static string StartWith(params string[] saveLines)
	{
		string dir = NewSaveDir();
		File.WriteAllLines(Path.Combine(dir, "savedata.txt"), saveLines);
		Start();
		Step(1f);
		return dir;
	}

	// A field of the game's, public or private, as the screen and the map read it.
	public static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }

	public static void Step(float seconds) { HostCommands.Wait(seconds); }
	public static void Click(string componentAndMethod, string argument = null) { HostCommands.Click(componentAndMethod, argument); }
	public static void Native(string method, string argument = null) { HostCommands.Native(method, argument); }
	public static void Swipe(string way) { HostCommands.Swipe(way); HostCommands.FlushInput(); }
	public static void Back() { HostCommands.Back(); HostCommands.FlushInput(); }
	public static string Show() { return HostCommands.Show(); }
	public static string Map() { return HostCommands.Map(); }
	public static string Label(string pathSuffix) { return HostCommands.labelText(pathSuffix); }
}
