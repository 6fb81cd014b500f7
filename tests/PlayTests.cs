/*
 * Checks play and stored progress. This covers scoring hits, saving a run on going home or
 * restarting, pause, achievements and leaderboards, the profile screen, missions with their goals,
 * timers and stars, and the Controller's counter setters. GameTest.Hit has the host report a
 * collision between a named object and the Player-tagged object. Mission tests instead call
 * GoatController's Hit directly with no object. Host.Wait advances game time for mission timers,
 * animations and service callbacks.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	[Fact]
	public void Hits_score_and_going_home_saves_the_run()
	{
		Controller controller = Boot();
		// The stored best of 60 is beaten by this run's 100, which comes from two hits.
		controller.SetHighScore(60);
		Play();
		Hit("Hydrant");
		Hit("Tree");
		Assert.Equal("Score: 100", Text("ScoreLabel"));
		TapAll("PauseButton", "HomeButton");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.Equal(100, controller.GetHighScore());
		Assert.Equal(100, controller.GetTotalScore());
		Assert.Equal(2, controller.GetTotalKills());
		// Going home leaves the static shouldAdd flag set and killingsScore at this run's 2 kills.
		Assert.True(Controller.shouldAdd);
		Assert.Equal(2, Controller.killingsScore);
	}

	[Fact]
	public void Restart_costs_energy_reloads_and_saves_the_run_once()
	{
		// Even in pro, each play costs energy. Play and restart take it from 8 to 6. The 50-point
		// run is saved once into the totals, and the reloaded run starts at 0 with time running.
		Controller controller = Boot(pro: true);
		Play();
		Hit("Hydrant");
		TapAll("PauseButton", "RestartButton");
		Assert.Equal("GamePlayScene1", Application.loadedLevelName);
		Assert.Equal("Score: 0", Text("ScoreLabel"));
		Assert.Equal(6, controller.GetEnergyCount());
		Assert.Equal(50, controller.GetTotalScore());
		Assert.Equal(1, controller.GetTotalKills());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Restart_with_an_empty_tank_opens_the_low_energy_window()
	{
		Controller controller = Boot();
		Play();
		// Energy is emptied after play has started, so it is the restart that meets the empty
		// tank. The pause panel stays up under the window.
		controller.SetCustomEnergy(0);
		Assert.Equal("0", Text("EnergyLabel"));
		TapAll("PauseButton", "RestartButton");
		Assert.StartsWith("Your Croc is tired!", Text("MessageLabel"));
		Assert.True(GameObject.Find("PausePanel"));
	}

	[Fact]
	public void Pause_stops_time_and_resume_starts_it()
	{
		Boot();
		Play();
		Tap("PauseButton");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Paused", Text("PausePanelLabel"));
		// With timeScale at 0, a second of host time must not move the Lion.
		Vector3 lion = GameObject.Find("Lion").transform.position;
		Host.Wait(1);
		Assert.Equal(lion, GameObject.Find("Lion").transform.position);
		Tap("ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameObject.Find("PausePanel"));
	}

	[Fact]
	public void Score_achievements_fire_from_their_total_on()
	{
		Controller controller = Boot();
		// Totals accumulate. 100200 crosses 100000 once, and adding 98800 and 2000 makes 201000,
		// which crosses 200000 once.
		controller.SetTotalScore(100200);
		Assert.Equal(1, Logged("grp.com.crocodile.simulator.score100000"));
		controller.SetTotalScore(98800);
		controller.SetTotalScore(2000);
		Assert.Equal(201000, controller.GetTotalScore());
		Assert.Equal(1, Logged("score200000"));
	}

	[Fact]
	public void Kill_achievements_submit_one_tier_and_android_counts_each_run()
	{
		Controller controller = Boot(RuntimePlatform.Android);
		// The leaderboard tap and wait sign the player in before any kills are set.
		Tap("LeaderboardButton");
		Host.Wait(0.6f);
		// 150 and 400 add up to 550. The first crosses 100 and the sum crosses 500, each logged
		// once. After the wait, the incremental achievement reports 550 steps.
		controller.SetTotalKills(150);
		controller.SetTotalKills(400);
		Assert.Equal(550, controller.GetTotalKills());
		Assert.Equal(1, Logged("smash100"));
		Assert.Equal(1, Logged("smash500"));
		Host.Wait(0.6f);
		Assert.Equal(1, Logged("PLAY_GAMES_ACHIEVEMENT_KILLS_A at 550 steps"));
	}

	[Fact]
	public void Signing_in_stores_world_ranks_and_adds_each_run_once()
	{
		Controller controller = Boot(RuntimePlatform.Android);
		Tap("LeaderboardButton");
		Host.Wait(1);
		Assert.True(PlayGameServices.isSignedIn());
		Play();
		Hit("Hydrant");
		Hit("Tree");
		TapAll("PauseButton", "HomeButton");
		// Six seconds let the run reach the boards. It submits 100 points and 2 kills, and the
		// zero count for value 200 shows the run was not added twice.
		Host.Wait(6);
		Assert.Equal(1, KTGameCenter.SharedCenter().highScoreRank);
		Assert.Equal(1, KTGameCenter.SharedCenter().killingsRank);
		Assert.Equal("World Rank: 1", Text("RankLabel"));
		Assert.Equal(1, Logged("board.totalscore: local-player rank 1 value 100"));
		Assert.Equal(1, Logged("board.totalkills: local-player rank 1 value 2"));
		Assert.Equal(0, Logged("value 200"));

		// The second run adds 50 points and 1 kill, so the next submissions are 150 and 3.
		Play();
		Hit("Hydrant");
		TapAll("PauseButton", "HomeButton");
		Host.Wait(6);
		Assert.Equal(1, Logged("board.totalscore: local-player rank 1 value 150"));
		Assert.Equal(1, Logged("board.totalkills: local-player rank 1 value 3"));

		Tap("LeaderboardButton");
		Tap("AchievementsButton");
		Assert.Equal(1, Logged("Play Games shows the leaderboards"));
		Assert.Equal(1, Logged("Play Games shows the achievements"));
	}

	[Fact]
	public void The_profile_shows_totals_level_and_ranks()
	{
		Controller controller = Boot();
		controller.SetTotalScore(7500);
		controller.SetTotalKills(12);
		controller.SetHighScore(900);
		// killingsRank is set directly so the profile can be checked against it. A total of 7500
		// gives level 3.
		KTGameCenter.SharedCenter().killingsRank = 4;
		Tap("ProfileButton");
		Assert.Equal("Total Score: 7500", Text("TotalScoreLabel"));
		Assert.Equal("Total Kills: 12", Text("TotalKillsLabel"));
		Assert.Equal("High Score: 900", Text("HighScoreLabel"));
		Assert.Equal("Your Crocodile is Level: 3", Text("LevelLabel"));
		Assert.Equal("World Rank: 4", Text("TotalKillsRankLabel"));
	}

	[Fact]
	public void The_amazon_profile_has_no_ranks_or_board_buttons()
	{
		Boot(amazon: true);
		Tap("ProfileButton");
		Assert.False(GameObject.Find("TotalScoreRankLabel"));
		Assert.False(GameObject.Find("LeaderboardButton"));
		Assert.False(GameObject.Find("AchievementsButton"));
		// With no rank labels, the total score label sits at y -32.
		Assert.Equal(-32, GameObject.Find("TotalScoreLabel").transform.localPosition.y);
	}

	[Fact]
	public void A_profile_animation_plays_with_its_clip_then_returns_to_idle()
	{
		Boot();
		Tap("ProfileButton");
		Animation goat = GameObject.Find("Goat").animation;
		// Anim1 plays biteHigh with the bite1 clip. Anim2 plays runBite, and after a further 0.6 s
		// the goat is back in idleStand.
		Tap("Anim1Button");
		Assert.True(goat.IsPlaying("biteHigh"));
		Assert.Equal("bite1", goat.audio.clip.name);
		Assert.True(goat.audio.isPlaying);
		Host.Wait(1);
		Tap("Anim2Button");
		Host.Wait(1);
		Assert.True(goat.IsPlaying("runBite"));
		Host.Wait(0.6f);
		Assert.True(goat.IsPlaying("idleStand"));
	}

	[Fact]
	public void A_mission_shows_its_goal_and_when_won_saves_stars_and_opens_the_next()
	{
		Controller controller = Boot();
		TapAll("PlayButton", "MissionsButton", "Scene1Button", "MissionButton1");
		Assert.Equal("Get it Going\nScore 1000 Points", Text("MissionInfoLabel"));
		Assert.Equal("Time: 180", Text("MissionTimeLabel"));
		SoundManager sound = SoundManager.SharedController();
		// After 2.1 s, the effects source holds one of the starting clips.
		Host.Wait(2.1f);
		Assert.Contains(sound.effectsSource.clip, sound.startingClips);
		// Nineteen hits fall short of the 1000-point goal. The twentieth wins the mission,
		// awarding three stars, unlocking mission 2 and adding 1000 to the total.
		for(int i = 0; i < 19; i++)
		{
			GoatController.SharedController().Hit(null, false);
		}
		Assert.False(GameObject.Find("MissionEndWindow"));
		GoatController.SharedController().Hit(null, false);
		Assert.True(GameObject.Find("MiddleStar"));
		Assert.True(GameObject.Find("RightStar"));
		Assert.Same(sound.missionCompleteSound, sound.effects2Source.clip);
		Assert.Equal(3, controller.GetStars(1));
		Assert.True(controller.IsMissionUnlocked(2));
		Assert.Equal(1000, controller.GetTotalScore());
	}

	[Fact]
	public void A_mission_won_late_earns_fewer_stars_and_counts_hits()
	{
		Controller controller = Boot();
		controller.SetVideoWatched(3);
		TapAll("PlayButton", "MissionsButton", "Scene3Button", "MissionButton1");
		Assert.Equal("Go Croc Go\nEat 10 People", Text("MissionInfoLabel"));
		// Winning after 30 s of a 60 s mission earns 2 stars instead of 3.
		Host.Wait(30);
		for(int i = 0; i < 10; i++)
		{
			GoatController.SharedController().Hit(null, false);
		}
		Assert.True(GameObject.Find("MiddleStar"));
		Assert.False(GameObject.Find("RightStar"));
		Assert.Equal(2, controller.GetStars(1));
	}

	[Fact]
	public void A_mission_that_runs_out_of_time_ends_in_game_over_and_pausing_stops()
	{
		Controller controller = Boot();
		controller.SetVideoWatched(3);
		TapAll("PlayButton", "MissionsButton", "Scene3Button", "MissionButton1");
		Assert.Equal("Time: 60", Text("MissionTimeLabel"));
		// After 61 s with no hits the mission ends in game over, with no stars and mission 2 still
		// locked. Pausing afterwards leaves timeScale at 1.
		Host.Wait(61);
		Assert.Equal("Game Over", Text("GameOverBoxLabel"));
		Assert.False(GameObject.Find("MissionEndWindow"));
		Assert.Equal(0, controller.GetStars(1));
		Assert.False(controller.IsMissionUnlocked(2));
		TapAll("CancelButton", "PauseButton");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Missions_unlock_per_environment_and_keep_their_best_stars()
	{
		Controller controller = Boot();
		// Unlocks and stars are kept per envNumber. Unlocking 4 in environment 2 leaves 1 open but
		// not 5, and environment 3 does not see that unlock.
		controller.envNumber = 2;
		controller.UnlockMission(4);
		Assert.True(controller.IsMissionUnlocked(4));
		Assert.True(controller.IsMissionUnlocked(1));
		Assert.False(controller.IsMissionUnlocked(5));
		controller.envNumber = 3;
		Assert.False(controller.IsMissionUnlocked(4));

		controller.missionNumber = 4;
		// SetStars keeps the best result for missionNumber: 2 then 1 leaves 2, and 3 raises it to
		// 3.
		controller.SetStars(2);
		controller.SetStars(1);
		Assert.Equal(2, controller.GetStars(4));
		controller.SetStars(3);
		Assert.Equal(3, controller.GetStars(4));
		controller.envNumber = 2;
		Assert.Equal(0, controller.GetStars(4));
	}

	[Fact]
	public void Every_mission_goal_matches_its_text_and_time()
	{
		Controller controller = Boot();
		for(int env = 1; env <= 6; env++)
		{
			controller.envNumber = env;
			// Environments 3 and 5 give 60 s, the others 180 s, and pro gives 240 s.
			Assert.Equal(env == 3 || env == 5 ? 60 : 180, controller.GetMissionTime());
			for(int mission = 1; mission <= 12; mission++)
			{
				controller.missionNumber = mission;
				string info = controller.GetMissionInfo();
				string count = controller.GetMissionCount().ToString();
				// The goal count must appear as a word on the second line of the info text. The
				// train mission has no number in its text, so it is exempted.
				Assert.True(Array.IndexOf(info.Split('\n')[1].Split(' '), count) >= 0 || info == "Train Down\nHit the Train", info + " / " + count);
			}
		}
		controller.isProVersion = true;
		Assert.Equal(240, controller.GetMissionTime());
	}

	[Fact]
	public void Stored_counters_follow_their_rules()
	{
		Controller controller = Boot();
		// SetHighScore returns true only when the value beats the stored best, and 0 does not.
		Assert.False(controller.SetHighScore(0));
		Assert.True(controller.SetHighScore(300));
		Assert.False(controller.SetHighScore(200));
		Assert.Equal(300, controller.GetHighScore());
		Assert.Equal(1, controller.GetLevel());
		controller.SetTotalScore(5000);
		// Totals add up, so 5000 + 2500 = 7500 gives level 3, and kills of 3 + 4 make 7.
		controller.SetTotalScore(2500);
		Assert.Equal(3, controller.GetLevel());
		controller.SetTotalKills(3);
		controller.SetTotalKills(4);
		Assert.Equal(7, controller.GetTotalKills());

		controller.UnlockLevel(3);
		Assert.True(controller.IsLevelUnlocked(3));
		Assert.False(controller.IsLevelUnlocked(4));
		// SetScore accepts only a higher value, just as SetHighScore does.
		Assert.True(controller.SetScore(10));
		Assert.False(controller.SetScore(5));
		Assert.Equal(10, controller.GetScore());
		controller.SetVideoWatched(4);
		Assert.True(controller.isVideoWatched(4));
		Assert.False(controller.isVideoWatched(5));
		Assert.False(controller.IsUnlimitedTimePurchased());
		// Unlimited time is reported once the TM preference holds the string "true".
		PlayerPrefs.SetString("TM", "true");
		Assert.True(controller.IsUnlimitedTimePurchased());
	}
}
