/*
 * Builds every scene of the game in code. Register maps each scene name to a builder, and Start
 * loads Boot and then the main menu, running a frame after each load. The builders share small
 * helpers that make bodies, props, children, labels, tappable buttons, panels, animations and
 * blank clips. Start stores the pro and Amazon choices in static fields, and Boot later copies
 * them into the Controller it creates.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scenes as the host builds them, in build order: just the objects the scripts find by
/// name or tag or are given in the inspector, with blank art.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by Start before Boot runs, which copies them into Controller.
	/// </summary>
	static bool isPro, isAmazon;

	public static void Register()
	{
		Host.RegisterScene("Boot", Boot);
		Host.RegisterScene("MainMenuScene", MainMenu);
		Host.RegisterScene("SelectModeScene", SelectMode);
		Host.RegisterScene("MapSelectScene", MapSelect);
		// Both names use the same builder, so either one loads the same layout.
		Host.RegisterScene("MapsScene", MapSelect);
		Host.RegisterScene("MissionSelectScene", MissionSelect);
		Host.RegisterScene("ProfileScene", Profile);
		for(int env = 1; env <= 6; env++)
		{
			// The loop variable is copied because a for loop shares one variable across its
			// iterations. Without the copy, every lambda would call GamePlay(7). With it,
			// GamePlayScene3 builds GamePlay(3).
			int number = env;
			Host.RegisterScene("GamePlayScene" + number, () => GamePlay(number));
		}
	}

	/// <summary>
	/// Loads the first scene, which makes the persistent Controller and AdManager, then the main
	/// menu.
	/// </summary>
	public static void Start(bool pro, bool amazon)
	{
		isPro = pro;
		isAmazon = amazon;
		Application.LoadLevel("Boot");
		// Each load is followed by one frame, so the command loop starts on a main menu that has
		// already run once.
		Host.Frame();
		Application.LoadLevel("MainMenuScene");
		Host.Frame();
	}

	static void Boot()
	{
		GameObject go = new GameObject("Controller");
		Controller controller = go.AddComponent<Controller>();
		// Reads the statics, so Start must assign them before loading Boot.
		controller.isProVersion = isPro;
		controller.isAmazon = isAmazon;
		controller.source = go.AddComponent<AudioSource>();
		controller.listener = go.AddComponent<AudioListener>();
		controller.freeHighScoreGCId = "free.highscore";
		controller.proHighScoreGCId = "pro.highscore";
		controller.freeTotalScoreGCId = "free.totalscore";
		controller.proTotalScoreGCId = "pro.totalscore";
		controller.freeTotalKillsGCId = "free.totalkills";
		controller.proTotalKillsGCId = "pro.totalkills";
		controller.freeEnergyRefillId = "free.energy";
		controller.proEnergyRefillId = "pro.energy";
		controller.androidFreeEnergyRefillId = "android.free.energy";
		controller.androidProEnergyRefillId = "android.pro.energy";
		controller.androidFreePackageName = "com.example.dinogame";
		controller.androidProPackageName = "com.example.dinogame.pro";
		controller.iosFreeAppId = "100000001";
		controller.iosProAppleId = "100000002";
		controller.androidHighScore = "board.highscore";
		controller.androidTotalScore = "board.totalscore";
		controller.androidTotalKills = "board.totalkills";
		// Scene N unlocks at level N for scenes 2 to 6. No unlock level is set here for scene 1.
		controller.scene2UnlockLevel = 2;
		controller.scene3UnlockLevel = 3;
		controller.scene4UnlockLevel = 4;
		controller.scene5UnlockLevel = 5;
		controller.scene6UnlockLevel = 6;
		new GameObject("AdManager").AddComponent<AdManager>();
	}

	static void MainMenu()
	{
		Common();
		MainMenuScript menu = new GameObject("MainMenu").AddComponent<MainMenuScript>();
		menu.energyLabel = Label(null, "EnergyLabel", string.Empty);
		menu.rankLabel = Label(null, "RankLabel", string.Empty);
		menu.proPopup = new GameObject("ProPopup");
		Label(menu.proPopup, "ProLabel", "Get the pro version!");
		// The popup and its ProLabel start hidden. Its label only appears in the snapshot once
		// MainMenuScript.ShowProPopup activates it.
		menu.proPopup.SetActive(false);
		// Each name becomes a root object with a TapHandler, so "tap NAME" finds it by name.
		Buttons("PlayButton", "ProfileButton", "EnergyButton1", "LeaderboardButton", "AchievementsButton", "MoreGamesButton",
			"RateButton", "ShareButton", "GoProButton", "Dino1Button", "Dino2Button", "Dino3Button");
		new GameObject("ShareController").AddComponent<ShareController>();
		GameObject toggle = new GameObject("RiderToggle");
		toggle.AddComponent<UIToggle>();
		// The toggle carries a TapHandler too, so it can be tapped like the buttons.
		toggle.AddComponent<TapHandler>();
	}

	static void SelectMode()
	{
		Common();
		Buttons("MapsButton", "MissionsButton", "TreesButton", "BackButton");
	}

	static void MapSelect()
	{
		Common();
		new GameObject("MapSelect").AddComponent<MapSelect>();
		Buttons("Scene1Button", "Scene2Button", "Scene3Button", "Scene4Button", "Scene5Button", "Scene6Button",
			"Video2Button", "Video3Button", "Video4Button", "Video5Button", "Video6Button", "EnergyButton2", "BackButton");
	}

	static void MissionSelect()
	{
		Common();
		// Makes MissionButton1 to MissionButton12, each its own object.
		for(int i = 1; i <= 12; i++)
		{
			Buttons("MissionButton" + i);
		}
		Buttons("BackButton", "BackButton2");
	}

	static void Profile()
	{
		Common();
		ProfileScript profile = new GameObject("Profile").AddComponent<ProfileScript>();
		profile.totalKillsLabel = Label(null, "TotalKillsLabel", string.Empty);
		profile.totalKillsWorldRankLabel = Label(null, "TotalKillsRankLabel", string.Empty);
		profile.totalScoreLabel = Label(null, "TotalScoreLabel", string.Empty);
		profile.totalScoreWorldRankLabel = Label(null, "TotalScoreRankLabel", string.Empty);
		profile.highScoreLabel = Label(null, "HighScoreLabel", string.Empty);
		profile.highScoreWorldRankLabel = Label(null, "HighScoreRankLabel", string.Empty);
		profile.goatLevelLabel = Label(null, "LevelLabel", string.Empty);
		GameObject goat = new GameObject("Goat");
		// Each bite animation and clip is registered by name on the goat.
		profile.goatAnim = Animated(goat, "idleStand", "biteHigh", "runBite", "biteLow", "walkBite");
		goat.AddComponent<AudioSource>();
		profile.clips = new AudioClip[] { Clip("bite1"), Clip("bite2"), Clip("bite3"), Clip("bite4") };
		Buttons("LeaderboardButton", "AchievementsButton", "Anim1Button", "Anim2Button", "Anim3Button", "Anim4Button", "BackButton");
	}

	/// <summary>
	/// A level with its panels and one of each world object.
	/// </summary>
	static void GamePlay(int env)
	{
		Common();
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		// Starts as "Loading...", but GameController.Start hides it straight away.
		game.loadingLabel = Label(null, "LoadingLabel", "Loading...");
		game.scoreLabel = Label(null, "ScoreLabel", string.Empty);
		game.energyLabel = Label(null, "EnergyLabel", string.Empty);
		game.missionInfoLabel = Label(null, "MissionInfoLabel", string.Empty);
		game.missionTimeLabel = Label(null, "MissionTimeLabel", string.Empty);
		// The three panels repeat child names such as RestartButton. GameController.Start hides
		// all three, so a name lookup for active objects only reaches the buttons of the panel
		// that is shown.
		game.pausePanel = Panel("PausePanel", "Paused", "ResumeButton", "RestartButton", "HomeButton");
		game.gameOverBox = Panel("GameOverBox", "Game Over", "RestartButton", "HomeButton");
		GameObject missionEnd = Panel("MissionEndWindow", "Mission Complete", "RestartButton", "HomeButton");
		game.missionEndWindow = missionEnd.AddComponent<MissionEndWindow>();
		game.missionEndWindow.leftStar = Child(missionEnd, "LeftStar");
		game.missionEndWindow.middleStar = Child(missionEnd, "MiddleStar");
		game.missionEndWindow.rightStar = Child(missionEnd, "RightStar");
		// The train group field gets a factory through Host.Asset that builds a fresh group with
		// Trains. Trains is also called below to place one group in the scene.
		game.trainGroup = Host.Asset(() => Trains());
		Buttons("PauseButton");

		CameraScript camera = new GameObject("Camera").AddComponent<CameraScript>();
		camera.speed = 2;
		camera.transform.position = new Vector3(0, 3, -6);
		camera.transform.eulerAngles = new Vector3(10, 0.5f, 0);
		GameObject player = Body("Player", false);
		// Program's hit and leave commands fall back to the object with this tag.
		player.tag = "Player";
		GoatController goat = player.AddComponent<GoatController>();
		// Overrides GoatController's default of 10, so three hits score 150.
		goat.pointsPerHit = 50;
		goat.cameraScript = camera;
		// GoatController.Start activates the model at index dinoNumber - 1, treating 0 as 1, so by
		// default only Dino1 shows.
		goat.dinoModels = new GameObject[] { Child(player, "Dino1"), Child(player, "Dino2"), Child(player, "Dino3") };
		goat.rider = Child(player, "Rider");

		GameObject hydrant = Prop("Hydrant");
		Sound(hydrant, "water");
		// The water child starts hidden.
		Child(hydrant, "Water").SetActive(false);
		Prop("Tree");
		Prop("football");
		GameObject person = Prop("Male");
		// The death animation name matches the "die" clip added next.
		person.GetComponent<ObjectScript>().deathAnim = "die";
		Animated(person, "walk", "die").Play("walk");
		GameObject lake = Body("Lake", false);
		lake.tag = "TerrainTag";
		lake.layer = 9;

		GameObject boat = Body("Boat", true);
		boat.transform.position = new Vector3(6, 0, 8);
		// The boat's crate, made below as a falling object, is the only object in its list.
		boat.AddComponent<BoatScript>().fallingObjects = new ObjectScript[] { Crate(boat) };

		Huey heli = Body("Huey", false).AddComponent<Huey>();
		Animated(heli.gameObject, "rotor");
		Sound(heli.gameObject, "engine");
		// The pad holds the Huey so Activate and Deactivate can reach it. The lift is a moving
		// pallet without one.
		Body("PalletPad", false).AddComponent<PalletScript>().heli = heli;
		Body("Lift", false).AddComponent<PalletScript>().movingPallet = true;

		GameObject plane = Body("Plane", true);
		plane.transform.position = new Vector3(-30, 10, 30);
		plane.rigidbody.useGravity = false;
		plane.collider.isTrigger = true;
		Sound(plane, "plane");
		// The plane waits to be started along its path, while the truck's path starts moving right
		// away.
		Path(plane, false);
		plane.AddComponent<PlaneScript>();

		GameObject rocket = Body("Rocket", true);
		rocket.rigidbody.isKinematic = true;
		Sound(rocket, "launch");
		rocket.AddComponent<RocketScript>().particle = Child(rocket, "Flame");
		// The flame starts hidden.
		rocket.GetComponent<RocketScript>().particle.SetActive(false);

		GameObject lion = Body("Lion", false);
		lion.AddComponent<AnimalScript>().animalType = AnimalScript.AnimalType.kLion;
		Animated(lion, "walk", "roar").Play("walk");
		GameObject spider = Body("Spider", false);
		spider.AddComponent<SpiderScript>();
		Animated(spider, "walk", "attack").Play("walk");

		Trains();
		// Both ends check the "Train" tag that Trains sets on every car.
		Trigger("TrainEndLeft").AddComponent<TrainEndScript>().checkTag = "Train";
		Trigger("TrainEndRight").AddComponent<TrainEndScript>().checkTag = "Train";

		GameObject truck = Body("Truck", true);
		truck.rigidbody.useGravity = false;
		truck.collider.isTrigger = true;
		Path(truck, true);
		Trigger("VehicleEnd").AddComponent<VehicleEndScript>();

		// Only the first gameplay scene gets a scene switcher.
		if(env == 1)
		{
			SceneDisplayAndSwitcher switcher = new GameObject("SceneSwitcher").AddComponent<SceneDisplayAndSwitcher>();
			switcher.SceneDisplayName = "GamePlayScene1";
			switcher.PreviousScene = 1;
			switcher.NextScene = 8;
		}
	}

	/// <summary>
	/// A train group: two cars under one parent.
	/// </summary>
	static GameObject Trains()
	{
		GameObject group = new GameObject("Trains");
		for(int i = 1; i <= 2; i++)
		{
			GameObject car = Body("Train" + i, true);
			car.tag = "Train";
			car.transform.parent = group.transform;
			// Cars sit at local x 12 and 24 with z 20 under the group.
			car.transform.localPosition = new Vector3(i * 12, 0, 20);
			car.rigidbody.useGravity = false;
			Sound(car, "train");
			car.AddComponent<VehicleScript>().startTime = 2;
		}
		return group;
	}

	static ObjectScript Crate(GameObject boat)
	{
		GameObject crate = Child(boat, "Crate");
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<Renderer>();
		Animated(crate, "bob").Play("bob");
		ObjectScript script = crate.AddComponent<ObjectScript>();
		script.fallingObject = true;
		return script;
	}

	static void Path(GameObject go, bool moveOnStart)
	{
		hoMove mover = go.AddComponent<hoMove>();
		// The two points are 60 apart at the same height. The plane starts on the first one.
		mover.points = new Vector3[] { new Vector3(-30, 10, 30), new Vector3(30, 10, 30) };
		mover.speed = 10;
		mover.moveOnStart = moveOnStart;
	}

	/// <summary>
	/// The scene's anchor for popups and its SoundManager with a source and a blank clip for every
	/// slot.
	/// </summary>
	static void Common()
	{
		new GameObject("CenterAnchor").tag = "CenterAnchor";
		GameObject go = new GameObject("SoundManager");
		SoundManager sound = go.AddComponent<SoundManager>();
		// Public fields of SoundManager are filled by type. Each AudioSource field gets its own
		// source, each AudioClip field a clip named after the field, and each clip array field
		// three clips, so a field X gets X0, X1 and X2. Fields of other types stay unset.
		foreach(FieldInfo field in typeof(SoundManager).GetFields())
		{
			if(field.FieldType == typeof(AudioSource))
			{
				field.SetValue(sound, go.AddComponent<AudioSource>());
			}
			else if(field.FieldType == typeof(AudioClip))
			{
				field.SetValue(sound, Clip(field.Name));
			}
			else if(field.FieldType == typeof(AudioClip[]))
			{
				field.SetValue(sound, new AudioClip[] { Clip(field.Name + "0"), Clip(field.Name + "1"), Clip(field.Name + "2") });
			}
		}
	}

	static void Buttons(params string[] names)
	{
		foreach(string name in names)
		{
			new GameObject(name).AddComponent<TapHandler>();
		}
	}

	static GameObject Panel(string name, string title, params string[] buttons)
	{
		GameObject panel = new GameObject(name);
		// The title label is named after the panel: PausePanel gets PausePanelLabel reading
		// "Paused".
		Label(panel, name + "Label", title);
		foreach(string button in buttons)
		{
			Child(panel, button).AddComponent<TapHandler>();
		}
		return panel;
	}

	static UILabel Label(GameObject parent, string name, string text)
	{
		// A null parent gives a root object; otherwise the label is a child at local zero.
		UILabel label = (parent == null ? new GameObject(name) : Child(parent, name)).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	static GameObject Body(string name, bool withRigidbody)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		if(withRigidbody)
		{
			// Callers that read rigidbody later pass true.
			go.AddComponent<Rigidbody>();
		}
		return go;
	}

	static GameObject Trigger(string name)
	{
		GameObject go = Body(name, false);
		go.collider.isTrigger = true;
		return go;
	}

	/// <summary>
	/// A world object with ObjectScript, a body and a renderer.
	/// </summary>
	static GameObject Prop(string name)
	{
		GameObject go = Body(name, true);
		go.AddComponent<Renderer>();
		go.AddComponent<ObjectScript>();
		return go;
	}

	static Animation Animated(GameObject go, params string[] clips)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach(string clip in clips)
		{
			AnimationClip animationClip = new AnimationClip();
			animationClip.name = clip;
			// Every clip is 1.5 seconds long and is added under its own name.
			animationClip.length = 1.5f;
			animation.AddClip(animationClip, clip);
		}
		return animation;
	}

	static void Sound(GameObject go, string clip)
	{
		go.AddComponent<AudioSource>().clip = Clip(clip);
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		// Every blank clip is 2 seconds long.
		clip.length = 2;
		return clip;
	}
}
