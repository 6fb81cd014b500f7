/*
 * Keeps one persistent controller object alive across scenes that holds the game's saved progress
 * and connects it to platform services. Awake picks the free or pro leaderboard, store and package
 * ids into static fields and sets the energy refill interval. OnEnable then wires either the
 * in-app purchase callbacks on iPhone or the Play Game Services events on other platforms.
 * Progress such as scores, totals, missions, stars, videos and energy goes through SaveValue and
 * GetValue, which store each integer in PlayerPrefs as a '$'-separated string. Energy is a count
 * capped at 8 plus a timestamp of the last refill; reading it adds one point per whole elapsed
 * refill interval. After a game, static pending additions drive a chain of leaderboard loads that
 * submits the new totals and refreshes the ranks shown in the open scene.
 */
using UnityEngine;
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Other scripts reach the live instance through SharedController; the static fields below can be
/// read without it.
/// </summary>
public class Controller : MonoBehaviour 
{
	/// <summary>
	/// Set by the first Awake; a later instance destroys its own game object, so this keeps
	/// pointing at the first one.
	/// </summary>
	private static Controller sharedInstance;

	/// <summary>
	/// isAmazon forces isProVersion on in Awake, and every PlayGameServices call in this class is
	/// skipped when it is set.
	/// </summary>
	public bool isProVersion, isAmazon;

	public AudioSource source;
	public AudioListener listener;

	/// <summary>
	/// Inspector values for both builds; Awake copies the matching free or pro set into the static
	/// ids below.
	/// </summary>
	public string freeHighScoreGCId = string.Empty;
	public string proHighScoreGCId = string.Empty;
	public string freeTotalScoreGCId = string.Empty;
	public string proTotalScoreGCId = string.Empty;
	public string freeTotalKillsGCId = string.Empty;
	public string proTotalKillsGCId = string.Empty;
	public string freeEnergyRefillId = string.Empty;
	public string proEnergyRefillId = string.Empty;
	public string androidFreeEnergyRefillId = string.Empty;
	public string androidProEnergyRefillId = string.Empty;
	/// <summary>
	/// Static so other scripts can read the chosen ids without the instance; they only hold the
	/// build's values after Awake has run.
	/// </summary>
	public static string highScoreId, totalScoreId, totalKillingsId, energyRefillId, iosAppId, androidPackageName;
	public static int swarmLeaderboardId;

	public string androidProPackageName;
	public string iosProAppleId;
	public string androidFreePackageName;
	public string iosFreeAppId;

	/// <summary>
	/// Android leaderboard ids, the same for both builds; Awake copies them into the static
	/// android...Key fields that the leaderboard chain compares against.
	/// </summary>
	public string androidHighScore;
	public string androidTotalScore;
	public string androidTotalKills;

	/// <summary>
	/// PlayerPrefs key names. Those used here go through SaveValue and GetValue, which append the
	/// key's hash; the level keys and riderKey go to PlayerPrefs directly.
	/// </summary>
	private string gasTankKey = "2eldaskdas";
	private string horsesKey  = "Hhalsdk";
	private string sheepKey = "Soqwekdlask"; 
	private string heartsKey  = "Clawkdals";
	private string strawKey = "Stlkslkd";
	private string pumpkinsKey = "sadpop";
	private string cabbageKey = "aspdsaldaslk";
	private string hydrantKey = "zcxlk";
	private string streetlightKey = "sa231op";
	private string cowsKey = "Ccklsadka";
	private string mailboxesKey = "Maskdas";
	private string coinsKey = "aslkdwqoeqlk";
	private string riderKey = "Rider";
	private string level2Key = "Lalsdkas2";
	private string level3Key = "213lkasldaskd";
	private string level4Key = "dxasldksaldsak";
	private string level5Key = "asdaskasldklklk";
	private string missionKey = "Mlksal!";
	private string totalKillsKey = "lkasldklkkl";
	private string totalScoreKey = "ssaldsdkalkd";
	private string highScoreKey = "hksakdaslk";
	private string lastTimeKey = "lTklqwkedaslklk";
	private string energyKey = "Eaksdsahdjhjh";
	private string rainMakerKey = "aksdjaskjdaskjwioeq";
	private string snowManKey = "sadlsaldsk";

	private string[] achIds;

	/// <summary>
	/// Keys for SetVideoWatched and isVideoWatched, chosen by video numbers 2 to 6.
	/// </summary>
	private string video2Key = "V1ekdwldaksalk";
	private string video3Key = "V2kdkllkwldaksalk";
	private string video4Key = "V3e;lljkjdwldaksalk";
	private string video5Key = "V5las;e;lljkjdwldaksalk";
	private string video6Key = "V6las;e;lljkjdwldaksalk";

	[HideInInspector]
	public int videoNumber = -1;

	[HideInInspector]
	public bool isMissions, isDayMission;

	// 1 to 12 and from env to env
	[HideInInspector]
	public int missionNumber, envNumber;

	/// <summary>
	/// refillTime is the number of seconds per energy point: 360 in the pro build and 480 in the
	/// free build, set in Awake.
	/// </summary>
	[HideInInspector]
	public int refillTime, dinoNumber;

	public int scene2UnlockLevel, scene3UnlockLevel, scene4UnlockLevel, scene5UnlockLevel, scene6UnlockLevel;

	[HideInInspector]
	public static string androidHighScoreKey = string.Empty;

	[HideInInspector]
	public static string androidTotalScoreKey = string.Empty;

	[HideInInspector]
	public static string androidTotalKillsKey = string.Empty;

	/// <summary>
	/// True while a finished run's killingsScore and totalScore still have to be added to the
	/// player's online totals; loadScoresSucceededEvent submits them and clears the flag after the
	/// total-score board.
	/// </summary>
	[HideInInspector]
	public static bool shouldAdd;

	[HideInInspector]
	public static int killingsScore;

	[HideInInspector]
	public static int totalScore;

	/// <summary>
	/// Leaderboard whose load result is expected next; loadScoresSucceededEvent uses it to decide
	/// what to submit and which board to load after.
	/// </summary>
	[HideInInspector]
	public static string currentLeaderboardId;

	/// <summary>
	/// Static, so the authentication retry after an 'Unknown error' happens at most once while the
	/// app runs, even across scene loads.
	/// </summary>
	private static bool isChecked;
	
