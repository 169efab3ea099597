/*
 * Each test starts a fresh game with Game.Start and the PlayerPrefs pairs it needs, plays it
 * through "down", "up" and "wait" commands, and checks public state on the game's singletons
 * (UiManager, TweenController, CamPathScript and others). It also searches the console text that
 * sound and haptic calls print. A test that starts several runs calls Game.Start again, which
 * resets the host, so no state passes from one run to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each thing the game does, played through the example's scenes.
public class PlayTests
{
	[Fact]
	public void StartUp_OpensTheSavedLevel_AndResetClearsSaves()
	{
		Game.Start(("currentLevel", 2));
		Assert.Equal("Level2", Game.Scene);

		// Builds a two-scene world by hand: a loader with resetPlayerPrefs on, and an empty
		// Level1. After one frame, loadedLevel 1 and a currentLevel of 0 show that the saved 2 was
		// cleared instead of opened.
		StandInHost.Reset();
		PlayerPrefs.SetInt("currentLevel", 2);
		StandInHost.AddScene("LevelLoader", () => new GameObject("Loader").AddComponent<LevelLoaderScript>().resetPlayerPrefs = true);
		StandInHost.AddScene("Level1", () => { });
		StandInHost.LoadFirstScene();
		StandInHost.RunFrame(0.1f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("currentLevel"));
	}

	[Fact]
	public void RaceStart_WaitsForTheTouch_ThenMusicUiAndOpponentsSpeedUp()
	{
		Game.Start();
		Game.Wait(1f);
		Assert.False(UiManager.instance.raceUI.activeSelf);
		Game.Do("down", "wait 0.5");
		// Half a second after the touch, the race UI is up but the race flag is still false. The
		// following Until waits for it to turn true.
		Assert.True(UiManager.instance.startRace && UiManager.instance.raceUI.activeSelf && !Game.Race.race);
		Assert.Contains("sound: BgDriveSound", Game.Output);
		Game.Until(() => Game.Race.race);
		TweenController.OppCar opp = Game.Race.oppCars[0];
		float before = opp.pathPercentage;
		Game.Wait(0.5f);
		float slow = opp.pathPercentage - before;
		Game.Until(() => CamPathScript.instance.isCameraReset);
		before = opp.pathPercentage;
		Game.Wait(0.5f);
		// Compares the opponent's progress over two equal 0.5 s windows, before and after the
		// camera reset. For example, 0.01 and then 0.02 gives a ratio of 2.0, inside the required
		// 1.8 to 2.2.
		Assert.InRange((opp.pathPercentage - before) / slow, 1.8f, 2.2f);
	}

	[Fact]
	public void Driving_MovesCarsCamerasLabels_AndTimeBetweenZones()
	{
		Game.Start(("currentLevel", 3), ("DisplayLevel", 3));
		Game.Do("down", "wait 2");
		Vector3 start = Game.Player.car.transform.position;
		float wheel = Game.Player.carBody.wheel_RearLeft.transform.localEulerAngles.x;
		Game.Wait(1f);
		Assert.True(Game.Player.car.transform.position.z > start.z + 10f);
		// A forward.z above 0.99 keeps the car within about 8 degrees of the world +z axis.
		Assert.True(Game.Player.car.transform.forward.z > 0.99f);
		Assert.NotEqual(wheel, Game.Player.carBody.wheel_RearLeft.transform.localEulerAngles.x);
		Assert.InRange(Vector3.Distance(Game.All<CustomFollow>()[0].transform.position, Game.Player.car.transform.position), 5f, 25f);
		Assert.All(Game.All<LabelLookAt>(), label => Assert.NotEqual(0f, label.transform.eulerAngles.y));
		// Waits for the player to enter a drift zone and leave it. One second after that, the time
		// scale must be above 1.1.
		Game.Until(() => Game.Player.carPos.IsInDriftZone);
		Game.Until(() => !Game.Player.carPos.IsInDriftZone);
		Game.Wait(1f);
		Assert.True(Time.timeScale > 1.1f);
	}

	[Fact]
	public void Drifting_KnocksConesIntoCoins_AndFillsTheTimeBar()
	{
		Game.Start(("currentLevel", 3), ("DisplayLevel", 3));
		Game.Do("down");
		Game.Until(() => Game.Race.playerDrifting);
		Game.Wait(0.5f);
		CarBodyScript body = Game.Player.carBody;
		Assert.True(body.rearLeft_driftParticles.activeSelf && body.rearRight_Skidtrail.activeSelf);
		// During the drift, the car body's local x must be shifted below -1.
		Assert.True(body.carMainParent.transform.localPosition.x < -1f);
		Assert.True(CamPathScript.instance.driftMapCam.gameObject.activeSelf);
		Assert.True(Game.All<CustomFollow>()[0].cam.fieldOfView < 70f);
		Assert.Contains(Game.All<DriftAreaTrigger>(), area => area.GetComponent<MeshRenderer>().material == area.post_DriftMat);
		Game.Until(() => !Game.Player.carPos.IsInDriftZone);
		Game.Wait(0.1f);
		Assert.Equal(5, ScoreManager.instance.totalScore);
		Assert.Equal("5", UiManager.instance.scoreText.text);
		Assert.Contains("haptic: ImpactLight", Game.Output);
		Assert.Contains("sound: Fx_Cone", Game.Output);
		Assert.Contains("sound: Fx_Perfect", Game.Output);
		Assert.True(CamPathScript.instance.perfectBlast.activeSelf);
		// The fill the bar would have if 1.15 times the player's share of the finish distance were
		// drained. For example, path 0.2 with finish 0.8 gives 1 - 1.15 * 0.25 = 0.7125, so the
		// bar must be above 0.8125.
		float drained = 1f - 1.15f * Game.Player.pathPercentage / Game.Race.finishPercentage;
		Assert.True(TimeBarController.instance.fillValue > drained + 0.1f);

		Game.Start(("currentLevel", 3), ("DisplayLevel", 3));
		body = Game.Player.carBody;
		// The second run clears both skid trail references before drifting. The particles must
		// still turn on, and nothing may be written to the error stream.
		body.rearLeft_Skidtrail = body.rearRight_Skidtrail = null;
		Game.Do("down");
		Game.Until(() => Game.Race.playerDrifting);
		Game.Wait(0.5f);
		Assert.True(body.rearLeft_driftParticles.activeSelf);
		Assert.Empty(Game.Errors);
	}

	[Fact]
	public void Boost_ComesAfterThreeGoodDrifts_AndEnds()
	{
		Game.Start(("currentLevel", 3), ("DisplayLevel", 3));
		Game.Do("down");
		Game.Until(() => BoostController.instance && BoostController.instance.boosting);
		float before = Game.Player.pathPercentage;
		Game.Wait(0.5f);
		// Scales the progress change in 0.5 s by 400 and by the time scale. For example, 0.0375
		// gained at time scale 1 gives 0.0375 * 400 / 0.5 = 30.
		Assert.InRange((Game.Player.pathPercentage - before) * 400f / 0.5f / Time.timeScale, 28f, 32f);
		Game.Until(() => !BoostController.instance.boosting, 8f);
		Assert.False(BoostController.instance.bar.enabled);
	}

	[Fact]
	public void TimeBar_DrainsWithoutDrifting_ThenTheLevelRestarts()
	{
		Game.Start(("currentLevel", 3), ("DisplayLevel", 3));
		// Holds for 2 s, then releases and waits 2 s more, so the player drives without drifting.
		Game.Do("down", "wait 2", "up", "wait 2");
		Assert.Matches(@"^00:\d\d:\d\d$", TimeBarController.instance.timerText.text);
		// Keeps the race object of the lost run. A different instance appearing within 2 s, while
		// the scene is still Level3, shows that the level was reloaded.
		TweenController lost = Game.Race;
		Game.Until(() => !lost.race);
		Assert.True(Game.Player.pathPercentage < Game.Race.finishPercentage);
		Assert.Equal(1, PlayerPrefs.GetInt("lossCount"));
		Game.Until(() => Game.Race != lost, 2f);
		Assert.Equal("Level3", Game.Scene);
	}

	[Fact]
	public void Jumps_FlyFlipAndLand_AndCrashesThud()
	{
		Game.Start(("currentLevel", 2));
		Game.Do("down");
		Game.Until(() => Game.Player.carPos.carInAir);
		// While the car is in the air, time runs slower than normal.
		Assert.True(Time.timeScale < 1f);
		Game.Wait(0.5f);
		Assert.NotEqual(0f, Game.Player.carBody.carModel_RollPivot.transform.localEulerAngles.x);
		Game.Until(() => !Game.Player.carPos.carInAir);
		Game.Wait(0.1f);
		Assert.Equal(0f, Game.Player.carBody.carModel_RollPivot.transform.localEulerAngles.x);
		Assert.Contains("sound: Fx_Land", Game.Output);
		Assert.Contains("haptic: ImpactMedium", Game.Output);
		Assert.Contains("sound: Fx_CrashThud", Game.Output);
		Assert.Contains("haptic: ImpactHeavy", Game.Output);
	}

	[Fact]
	public void Opponents_KeepLanesAndRanks_AndTheBoardNamesThem()
	{
		Game.Start();
		Game.Do("down", "wait 4");
		// Sorting the four rank card strings must give exactly 1 to 4, so no rank is shared or
		// skipped. Sorting strings works here because each rank is a single digit.
		Assert.Equal(new[] { "1", "2", "3", "4" }, Game.Race.oppCars.Select(c => c.rankCard.text).Append(Game.Player.rankCard.text).OrderBy(r => r));
		// The first opponent's lane offset must differ from -3.
		Assert.NotEqual(-3f, Game.Race.oppCars[0].carBody.carMainParent.transform.localPosition.x);
		Game.Until(() => Game.Race.oppCars.Any(c => c.lookAtTargetTrigger.isNearDriftZone));
		Game.Until(() => Game.Player.carPos.trackFinished);
		Game.Wait(2f);
		RankPalleteScript.PlayerTime[] rows = RankPalleteScript.instance.racerRankPallete;
		Assert.Contains(rows, row => row.playerName.text == "You" && row.playerTime.text.StartsWith("00:"));
		Assert.Contains(rows, row => OpponentsNameScript.opponentNames.Contains(row.playerName.text));
	}

	[Fact]
	public void Finishing_SavesTheNextLevel_ThenShowsTheMap()
	{
		Game.Start();
		Game.Do("down");
		Game.Until(() => Game.Player.pathPercentage > Game.Race.finishPercentage - 0.005f);
		// The precision argument 1 rounds both values to one decimal, so any time scale that
		// rounds to 1.5 passes.
		Assert.Equal(1.5f, Time.timeScale, 1);
		Game.Until(() => Game.Player.carPos.trackFinished);
		Game.Wait(0.1f);
		Assert.True(CamPathScript.instance.setScoreParticleSystem.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedLevel"));
		// Right after finishing, the saves already point to level 2 while Level1 is still loaded.
		// The map scene must follow within 4 s.
		Assert.Equal("Level1", Game.Scene);
		Game.Until(() => Game.Scene == "LevelProgression", 4f);
	}

	[Fact]
	public void LevelMap_ShowsProgress_MovesThere_AndLoadsTheLevel()
	{
		Game.Start(("SelectedLevel", 2), ("DisplayLevel", 2), ("isLevelComplete", 1));
		Game.Load("LevelProgression");
		LP_PointerScript[] pointers = LevelProgressionHandler.instance.LP_Pointers;
		Assert.True(LevelProgressionHandler.instance.splashScreen.activeSelf);
		Assert.True(pointers[0].isCompleted && pointers[0].completeStamp.activeSelf);
		Assert.False(pointers[1].isCompleted || pointers[1].isLocked);
		Assert.True(pointers[2].isLocked && pointers[2].lockImg.activeSelf);
		// With this save, the tenth pointer stays hidden.
		Assert.False(pointers[9].gameObject.activeSelf);
		Assert.Equal("02", pointers[1].locationLevelNumber.text);
		Game.Wait(2.45f);
		Assert.False(LevelProgressionHandler.instance.splashScreen.activeSelf);
		// InRange needs the camera holder's x to lie between the current pointer's picture x and
		// 0, so it has moved part of the way toward that picture.
		Assert.InRange(LevelProgressionHandler.instance.camHolder.position.x, pointers[1].locationPic.transform.position.x, 0f);
		Game.Wait(0.7f);
		Assert.Contains("sound: Fx_Stamp", Game.Output);
		Assert.Equal("Level2", Game.Scene);
	}

	[Fact]
	public void UiLevelMap_NumbersPointers_MovesTheMarker_AndLoadsTheLevel_AlsoAfterTheLoopWraps()
	{
		// The three cases are: selected and display level 3 loads Level3; selected 1 with display
		// 4 loads Level1; and display 10 with no selected level also loads Level1.
		foreach ((int level, (string, int)[] saves) in new[] { (3, new[] { ("SelectedLevel", 3), ("DisplayLevel", 3) }), (1, new[] { ("SelectedLevel", 1), ("DisplayLevel", 4) }), (1, new[] { ("DisplayLevel", 10) }) })
		{
			Game.Start(saves);
			Game.Load("LevelProgression");
			LevelProgress map = Game.All<LevelProgress>()[0];
			Assert.Equal(new[] { "01", "02", "03" }, map.LP_Pointers.Take(3).Select(p => p.locationLevelNumber.text));
			Game.Wait(2.1f);
			// The map marker is expected at the level's picture holder offset by (50, 100, 0),
			// within 0.5 units.
			Vector3 target = map.locationPic_holders[level - 1].transform.position + new Vector3(50f, 100f, 0f);
			Assert.True(Vector3.Distance(map.player.position, target) < 0.5f);
			Game.Wait(0.6f);
			Assert.Equal("Level" + level, Game.Scene);
		}
	}

	[Fact]
	public void Tutorial_DriftHelpOnLevel1_FlipHelpOnLevel2()
	{
		Game.Start();
		Game.Do("down");
		Game.Until(() => UiManager.instance.inZoneHelp.activeSelf && UiManager.instance.driftHelpFinger.activeSelf);
		Game.Do("up", "wait 0.1");
		// Releasing during the drift help shows the incomplete-drift help and sets the time scale
		// to 0. The next touch puts it back to 1.
		Assert.True(UiManager.instance.incompleteDriftHelp.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Game.Do("down", "wait 0.1");
		Assert.Equal(1f, Time.timeScale);
		Game.Until(() => UiManager.instance.postDriftHelp.activeSelf);

		Game.Start(("currentLevel", 2), ("DisplayLevel", 2));
		Game.Do("down");
		Game.Until(() => UiManager.instance.flipHelpFinger.activeSelf);
		Game.Until(() => !Game.Player.carPos.carInAir);
		Game.Wait(0.1f);
		Assert.False(UiManager.instance.flipHelpFinger.activeSelf || Game.Race.flipHelpEnabled);
	}

	[Fact]
	public void Sound_TogglesAreSaved_AndSilenceEverything()
	{
		Game.Start();
		Game.Do("music", "sound");
		// Splitting on the text gives one more piece than there are matches, so two button clicks
		// give three pieces.
		Assert.Equal(2, Game.Output.Split("sound: commonButtonSound").Length - 1);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicPreference"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundPreference"));
		Game.Load("Level1");
		// Loading Level1 after the toggles still reports both sound and music off, so the settings
		// outlive the scene change.
		Assert.True(SoundManager.IsSoundOff() && SoundManager.IsMusicOff());
		Game.Do("down", "wait 3");
		Assert.DoesNotContain("sound: BgDriveSound", Game.Output);
		Assert.DoesNotContain("sound: Fx_Crash", Game.Output);
		Assert.DoesNotContain("sound: Fx_Cone", Game.Output);
		Game.Do("sound");
		// With sound back on, the two cone hits must leave both cone audio sources playing.
		Game.Until(() => ScoreManager.instance.totalScore == 2);
		Assert.True(SoundManager.instance.coneAudioSource.isPlaying && SoundManager.instance.coneAudioSource2.isPlaying);
		SoundManager.StopSfx(null);
		Game.Do("music");
		SoundManager.PlayMusic(SoundManager.instance.BgDriveSound);
		Assert.True(SoundManager.instance.musicAudio.isPlaying);
		SoundManager.StopMusic(SoundManager.instance.BgDriveSound);
		Assert.False(SoundManager.instance.musicAudio.isPlaying);

		// Starts with music off and toggles it on mid-race, so the drive music starts late.
		Game.Start(("MusicPreference", 0));
		Game.Do("down", "wait 2", "music");
		Assert.Contains("sound: BgDriveSound", Game.Output);
		Assert.True(SoundManager.instance.musicAudio.isPlaying);
	}

	[Fact]
	public void PoolTest_SpawnsAndReturnsCoins_AndSaysWhenThereIsNone()
	{
		Game.Start();
		// Destroying before any spawn must print the "No coin Spawned" message.
		Game.Do("destroycoin", "wait 0.1");
		Assert.Contains("No coin Spawned", Game.Output);
		Game.Do("spawncoin", "wait 0.1");
		CoinScript coin = Scenes.poolTest.transform.GetChild(0).GetComponent<CoinScript>();
		Assert.True(coin.gameObject.activeSelf);
		Game.Do("destroycoin", "wait 0.1");
		Assert.False(coin.gameObject.activeSelf);
	}

	[Fact]
	public void OpponentNames_ShuffledIndexesAreDistinct_AndReadBack()
	{
		Game.Start();
		OpponentsNameScript.shuffleOpponentIndexes(3);
		var picked = OpponentsNameScript.getSelectedOpponentsIndexes(3);
		Assert.Equal(string.Join(";", picked) + ";", PlayerPrefs.GetString("SelectedOpponentNameIndexes"));
		// The three picked indexes must fall in three different remainders modulo 4.
		Assert.Equal(3, picked.Select(i => i % 4).Distinct().Count());

		PlayerPrefs.SetInt("SelectedFlag", 2);
		// Runs the shuffle on a task with a 5000 ms limit, so a shuffle that never returns fails
		// the test instead of hanging it. No picked index may then be 0 modulo 4.
		Assert.True(System.Threading.Tasks.Task.Run(() => OpponentsNameScript.shuffleOpponentIndexes(3)).Wait(5000));
		Assert.DoesNotContain(0, OpponentsNameScript.getSelectedOpponentsIndexes(3).Select(i => i % 4));
	}

	[Fact]
	public void CarPaint_CopiesTheMaterialToBodyAndWheels()
	{
		Game.Start();
		Material paint = new Material { color = Color.red };
		Game.Player.carBody.setCarMat(paint);
		CarBodyScript body = Game.Player.carBody;
		foreach (GameObject part in new[] { body.mainBody, body.wheel_FrontLeft, body.wheel_FrontRight, body.wheel_RearLeft, body.wheel_RearRight })
			Assert.Equal(0f, part.GetComponent<MeshRenderer>().material.color.g);
		// Red paint has green 0 on all five player parts. The opponent's body still has green 1,
		// so only the player's car was painted.
		Assert.Equal(1f, Game.Race.oppCars[0].carBody.mainBody.GetComponent<MeshRenderer>().material.color.g);
	}
}
