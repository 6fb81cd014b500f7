// Stand-in for the Heyzap ad SDK: no ads are fetched or shown. A fetch makes the ad available a
// moment later ("available"); show answers "show", for a rewarded ad "incentivized_result_complete",
// then "hide", and uses the ad up until the next fetch; with none available it answers "failed".
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;

	public static void start(string publisherId, int options)
	{
		Debug.Log("Heyzap started for " + publisherId);
	}
}

public sealed class HZInterstitialAd : HZAd<HZInterstitialAd>
{
}

public sealed class HZIncentivizedAd : HZAd<HZIncentivizedAd>
{
}

/// <summary>
/// One kind of Heyzap ad: which tags are available and who listens.
/// </summary>
public abstract class HZAd<T>
{
	public delegate void AdDisplayListener(string state, string tag);

	static AdDisplayListener listener;
	static readonly HashSet<string> available = new HashSet<string>();

	public static void setDisplayListener(AdDisplayListener displayListener)
	{
		listener = displayListener;
	}

	public static void fetch(string tag)
	{
		Host.Later(() => {
			available.Add(tag);
			Raise("available", tag);
		});
	}

	public static bool isAvailable(string tag)
	{
		return available.Contains(tag);
	}

	public static void show(string tag)
	{
		if(!available.Remove(tag))
		{
			Raise("failed", tag);
			return;
		}
		bool incentivized = typeof(T) == typeof(HZIncentivizedAd);
		Debug.Log("Heyzap shows " + (incentivized ? "a rewarded video" : "an interstitial") + " for " + tag);
		Raise("show", tag);
		if(incentivized)
		{
			Raise("incentivized_result_complete", tag);
		}
		Raise("hide", tag);
	}

	static void Raise(string state, string tag)
	{
		if(listener != null)
		{
			listener(state, tag);
		}
	}

	internal static void Reset()
	{
		available.Clear();
		listener = null;
	}
}
