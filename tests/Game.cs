/*
 * Drives the game for the xunit tests through Program and StandInHost. Start resets the host,
 * writes the given PlayerPrefs pairs and swaps Console output and error for StringWriters, so
 * later asserts can search the printed "sound:" and "haptic:" lines. It then starts the program
 * and lets 0.1 s pass. Time moves only through Program's "wait" command, which Wait, Load and
 * Until all send. The other members read the loaded scene name, the race singleton and the player
 * car, gather components from objects not yet destroyed, and read or write private instance fields
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes through the host's hook, as a player would.
static class Game
{
	static StringWriter output, errors;

	// A new start with the given saves; the loader then opens the saved level.
	public static void Start(params (string key, int value)[] saves)
	{
		StandInHost.Reset();
		// Reset does not touch this private static flag, so Start sets it to false each time.
		// RuleTests.map sets it back to true for the other map path.
		typeof(LevelProgressionHandler).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		foreach (var save in saves) PlayerPrefs.SetInt(save.key, save.value);
		output = new StringWriter();
		Console.SetOut(output);
		errors = new StringWriter();
		Console.SetError(errors);
		Program.Begin();
		Wait(0.1f);
	}

	public static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Wait(0.1f);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Command(command);
	}

	public static void Wait(float seconds) { Program.Command("wait " + seconds.ToString(CultureInfo.InvariantCulture)); }

	public static void Until(Func<bool> condition, float seconds = 40f)
	{
		// Polls in 0.1 s steps, so the 40 s default is at most 400 waits. The assert checks the
		// condition once more after the loop, and its message names the scene it was stuck in.
		for (float t = 0f; t < seconds && !condition(); t += 0.1f) Wait(0.1f);
		Assert.True(condition(), "waited " + seconds + " s in " + Scene);
	}

	public static string Scene { get { return Scenes.names[Application.loadedLevel]; } }
	public static string Output { get { return output.ToString(); } }
	public static string Errors { get { return errors.ToString(); } }
	public static TweenController Race { get { return TweenController.instance; } }
	public static TweenController.TweenCar Player { get { return TweenController.instance.playerCar; } }

	public static List<T> All<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject g in StandInHost.objects)
			if (!g.destroyed) found.AddRange(g.GetComponents<T>());
		return found;
	}

	public static object Field(object target, string name)
	{
		// Only non-public instance fields declared on the runtime type are found. For an unknown
		// name GetField returns null, and the GetValue call then throws NullReferenceException.
		return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	public static void Field(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}
