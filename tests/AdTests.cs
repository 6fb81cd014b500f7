/*
 * Checks how the game shows interstitials and rewarded videos. Each test boots through
 * GameTest.Boot with a chosen platform and flags, then drives the menus with Tap and advances game
 * time with Host.Wait. Results are read from the host log through Logged, from active scene
 * objects through Count, or from Controller state. Logged counts every log line that contains the
 * substring, so each assertion checks a running total since the world was reset, not only what the
 * latest step added.
 */
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
	[Fact]
	public void Pause_shows_an_interstitial_when_one_is_ready()
	{
		Boot();
		Host.Wait(1);
		// One interstitial is already shown within a second of boot. The count stays at 1 after
		// the first pause, which comes right after play starts. Only the pause that follows a
		// one-second wait raises it to 2.
		Assert.Equal(1, Logged("Heyzap shows an interstitial"));
		Play();
		Tap("PauseButton");
		Assert.Equal(1, Logged("Heyzap shows an interstitial"));
		Tap("ResumeButton");
		Host.Wait(1);
		Tap("PauseButton");
		Assert.Equal(2, Logged("Heyzap shows an interstitial"));
	}

	[Fact]
	public void Pro_players_get_no_interstitials()
	{
		Boot(pro: true);
		Host.Wait(1);
		AdManager.SharedController().ShowChartboost();
		// This substring matches any line that contains it, so zero rules out every kind of shown
		// ad, not only interstitials.
		Assert.Equal(0, Logged("Heyzap shows"));
	}

	[Fact]
	public void Unlimited_buyers_get_no_interstitials()
	{
		Boot();
		// The flag is stored before the wait and before ShowChartboost runs.
		PlayerPrefs.SetString("DM", "true");
		Host.Wait(1);
		AdManager.SharedController().ShowChartboost();
		Assert.Equal(0, Logged("show heyzap available"));
	}

	[Fact]
	public void Iphone_interstitials_and_more_games_go_to_chartboost()
	{
		Boot(RuntimePlatform.IPhonePlayer);
		Host.Wait(1);
		Tap("MoreGamesButton");
		Assert.Equal(1, Logged("Chartboost shows more apps"));

		AdManager.SharedController().ShowChartboost();
		// Nothing is cached for the first request, so it logs a failed load. The 0.6 s wait lets
		// caching finish, and the second request then shows an interstitial.
		Assert.Equal(1, Logged("failed to load Interstitial ad"));
		Host.Wait(0.6f);
		Assert.Equal(1, Logged("didCacheInterstitial: Default"));
		AdManager.SharedController().ShowChartboost();
		Assert.Equal(1, Logged("Chartboost shows an interstitial"));
	}

	[Fact]
	public void The_video_offer_comes_one_call_in_five()
	{
		Controller controller = Boot();
		// Over these six calls the test expects two offer windows and the availability line on the
		// other four.
		for(int call = 0; call < 6; call++)
		{
			controller.CheckForChartboostVideo();
			Host.Wait(0.6f);
		}
		Assert.Equal(2, Count("Window2(Clone)"));
		Assert.Equal("Would you like to\n watch a video\n to earn an extra energy?", Text("MessageLabel"));
		Assert.Equal(4, Logged("show heyzap available"));
	}

	[Fact]
	public void The_offered_video_gives_one_energy()
	{
		Controller controller = Boot();
		// Starting from 5 makes the one added energy visible as 6, both in the count and on the
		// label.
		controller.SetCustomEnergy(5);
		controller.CheckForChartboostVideo();
		Host.Wait(0.6f);
		Tap("InAppButton");
		Assert.Equal(6, controller.GetEnergyCount());
		Assert.Equal("6", Text("EnergyLabel"));
		Assert.Equal(0, Count("Window2(Clone)"));
	}

	[Fact]
	public void A_map_video_unlocks_its_map_and_hides_its_button()
	{
		Controller controller = Boot(RuntimePlatform.Android);
		Host.Wait(1);
		TapAll("PlayButton", "MapsButton", "Video3Button");
		Assert.True(controller.isVideoWatched(3));
		Assert.False(GameObject.Find("Video3Button"));
		// After the reward, videoNumber is back at -1 and map 3 opens through its watched video.
		Assert.Equal(-1, controller.videoNumber);
		Tap("Scene3Button");
		Assert.Equal("GamePlayScene3", Application.loadedLevelName);
	}

	[Fact]
	public void With_no_video_ready_the_no_ad_window_opens()
	{
		Controller controller = Boot(RuntimePlatform.Android);
		// Without the one-second wait after boot, no video is ready yet, so the no-ad window opens
		// in place of the offer.
		TapAll("PlayButton", "MapsButton", "Video2Button");
		Assert.Equal("Unable to load Ad.\nTry again Later.", Text("MessageLabel"));
		Assert.False(GameObject.Find("InAppButton"));
		Assert.False(controller.isVideoWatched(2));
		Assert.True(GameObject.Find("Video2Button"));
	}

	[Fact]
	public void A_cached_chartboost_rewarded_video_gives_one_energy()
	{
		Controller controller = Boot();
		controller.SetCustomEnergy(4);
		// Caching directly and then waiting 0.6 s makes the rewarded video ready before the show
		// call, which takes energy from 4 to 5.
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		Host.Wait(0.6f);
		AdManager.SharedController().ShowChartboostVideo();
		Assert.Equal(5, controller.GetEnergyCount());
		Assert.Equal(1, Logged("Chartboost shows a rewarded video"));
	}
}
