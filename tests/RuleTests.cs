/*
 * Tests single rules of the game directly on its singletons: level completion and wrap-around, map
 * pointer states, tutorial help choice, drift bonus points, boost filling, drift scoring,
 * out-of-time handling, the coin pool and ranking. Most tests start a race with a level 3 save,
 * let it run briefly, then call the rule's method or set private fields through Game.Field and
 * read the result back. The map helper reloads the map with the first-visit flag set, so the
 * splash screen is skipped.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules and branches that the game rests on.
public class RuleTests
{
	/// <summary>
	/// The level 3 save pairs that several tests pass to Game.Start.
	/// </summary>
	static readonly (string, int) level3 = ("currentLevel", 3), display3 = ("DisplayLevel", 3);

	[Fact]
	public void LevelComplete_SavesTheNext_WrapsAfterTheLast_RaisesAndCapsDifficulty()
	{
		Game.Start();
		LevelManager.instance.levelComplete();
		Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("DisplayLevel"));
		Assert.Equal(0.55f, Game.Race.difficulty, 3);

		Game.Load("Level3");
		Game.Race.difficulty = 0.98f;
		LevelManager.instance.levelComplete();
		// Completing the last level wraps currentLevel and SelectedLevel back to 1 and counts one
		// loop.
		Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("loopCount"));
		Game.Load("Level1");
		// 0.98 plus any raise would pass 1, and the next race reads exactly 1, so the difficulty
		// is capped. The played level number keeps counting to 4.
		Assert.Equal(1f, Game.Race.difficulty);
		Assert.Equal(4, LevelManager.instance.playingLevelNum);
	}

	static LP_PointerScript[] map(params (string, int)[] saves)
	{
		Game.Start(saves);
		// Game.Start set the flag to false, so this sets it back to true before the map loads.
		typeof(LevelProgressionHandler).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Game.Load("LevelProgression");
		Assert.False(LevelProgressionHandler.instance.splashScreen.activeSelf);
		return LevelProgressionHandler.instance.LP_Pointers;
	}

	[Fact]
	public void Map_PointerStates_WithoutAWin_AfterAWin_AndPastThePointerSeven()
	{
		LP_PointerScript[] pointers = map(("SelectedLevel", 3), display3);
		Assert.True(pointers[1].isCompleted && pointers[1].completeStamp.activeSelf);
		Assert.False(pointers[2].isCompleted || pointers[2].isLocked);
		Assert.True(pointers[3].isLocked);

		pointers = map(("SelectedLevel", 3), display3, ("isLevelComplete", 1));
		Assert.False(pointers[1].completeStamp.activeSelf);
		Game.Wait(1f);
		Assert.True(pointers[1].isCompleted && pointers[1].completeStamp.activeSelf);
		Assert.True(pointers[2].shatteredLock.activeSelf && !pointers[2].lockImg.activeSelf && !pointers[2].isLocked);
		Assert.Contains("stamp", Game.Output);

		pointers = map(("SelectedLevel", 9), ("DisplayLevel", 9));
		Assert.False(pointers[8].isCompleted || pointers[8].isLocked);
		Assert.Equal("09", pointers[8].locationLevelNumber.text);
		Assert.True(pointers[9].isLocked && pointers[0].isLocked);
		// With level 9 selected, pointer 8 shows "09" and is the current one. Pointer 0 is
		// relabelled "11" and locked, so the first pointer is reused past the tenth level.
		Assert.Equal("11", pointers[0].locationLevelNumber.text);
		Assert.Equal(-10.75f, LevelProgressionHandler.instance.mapParts[2].position.x, 3);
	}

	[Fact]
	public void Help_DriftOnLevel1_FlipOnLevel2_NoneOnLevel3_DriftAfterThreeLosses()
	{
		// Each row gives the display level, the loss count and whether drift help and flip help
		// are expected on.
		foreach (var (display, losses, drift, flip) in new[] { (1, 0, true, false), (2, 0, false, true), (3, 0, false, false), (3, 3, true, false) })
		{
			Game.Start(("DisplayLevel", display), ("lossCount", losses));
			Assert.Equal(drift, Game.Race.driftHelpEnabled);
			Assert.Equal(flip, Game.Race.flipHelpEnabled);
			Assert.Equal(drift, HelpHandler.instance.enabled);
		}
	}

	[Fact]
	public void DriftPercentEffect_FullBonusFromThreeQuartersOfDifficulty_HalfBelow()
	{
		Game.Start(level3, display3);
		Game.Do("down", "wait 1.2");
		TimeBarController bar = TimeBarController.instance;
		Game.Field(bar, "currentDriftingBonus", 0.2f);
		bar.driftPercentEffect(37.5f, 1);
		Assert.Equal(0.2f, (float)Game.Field(bar, "completedDriftsPoints"), 4);
		Game.Field(bar, "currentDriftingBonus", 0.2f);
		bar.driftPercentEffect(37f, 2);
		// The first call adds the whole 0.2 bonus. The second, with 37 instead of 37.5, adds half
		// of it, giving 0.2 + 0.1 = 0.3. The bonus is then cleared to 0.
		Assert.Equal(0.3f, (float)Game.Field(bar, "completedDriftsPoints"), 4);
		Assert.Equal(0f, (float)Game.Field(bar, "currentDriftingBonus"));
	}

	[Fact]
	public void Boost_TakesThreeFills_IgnoresFillsWhileBoosting_AndRestoresSpeed()
	{
		Game.Start(level3, display3);
		Game.Do("down", "wait 1.5", "up");
		BoostController boost = BoostController.instance;
		boost.fillBoost();
		boost.fillBoost();
		Game.Wait(1f);
		Assert.False(boost.boosting);
		boost.fillBoost();
		Game.Wait(1f);
		// The third fill starts the boost. The race's private boostFactor reads 1.5 while boosting
		// and returns to 1 after the boost ends.
		Assert.True(boost.boosting);
		Assert.Equal(1.5f, (float)Game.Field(Game.Race, "boostFactor"));
		float fill = boost.fillValue;
		boost.fillBoost();
		// A fill during the boost leaves the fill value unchanged.
		Assert.Equal(fill, boost.fillValue);
		Game.Until(() => !boost.boosting, 6f);
		Assert.Equal(1f, (float)Game.Field(Game.Race, "boostFactor"));
	}

	[Fact]
	public void Drift_FewerConesIsImperfect_GoodEnoughFills_NoneFillsNothing()
	{
		Game.Start(level3, display3);
		Game.Do("down");
		Game.Until(() => TweenController.countHitCones == 1);
		// Releasing after the first cone gives a drift that is good enough but not perfect: 2 to 4
		// cones, the incomplete effect and no perfect sound. It leaves the boost fill at 0.332.
		Game.Do("up");
		Game.Until(() => !Game.Player.carPos.IsInDriftZone);
		Game.Wait(0.1f);
		Assert.InRange(TweenController.countHitCones, 2, 4);
		Assert.True(CamPathScript.instance.incompleteDriftEff.activeSelf);
		Assert.DoesNotContain("sound: Fx_Perfect", Game.Output);
		Assert.Equal(0.332f, BoostController.instance.fillValue, 3);
		Game.Until(() => Game.Player.carPos.IsInDriftZone);
		Game.Until(() => !Game.Player.carPos.IsInDriftZone);
		// The next zone, driven through without pressing, hits no cones and adds nothing to the
		// fill.
		Assert.Equal(0, TweenController.countHitCones);
		Assert.Equal(0.332f, BoostController.instance.fillValue, 3);
	}

	[Fact]
	public void OutOfTime_ActsOnce()
	{
		Game.Start(level3, display3, ("lossCount", 1));
		Game.Do("down", "wait 1.5");
		TimeBarController.instance.StartCoroutine(Game.Race.outOfTime());
		TimeBarController.instance.StartCoroutine(Game.Race.outOfTime());
		// Two coroutines start back to back, yet lossCount rises only from 1 to 2.
		Assert.False(Game.Race.race);
		Assert.Equal(2, PlayerPrefs.GetInt("lossCount"));
	}

	[Fact]
	public void Pool_UnknownKeyAndEmptyPoolGiveNull_AReturnedCoinIsReused()
	{
		Game.Start();
		ObjectPoolHandler pool = ObjectPoolHandler.instance;
		Assert.Null(pool.activatePoolObject("GEM", Vector3.zero));
		Assert.Contains("Key does not match with any Pool-KEY", Game.Output);
		CoinScript coin = pool.activatePoolObject("COIN", Vector3.zero);
		pool.deactivatePoolObject("COIN", coin);
		// A returned coin is the next one handed out.
		Assert.Same(coin, pool.activatePoolObject("COIN", Vector3.one));
		for (int i = 1; i < 20; i++)
			Assert.NotNull(pool.activatePoolObject("COIN", Vector3.one));
		// Counting the reused coin, 20 coins are active after the loop, and the 21st request gets
		// null.
		Assert.Null(pool.activatePoolObject("COIN", Vector3.one));
		Assert.Contains("All objects in Pool have been utilized", Game.Output);
	}

	[Fact]
	public void Ranking_FollowsProgressAlongTheTrack()
	{
		Game.Start(level3, display3);
		Game.Do("down", "wait 1.5", "up");
		TweenController.OppCar[] opps = Game.Race.oppCars;
		Game.Player.pathPercentage = 0.5f;
		opps[0].pathPercentage = 0.1f;
		opps[1].pathPercentage = 0.6f;
		opps[2].pathPercentage = 0.3f;
		Game.Wait(0.04f);
		// Expected ranks by progress: opponent 1 at 0.6 is first, the player at 0.5 second,
		// opponent 2 at 0.3 third, and opponent 0 at 0.1 fourth. The short wait gives the ranking
		// one frame to update.
		Assert.Equal(new[] { "4", "1", "3", "2" }, opps.Select(c => c.rankCard.text).Append(Game.Player.rankCard.text));
	}
}
