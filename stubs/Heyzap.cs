// Stand-in for the Heyzap ad SDK: no ads are fetched or shown. A fetch makes the ad available a
// moment later ("available"); show answers "show", for a rewarded ad "incentivized_result_complete",
// then "hide", and uses the ad up until the next fetch; with none available it answers "failed".
using System;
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

public static class HZInterstitialAd
{
	public delegate void AdDisplayListener(string state, string tag);

	internal static readonly HZAdUnit unit = new HZAdUnit("an interstitial", false);

	public static void setDisplayListener(AdDisplayListener listener)
	{
		unit.listener = (state, tag) => listener(state, tag);
	}

	public static void fetch(string tag)
	{
		unit.Fetch(tag);
	}

	public static bool isAvailable(string tag)
	{
		return unit.IsAvailable(tag);
	}

	public static void show(string tag)
	{
		unit.Show(tag);
	}
}

public static class HZIncentivizedAd
{
	public delegate void AdDisplayListener(string state, string tag);

	internal static readonly HZAdUnit unit = new HZAdUnit("a rewarded video", true);

	public static void setDisplayListener(AdDisplayListener listener)
	{
		unit.listener = (state, tag) => listener(state, tag);
	}

	public static void fetch(string tag)
	{
		unit.Fetch(tag);
	}

	public static bool isAvailable(string tag)
	{
		return unit.IsAvailable(tag);
	}

	public static void show(string tag)
	{
		unit.Show(tag);
	}
}

/// <summary>
/// One kind of Heyzap ad: which tags are available and who listens.
/// </summary>
internal sealed class HZAdUnit
{
	internal Action<string, string> listener;
	readonly HashSet<string> available = new HashSet<string>();
	readonly string kind;
	readonly bool incentivized;

	internal HZAdUnit(string kind, bool incentivized)
	{
		this.kind = kind;
		this.incentivized = incentivized;
	}

	internal void Fetch(string tag)
	{
		Host.Later(() => {
			available.Add(tag);
			Raise("available", tag);
		});
	}

	internal bool IsAvailable(string tag)
	{
		return available.Contains(tag);
	}

	internal void Show(string tag)
	{
		if(!available.Remove(tag))
		{
			Raise("failed", tag);
			return;
		}
		Debug.Log("Heyzap shows " + kind + " for " + tag);
		Raise("show", tag);
		if(incentivized)
		{
			Raise("incentivized_result_complete", tag);
		}
		Raise("hide", tag);
	}

	void Raise(string state, string tag)
	{
		if(listener != null)
		{
			listener(state, tag);
		}
	}

	internal void Reset()
	{
		available.Clear();
		listener = null;
	}
}
