// Plays the game headless: a command a line on standard input (down, up, wait SECONDS, music, sound,
// spawncoin, destroycoin); prints a status line each second of play.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every input line runs the simulation or changes its state before the next line is read, so the
/// output depends only on the commands, not on real time.
/// </summary>
public static class Program
{
	/// <summary>
	/// Every wait advances the game in fixed steps of one thirtieth of a second, however long the
	/// real work takes.
	/// </summary>
	const float frame = 1f / 30f;
	/// <summary>
	/// Set by down and cleared by up; while it is set, press repeats touchPadDown before every
	/// simulated frame.
	/// </summary>
	static bool held;
	static float clock;

	public static void Main()
	{
		Begin();
		string line;
		// Console.ReadLine gives null at end of input, which ends the session.
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>Builds the scenes and opens the first, as the player starts the game.</summary>
	public static void Begin()
	{
		// Reset here so that Begin can start a fresh session when called again.
		held = false;
		clock = 0f;
		Scenes.Register();
		StandInHost.LoadFirstScene();
	}

	public static void Command(string line)
	{
		// Empty entries are dropped, so repeated spaces are harmless and a blank line does
		// nothing.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "down": held = true; press(); break;
			case "up": held = false; if (TweenController.instance) TweenController.instance.touchpad.touchPadUp(); break;
			// A wait whose number is missing or does not parse in invariant culture falls through
			// to default and is reported as unknown.
			case "wait": if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) wait(seconds); else goto default; break;
			case "music": SoundManager.instance.ButtonSound(); SoundManager.instance.ToggleMusic(); break;
			case "sound": SoundManager.instance.ButtonSound(); SoundManager.instance.ToggleSound(); break;
			case "spawncoin": if (Scenes.poolTest) Scenes.poolTest.spawnCoin = true; break;
			case "destroycoin": if (Scenes.poolTest) Scenes.poolTest.destroyCoin = true; break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static void press()
	{
		if (held && TweenController.instance) TweenController.instance.touchpad.touchPadDown();
	}

	static void wait(float seconds)
	{
		// Subtracting half a frame rounds the step count to the nearest frame: wait 1 runs 30
		// frames, because t is about 0.967 on the last pass, below 0.983, and then reaches 1.0,
		// which stops the loop.
		for (float t = 0f; t < seconds - frame / 2f; t += frame)
		{
			press();
			StandInHost.RunFrame(frame);
			clock += frame;
			// clock gathers float error, so a status line is printed when it lies within half a
			// frame of a whole second, once every 30 frames.
			if (Math.Abs(clock - Math.Round(clock)) < frame / 2f) status();
		}
	}

	static void status()
	{
		// Scenes.names is indexed by the loaded level number, so its order must match the order in
		// which Scenes.Register adds the scenes.
		string text = string.Format(CultureInfo.InvariantCulture, "[{0,5:F1}s] {1}", clock, Scenes.names[Application.loadedLevel]);
		TweenController race = TweenController.instance;
		if (race)
		{
			TweenController.TweenCar player = race.playerCar;
			string timeBar = TimeBarController.instance ? TimeBarController.instance.timeBar.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "-";
			string boost = BoostController.instance ? BoostController.instance.bar.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + (BoostController.instance.boosting ? " boosting" : "") : "-";
			// Only rows whose name text is not empty appear on the board.
			string board = string.Join(", ", RankPalleteScript.instance.racerRankPallete.Where(row => row.playerName.text != "").Select(row => row.playerName.text + " " + row.playerTime.text));
			text += string.Format(CultureInfo.InvariantCulture, " race={0} progress={1:F3} driftZone={2} air={3} timeBar={4} coins={5} boost={6} rank={7} timeScale={8:F2} board=[{9}]",
				race.race ? "on" : "off", player.pathPercentage, player.carPos.IsInDriftZone ? "yes" : "no", player.carPos.carInAir ? "yes" : "no",
				timeBar, ScoreManager.instance.totalScore, boost, player.carRank, Time.timeScale, board);
		}
		Console.WriteLine(text);
	}
}
