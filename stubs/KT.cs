// Stand-ins for the KT iOS bridges: Game Center (sign-in, scores, achievements, ranks), StoreKit
// in-app purchases and the native alert view. Nothing reaches Apple. Billing answers unpaid: a
// purchase fails unless a test's own call has set payForTest.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KTGameCenter : MonoBehaviour
{
	static KTGameCenter sharedCenter;

	public int totalScoreRank, killingsRank, highScoreRank;

	public static KTGameCenter SharedCenter()
	{
		if(sharedCenter == null)
		{
			GameObject go = new GameObject("KTGameCenter");
			DontDestroyOnLoad(go);
			sharedCenter = go.AddComponent<KTGameCenter>();
		}
		return sharedCenter;
	}

	public void Authenticate()
	{
		Debug.Log("Game Center sign-in");
	}

	public void SubmitScore(long score, string leaderboardId)
	{
		Debug.Log("Game Center score " + score + " to " + leaderboardId);
	}

	public void SubmitAchievement(float percentComplete, string achievementId, bool showsCompletionBanner)
	{
		Debug.Log("Game Center achievement " + achievementId + " at " + percentComplete + "%");
	}

	public void ShowLeaderboard(string leaderboardId)
	{
		Debug.Log("Game Center shows the leaderboard");
	}

	public void ShowAchievements()
	{
		Debug.Log("Game Center shows the achievements");
	}
}

public class KTInApp
{
	static KTInApp sharedController;

	public event Action<string> KTPurchaseSuccessful;
	public event Action<string> KTPurchaseFailed;
	public event Action<string> KTRestorePurchaseSuccessful;
	public event Action<string> KTRestorePurchaseFailed;

	/// <summary>
	/// Only a test's own call sets this; the store otherwise never takes payment.
	/// </summary>
	public bool payForTest;

	readonly List<string> products = new List<string>();

	public static KTInApp SharedController()
	{
		if(sharedController == null)
		{
			sharedController = new KTInApp();
		}
		return sharedController;
	}

	public void InitializeInApps(string[] productIds, string[] productNames, bool hasConsumables, bool hasRestore)
	{
		products.AddRange(productIds);
	}

	public void Purchase(string productId)
	{
		if(payForTest && products.Contains(productId))
		{
			if(KTPurchaseSuccessful != null)
			{
				KTPurchaseSuccessful(productId);
			}
		}
		else if(KTPurchaseFailed != null)
		{
			KTPurchaseFailed("payment not taken");
		}
	}

	internal static void Reset()
	{
		sharedController = null;
	}
}

public class KTAlertView
{
	public static readonly KTAlertView sharedInstance = new KTAlertView();

	public void ShowAlertViewCS(string title, string message, string cancelButtonText, string[] otherButtonTexts, int tag)
	{
		Debug.Log("Alert: " + title + ": " + message);
	}
}