	/// <summary>
	/// Runs before OnEnable on the same object, so the ids and refillTime it sets are in place
	/// before the purchase setup and energy methods read them.
	/// </summary>
	void Awake ()
	{
		// The first instance is kept across scene loads and returned by SharedController; any
		// later one removes its game object.
		if(sharedInstance == null)
		{
			sharedInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}

		isMissions = false;
		isDayMission = false;
		missionNumber = -1;

		// An Amazon build always runs with the pro ids and the shorter refill interval.
		if(isAmazon)
		{
			isProVersion = true;
		}

		if(isProVersion)
		{
			highScoreId = proHighScoreGCId;
			totalScoreId = proTotalScoreGCId;
			totalKillingsId = proTotalKillsGCId;
			// On iPhone the iOS store product id is used; every other platform gets the Android
			// product id.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				energyRefillId = proEnergyRefillId;
			}
			else
			{
				energyRefillId = androidProEnergyRefillId;
			}
			refillTime = 360;

			iosAppId = iosProAppleId;
			androidPackageName = androidProPackageName;
		}
		else
		{
			refillTime = 480;
			highScoreId = freeHighScoreGCId;
			totalScoreId = freeTotalScoreGCId;
			totalKillingsId = freeTotalKillsGCId;
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				energyRefillId = freeEnergyRefillId;
			}
			else
			{
				energyRefillId = androidFreeEnergyRefillId;
			}
			iosAppId = iosFreeAppId;
			androidPackageName = androidFreePackageName;
		}

		// These are copied in both branches' place because the Android leaderboard ids don't
		// differ between free and pro.
		androidHighScoreKey = androidHighScore;
		androidTotalKillsKey = androidTotalKills;
		androidTotalScoreKey = androidTotalScore;

		StartCoroutine(Authenticate());
		Reset ();
	}

	void Start () 
	{
	}
	
	/// <summary>
	/// iPhone gets the in-app purchase callbacks after a delay; other platforms get the Play Game
	/// Services events, which stay subscribed while this object is enabled.
	/// </summary>
	void OnEnable()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(SetupInAppIds());
		}
		else
		{
			// Listen for all events regardless of which scenes are loaded. These events represent all possibilities
			// for the entire app so they are designed to be used across all scenes.
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent += authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent += finishedSharingEvent;
			GPGManager.userSignedOutEvent += userSignedOutEvent;
			GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
			
			// Cloud Data events
			GPGManager.loadCloudDataForKeyFailedEvent += loadCloudDataForKeyFailedEvent;
			GPGManager.loadCloudDataForKeySucceededEvent += loadCloudDataForKeySucceededEvent;
			GPGManager.updateCloudDataForKeyFailedEvent += updateCloudDataForKeyFailedEvent;
			GPGManager.updateCloudDataForKeySucceededEvent += updateCloudDataForKeySucceededEvent;
			GPGManager.clearCloudDataForKeyFailedEvent += clearCloudDataForKeyFailedEvent;
			GPGManager.clearCloudDataForKeySucceededEvent += clearCloudDataForKeySucceededEvent;
			GPGManager.deleteCloudDataForKeyFailedEvent += deleteCloudDataForKeyFailedEvent;
			GPGManager.deleteCloudDataForKeySucceededEvent += deleteCloudDataForKeySucceededEvent;
			
			// Achievement events
			GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
			
			// High score events
			GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
		}

	}

	/// <summary>
	/// Removes the Play Game Services handlers on every platform; in C# removing a handler that was
	/// never added leaves the event unchanged, so iPhone needs no branch here.
	/// </summary>
	void OnDisable()
	{
		// Remove all the event handlers
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
		GPGManager.finishedSharingEvent -= finishedSharingEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
		
		// Cloud Data events
		GPGManager.loadCloudDataForKeyFailedEvent -= loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent -= loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent -= updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent -= updateCloudDataForKeySucceededEvent;
		GPGManager.clearCloudDataForKeyFailedEvent -= clearCloudDataForKeyFailedEvent;
		GPGManager.clearCloudDataForKeySucceededEvent -= clearCloudDataForKeySucceededEvent;
		GPGManager.deleteCloudDataForKeyFailedEvent -= deleteCloudDataForKeyFailedEvent;
		GPGManager.deleteCloudDataForKeySucceededEvent -= deleteCloudDataForKeySucceededEvent;
		
		// Achievement events
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
		
		// High score events
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
	}


	#region GPG Events
	/// <summary>
	/// Starts the leaderboard chain with the high-score board. shouldAdd is cleared first, so this
	/// pass only reads ranks and submits nothing; on Amazon, or with no Android high-score id, no
	/// load starts.
	/// </summary>
	private void authenticationSucceededEvent( string param )
	{
		Debug.Log("authenticationSucceededEvent: " + param);

		shouldAdd = false;
		// load the scores speed
		currentLeaderboardId = androidHighScoreKey;
		if(!currentLeaderboardId.Equals(string.Empty) && !isAmazon)
		{
			PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);

		}
	}

	/// <summary>
	/// Retries authentication once, only for the exact message 'Unknown error' and not on Amazon;
	/// any other error is only logged.
	/// </summary>
	private void authenticationFailedEvent( string error )
	{
		Debug.Log("authenticationFailedEvent: " + error);
		
		if(error.Equals("Unknown error") && !isChecked && !isAmazon)
		{
			isChecked = true;
			PlayGameServices.authenticate();
		}
	}


	private void licenseCheckFailedEvent()
	{
		Debug.Log("licenseCheckFailedEvent");
	}


	private void profileImageLoadedAtPathEvent( string path )
	{
		Debug.Log( "profileImageLoadedAtPathEvent: " + path );
	}


	private void finishedSharingEvent( string errorOrNull )
	{
		Debug.Log( "finishedSharingEvent. errorOrNull param: " + errorOrNull );
	}


	private void userSignedOutEvent()
	{
		Debug.Log("userSignedOutEvent");
	}


	private void reloadDataForKeyFailedEvent( string error )
	{
		Debug.Log("reloadDataForKeyFailedEvent: " + error);
	}


	private void reloadDataForKeySucceededEvent( string param )
	{
		Debug.Log("reloadDataForKeySucceededEvent: " + param);
	}
	
	
	// Cloud Data
	private void loadCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log("loadCloudDataForKeyFailedEvent: " + error);
	}


	private void loadCloudDataForKeySucceededEvent( int key, string data )
	{
		Debug.Log("loadCloudDataForKeySucceededEvent:" + data);
	}


	private void updateCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log("updateCloudDataForKeyFailedEvent: " + error);
	}


	private void updateCloudDataForKeySucceededEvent( int key, string data )
	{
		Debug.Log("updateCloudDataForKeySucceededEvent: " + data);
	}


	private void clearCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log("clearCloudDataForKeyFailedEvent: " + error);
	}


	private void clearCloudDataForKeySucceededEvent( string param )
	{
		Debug.Log("clearCloudDataForKeySucceededEvent: " + param);
	}


	private void deleteCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log("deleteCloudDataForKeyFailedEvent: " + error);
	}


	private void deleteCloudDataForKeySucceededEvent( string param )
	{
		Debug.Log("deleteCloudDataForKeySucceededEvent: " + param);
	}


	// Achievements
	
	void unlockAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log("unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}


	void unlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		Debug.Log("unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}


	void incrementAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log("incrementAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}


	void incrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		Debug.Log("incrementAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}


	void revealAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log("revealAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}


	void revealAchievementSucceededEvent( string achievementId )
	{
		Debug.Log("revealAchievementSucceededEvent: " + achievementId);
	}


	// High Scores
	
	void submitScoreFailedEvent( string leaderboardId, string error )
	{
		Debug.Log ("submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}

	void submitScoreSucceededEvent( string leaderboardId, Dictionary<string,object> scoreReport )
	{
		Debug.Log("submitScoreSucceededEvent");
		Prime31.Utils.logObject( scoreReport );
	}

	
	void loadScoresFailedEvent( string leaderboardId, string error )
	{
		Debug.Log("loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
		
	}

	/// <summary>
	/// Handles each board load in the chain. It finds the local player's entry, stores its rank in
	/// KTGameCenter and, while shouldAdd is set, submits the stored value plus this run's amount to
	/// the total-score or total-kills board. It then loads the next board in the order described
	/// below.
	/// </summary>
	void loadScoresSucceededEvent( List<GPGScore> scores )
	{
		Debug.Log("loadScoresSucceededEvent");
		Prime31.Utils.logObject( scores );
		// Amazon builds never take part in the chain, so no further board is loaded either.
		if(isAmazon)
			return;

		if(scores.Count > 0)
		{
			bool isFound = false;
			foreach(GPGScore score in scores)
			{
				// Only the local player's entry matters, and the loop stops at the first one.
				// Example: stored total score 12000 with totalScore 800 and shouldAdd set submits
				// 12800.
				if(score.playerId == PlayGameServices.getLocalPlayerInfo().playerId)
				{
					if(score.leaderboardId.Equals(androidTotalScoreKey))
					{
						KTGameCenter.SharedCenter().totalScoreRank = (int)score.rank;
						if(shouldAdd)
						{
							print ("submit killings add= "+killingsScore);
							PlayGameServices.submitScore(score.leaderboardId, (int)score.value + totalScore);
						}
						UpdateRanksInScene();
					}
					else if(score.leaderboardId.Equals(androidTotalKillsKey))
					{
						KTGameCenter.SharedCenter().killingsRank = (int)score.rank;
						if(shouldAdd)
						{
							print ("submit total add= "+totalScore);
							// Same rule for kills: the stored online kills plus this run's
							// killingsScore.
							PlayGameServices.submitScore(score.leaderboardId, (int)score.value + killingsScore);
						}
						UpdateRanksInScene();
					}
					else if(score.leaderboardId.Equals(androidHighScoreKey))
					{
						// The high-score board only updates the rank; nothing is submitted to it
						// in this handler.
						KTGameCenter.SharedCenter().highScoreRank = (int)score.rank;
						UpdateRanksInScene();
					}
					isFound = true;
					break;
				}
			}
			// When the loaded scores hold no entry for the player, the run's amount is submitted
			// on its own instead of as a sum.
			if(!isFound && shouldAdd)
			{
				if(currentLeaderboardId.Equals(androidTotalKillsKey))
				{
					print ("submit killings 2= "+killingsScore);
					PlayGameServices.submitScore(currentLeaderboardId, killingsScore);
				}
				else if(currentLeaderboardId.Equals(androidTotalScoreKey))
				{
					print ("submit total 2= "+totalScore);
					PlayGameServices.submitScore(currentLeaderboardId, totalScore);
				}
			}
		}
		else if(shouldAdd)
		{
			// An empty result is handled the same way: the run's amount alone becomes the
			// submitted value.
			if(currentLeaderboardId.Equals(androidTotalKillsKey))
			{
				print ("submit killings= "+killingsScore);
				PlayGameServices.submitScore(currentLeaderboardId, killingsScore);
			}
			else if(currentLeaderboardId.Equals(androidTotalScoreKey))
			{
				print ("submit total= "+totalScore);
				PlayGameServices.submitScore(currentLeaderboardId, totalScore);
			}
		}
		// The boards are loaded in a fixed order: high score, then total kills, then total score.
		// The pending additions are cleared after the total-score board, so each addition is
		// submitted at most once per pass; a pass that added them is followed by one more, which
		// loads the new ranks, and the chain then stops.
		if(currentLeaderboardId.Equals(androidHighScoreKey))
		{
			currentLeaderboardId = androidTotalKillsKey;
			PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}
		else if(currentLeaderboardId.Equals(androidTotalKillsKey))
		{
			currentLeaderboardId = androidTotalScoreKey;
			PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}
		else if(currentLeaderboardId.Equals(androidTotalScoreKey))
		{
			currentLeaderboardId = shouldAdd ? androidHighScoreKey : string.Empty;
			shouldAdd = false;
			if(!currentLeaderboardId.Equals(string.Empty))
			{
				PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
				
			}
		}
	}

	/// <summary>
	/// Refreshes rank labels after a rank changes; on any scene other than the main menu and
	/// profile, or when the object or its script isn't found, it does nothing.
	/// </summary>
	void UpdateRanksInScene()
	{
		if(Application.loadedLevelName.Equals("MainMenuScene"))
		{
			if(GameObject.Find("MainMenu") && GameObject.Find("MainMenu").GetComponent<MainMenuScript>())
			{
				GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateRank();
			}

		}
		else if(Application.loadedLevelName.Equals("ProfileScene"))
		{
			if(GameObject.Find ("Profile") && GameObject.Find ("Profile").GetComponent<ProfileScript>())
			{
				GameObject.Find ("Profile").GetComponent<ProfileScript>().UpdateRanks();
			}
		}
	}
	#endregion

	#region AppleIAP

	/// <summary>
	/// Waits one second, then registers the single energy-refill product and the purchase and
	/// restore handlers with KTInApp.
	/// </summary>
	IEnumerator SetupInAppIds()
	{
		yield return new WaitForSeconds(1.0f);
		string[] inappIds = {energyRefillId};
		string[] names = {"Energy Refill"};

		KTInApp.SharedController().InitializeInApps(inappIds, names, false, false);
		KTInApp.SharedController().KTPurchaseSuccessful += PurchaseSuccessful;
		KTInApp.SharedController().KTPurchaseFailed += PurchaseFailed;
		KTInApp.SharedController().KTRestorePurchaseSuccessful += RestoreSuccessful;
		KTInApp.SharedController().KTRestorePurchaseFailed += RestoreFailed;
	}
	
	/// <summary>
	/// Only the energy refill product grants anything: energy goes to 8 and the refill clock
	/// restarts.
	/// </summary>
	void PurchaseSuccessful(string productId)
	{
		print ("purchase success of "+productId);
		if(productId == energyRefillId)
		{
			SetFullEnergy();
		}
	}
	
	void PurchaseFailed(string error)
	{
		print ("purchase failed with error "+error);
	}

	void RestoreFailed(string error)
	{
		print ("restore failed with error "+error);
	}
	
	void RestoreSuccessful(string productId)
	{
		print ("restore success of "+productId);
	}
	#endregion

	/// <summary>
	/// Waits 0.2 seconds, then authenticates with KTGameCenter on iPhone only; no Android
	/// authentication is started here.
	/// </summary>
	IEnumerator Authenticate()
	{
		yield return new WaitForSeconds(0.2f);
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			KTGameCenter.SharedCenter().Authenticate();
		}
	}
	

	public void Reset()
	{
	}


	/// <summary>
	/// Returns null until some Controller has run Awake.
	/// </summary>
	public static Controller SharedController()
	{
		return sharedInstance;
	}

	/// <summary>
	/// Uses the product id chosen in Awake; a success callback for that id refills energy in
	/// PurchaseSuccessful.
	/// </summary>
	public void PurchaseEnergy()
	{
		KTInApp.SharedController().Purchase(energyRefillId);
	}

	/// <summary>
	/// Marks a scene as unlocked by writing a marker string; only levels 2 to 5 write anything,
	/// other numbers just save. IsLevelUnlocked checks only that the key exists, so the stored text
	/// is never read.
	/// </summary>
	public void UnlockLevel(int level)
	{
		if(level == 2)
		{
			PlayerPrefs.SetString(level2Key, "sadsadas");
		}
		else if(level == 3)
		{
			PlayerPrefs.SetString(level3Key, "opopo");
		}
		else if(level == 4)
		{
			PlayerPrefs.SetString(level4Key, "0-0klk");
		}
		else if(level == 5)
		{
			PlayerPrefs.SetString(level5Key, ",cxzlklkk");
		}

		PlayerPrefs.Save();
	}

	/// <summary>
	/// True once UnlockLevel has written the key for levels 2 to 5; the stored string plays no
	/// part.
	/// </summary>
	public bool IsLevelUnlocked(int level)
	{
		string key = string.Empty;
		if(level == 2)
		{
			key = level2Key;
		}
		else if(level == 3)
		{
			key = level3Key;
		}
		else if(level == 4)
		{
			key = level4Key;
		}
		else if(level == 5)
		{
			key = level5Key;
		}

		bool isKey = PlayerPrefs.HasKey(key);
		
		return isKey;
	}

	/// <summary>
	/// Reads a plain PlayerPrefs int, separate from the SaveValue-encoded high score behind
	/// GetHighScore; a missing key reads as 0.
	/// </summary>
	public int GetScore()
	{
		return PlayerPrefs.GetInt ("HighestScore");
	}

	/// <summary>
	/// Saves only a strictly higher score and reports whether it did; an equal score returns false.
	/// </summary>
	public bool SetScore(int score)
	{
		if(score > GetScore())
		{
			PlayerPrefs.SetInt("HighestScore", score);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}



	/// <summary>
	/// Frees unreferenced assets before loading the gameplay scene named with the level number;
	/// level 3 loads GamePlayScene3.
	/// </summary>
	public void StartGamePlay(int level)
	{
		Resources.UnloadUnusedAssets();
		Application.LoadLevel ("GamePlayScene" + level);
	}


	/// <summary>
	/// Records a purchase flag for index 1 or 2, other indexes only save; the main menu scene is
	/// reloaded when it is the one open.
	/// </summary>
	private void CompletePurchase(int index)
	{
		if(index == 1)
		{
			PlayerPrefs.SetString("DM", "true");
		}
		else if(index == 2)
		{
			PlayerPrefs.SetString("TM", "true");
		}

		PlayerPrefs.Save();
		if(Application.loadedLevelName == "MainMenuScene")
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}


	/// <summary>
	/// Checks only that the flag exists; CompletePurchase writes it for index 2.
	/// </summary>
	public bool IsUnlimitedTimePurchased()
	{
		if(PlayerPrefs.HasKey("TM"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks only that the flag exists; CompletePurchase writes it for index 1.
	/// </summary>
	public bool IsUnlimitedDynamitePurchased()
	{
		if(PlayerPrefs.HasKey("DM"))
		{
			return true;
		}
		return false;
	}



	/// <summary>
	/// Adds one to a plain PlayerPrefs counter and saves it; a missing key starts from 0, so the
	/// first call stores 1.
	/// </summary>
	private void IncrementAchievementCount(string key, int maxValue, string achId)
	{
		int value = PlayerPrefs.GetInt(key);
		value++;
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Only a stored 1 counts as true; a missing key reads 0 and gives false.
	/// </summary>
	public bool GetRiderValue()
	{
		int val = PlayerPrefs.GetInt(riderKey);
		if(val == 1)
		{
			return true;
		}
		return false;
	}

	public void SetRiderValue(bool val)
	{
		if(val)
		{
			PlayerPrefs.SetInt(riderKey, 1);
		}
		else
		{
			PlayerPrefs.SetInt(riderKey, 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Mission 1 is always open. For another mission the key is missionKey followed by the
	/// environment and mission numbers as decimal text, and the mission is open only when the
	/// stored value equals mission plus environment; an int's GetHashCode is the int itself.
	/// Example: env 2, mission 3 reads the key ending in '23' and expects 5.
	/// </summary>
	public bool IsMissionUnlocked(int missionNumber)
	{
		bool isUnlocked = false;
		if(missionNumber == 1)
		{
			return true;
		}
		string key = missionKey +  envNumber.GetHashCode () + missionNumber.GetHashCode(); 
		int missionPreviousNumber = missionNumber.GetHashCode() + envNumber.GetHashCode();
		if(GetValue(key) == missionPreviousNumber)
		{
			isUnlocked = true;
		}
		
		return isUnlocked;
	}

	/// <summary>
	/// Writes the pair read back by IsMissionUnlocked for the current envNumber. Example: env 4,
	/// mission 7 saves 11 under missionKey followed by '47'.
	/// </summary>
	public void UnlockMission(int missionNumber)
	{
		// need to add env.hashCode() to allow for unique keys in every event
		string key = missionKey + envNumber.GetHashCode() + missionNumber.GetHashCode();
		int missionNumberHash = missionNumber.GetHashCode() + envNumber.GetHashCode();
		SaveValue(key, missionNumberHash);
	}

	/// <summary>
	/// The stored value is environment plus mission plus stars, so subtracting the first two leaves
	/// the stars. Example: env 2, mission 5, 3 stars was saved as 10, and 10 - 2 - 5 = 3. Any other
	/// remainder, including the negative one from a missing entry, gives 0.
	/// </summary>
	public int GetStars(int mission)
	{
		string key = string.Empty + envNumber.GetHashCode() + mission.GetHashCode() + "stars".GetHashCode();
		int value = GetValue(key);
		value = value - envNumber.GetHashCode() - mission.GetHashCode();
		
		// Each GetHashCode here returns the number itself, so the checks compare against 3, 2 and
		// 1.
		int three = 3;
		three = three.GetHashCode ();
		
		int two = 2;
		two = two.GetHashCode ();
		
		int one = 1;
		one = one.GetHashCode ();
		int zero = 0;
		zero = zero.GetHashCode ();
		
		int count = 0;
		
		if(value == three)
		{
			count = 3;
		}
		else if(value == two)
		{
			count = 2;
		}
		else if(value == one)
		{
			count = 1;
		}
		else
		{
			count = 0;
		}
		return count;
	}

	/// <summary>
	/// Keeps the best result for the current mission: fewer stars than already saved leave it
	/// unchanged, an equal or higher count is written.
	/// </summary>
	public void SetStars(int stars)
	{
		
		int value = GetStars (missionNumber);
		if(stars < value)
		{
			return;
		}
		string key = string.Empty + envNumber.GetHashCode() + missionNumber.GetHashCode() + "stars".GetHashCode();
		int hash = envNumber.GetHashCode () + missionNumber.GetHashCode() + stars.GetHashCode();
		SaveValue(key, hash);
	}

	/// <summary>
	/// Target count for the current environment (1 to 6) and mission (1 to 12); any other pair
	/// gives 0. The numbers match the goals in GetMissionInfo, for example env 2, mission 4 gives 1
	/// for hitting the train.
	/// </summary>
	public int GetMissionCount()
	{
		int mission = 0;
		if(envNumber == 1)
		{
			switch (missionNumber)
			{
			case 1:
				mission = 1000;
				break;
			case 2:
				mission = 20;
				break;
			case 3:
				mission = 2000;
				break;
			case 4:
				mission = 30;
				break;
			case 5:
				mission = 3000;
				break;
			case 6:
				mission = 6;
				break;
			case 7:
				mission = 40;
				break;
			case 8:
				mission = 4;
				break;
			case 9:
				mission = 50;
				break;
			case 10:
				mission = 4000;
				break;
			case 11:
				mission = 60;
				break;
			case 12:
				mission = 70;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 2)
		{
			switch (missionNumber)
			{
			case 1:
				mission = 1000;
				break;
			case 2:
				mission = 30;
				break;
			case 3:
				mission = 30;
				break;
			case 4:
				mission = 1;
				break;
			case 5:
				mission = 9;
				break;
			case 6:
				mission = 18;
				break;
			case 7:
				mission = 15;
				break;
			case 8:
				mission = 10;
				break;
			case 9:
				mission = 3000;
				break;
			case 10:
				mission = 18;
				break;
			case 11:
				mission = 40;
				break;
			case 12:
				mission = 4000;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 3)
		{
			switch (missionNumber)
			{		
			case 1:
				mission = 10;
				break;
			case 2:
				mission = 15;
				break;
			case 3:
				mission = 1000;
				break;
			case 4:
				mission = 20;
				break;
			case 5:
				mission = 10;
				break;
			case 6:
				mission = 20;
				break;
			case 7:
				mission = 3;
				break;
			case 8:
				mission = 30;
				break;
			case 9:
				mission = 1500;
				break;
			case 10:
				mission = 12;
				break;
			case 11:
				mission = 5;
				break;
			case 12:
				mission = 2000;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 4)
		{
			switch (missionNumber)
			{		
			case 1:
				mission = 10;
				break;
			case 2:
				mission = 10;
				break;
			case 3:
				mission = 15;
				break;
			case 4:
				mission = 20;
				break;
			case 5:
				mission = 12;
				break;
			case 6:
				mission = 5;
				break;
			case 7:
				mission = 20;
				break;
			case 8:
				mission = 10;
				break;
			case 9:
				mission = 1200;
				break;
			case 10:
				mission = 5;
				break;
			case 11:
				mission = 20;
				break;
			case 12:
				mission = 30;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 5)
		{
			switch (missionNumber)
			{		
			case 1:
				mission = 1;
				break;
			case 2:
				mission = 200;
				break;
			case 3:
				mission = 3;
				break;
			case 4:
				mission = 2;
				break;
			case 5:
				mission = 3;
				break;
			case 6:
				mission = 5;
				break;
			case 7:
				mission = 10;
				break;
			case 8:
				mission = 4;
				break;
			case 9:
				mission = 500;
				break;
			case 10:
				mission = 7;
				break;
			case 11:
				mission = 30;
				break;
			case 12:
				mission = 800;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 6)
		{
			switch (missionNumber)
			{		
			case 1:
				mission = 15;
				break;
			case 2:
				mission = 8;
				break;
			case 3:
				mission = 20;
				break;
			case 4:
				mission = 30;
				break;
			case 5:
				mission = 10;
				break;
			case 6:
				mission = 12;
				break;
			case 7:
				mission = 30;
				break;
			case 8:
				mission = 3000;
				break;
			case 9:
				mission = 30;
				break;
			case 10:
				mission = 40;
				break;
			case 11:
				mission = 12;
				break;
			case 12:
				mission = 5000;
				break;
			default:
				break;
			}
		}
		return mission;
	}

	/// <summary>
	/// Title and goal for the same environment and mission pair, separated by a newline; an unknown
	/// pair gives an empty string.
	/// </summary>
	public string GetMissionInfo()
	{
		string info = string.Empty;
		if(envNumber == 1)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Get it Going\nScore 1000 Points";
				break;
			case 2:
				info = "Crunchtime\nEat 20 People";
				break;
			case 3:
				info = "Smash it Up\nScore 2000 Points";
				break;
			case 4:
				info = "Run them Down\nEat 30 People";
				break;
			case 5:
				info = "Summer Slam\nScore 3000 Points";
				break;
			case 6:
				info = "Wheels Deal\nSmash 6 Cars";
				break;
			case 7:
				info = "Catch Me Now\nEat 40 People";
				break;
			case 8:
				info = "Explosive Fun\nSmash 4 Gas Tanks";
				break;
			case 9:
				info = "At the Knees\nEat 50 People";
				break;
			case 10:
				info = "Score Big\nScore 4000 Points";
				break;
			case 11:
				info = "Sweet 60\nEat 60 People";
				break;
			case 12:
				info = "Maximum Impact\nEat 70 People";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 2)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Here we Go!\nScore 1000 Points";
				break;
			case 2:
				info = "Use on Wood\nSmash 30 Trees";
				break;
			case 3:
				info = "Slam the Metal Box\nSmash 30 Containers";
				break;
			case 4:
				info = "Train Down\nHit the Train";
				break;
			case 5:
				info = "Tanks Alive!\nSmash 9 Gas Tanks";
				break;
			case 6:
				info = "Cling Clang\nSmash 18 Signboards";
				break;
			case 7:
				info = "Chomp Chomp\nEat 15 People";
				break;
			case 8:
				info = "Crash and Bang\nSmash 10 Cars";
				break;
			case 9:
				info = "Slam It Up!\nScore 3000 Points";
				break;
			case 10:
				info = "Chase Em Down\nEat 18 People";
				break;
			case 11:
				info = "I love the Water\nSmash 40 Hydrants";
				break;
			case 12:
				info = "Score the Four\nScore 4000 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 3)
		{
			switch (missionNumber)
			{		
			case 1:
				info = "Go Croc Go\nEat 10 People";
				break;
			case 2:
				info = "Now I have the Taste\nEat 15 People";
				break;
			case 3:
				info = "Pile Driver\nScore 1000 Points";
				break;
			case 4:
				info = "Woodman\nSmash 20 Trees";
				break;
			case 5:
				info = "Real Steel\n10 Containers";
				break;
			case 6:
				info = "Trapped\nEat 20 People";
				break;
			case 7:
				info = "Find the Gas\nSmash 3 Gas Tanks";
				break;
			case 8:
				info = "Get Em Good\nEat 30 People";
				break;
			case 9:
				info = "Score the Floor\nScore 1500 Points";
				break;
			case 10:
				info = "Round House\nSmash 12 Barrels";
				break;
			case 11:
				info = "Shocking\nSmash 5 Streetlights";
				break;
			case 12:
				info = "Challenge Accepted\nScore 2000 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 4)
		{
			switch (missionNumber)
			{		
			case 1:
				info = "Small Snack\nEat 10 People";
				break;
			case 2:
				info = "Have a Seat\nSmash 10 Chairs";
				break;
			case 3:
				info = "Wood Boxer\nSmash 15 Crates";
				break;
			case 4:
				info = "Falling Timbers\nSmash 20 Trees";
				break;
			case 5:
				info = "Cover Me\nSmash 12 Umbrellas";
				break;
			case 6:
				info = "Little Yellow Things\nFind 5 Bananas";
				break;
			case 7:
				info = "Running Man\nEat 20 People";
				break;
			case 8:
				info = "Bouncing Baller\nSmash 10 Rubber Balls";
				break;
			case 9:
				info = "Nice Score\nScore 1200 Points";
				break;
			case 10:
				info = "Cream Town\nSmash 5 Ice Cream Boxes";
				break;
			case 11:
				info = "Wet Plants\nSmash 20 Watering Cans";
				break;
			case 12:
				info = "Major Carnage\nEat 30 People";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 5)
		{
			switch (missionNumber)
			{		
			case 1:
				info = "Find the Football\nFind 1 Football";
				break;
			case 2:
				info = "Score 200\nScore 200 Points";
				break;
			case 3:
				info = "Tackle Trio\nEat 3 People";
				break;
			case 4:
				info = "2 Touchdowns\nFind 2 Footballs";
				break;
			case 5:
				info = "Triple Smash-up\nSmash 3 Cars";
				break;
			case 6:
				info = "Catch Me\nEat 5 People";
				break;
			case 7:
				info = "Quick 10\nSmash 10 Hydrants";
				break;
			case 8:
				info = "Four Touchdowns\nFind 4 Footballs";
				break;
			case 9:
				info = "Quick Pickup\nScore 500 Points";
				break;
			case 10:
				info = "Tire City\nSmash 7 Tires";
				break;
			case 11:
				info = "Chop Em Down\nSmash 30 Trees";
				break;
			case 12:
				info = "Tough Game\nScore 800 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 6)
		{
			switch (missionNumber)
			{		
			case 1:
				info = "Blood in the Water\nEat 15 People";
				break;
			case 2:
				info = "Seal it Up\nSmash 8 Gas Tanks";
				break;
			case 3:
				info = "Metal Sound\nSmash 20 Containers";
				break;
			case 4:
				info = "Cracker Crunch\nEat 30 People";
				break;
			case 5:
				info = "Fresh Meat\nSmash 10 Grills";
				break;
			case 6:
				info = "Motor City\nSmash 12 Cars";
				break;
			case 7:
				info = "Rain Cometh\nSmash 30 Hydrants";
				break;
			case 8:
				info = "Rough Cut\nScore 3000 Points";
				break;
			case 9:
				info = "No Lights\nSmash 30 Streetlights";
				break;
			case 10:
				info = "Crunch and Munch\nEat 40 People";
				break;
			case 11:
				info = "Seal it Up!\nSmash 12 Gas Tanks";
				break;
			case 12:
				info = "Smash and Dash\nScore 5000 Points";
				break;
			default:
				break;
			}
		}
		return info;
	}

	/// <summary>
	/// Mission length in seconds: 180, or 60 in environments 3 and 5, plus 60 in the pro build.
	/// Example: environment 5 in pro gives 120.
	/// </summary>
	public int GetMissionTime()
	{
		int time = 180;
		if(envNumber == 3 || envNumber == 5)
		{
			time = 60;
		}
		if(isProVersion)
		{
			time += 60;
		}
		return time;
	}

	/// <summary>
	/// The major version after "iPhone OS ", up to the first dot. If parsing fails, TryParse sets
	/// the result to 0, not -1.
	/// </summary>
	public float iOSVersion
	{
		get
		{
			float value = -1.0f;
			string versionStr = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			// Example: 'iPhone OS 7.1.2' becomes '7.1.2', and its first part parses to 7.
			float.TryParse (versionStr.Split('.')[0], out value);
			return value;
		}
	}

	/// <summary>
	/// Reads the SaveValue-encoded high score; 0 when nothing has been saved.
	/// </summary>
	public int GetHighScore()
	{
		return GetValue(highScoreKey);
	}
	
	/// <summary>
	/// Saves only a positive score above the stored one and reports whether it did.
	/// </summary>
	public bool SetHighScore(int score)
	{
		if(score > 0 && score > GetHighScore())
		{
			SaveValue(highScoreKey, score);

			return true;
		}
		return false;
	}
	
	/// <summary>
	/// One level per 3000 total points, starting at 1. Example: 7500 gives 7500 / 3000 + 1 = 3, and
	/// 2999 gives 1; a negative total also ends at 1 through the clamp.
	/// </summary>
	public int GetLevel()
	{
		int level = 0;
		int score = GetTotalScore();
		if(score == 0)
		{
			return 1;
		}
		level = (score / 3000) + 1;
		if(level <= 1)
		{
			level = 1;
		}
		return level;
	}

	public int GetTotalScore()
	{
		return GetValue(totalScoreKey);
	}
	
	/// <summary>
	/// Takes this run's points, adds the stored total and saves the sum before the achievement
	/// checks. Example: stored 199500 plus 1000 gives 200500, which submits the 200000 achievement.
	/// </summary>
	public void SetTotalScore(int score)
	{
		score += GetTotalScore();

		SaveValue(totalScoreKey, score);
		// Only the highest achievement the new total has reached is submitted.
		if(score >= 500000)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.crocodile.simulator.score500000", true);
			// Each threshold submits to KTGameCenter; the Play Games unlock is skipped on Amazon.
			if(!SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("PLAY_GAMES_ACHIEVEMENT_SCORE_500000", true);
			}
		}
		else if(score >= 200000)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.crocodile.simulator.score200000", true);
			if(!SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("PLAY_GAMES_ACHIEVEMENT_SCORE_200000", true);
			}
		}
		else if(score >= 100000)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.crocodile.simulator.score100000", true);
			if(!SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("PLAY_GAMES_ACHIEVEMENT_SCORE_100000", true);
			}
		}
	}

	public int GetTotalKills()
	{
		return GetValue(totalKillsKey);
	}

	/// <summary>
	/// Adds the run's kills to the stored total and saves it; only the highest threshold reached,
	/// 500 or 100, is submitted. Example: stored 480 plus 30 gives 510 and submits the 500
	/// achievement.
	/// </summary>
	public void SetTotalKills(int kills)
	{
		// Sends this run's kills as the increment step.
		IncrementAndroidAchievementCount("PLAY_GAMES_ACHIEVEMENT_KILLS_A", kills);
		IncrementAndroidAchievementCount("PLAY_GAMES_ACHIEVEMENT_KILLS_B", kills);
		kills += GetTotalKills();
		
		if(kills >= 500)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.crocodile.simulator.smash500", true);
		}
		else if(kills >= 100)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.crocodile.simulator.smash100", true);
		}
		SaveValue(totalKillsKey, kills);
	}

	/// <summary>
	/// Does anything only on Android outside Amazon builds; on other platforms the call is skipped.
	/// </summary>
	private void IncrementAndroidAchievementCount(string key, int kills)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(!SharedController().isAmazon)
			{
				PlayGameServices.incrementAchievement(key, kills);
			}
		}
	}

	public int GetTotalRainmaker()
	{
		return GetValue(rainMakerKey);
	}

	/// <summary>
	/// Saves the argument plus one without reading the stored total, so the caller supplies the
	/// current count; 4 saves 5.
	/// </summary>
	public void SetTotalRainmaker(int rains)
	{
		rains++;
		print ("rains= "+rains);
		SaveValue(rainMakerKey, rains);
	}

	public int GetTotalSnowman()
	{
		return GetValue(snowManKey);
	}

	/// <summary>
	/// Same as SetTotalRainmaker: the argument plus one is saved, the stored value is not read.
	/// </summary>
	public void SetTotalSnowman(int snowMan)
	{
		snowMan++;
		SaveValue(snowManKey, snowMan);
	}

	/// <summary>
	/// Stores an int as the text 'key hash $ value $ value hash' under the key followed by its
	/// hash, then saves PlayerPrefs. Since an int's hash is the int, the last two fields for 42 are
	/// both 42; GetValue reads only the middle field.
	/// </summary>
	private void SaveValue(string key, int value)
	{
		string mdKey = key + key.GetHashCode();
		string json = key.GetHashCode() + "$" + value + "$" + value.GetHashCode();
		PlayerPrefs.SetString(mdKey, json);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reads the middle field of the text written by SaveValue. A missing key gives a text with no
	/// '$', which splits into one element, so the result is 0; a middle field that isn't a number
	/// also gives 0 through TryParse.
	/// </summary>
	private int GetValue(string key)
	{
		string mdKey = key + key.GetHashCode();
		string json = PlayerPrefs.GetString(mdKey);
		string[] data = json.Split(new char[]{'$'});
		int value = 0;
		if(data.Length > 1)
		{
			int.TryParse(data[1], out value);
		}
		else
		{
			value = 0;
		}
		
		return value;
	}

	/// <summary>
	/// Returns energy from 0 to 8 and applies refills that are due. A missing timestamp, read as 0,
	/// counts as a first run: energy starts full and the clock starts now. Otherwise one point is
	/// added per whole refillTime elapsed. Example: refillTime 480, stored 3 and 1000 seconds
	/// elapsed give 1000 / 480 = 2 points, so 5.
	/// </summary>
	public int GetEnergyCount()
	{
		int count = 0;

		// Whole seconds since the Unix epoch in UTC; every energy timestamp uses this same
		// measure.
		TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
		int totalSeconds = (int)ts.TotalSeconds;
		int previousSeconds = GetValue(lastTimeKey);
		if(previousSeconds == 0)
		{
			count = 8;
			SaveValue(energyKey, 8);
			SaveValue(lastTimeKey, totalSeconds);
		}
		else
		{
			int difference = totalSeconds - previousSeconds;
			count = GetValue(energyKey);
			
			// The test is strictly greater, so exactly one interval elapsed adds nothing yet.
			if(difference > refillTime)
			{
				int timesFillUp = difference / refillTime;

				count = count + timesFillUp;
				
				// Points beyond the cap are dropped, so any long absence refills to 8 at most.
				if(count > 8)
				{
					count = 8;
				}
				
				SaveValue(energyKey, count);
				// The timestamp moves on by the whole intervals only, so the leftover part of an
				// interval counts toward the next refill.
				SaveValue(lastTimeKey, previousSeconds + timesFillUp * refillTime);

			}
		}

		return count;
	}

	/// <summary>
	/// Energy goes to 8, the refill clock restarts now, and the energy display is refreshed in the
	/// main menu or a gameplay scene.
	/// </summary>
	private void SetFullEnergy()
	{
		TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
		int totalSeconds = (int)ts.TotalSeconds;
		SaveValue(energyKey, 8);
		SaveValue(lastTimeKey, totalSeconds);
		// Only these two kinds of scene get a display refresh; elsewhere the new energy shows on
		// the next read.
		if(Application.loadedLevelName.Equals("MainMenuScene"))
		{
			GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateEnergy();
		}
		else if(Application.loadedLevelName.Contains("GamePlay"))
		{
			GameController.SharedController().UpdateEnergy();
		}
	}

	/// <summary>
	/// Like SetFullEnergy but with a given amount; values above 8 are cut to 8, lower values are
	/// stored as given.
	/// </summary>
	public void SetCustomEnergy(int energy)
	{
		if(energy > 8)
		{
			energy = 8;
		}
		TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
		int totalSeconds = (int)ts.TotalSeconds;
		SaveValue(energyKey, energy);
		SaveValue(lastTimeKey, totalSeconds);
		if(Application.loadedLevelName.Equals("MainMenuScene"))
		{
			GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateEnergy();
		}
		else if(Application.loadedLevelName.Contains("GamePlay"))
		{
			GameController.SharedController().UpdateEnergy();
		}
	}

	/// <summary>
	/// Applies elapsed refills in one step. Example: refillTime 480 and 1000 seconds elapsed add 2
	/// points to the stored count, capped at 8, and move the timestamp on by 960 seconds.
	/// </summary>
	public void UpdateEnergy()
	{
		TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
		int totalSeconds = (int)ts.TotalSeconds;
		int previousSeconds = GetValue(lastTimeKey);
		int difference = totalSeconds - previousSeconds;

		if(difference > refillTime)
		{
			// Moving the timestamp to now first makes the GetEnergyCount call below see no elapsed
			// time, so it returns the stored count without adding the same refills again; the last
			// save then sets the timestamp to the end of the last whole interval.
			SaveValue(lastTimeKey, totalSeconds);
			
			int timesFillUp = difference / refillTime;

			int count = GetEnergyCount() + timesFillUp;
			
			if(count > 8)
			{
				count = 8;
			}
			
			SaveValue(energyKey, count);
			SaveValue(lastTimeKey, previousSeconds + timesFillUp * refillTime);
		}
		
	}

	/// <summary>
	/// Spends one point and returns false when none was left, in which case energy stays at 0. When
	/// energy was full the refill clock restarts now, so time spent at full energy doesn't count
	/// toward the next refill. The full-energy notification is rescheduled on every call.
	/// </summary>
	public bool DecreaseEnergy()
	{
		int count = GetEnergyCount();

		if(count == 8)
		{
			TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
			int totalSeconds = (int)ts.TotalSeconds;
			
			SaveValue(lastTimeKey, totalSeconds);
		}

		count--;
		bool isEnergyAvailable = true;
		if(count < 0)
		{
			count = 0;
			isEnergyAvailable = false;
		}

		SaveValue(energyKey, count);
		ScheduleLocalNotification();
		return isEnergyAvailable;
	}


	/// <summary>
	/// Seconds since the stored refill timestamp, which is how far the current refill interval has
	/// run.
	/// </summary>
	public int GetTimeDiff()
	{
		TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
		int totalSeconds = (int)ts.TotalSeconds;
		int previousSeconds = GetValue(lastTimeKey);
		int difference = totalSeconds - previousSeconds;
		return difference;
	}

	/// <summary>
	/// Seconds until energy is full: the rest of the current interval plus one whole interval for
	/// each further missing point. Example: refillTime 480, energy 5, 100 seconds into the interval
	/// gives 2 * 480 + 380 = 1340.
	/// </summary>
	private void ScheduleLocalNotification()
	{
		int count = GetEnergyCount();
		int remaining = 8 - count;
		float time = 0;
		if(remaining == 1)
		{
			time = refillTime - GetTimeDiff();
		}
		else
		{
			time = (remaining - 1) * refillTime;
			time += refillTime - GetTimeDiff();
		}
		print("add notification for energyRefill= "+remaining+" after time in seconds= "+time);
		AddNotification(time, "Get in the game! Your energy is full. Play now to improve your world ranking");
	}

	/// <summary>
	/// Schedules the iPhone notification, cancelling the one scheduled before.
	/// </summary>
	void AddNotification(float time, string message)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			NotificationServices.CancelAllLocalNotifications();
			LocalNotification notification = new LocalNotification();
			notification.fireDate = DateTime.Now.AddSeconds(time);
			notification.alertBody = message;
			NotificationServices.ScheduleLocalNotification(notification);
		}
	}


	/// <summary>
	/// Loads the prefab named 'Window' plus num from Resources, initializes it with type, and puts
	/// it under the object tagged CenterAnchor. Scale and local position are set after parenting,
	/// so the window ends up at 1.3 times scale, centred on the anchor.
	/// </summary>
	public void CreateWindow(Window.WindowType type, int num)
	{
		GameObject go = Instantiate(Resources.Load("Window" + num)) as GameObject;
		Window window = go.GetComponent<Window>();
		window.Init(type);
		go.transform.parent = GameObject.FindWithTag("CenterAnchor").transform;
		go.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		go.transform.localPosition = Vector3.zero;
	}

	public void CheckForChartboostVideo()
	{
		StartCoroutine(CheckVideo());

	}

	/// <summary>
	/// Free build only, after half a second. A PlayerPrefs counter cycles 0 to 4: at 0 the video ad
	/// window from prefab 2 opens, at 1 to 4 AdManager shows its ad instead, so the window appears
	/// on one call in five.
	/// </summary>
	IEnumerator CheckVideo()
	{
		yield return new WaitForSeconds(0.5f);
		if(!isProVersion)
		{
			int val = PlayerPrefs.GetInt ("CBVideo");
			if(val == 0)
			{
				CreateWindow(Window.WindowType.kVideoAd, 2);
			}
			else
			{
				AdManager.SharedController().ShowChartboost();
			}
			val++;
			if(val == 5)
			{
				val = 0;
			}
			PlayerPrefs.SetInt("CBVideo", val);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Marks a video as watched by saving a nonzero value under its key; isVideoWatched only checks
	/// that the value isn't 0.
	/// </summary>
	public void SetVideoWatched(int num)
	{
		string video = string.Empty;
		switch (num)
		{
		case 2:
			video = video2Key;
			break;
		case 3:
			video = video3Key;
			break;
		case 4:
			video = video4Key;
			break;
		case 5:
			video = video5Key;
			break;
		case 6:
			video = video6Key;
			break;
		default:
			break;
		}

		SaveValue(video, 12312);
	}

	/// <summary>
	/// True for any nonzero stored value; a missing entry reads as 0 through GetValue and gives
	/// false.
	/// </summary>
	public bool isVideoWatched(int num)
	{
		string video = string.Empty;
		switch (num)
		{
		case 2:
			video = video2Key;
			break;
		case 3:
			video = video3Key;
			break;
		case 4:
			video = video4Key;
			break;
		case 5:
			video = video5Key;
			break;
		case 6:
			video = video6Key;
			break;
		default:
			break;
		}

		int val = GetValue(video);

		if(val == 0)
		{
			return false;
		}
		return true;
	}
}
