// The scenes of the game's build, made in code as Unity would load them from its scene files.
// Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene is registered with StandInHost as a builder callback; the builders create the scene's
/// objects with make, add and box and wire their public fields directly.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Assigned each time a level is built; Program checks it with Unity's bool conversion before
	/// setting its flags.
	/// </summary>
	public static PooolTest poolTest;
	/// <summary>
	/// Program reads this array by Application.loadedLevel, so the order here and the order of the
	/// AddScene calls in Register must stay the same.
	/// </summary>
	public static readonly string[] names = { "LevelLoader", "LevelProgression", "Empty", "Level1", "Level2", "Level3" };

	public static void Register()
	{
		StandInHost.AddScene(names[0], levelLoader);
		StandInHost.AddScene(names[1], levelProgression);
		// Empty builds no objects.
		StandInHost.AddScene(names[2], () => { });
		for (int level = 1; level <= 3; level++)
		{
			// The loop variable is copied so that each lambda keeps its own level; capturing level
			// itself would give every lambda the value 4 once the loop ends.
			int n = level;
			StandInHost.AddScene("Level" + n, () => buildLevel(n));
		}
	}

	static GameObject make(string name, Transform parent = null, Vector3 position = default(Vector3), bool active = true)
	{
		GameObject g = new GameObject(name);
		// worldPositionStays false makes position local to the parent; with a null parent it is a
		// world position.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		// With active false the object is created inactive; effects, help panels and the coin
		// template are made this way.
		g.SetActive(active);
		return g;
	}

	static T add<T>(string name, Transform parent = null, Vector3 position = default(Vector3), bool active = true) where T : Component
	{
		return make(name, parent, position, active).AddComponent<T>();
	}

	static BoxCollider box(GameObject g, Vector3 size, bool trigger, string tag = "Untagged")
	{
		BoxCollider c = g.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		// Every box also sets the tag, so the Untagged default overwrites any tag given to g
		// before.
		g.tag = tag;
		return c;
	}

	/// <summary>
	/// 44100 samples at 44100 Hz on one channel: a one-second mono clip, not streamed.
	/// </summary>
	static AudioClip clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

	static void levelLoader()
	{
		add<LevelLoaderScript>("LevelLoader");
		SoundManager sound = add<SoundManager>("SoundManager");
		// Reflection gives every public AudioClip field of SoundManager a clip named after the
		// field; Fx_Obstacle is an array, so it is not matched and is filled on the next line.
		foreach (var field in typeof(SoundManager).GetFields())
			if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, clip(field.Name));
		sound.Fx_Obstacle = new[] { clip("Fx_Cone1"), clip("Fx_Cone2"), clip("Fx_Cone3") };
	}

	static LP_PointerScript pointer(string name, Transform parent, Vector3 position)
	{
		LP_PointerScript p = add<LP_PointerScript>(name, parent, position);
		p.locationPic = add<SpriteRenderer>("LocationPic", p.transform);
		p.locationLevelNumber = add<TextMesh>("LevelNumber", p.transform, Vector3.up);
		p.completeStamp = make("CompleteStamp", p.transform);
		p.lockImg = make("Lock", p.transform);
		p.shatteredLock = make("ShatteredLock", p.transform, Vector3.zero, false);
		return p;
	}

	static void levelProgression()
	{
		LevelProgressionHandler map = add<LevelProgressionHandler>("LevelProgressionHandler");
		// The camera holder starts 3 up and 8 back; the main camera is its child at the local
		// origin.
		map.camHolder = make("CamHolder", null, new Vector3(0f, 3f, -8f)).transform;
		map.mainCamTransform = add<Camera>("Main Camera", map.camHolder).transform;
		map.mapParts = new Transform[3];
		map.LP_Pointers = new LP_PointerScript[10];
		for (int i = 0; i < 3; i++)
			map.mapParts[i] = make("MapPart" + i, null, new Vector3(i * 10.75f, 0f, 0f)).transform;
		// Pointer i goes to map part i*3/10 by integer division: pointers 1 to 4 in part 0, 5 to 7
		// in part 1, 8 to 10 in part 2; x = i%4*2.5-4 cycles through -4, -1.5, 1 and 3.5.
		for (int i = 0; i < 10; i++)
			map.LP_Pointers[i] = pointer("Pointer" + (i + 1), map.mapParts[i * 3 / 10], new Vector3(i % 4 * 2.5f - 4f, 0f, 0f));
		// Thirty blank sprites named LevelPic1 to LevelPic30; the textures further down are named
		// the same way.
		map.level_Pics = new Sprite[30];
		for (int i = 0; i < 30; i++)
			map.level_Pics[i] = new Sprite { name = "LevelPic" + (i + 1) };
		map.splashScreen = make("Splash", null, Vector3.zero, false);

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		LevelProgress progress = new GameObject("LevelProgress", typeof(RectTransform)).AddComponent<LevelProgress>();
		progress.transform.SetParent(canvas.transform, false);
		progress.rwBgs = new[] { add<RawImage>("Background", canvas.transform) };
		progress.rwTitleBgs = new[] { add<RawImage>("TitleBackground", canvas.transform) };
		progress.LP_Pointers = new LP_PointerScript[10];
		for (int i = 0; i < 10; i++)
			progress.LP_Pointers[i] = pointer("UIPointer" + (i + 1), progress.transform, new Vector3(i * 200f, 0f, 0f));
		progress.locationPic_holders = new RawImage[12];
		for (int i = 0; i < 12; i++)
		{
			GameObject holder = new GameObject("LocationPic" + (i + 1), typeof(RectTransform), typeof(RawImage));
			holder.transform.SetParent(progress.transform, false);
			// Holders sit 200 apart in x, at y 300 for even and y 400 for odd indices.
			holder.transform.localPosition = new Vector3(i * 200f, 300f + i % 2 * 100f, 0f);
			progress.locationPic_holders[i] = holder.GetComponent<RawImage>();
		}
		progress.player = new GameObject("PlayerMarker", typeof(RectTransform)).GetComponent<RectTransform>();
		progress.player.SetParent(progress.transform, false);
		progress.level_Pics = new Texture[30];
		for (int i = 0; i < 30; i++)
			progress.level_Pics[i] = new Texture { name = "LevelPic" + (i + 1) };
	}

	/// <summary>
	/// The track runs 400 units along z; carHeight lifts the path points and the barrier above the
	/// ground top, which is at y 0 because every ground box is centred at -0.5 with height 1.
	/// </summary>
	const float trackLength = 400f, carHeight = 0.6f;
	static readonly float[] driftZones = { 60f, 130f, 200f };

	// Level 2 jumps a gap from z 255 to 285.
	static float trackHeight(int level, float z)
	{
		// Outside level 2's hump the height is carHeight; inside, 6·sin(π(z−250)/40) rises to 6 at
		// z 270. With path points every 20 units, z 260 and 280 get about 4.24 extra and z 240 and
		// 300 get none.
		return carHeight + (level == 2 && z > 250f && z < 290f ? 6f * Mathf.Sin(Mathf.PI * (z - 250f) / 40f) : 0f);
	}

	static TweenController.TweenCar car(TweenController.TweenCar tweenCar, string name, float speed, float lane, Text rankCard, bool player)
	{
		// The root is what TweenController moves along the path; the body child is offset sideways
		// by lane, and drifting moves this body, not the root.
		GameObject root = make(name);
		GameObject main = make(name + "Body", root.transform, new Vector3(lane, 0f, 0f));
		// The player's collider is solid and tagged Player; each opponent gets a trigger collider
		// instead.
		box(main, new Vector3(2f, 1f, 4f), !player, player ? "Player" : "Untagged");
		CarBodyScript body = main.AddComponent<CarBodyScript>();
		body.carMainParent = main;
		body.carModel_DriftPivot = make("DriftPivot", main.transform);
		body.carModel_RollPivot = make("RollPivot", body.carModel_DriftPivot.transform);
		body.body_FrontPivot = make("BodyFrontPivot", body.carModel_RollPivot.transform).transform;
		body.body_RearPivot = make("BodyRearPivot", body.carModel_RollPivot.transform).transform;
		body.mainBody = add<MeshRenderer>("Body", body.body_FrontPivot).gameObject;
		GameObject[] wheels = new GameObject[4];
		Transform[] pivots = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Even i is left (x −1) and odd is right; i below 2 is front (z 1.4), the rest rear,
			// which matches the assignments below: 0 FL, 1 FR, 2 RL, 3 RR. Only rear pivots get an
			// inactive SkidTrail.
			pivots[i] = make("WheelPivot" + i, body.carModel_RollPivot.transform, new Vector3(i % 2 == 0 ? -1f : 1f, -0.4f, i < 2 ? 1.4f : -1.4f)).transform;
			if (i >= 2) make("SkidTrail", pivots[i], Vector3.zero, false);
			wheels[i] = add<MeshRenderer>("Wheel" + i, pivots[i]).gameObject;
			wheels[i].AddComponent<MeshCollider>();
		}
		body.wheel_FrontLeft = wheels[0]; body.wheel_FrontRight = wheels[1]; body.wheel_RearLeft = wheels[2]; body.wheel_RearRight = wheels[3];
		body.pivot_FrontLeft = pivots[0]; body.pivot_FrontRight = pivots[1]; body.pivot_RearLeft = pivots[2]; body.pivot_RearRight = pivots[3];
		// driftParticles is created at the scene root, not under the car.
		body.driftParticles = make("DriftParticles", null, new Vector3(0f, 0.1f, -0.3f), false);
		tweenCar.car = root;
		tweenCar.carBody = body;
		tweenCar.carPos = main.AddComponent<CarPositionStatus>();
		tweenCar.carSpeed = speed;
		tweenCar.rankCard = rankCard;
		if (player) main.AddComponent<CrashSoundEffect>();
		else add<LabelLookAt>("NameLabel", main.transform, new Vector3(0f, 2f, 0f)).gameObject.AddComponent<TextMesh>().text = name;
		// Returns the object passed in, so a caller that passes an OppCar can cast the result
		// back.
		return tweenCar;
	}

	static GameObject zonePart(string name, float z, Vector3 size, string tag)
	{
		// Every zone trigger sits at x 0, y 1, with a tagged trigger box of the given size.
		GameObject g = make(name, null, new Vector3(0f, 1f, z));
		box(g, size, true, tag);
		return g;
	}

	static void buildLevel(int level)
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		UiManager ui = canvas.AddComponent<UiManager>();
		ui.raceUI = make("RaceUI", canvas.transform, Vector3.zero, false);
		// The time bar and boost bar live under raceUI, which starts inactive until UiManager
		// shows it.
		TimeBarController timeBar = add<TimeBarController>("TimeBar", make("TimeBarGroup", ui.raceUI.transform, new Vector3(0f, 650f, 0f)).transform);
		timeBar.timeBarBG = add<RawImage>("TimeBarBG", timeBar.transform);
		timeBar.timeBar = add<Image>("TimeBarFill", timeBar.transform);
		timeBar.timerText = add<Text>("TimerText", timeBar.transform);
		BoostController boost = add<BoostController>("BoostBar", ui.raceUI.transform);
		boost.boostBG = add<RawImage>("BoostBG", boost.transform);
		boost.bar = add<Image>("BoostFill", boost.transform);
		boost.nitroImg = add<Image>("Nitro", boost.transform);
		ui.scoreText = add<Text>("Score", canvas.transform);
		ui.helpUI = make("HelpUI", canvas.transform, Vector3.zero, false);
		ui.helpBG = make("HelpBG", canvas.transform, Vector3.zero, false);
		ui.preDriftHelp = make("PreDriftHelp", ui.helpUI.transform, Vector3.zero, false);
		ui.inZoneHelp = make("InZoneHelp", ui.helpUI.transform, Vector3.zero, false);
		ui.incompleteDriftHelp = make("IncompleteDriftHelp", ui.helpUI.transform, Vector3.zero, false);
		ui.postDriftHelp = make("PostDriftHelp", ui.helpUI.transform, Vector3.zero, false);
		ui.driftHelpFinger = add<Animator>("DriftHelpFinger", ui.helpUI.transform, Vector3.zero, false).gameObject;
		ui.flipHelpFinger = add<Animator>("FlipHelpFinger", ui.helpUI.transform, Vector3.zero, false).gameObject;
		RankPalleteScript board = add<RankPalleteScript>("ResultsBoard", canvas.transform);
		// Four result rows, one for the player and one for each of the three opponents.
		board.racerRankPallete = new RankPalleteScript.PlayerTime[4];
		for (int i = 0; i < 4; i++)
			board.racerRankPallete[i] = new RankPalleteScript.PlayerTime { playerName = add<Text>("Name" + i, board.transform), playerTime = add<Text>("Time" + i, board.transform) };

		TweenController race = add<TweenController>("TweenController");
		race.touchpad = add<TouchpadController>("Touchpad", canvas.transform);
		// 0.9 of 400 puts FinishPoint at z 360 and FinishCam at z 365.
		race.finishPercentage = 0.9f;
		Transform track = make("Path").transform;
		race.path = new Transform[21];
		// 21 points 20 apart from z 0 to 400 inclusive; on a flat level TweenController's summed
		// length comes to 400.
		for (int i = 0; i <= 20; i++)
		{
			float z = i * trackLength / 20f;
			race.path[i] = make("Point" + i, track, new Vector3(0f, trackHeight(level, z), z)).transform;
		}
		race.playerCar = car(new TweenController.TweenCar(), "Player", 20f, 0f, add<Text>("PlayerRank", canvas.transform), true);
		race.oppCars = new TweenController.OppCar[3];
		// Opponents 1 to 3 get speeds 18, 21 and 24 and lanes at x −3, 3 and 6; the player runs at
		// 20 in lane 0.
		float[] speeds = { 18f, 21f, 24f }, lanes = { -3f, 3f, 6f };
		for (int i = 0; i < 3; i++)
		{
			TweenController.OppCar opp = (TweenController.OppCar)car(new TweenController.OppCar(), "Opponent" + (i + 1), speeds[i], lanes[i], add<Text>("RankCard" + (i + 1), canvas.transform), false);
			// A trigger 8 units ahead of each opponent, stored as its look-at target.
			GameObject look = make("LookAtTarget", opp.car.transform, new Vector3(0f, 0f, 8f));
			box(look, new Vector3(1f, 2f, 1f), true);
			opp.lookAtTarget = look.transform;
			opp.lookAtTargetTrigger = look.AddComponent<LookAtTrigger>();
			// Only the third opponent gets OppXmovementScript1, the others OppXmovementScript;
			// both kinds are given the player and that opponent.
			if (i == 2)
			{
				OppXmovementScript1 lane = opp.carBody.carMainParent.AddComponent<OppXmovementScript1>();
				lane.playerCar = race.playerCar;
				lane.oppCar = opp;
			}
			else
			{
				OppXmovementScript lane = opp.carBody.carMainParent.AddComponent<OppXmovementScript>();
				lane.playerCar = race.playerCar;
				lane.oppCar = opp;
			}
			race.oppCars[i] = opp;
		}

		CamPathScript camPath = add<CamPathScript>("CamRig", null, new Vector3(0f, 5f, -5f));
		camPath.mainCamTransform = add<Camera>("Main Camera", camPath.transform).transform;
		camPath.target = race.playerCar.carBody.carMainParent.transform;
		// The camera waypoints share the race path array itself.
		camPath.camWaypoints = race.path;
		camPath.driftMapCam = add<Camera>("DriftMapCam").transform;
		camPath.perfectBlast = make("PerfectBlast", camPath.transform);
		camPath.incompleteDriftEff = make("IncompleteDriftEffect", camPath.transform);
		camPath.setScoreParticleSystem = make("ScoreParticles", camPath.transform);
		CustomFollow follow = add<CustomFollow>("FollowCam", null, new Vector3(0f, 5f, -10f));
		follow.target = race.playerCar.car.transform;
		follow.cam = follow.gameObject.AddComponent<Camera>();
		follow.gameObject.AddComponent<CamController>().camTransform = follow.transform;

		GameObject finish = zonePart("FinishPoint", trackLength * race.finishPercentage, new Vector3(40f, 10f, 1f), "FinishPoint");
		make("FinishCam", null, new Vector3(8f, 3f, trackLength * race.finishPercentage + 5f)).tag = "FinishCam";
		// A solid obstacle at z 30 in lane 0, flagged as not a coin.
		GameObject barrier = make("Barrier", null, new Vector3(0f, carHeight, 30f));
		box(barrier, Vector3.one, false);
		barrier.AddComponent<ObstacleScript>().coin = false;
		if (level == 2)
		{
			// Level 2's ground is two slabs, from z −10 to 255 and from 285 to 420, with the
			// SlowMotion trigger at z 245 just before the gap.
			box(make("Ground", null, new Vector3(0f, -0.5f, 122.5f)), new Vector3(60f, 1f, 265f), false);
			box(make("Ground", null, new Vector3(0f, -0.5f, 352.5f)), new Vector3(60f, 1f, 135f), false);
			SlowMotion slow = zonePart("SlowMotion", 245f, new Vector3(40f, 10f, 1f), "Untagged").AddComponent<SlowMotion>();
			slow.timeScale = 0.5f;
			slow.speed = 0.05f;
			slow.duration = 0.5f;
		}
		else
			box(make("Ground", null, new Vector3(0f, -0.5f, 200f)), new Vector3(60f, 1f, 440f), false);

		// Both materials are shared by all drift areas.
		Material pre = new Material { name = "PreDrift" }, post = new Material { name = "PostDrift", color = Color.green };
		List<Transform> entries = new List<Transform>();
		for (int k = 0; k < driftZones.Length; k++)
		{
			float z0 = driftZones[k];
			// Zones 1 and 3 turn right and zone 2 turns left; a right turn puts the cones at
			// negative x.
			bool turnRight = k != 1;
			float side = turnRight ? -1f : 1f;
			GameObject start = zonePart("StartDriftZone" + (k + 1), z0, new Vector3(30f, 4f, 1f), "StartDriftZone");
			ConesInfoHolder cones = start.AddComponent<ConesInfoHolder>();
			// totalCones is 5 for every zone and becomes the divisor in TweenController's drift
			// percentage.
			cones.totalCones = 5;
			cones.turnRight = turnRight;
			DriftZoneCam zoneCam = start.AddComponent<DriftZoneCam>();
			zoneCam.camPoint = make("DriftCamPoint", start.transform, new Vector3(0f, 15f, 12f)).transform;
			zoneCam.conesInfoHolder = cones;
			// Start triggers are collected in zone order and handed to TimeManipulator.
			entries.Add(start.transform);
			// The drift area is centred 12 past the zone start and is 20 long, spanning z0+2 to
			// z0+22, between the start trigger at z0 and the end trigger at z0+24.
			GameObject area = zonePart("DriftArea" + (k + 1), z0 + 12f, new Vector3(12f, 2f, 20f), "Untagged");
			area.AddComponent<MeshRenderer>();
			DriftAreaTrigger areaTrigger = area.AddComponent<DriftAreaTrigger>();
			areaTrigger.pre_DriftMat = pre;
			areaTrigger.post_DriftMat = post;
			for (int c = 0; c < 6; c++)
			{
				// Cones 0 to 4 stand at side·3.5, 2 apart from z0+12 to z0+20; cone 5 stands at
				// side·10, z0+12. For the zone at 60 this gives x −3.5 at z 72 to 80 and one at x
				// −10, z 72.
				GameObject cone = make("Cone", null, new Vector3(side * (c < 5 ? 3.5f : 10f), 0.5f, z0 + 12f + c % 5 * 2f));
				box(cone, new Vector3(0.5f, 1f, 0.5f), true);
				cone.AddComponent<ObstacleScript>();
			}
			zonePart("EndDriftZone" + (k + 1), z0 + 24f, new Vector3(30f, 4f, 1f), "EndDriftZone");
		}

		// The coin template is parked inactive 100 below the track; the pool entry under key COIN
		// asks for 20 of it.
		GameObject coin = make("CoinPrefab", null, new Vector3(0f, -100f, 0f), false);
		CoinScript coinScript = coin.AddComponent<CoinScript>();
		coinScript.coin = make("CoinModel", coin.transform);
		coinScript.coinBurstParticle = make("CoinBurst", coin.transform, Vector3.zero, false);

		GameObject managers = make("Managers");
		managers.AddComponent<LevelManager>();
		managers.AddComponent<ScoreManager>();
		managers.AddComponent<RankingManager>();
		managers.AddComponent<OpponentsNameScript>();
		ObjectPoolHandler pool = managers.AddComponent<ObjectPoolHandler>();
		pool.poolObjects = new[] { new ObjectPoolHandler.poolObject { prefab = coin, poolSize = 20, KEY = "COIN", objectPool = new List<CoinScript>() } };
		managers.AddComponent<HelpHandler>();
		managers.AddComponent<TimeManipulator>().driftEntries = entries.ToArray();
		// Kept in poolTest so Program's spawncoin and destroycoin commands can reach it.
		poolTest = add<PooolTest>("PoolTest", null, new Vector3(0f, 1f, -5f));
	}
}
