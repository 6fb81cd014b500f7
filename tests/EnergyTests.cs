/*
 * Checks the energy tank: the cost of a play, refills over time, the iPhone full-tank
 * notification, the energy window text and the purchase path. The refill tests shorten refillTime
 * to one second and block with Thread.Sleep. They depend on real elapsed time rather than
 * Host.Wait game time, and they assert ranges to allow for timing slack.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class EnergyTests : GameTest
{
	[Fact]
	public void A_play_spends_one_energy_and_an_empty_tank_opens_the_low_energy_window()
	{
		Controller controller = Boot();
		// A fresh boot starts with a full tank of 8.
		Assert.Equal("8", Text("EnergyLabel"));
		Play();
		Assert.Equal("GamePlayScene1", Application.loadedLevelName);
		Assert.Equal(7, controller.GetEnergyCount());

		TapAll("PauseButton", "HomeButton");
		controller.SetCustomEnergy(0);
		Assert.Equal("0", Text("EnergyLabel"));
		// With 0 energy, Play stays on MapSelectScene and opens the low-energy window instead of
		// loading the map. DecreaseEnergy then returns false and leaves the count at 0.
		Play();
		Assert.Equal("MapSelectScene", Application.loadedLevelName);
		Assert.StartsWith("Your Croc is tired!", Text("MessageLabel"));
		Assert.True(GameObject.Find("InAppButton"));
		Assert.False(controller.DecreaseEnergy());
		Assert.Equal(0, controller.GetEnergyCount());
	}

	[Fact]
	public void Energy_comes_back_one_per_refill_time_up_to_eight()
	{
		Controller controller = Boot();
		controller.refillTime = 1;
		controller.SetCustomEnergy(0);
		// At one refill per second, 2.2 s allows two refills, or three near the boundary, hence
		// the range 2 to 3.
		Thread.Sleep(2200);
		Assert.InRange(controller.GetEnergyCount(), 2, 3);

		controller.SetCustomEnergy(7);
		// From 7, this would be time enough for two refills, but the count stops at the cap of 8.
		Thread.Sleep(2200);
		Assert.Equal(8, controller.GetEnergyCount());
	}

	[Fact]
	public void UpdateEnergy_adds_each_refill_once()
	{
		Controller controller = Boot();
		controller.refillTime = 1;
		controller.SetCustomEnergy(0);
		Thread.Sleep(2200);
		// Calling UpdateEnergy by hand after the sleep must not add the same elapsed refills a
		// second time, so the count stays in the same range.
		controller.UpdateEnergy();
		Assert.InRange(controller.GetEnergyCount(), 2, 3);
	}

	[Fact]
	public void Spending_energy_on_iphone_leaves_one_notification_due_when_the_tank_is_full()
	{
		Controller controller = Boot(RuntimePlatform.IPhonePlayer);
		controller.DecreaseEnergy();
		controller.DecreaseEnergy();
		LocalNotification[] scheduled = NotificationServices.scheduledLocalNotifications;
		Assert.Single(scheduled);
		// Two spends from 8 leave 6, two refills short of full. At the default 480 s per refill,
		// the notice is due about 960 s ahead, with 5 s allowed for the time taken since
		// scheduling.
		Assert.InRange((scheduled[0].fireDate - DateTime.Now).TotalSeconds, 2 * 480 - 5, 2 * 480);
		Assert.Contains("Your energy is full", scheduled[0].alertBody);
	}

	[Fact]
	public void The_energy_window_counts_down_and_says_when_the_tank_is_full()
	{
		Controller controller = Boot();
		Tap("EnergyButton1");
		Assert.Equal("Energy is full.", Text("MessageLabel"));
		Assert.False(GameObject.Find("InAppButton"));
		Tap("CancelButton");

		controller.SetCustomEnergy(7);
		GameObject.Find("EnergyButton1").SendMessage("OnClick");
		// At 7 of 8, one 480 s refill remains, shown as 8 minutes and 0 seconds.
		Assert.Equal("You have 7 energy.\n Energy will recharge\n in 8 minutes\n and 0 seconds.", Text("MessageLabel"));
		Assert.True(GameObject.Find("InAppButton"));

		Tap("EnergyButton1");
		// Tapping again while a window is open still leaves only one Window(Clone).
		Assert.Equal(1, Count("Window(Clone)"));
	}

	[Fact]
	public void The_energy_window_offers_no_purchase_on_android()
	{
		Boot(RuntimePlatform.Android).SetCustomEnergy(5);
		Tap("EnergyButton1");
		Assert.StartsWith("You have 5 energy.", Text("MessageLabel"));
		Assert.False(GameObject.Find("InAppButton"));
	}

	[Fact]
	public void Buying_energy_fills_the_tank_only_when_the_store_takes_payment()
	{
		Controller controller = Boot(RuntimePlatform.IPhonePlayer);
		// The 1.1 s wait comes before the purchase. Without payForTest the purchase fails and
		// energy stays at 3; with it set, the tank fills to 8.
		Host.Wait(1.1f);
		controller.SetCustomEnergy(3);
		TapAll("EnergyButton1", "InAppButton");
		Assert.Equal(3, controller.GetEnergyCount());
		Assert.Equal(1, Logged("purchase failed"));

		KTInApp.SharedController().payForTest = true;
		TapAll("EnergyButton1", "InAppButton");
		Assert.Equal(8, controller.GetEnergyCount());
		Assert.Equal("8", Text("EnergyLabel"));
	}
}
