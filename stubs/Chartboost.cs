// Stand-in for the Chartboost ad SDK: no ads are fetched or shown. A cached ad answers didCache…
// a moment later; showing a cached rewarded video answers didCompleteRewardedVideo; showing none
// answers didFailToLoad…
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		/// <summary>
		/// Only Default exists here, while the real CBLocation offers many named locations.
		/// </summary>
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		/// <summary>
		/// Only NoAdFound exists here, while the real enum lists many more errors.
		/// </summary>
		NoAdFound
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
		static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();
		static readonly HashSet<CBLocation> moreApps = new HashSet<CBLocation>();

		public static void cacheInterstitial(CBLocation location)
		{
			Host.Later(() => {
				interstitials.Add(location);
				if(didCacheInterstitial != null)
				{
					didCacheInterstitial(location);
				}
			});
		}

		public static void showInterstitial(CBLocation location)
		{
			if(!interstitials.Remove(location))
			{
				if(didFailToLoadInterstitial != null)
				{
					didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
				}
				return;
			}
			Debug.Log("Chartboost shows an interstitial at " + location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			Host.Later(() => {
				rewardedVideos.Add(location);
				if(didCacheRewardedVideo != null)
				{
					didCacheRewardedVideo(location);
				}
			});
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if(!rewardedVideos.Remove(location))
			{
				if(didFailToLoadRewardedVideo != null)
				{
					didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
				}
				return;
			}
			Debug.Log("Chartboost shows a rewarded video at " + location);
			if(didCompleteRewardedVideo != null)
			{
				// The reward is always 1 here, while the real SDK passes the amount set for the
				// location.
				didCompleteRewardedVideo(location, 1);
			}
		}

		public static void cacheMoreApps(CBLocation location)
		{
			// Caching more apps raises no event here, while the real SDK reports the result
			// through its more-apps events.
			Host.Later(() => moreApps.Add(location));
		}

		public static void showMoreApps(CBLocation location)
		{
			Debug.Log(moreApps.Contains(location) ? "Chartboost shows more apps at " + location : "Chartboost has no more apps page at " + location);
		}

		internal static void Reset()
		{
			interstitials.Clear();
			rewardedVideos.Clear();
			moreApps.Clear();
			didCacheInterstitial = null;
			didCacheRewardedVideo = null;
			didCompleteRewardedVideo = null;
			didFailToLoadInterstitial = null;
			didFailToLoadRewardedVideo = null;
		}
	}
}
