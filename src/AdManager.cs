/*
 * Keeps one persistent ad component that drives two ad SDKs, Chartboost and Heyzap, and turns
 * rewarded videos into game rewards. Start registers the Heyzap listeners and, after a short
 * delay, fetches the first ads, while OnEnable and OnDisable attach and detach the Chartboost
 * callbacks. The show methods first check purchase state on Controller, then pick an SDK by
 * platform or by whether a Chartboost video has been cached. Rewarded videos end in game rewards
 * either through AwardVideoCompletionReward or through a direct energy increment. For non-pro
 * players, the first Heyzap interstitial that becomes available is shown once automatically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ChartboostSDK;

public class AdManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first instance to wake; the Heyzap listener lambdas and SharedController read it,
	/// and the lambdas dereference it when a callback arrives.
	/// </summary>
	private static AdManager sharedInstance ;
	/// <summary>
	/// Becomes true only when Chartboost reports a cached rewarded video; while it is false,
	/// ShowChartboostVideo falls back to Heyzap or to a direct reward.
	/// </summary>
	private bool canDisplayVideoAd;
	/// <summary>
	/// Armed in Start for non-pro players and cleared the first time the interstitial listener sees
	/// "available", so at most one interstitial is shown automatically.
	/// </summary>
	private bool canShowStartingAd;
	
	/// <summary>
	/// Singleton guard: a duplicate, such as one arriving with a reloaded scene, destroys its whole
	/// GameObject and leaves the first instance and its listeners in place.
	/// </summary>
	void Awake ()
	{
		if(sharedInstance == null)
		{
			sharedInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{	 
		HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		// The listeners are set before FetchItems runs, so the availability and result events from
		// the first fetch reach them.
		HZIncentivizedAd.setDisplayListener(incentiveListener);
		HZInterstitialAd.setDisplayListener(interstitialListener);
		canDisplayVideoAd = false;
		
		print("heyzap started");
		// Pro players never get the automatic first interstitial because canShowStartingAd keeps
		// its default false.
		if(!Controller.SharedController ().isProVersion){
			canShowStartingAd = true;
		}
		
		StartCoroutine(FetchItems());
		
	}
	
	void OnEnable()
	{
		// Subscribing here and removing in OnDisable keeps the static Chartboost events from
		// calling this component while it is disabled.
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
	}
	
	void OnDisable()
	{
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
	}
	
	void OnDestroy() 
	{
		if(sharedInstance == this)
		{
			Destroy(sharedInstance);
		}
	}
	
	/// <summary>
	/// Waits 0.2 seconds, then caches Chartboost's more-apps page and requests one Heyzap rewarded
	/// ad and one interstitial under the "default" tag.
	/// </summary>
	IEnumerator FetchItems()
	{
		yield return new WaitForSeconds(0.2f);
		
		ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
		print("heyzap fetch initial items");
		HZIncentivizedAd.fetch("default");
		HZInterstitialAd.fetch("default");
		print("after fetching");
	}
	
	public static AdManager SharedController() 
	{
		return sharedInstance;
	}
	
	/// <summary>
	/// Skipped for pro players and owners of either unlimited purchase. iPhone shows a Chartboost
	/// interstitial; other platforms use Heyzap. Each branch requests the next ad right away so a
	/// later call has one ready. On Heyzap, if nothing is available, no ad shows and only the fetch
	/// runs.
	/// </summary>
	public void ShowChartboost()
	{
		if(Controller.SharedController ().isProVersion || 
			Controller.SharedController ().IsUnlimitedTimePurchased () || 
				Controller.SharedController ().IsUnlimitedDynamitePurchased ())
		{
			return;	
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			
			print("Show Chartboost");
			Chartboost.showInterstitial(CBLocation.Default);
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		else
		{
			print("show heyzap available= " + HZInterstitialAd.isAvailable("default"));
			if(HZInterstitialAd.isAvailable("default"))
				HZInterstitialAd.show("default");
			HZInterstitialAd.fetch("default");
		}
		
	}
	
	/// <summary>
	/// Only the pro flag blocks this. A cached Chartboost video wins. Otherwise, on iPhone or
	/// Android, a ready Heyzap video is shown, or a fetch starts and a kNoAd window opens. On any
	/// other platform the reward is granted at once with no ad.
	/// </summary>
	public void ShowChartboostVideo()
	{
		if (Controller.SharedController ().isProVersion) 
		{
		
			return;	
		}
		
		print("canDisplayVideo= " + canDisplayVideoAd);
		if(canDisplayVideoAd)
		{
			Chartboost.showRewardedVideo(CBLocation.Default);
		}
		else
		{
			print("heyzap video available= " + HZIncentivizedAd.isAvailable("default"));
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				if(HZIncentivizedAd.isAvailable("default"))
				{
					HZIncentivizedAd.show("default");
				}
				else
				{
					HZIncentivizedAd.fetch("default");
					Controller.SharedController ().CreateWindow(Window.WindowType.kNoAd, 3);
				}
			}
			else
			{			
				AwardVideoCompletionReward();
			}
		}
	}
	
	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
	{
		Debug.Log("failed to load video ad for location= " + location + " having error= " + error);
	}
	
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
	{
		Debug.Log("failed to load Interstitial ad for location= " + location + " having error= " + error);
	}

	
	void didCacheInterstitial(CBLocation location)
	{
		print("didCacheInterstitial: " + location);
	}
	
	/// <summary>
	/// This is the only place that enables the Chartboost branch of ShowChartboostVideo.
	/// </summary>
	void didCacheRewardedVideo(CBLocation location)
	{
		Debug.Log("didCacheRewardedVideo: " + location);
		canDisplayVideoAd = true;
	}
	
	/// <summary>
	/// Caches the next video and adds one energy directly instead of calling
	/// AwardVideoCompletionReward, so a pending videoNumber is left untouched on this path.
	/// </summary>
	void didCompleteRewardedVideo(CBLocation location, int reward)
	{
		Debug.Log(String.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		Controller.SharedController ().SetCustomEnergy(Controller.SharedController ().GetEnergyCount () + 1);
	}
	
	/// <summary>
	/// On Android the request is served as an ordinary interstitial through ShowChartboost, with
	/// its purchase checks; platforms other than iPhone and Android do nothing.
	/// </summary>
	public void ShowChartboostMoreApps()
	{
		print("show more apps");
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Chartboost.showMoreApps(CBLocation.Default);
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			ShowChartboost();
		}
	}
	
	/// <summary>
	/// A videoNumber of -1 means no specific video was requested, so one energy is added. Any other
	/// value is marked watched, its button is hidden if MapSelectScene is loaded, and it is reset
	/// to -1. Example: videoNumber 3 calls SetVideoWatched(3) and HideVideoButton(3), then becomes
	/// -1.
	/// </summary>
	public void AwardVideoCompletionReward()
	{
		if(Controller.SharedController ().videoNumber != -1)
		{
			Controller.SharedController ().SetVideoWatched(Controller.SharedController ().videoNumber);
			
			if(Application.loadedLevelName.Equals("MapSelectScene"))
			{
				GameObject.Find("MapSelect").GetComponent<MapSelect>().HideVideoButton(Controller.SharedController ().videoNumber);
			}
			
			Controller.SharedController ().videoNumber = -1;
		}
		else
		{
			Controller.SharedController ().SetCustomEnergy(Controller.SharedController ().GetEnergyCount () + 1);
		}
	}
	
	/// <summary>
	/// Heyzap reports states as strings. Only "available" triggers an action, showing the starting
	/// ad once; "failed" and "fetched_failed" are logged.
	/// </summary>
	HZInterstitialAd.AdDisplayListener interstitialListener = new HZInterstitialAd.AdDisplayListener((adState, tag) => { 
    	if (adState.Equals("show")) {}
    	if (adState.Equals("hide"))
        {
        }
    	if (adState.Equals("click"))
        {
        }
    	if (adState.Equals("failed"))
    	{
    		Debug.Log("ad failed state= " + adState);
    	}
        if(adState.Equals("available"))
        {
        	Debug.Log("heyzap ad fetched= " + adState);
        	
        	if(sharedInstance.canShowStartingAd)
        	{
        		sharedInstance.canShowStartingAd = false;
        		HZInterstitialAd.show("default");
        	}
        }
        if(adState.Equals("fetched_failed"))
        {
        	Debug.Log("heyzap ad fetch failed state= " + adState);
        }
        
        if(adState.Equals("audio_starting")) {
        }
        if(adState.Equals("audio_finished")) {
        }
    });
	
	HZIncentivizedAd.AdDisplayListener incentiveListener = new HZIncentivizedAd.AdDisplayListener((adState, adTag) => {
        if(adState.Equals("show")){}
        if(adState.Equals("hide")) {}
        if(adState.Equals("click")){}
        if(adState.Equals("failed")){
        	print("heyzap video failed to load");
        }
        if(adState.Equals("available")){
        	print("heyzap video fetched");
        }
        if(adState.Equals("fetched_failed")){
        	print("heyzap video fetching failed");
        }
        
        // Complete and incomplete results grant the same reward and both fetch the next rewarded
        // ad.
        if(adState.Equals("incentivized_result_complete")) {
            sharedInstance.AwardVideoCompletionReward();
            print("heyzap fetched incentive ad 2");
            HZIncentivizedAd.fetch("default");
        }
        if(adState.Equals("incentivized_result_incomplete")) {
            sharedInstance.AwardVideoCompletionReward();
            print("heyzap fetched incentive ad 2");
            HZIncentivizedAd.fetch("default");
        }
    });
}
