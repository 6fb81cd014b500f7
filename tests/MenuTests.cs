/*
 * Checks boot setup and menu navigation. This covers the single shared Controller and its ids per
 * edition, scene changes from buttons, the locks on maps, missions and dinos, windows that block
 * taps, and the share and rate links. The libc imports serve one test. It points the process's
 * standard output at a temporary file, so that text printed outside the host log can be read back.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// These are the POSIX descriptor calls from the C library, where descriptor 1 is standard
	/// output.
	/// </summary>
	[DllImport("libc")]
	static extern int dup(int fd);

	[DllImport("libc")]
	static extern int dup2(int fd, int target);

	[DllImport("libc")]
	static extern int open(string path, int flags);

	[DllImport("libc")]
	static extern int close(int fd);

	[Fact]
	public void Boot_keeps_one_controller_with_the_free_ids_and_starts_the_ads()
	{
		Controller controller = Boot();
		// The free edition refills one energy every 480 seconds.
		Assert.Equal(480, controller.refillTime);
		Assert.Equal("free.highscore", Controller.highScoreId);
		Assert.Equal("android.free.energy", Controller.energyRefillId);
		Assert.Equal("com.example.dinogame", Controller.androidPackageName);

		// Duplicate Controller and AdManager objects are created here. After a frame and a scene
		// load, the original Controller is still the shared one and no Controller(Clone) is
		// active.
		UnityEngine.Object.Instantiate(controller.gameObject);
		UnityEngine.Object.Instantiate(AdManager.SharedController().gameObject);
		Host.Frame();
		Tap("PlayButton");
		Assert.Same(controller, Controller.SharedController());
		Assert.True(AdManager.SharedController());
		Assert.Equal(1, Count("Controller"));
		Assert.Equal(0, Count("Controller(Clone)"));

		// Within one second the ad service logs its start and reports an incentivized ad as
		// available.
		Host.Wait(1);
		Assert.Equal(1, Logged("Heyzap started"));
		Assert.True(HZIncentivizedAd.isAvailable("default"));
	}

	[Fact]
	public void Amazon_runs_as_pro_with_the_shorter_refill()
	{
		// The amazon flag turns on pro, the 360 s refill, the pro score id and the pro package
		// name.
		Controller controller = Boot(amazon: true);
		Assert.True(controller.isProVersion);
		Assert.Equal(360, controller.refillTime);
		Assert.Equal("pro.totalscore", Controller.totalScoreId);
		Assert.Equal("com.example.dinogame.pro", Controller.androidPackageName);
	}

	[Fact]
	public void Iphone_signs_in_to_game_center_and_uses_the_iphone_refill_id()
	{
		Boot(RuntimePlatform.IPhonePlayer, pro: true);
		Assert.Equal("pro.energy", Controller.energyRefillId);
		// The sign-in is logged within 0.3 s of boot.
		Host.Wait(0.3f);
		Assert.Equal(1, Logged("Game Center sign-in"));
	}

	[Fact]
	public void Menu_buttons_load_their_scenes()
	{
		Controller controller = Boot();
		Tap("PlayButton");
		Assert.Equal("SelectModeScene", Application.loadedLevelName);
		Tap("MissionsButton");
		Assert.True(controller.isMissions);
		Assert.Equal("MapSelectScene", Application.loadedLevelName);
		Tap("BackButton");
		Assert.Equal("SelectModeScene", Application.loadedLevelName);
		Tap("MapsButton");
		Assert.False(controller.isMissions);
		TapAll("BackButton", "BackButton");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Tap("ProfileButton");
		Assert.Equal("ProfileScene", Application.loadedLevelName);
		Tap("BackButton");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);

		// From the mode screen, TreesButton goes straight to map 3 as mission 1.
		TapAll("PlayButton", "TreesButton");
		Assert.Equal("GamePlayScene3", Application.loadedLevelName);
		Assert.Equal(1, controller.missionNumber);
		TapAll("PauseButton", "HomeButton");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
	}

	[Fact]
	public void Taps_are_ignored_while_a_window_or_loading_overlay_shows()
	{
		Boot();
		Tap("EnergyButton1");
		// While the energy window is open, this tap does not leave the main menu.
		Tap("PlayButton");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);

		Tap("CancelButton");
		// Both clicks are sent before any frame runs. The test expects the first to win, so the
		// Profile click is dropped while the load is pending.
		GameObject.Find("PlayButton").SendMessage("OnClick");
		GameObject.Find("ProfileButton").SendMessage("OnClick");
		Host.Frame();
		Assert.Equal("SelectModeScene", Application.loadedLevelName);
	}

	[Fact]
	public void A_locked_map_opens_the_low_level_window_and_spends_nothing()
	{
		Controller controller = Boot();
		TapAll("PlayButton", "MapsButton", "Scene2Button");
		Assert.Equal("MapSelectScene", Application.loadedLevelName);
		Assert.Equal("Level", Text("TitleLabel"));
		Assert.Equal("You must get to level 2\n or watch a video\nto enter the Lakeside", Text("MessageLabel"));
		// The refused attempt leaves energy untouched at 8.
		Assert.Equal(8, controller.GetEnergyCount());
	}

	[Fact]
	public void A_map_opens_by_level_or_by_its_watched_video_for_one_energy()
	{
		Controller controller = Boot();
		// A total of 3000 is enough for level 2, which opens map 2, and map 5 opens through its
		// watched video. The two plays take energy from 8 to 6.
		controller.SetTotalScore(3000);
		controller.SetVideoWatched(5);
		TapAll("PlayButton", "MapsButton", "Scene2Button");
		Assert.Equal("GamePlayScene2", Application.loadedLevelName);
		TapAll("PauseButton", "HomeButton", "PlayButton", "MapsButton", "Scene5Button");
		Assert.Equal("GamePlayScene5", Application.loadedLevelName);
		Assert.Equal(6, controller.GetEnergyCount());
	}

	[Fact]
	public void Pro_opens_every_map()
	{
		Boot(pro: true);
		TapAll("PlayButton", "MapsButton", "Scene6Button");
		Assert.Equal("GamePlayScene6", Application.loadedLevelName);
	}

	[Fact]
	public void Missions_are_chosen_from_the_map_and_only_open_ones_start()
	{
		Controller controller = Boot();
		TapAll("PlayButton", "MissionsButton", "Scene1Button");
		Assert.Equal("MissionSelectScene", Application.loadedLevelName);
		// In missions mode a map button only opens the mission list, so no energy is spent.
		Assert.Equal(8, controller.GetEnergyCount());

		// Mission 2 is still locked, so the tap stays on the list and costs nothing.
		Tap("MissionButton2");
		Assert.Equal("MissionSelectScene", Application.loadedLevelName);
		Assert.Equal(8, controller.GetEnergyCount());
		Tap("BackButton2");
		Assert.Equal("MapsScene", Application.loadedLevelName);
		TapAll("Scene1Button", "BackButton");
		Assert.Equal("MapSelectScene", Application.loadedLevelName);

		// Once unlocked, mission 2 starts on map 1 and costs one energy, taking it from 8 to 7.
		controller.UnlockMission(2);
		TapAll("Scene1Button", "MissionButton2");
		Assert.Equal("GamePlayScene1", Application.loadedLevelName);
		Assert.Equal(2, controller.missionNumber);
		Assert.Equal(7, controller.GetEnergyCount());
	}

	[Fact]
	public void A_dino_opens_by_level_or_pro_and_is_the_one_in_play()
	{
		Controller controller = Boot();
		// While locked, the dino button opens a message window and the menu stays put.
		Tap("Dino2Button");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.Equal("You need to reach level 50 or \npurchase pro version to unlock\nRaptor", Text("MessageLabel"));
		Tap("CancelButton");

		// A total of 50 × 3000 reaches level 50, which lifts the lock. Play then spawns Dino2 with
		// no Dino1 and no Rider.
		controller.SetTotalScore(50 * 3000);
		TapAll("Dino2Button", "MapsButton", "Scene1Button");
		Assert.True(GameObject.Find("Dino2"));
		Assert.False(GameObject.Find("Dino1"));
		Assert.False(GameObject.Find("Rider"));
	}

	[Fact]
	public void The_rider_toggle_is_saved_and_rides_in_play()
	{
		Controller controller = Boot();
		// The toggle value is stored and read back through GetRiderValue, and play then spawns the
		// rider together with Dino1.
		Tap("RiderToggle");
		Assert.True(controller.GetRiderValue());
		Play();
		Assert.True(GameObject.Find("Rider"));
		Assert.True(GameObject.Find("Dino1"));
	}

	[Fact]
	public void A_window_hides_the_mission_stars_while_open_and_restores_them()
	{
		Controller controller = Boot();
		TapAll("PlayButton", "MissionsButton", "Scene1Button", "MissionButton1");
		// Twenty hits complete mission 1 of map 1, so RightStar is showing before the window is
		// created.
		for(int i = 0; i < 20; i++)
		{
			GoatController.SharedController().Hit(null, false);
		}
		Assert.True(GameObject.Find("RightStar"));
		// A kNoAd window of kind 3 hides both stars while it is open. Cancel removes the
		// Window3(Clone) and brings the stars back.
		controller.CreateWindow(Window.WindowType.kNoAd, 3);
		Assert.Equal("Unable to load Ad.\nTry again Later.", Text("MessageLabel"));
		Assert.False(GameObject.Find("LeftStar"));
		Assert.False(GameObject.Find("RightStar"));
		Tap("CancelButton");
		Assert.True(GameObject.Find("LeftStar"));
		Assert.True(GameObject.Find("RightStar"));
		Assert.Equal(0, Count("Window3(Clone)"));
	}

	[Fact]
	public void Share_goes_to_the_store_of_the_platform()
	{
		Boot(RuntimePlatform.Android);
		Tap("ShareButton");
		Assert.Equal(1, Logged("Share: Grow your Croc from a baby to a Giant! market://details?id=com.example.dinogame"));
		// A second boot in the same test needs the same reset and scene registration that the
		// GameTest constructor performs.
		Host.Reset();
		Scenes.Register();
		Boot(RuntimePlatform.Android, amazon: true);
		Tap("ShareButton");
		// With the amazon flag, the share text uses the Amazon store link to the pro package.
		Assert.Equal(1, Logged("amzn://apps/android?p=com.example.dinogame.pro"));
	}

	[Fact]
	public void Share_on_iphone_opens_the_native_view()
	{
		Boot(RuntimePlatform.IPhonePlayer);
		// The native stand-in prints to standard output: catch it in a file for the tap.
		string path = Path.GetTempFileName();
		// The current standard output is saved as a spare descriptor, and the temp file is opened
		// write-only (flag 1). Descriptor 1 is then pointed at the file for the tap. Afterwards it
		// is restored from the saved copy and both extra descriptors are closed.
		int output = dup(1);
		int file = open(path, 1);
		dup2(file, 1);
		Tap("ShareButton");
		dup2(output, 1);
		close(file);
		close(output);
		Assert.Contains("Share view from ShareController: Grow your Croc from a baby to a Giant!  https://itunes.apple.com/us/app/crocodile-simulator/id100000001", File.ReadAllText(path));
		File.Delete(path);
	}

	[Fact]
	public void Rate_opens_the_review_window_then_the_store_page()
	{
		Boot(RuntimePlatform.Android);
		Tap("RateButton");
		// The rate window reuses InAppButton with the accept sprite. Accepting opens the store
		// page and closes the window.
		Assert.Equal("Would you like\n to review our app?", Text("MessageLabel"));
		Assert.Equal("Buttons_Accept", GameObject.Find("InAppButton").GetComponent<UIImageButton>().normalSprite);
		Tap("InAppButton");
		Assert.Equal(1, Logged("OpenURL: http://www.amazon.com/gp/mas/dl/android?p=com.example.dinogame"));
		Assert.Equal(0, Count("Window(Clone)"));
	}

	[Fact]
	public void Rate_on_iphone_picks_the_link_by_ios_version()
	{
		Boot(RuntimePlatform.IPhonePlayer);
		// The link depends on the version in the OS string: 6.1.3 gets the reviews link, while 8.1
		// and 10.3 both get the app link. That is why its count goes from 1 to 2 as the log
		// accumulates.
		Host.operatingSystem = "iPhone OS 6.1.3";
		TapAll("RateButton", "InAppButton");
		Assert.Equal(1, Logged("OpenURL: itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=100000001"));
		Host.operatingSystem = "iPhone OS 8.1";
		TapAll("RateButton", "InAppButton");
		Assert.Equal(1, Logged("OpenURL: itms-apps://itunes.apple.com/app/id100000001"));
		Host.operatingSystem = "iPhone OS 10.3";
		TapAll("RateButton", "InAppButton");
		Assert.Equal(2, Logged("OpenURL: itms-apps://itunes.apple.com/app/id100000001"));
	}

	[Fact]
	public void The_scene_switcher_shows_the_scene_and_loads_by_build_index()
	{
		Boot();
		Play();
		// During play an on-screen box names the current scene. Next loads the following scene by
		// build index, and no box is drawn once map 2's scene is in.
		Assert.Contains("Current Scene:\nGamePlayScene1", Host.guiBoxes);
		Host.PressGui("Next");
		Host.Wait(0.1f);
		Assert.Equal("GamePlayScene2", Application.loadedLevelName);
		Assert.Empty(Host.guiBoxes);
	}
}
