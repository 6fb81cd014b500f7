/*
 * Handles clicks on NGUI buttons: each button carries this component, and OnClick picks the action
 * from the GameObject's name. The actions cover scene changes, pause and resume, leaderboards,
 * achievements, sharing, rewarded videos and checks on locked content. Gated actions ask
 * Controller about level, pro status, watched videos and energy. When a check fails they open a
 * popup through CreateWindow, and only one object tagged Window may exist at a time. Most scene
 * loads first unload unused assets, and many show the LoadingGroup overlay; while a LoadingGroup
 * or Window is present, OnClick ignores further taps.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TapHandler : MonoBehaviour
{
	
	/// <summary>
	/// Maps menu scene names to reference numbers, with the score scene at -1.
	/// </summary>
	static Dictionary<string, int> fromSceneToReferenceNumberMap = new Dictionary<string, int>() {
	{"ScoreScene", -1},
	{"MainMenu", 1},
	{"OptionsScene", 2},
	{"SelectModeScene", 3},
	{"SelectCharacterScene", 4},
	{"MapsScene", 5},
	{"MissionScene", 6},
	{"ProfileScene", 7},
	};
	
	/// <summary>
	/// Holds the same menu entries as above plus the twelve gameplay scenes, numbered 100 to 111.
	/// </summary>
	static Dictionary<string, int> toSceneToReferenceNumberMap = new Dictionary<string, int>() {
	{"ScoreScene", -1},
	{"MainMenu", 1},
	{"OptionsScene", 2},
	{"SelectModeScene", 3},
	{"SelectCharacterScene", 4},
	{"MapsScene", 5},
	{"MissionScene", 6},
	{"ProfileScene", 7},			
	{"GamePlayScene1", 100},
	{"GamePlayScene2", 101},
	{"GamePlayScene3", 102},
	{"GamePlayScene4", 103},
	{"GamePlayScene5", 104},
	{"GamePlayScene6", 105},
	{"GamePlayScene7", 106},
	{"GamePlayScene8", 107},
	{"GamePlayScene9", 108},
	{"GamePlayScene10", 109},
	{"GamePlayScene11", 110},
	{"GamePlayScene12", 111},
	};

	void Start () {		
		// Adds NGUI's press-scale effect to every button that lacks one, except the second energy
		// button and the six scene buttons.
		if (!gameObject.GetComponent<UIButtonScale>() && !transform.name.Equals("EnergyButton2") && !transform.name.Equals("Scene1Button") && !transform.name.Equals("Scene2Button") && !transform.name.Equals("Scene3Button") && !transform.name.Equals("Scene4Button") && !transform.name.Equals("Scene5Button") && !transform.name.Equals("Scene6Button")) {						
			gameObject.AddComponent<UIButtonScale>();
		}
		// Switches any child sprite drawn from the Rock atlas to the Soil atlas loaded from
		// Resources; sprites on other atlases keep theirs.
		UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();		
		UIAtlas atlas = Resources.Load("Mobile Cartoon Soil", typeof(UIAtlas)) as UIAtlas;
		foreach (UISprite sprite in sprites) {			
			if (sprite.atlas.name.Equals("Mobile Cartoon Rock")) {				
				sprite.atlas = atlas;
			}	
		}
	}

	void OnEnable()
	{
		StartCoroutine(RegisterForAlertView());
	}

	void OnDisable()
	{		
	}
	
	IEnumerator	RegisterForAlertView()
	{
		yield return new WaitForSeconds(0.5f);		
	}

	void OpenRateURLiOS()
	{
		// The store URL format depends on the iOS version reported by Controller: 7.0 and later
		// open the app page directly, and older versions open the reviews page.
		if(Controller.SharedController().iOSVersion >= 7.0f) {
			//There’s no guaranteed URL scheme, so always use the functional/preferred version:https://developer.apple.com/library/prerelease/ios/documentation/UIKit/Reference/Rate_App_Programmatically/index.html
			Application.OpenURL("itms-apps://itunes.apple.com/app/id" + Controller.iosAppId);
		}
		else {
			Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + Controller.iosAppId);
		}		
	}

	void OnClick()
	{  					
		// An open loading overlay or popup blocks every button, so taps during scene loads or
		// dialogs do nothing.
		if (GameObject.FindWithTag("LoadingGroup") || GameObject.FindWithTag("Window")) {
			return;
		}
		switch (transform.name) {
		case "MapsButton":			
			// isMissions later decides whether a scene button starts gameplay or opens the mission
			// list.
			Controller.SharedController().isMissions = false;
			Resources.UnloadUnusedAssets();
			Application.LoadLevel("MapSelectScene");
			break;
			
		case "MissionsButton":			
			Controller.SharedController().isMissions = true;
			Resources.UnloadUnusedAssets();
			Application.LoadLevel("MapSelectScene");
			break;
						
		case "BackButton":						
			Resources.UnloadUnusedAssets();			
			string sceneName = string.Empty;
						
			// The back target depends on the current scene. Profile and SelectMode show the
			// loading overlay and return to MainMenuScene, MapSelect goes to SelectModeScene,
			// MissionSelect to MapSelectScene, and SelectCharacter to MainMenuScene. Any other
			// scene leaves sceneName empty.
			switch (Application.loadedLevelName) {				
			case "ProfileScene":
				CreateLoadingGroup();
				sceneName = "MainMenuScene";
				break;
			case "SelectModeScene":
				CreateLoadingGroup();
				sceneName = "MainMenuScene";
				break;
			case "MapSelectScene":				
				sceneName = "SelectModeScene";				
				break;
			case "MissionSelectScene":				
				sceneName = "MapSelectScene";				
				break;
			case "SelectCharacterScene":
				sceneName = "MainMenuScene";
				break;
			}			
			Application.LoadLevelAsync(sceneName);				
			break;
				
		case "BackButton2":						
			Resources.UnloadUnusedAssets();				
			Application.LoadLevel("MapsScene");			
			break;		
				
		case "RestartButton":						
			// A visible loading label means a reload is already under way, so another restart is
			// ignored.
			if (GameController.SharedController().loadingLabel.gameObject.activeSelf) {				
				return;
			}						
			// A restart costs energy; when none can be taken, the low-energy popup opens and the
			// current level keeps running.
			if (!Controller.SharedController().DecreaseEnergy()) {
				LaunchLowEnergyWindow();
				return;
			}			
			if (Controller.SharedController().IsUnlimitedTimePurchased() || Controller.SharedController().isProVersion) {				
				GameController.SharedController().CalculateAndSubmitScore();
			}						
			// Restores normal time in case restart was pressed from the pause panel, where the
			// time scale is 0.
			Time.timeScale = 1;
			
			CreateLoadingGroup();			
			if (GameController.SharedController()) {
				GameController.SharedController().CalculateAndSubmitScore();					
			}									
			// Reloads the current scene by its name.
			Application.LoadLevelAsync(Application.loadedLevelName);			
			break;
		
		case "LeaderboardButton":
			// Amazon builds and platforms other than iOS and Android do nothing here.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				KTGameCenter.SharedCenter().ShowLeaderboard(null);
			}
			else if (Application.platform == RuntimePlatform.Android && !Controller.SharedController().isAmazon) {								
				// When the player is not signed in, this only starts sign-in, and a second tap is
				// needed to open the board.
				if (PlayGameServices.isSignedIn()) {
					PlayGameServices.showLeaderboards();
				}
				else {					
					PlayGameServices.authenticate();
				}
			}
			break;
			
		case "AchievementsButton":
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				KTGameCenter.SharedCenter().ShowAchievements();
			}
			else if (Application.platform == RuntimePlatform.Android && !Controller.SharedController().isAmazon) {
				if (PlayGameServices.isSignedIn()) {
					PlayGameServices.showAchievements();
				}
				else {					
					PlayGameServices.authenticate();
				}
			} 
			break;		
			
		case "RiderToggle":
			UIToggle toggle = gameObject.GetComponent<UIToggle>();
			print("value= " + toggle.value);
			Controller.SharedController().SetRiderValue(toggle.value);
			break;
			
		case "TreesButton":			
			Controller.SharedController().missionNumber = 1;
			Controller.SharedController().StartGamePlay(3);
			break;
				
		case "MoreGamesButton":			
			AdManager.SharedController().ShowChartboostMoreApps();
			break;
				
		case "EnergyButton1":			
			LaunchEnergyWindow();
			break;							
				
		case "EnergyButton2":			
			LaunchEnergyWindow();
			break;		
		
		case "PauseButton":			
			if (GameController.SharedController().loadingLabel.gameObject.activeSelf || GameController.SharedController().gameOverBox.activeSelf) {
				return;
			}
			// Pausing only from the running state (scale 1) keeps the ad and the panel from being
			// shown twice.
			if (Time.timeScale == 1) {
				Time.timeScale = 0;
				AdManager.SharedController().ShowChartboost();
				GameController.SharedController().pausePanel.SetActive(true);				
			}
			break;
			
		case "ResumeButton":
			// Resume only acts while the game is paused.
			if (Time.timeScale == 0) {
				Time.timeScale = 1;
				GameController.SharedController().pausePanel.SetActive(false);
			}			
			break;			
			
		case "GoProButton":			
			GameObject.Find("MainMenu").GetComponent<MainMenuScript>().ShowProPopup();
			break;
			
		case "ProfileButton":			
			CreateLoadingGroup();
			Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync("ProfileScene");
			break;
			
		case "Anim1Button":			
			GameObject.Find("Profile").GetComponent<ProfileScript>().Anim1Pressed();
			break;
			
		case "Anim2Button":			
			GameObject.Find("Profile").GetComponent<ProfileScript>().Anim2Pressed();
			break;

		case "Anim3Button":			
			GameObject.Find("Profile").GetComponent<ProfileScript>().Anim3Pressed();
			break;
			
		case "Anim4Button":			
			GameObject.Find("Profile").GetComponent<ProfileScript>().Anim4Pressed();
			break;						
			
		case "PlayButton":						
			CreateLoadingGroup();					
			Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync("SelectModeScene");
			break;
			
		case "Scene1Button":			
			CheckForGamePlay(1);			
			break;
			
		case "Scene3Button":			
			CheckForGamePlay(3);			
			break;

		case "Scene4Button":			
			CheckForGamePlay(4);			
			break;

		case "Scene2Button":			
			CheckForGamePlay(2);			
			break;
			
		case "Scene5Button":
			CheckForGamePlay(5);			
			break;
			
		case "Scene6Button":			
			CheckForGamePlay(6);			
			break;
				
		case "HomeButton":						
			CreateLoadingGroup();
			if (GameController.SharedController()) {
				GameController.SharedController().CalculateAndSubmitScore();
			}			
			Time.timeScale = 1;					
			Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync("MainMenuScene");					
			break;
				
		case "MissionButton1":			
			CheckForMission(1);
			break;
				
		case "MissionButton2":			
			CheckForMission(2);
			break;
		
		case "MissionButton3":			
			CheckForMission(3);			
			break;
			
		case "MissionButton4":			
			CheckForMission(4);			
			break;
			
		case "MissionButton5":					
			CheckForMission(5);			
			break;
			
		case "MissionButton6":			
			CheckForMission(6);			
			break;
			
		case "MissionButton7":			
			CheckForMission(7);			
			break;
			
		case "MissionButton8":			
			CheckForMission(8);			
			break;
			
		case "MissionButton9":			
			CheckForMission(9);			
			break;
			
		case "MissionButton10":			
			CheckForMission(10);			
			break;
			
		case "MissionButton11":			
			CheckForMission(11);			
			break;
			
		case "MissionButton12":			
			CheckForMission(12);			
			break;						
			
		case "RateButton":
			if (GameObject.FindWithTag("Window") == null) {				
				CreateWindow(Window.WindowType.kReview);
			}
			break;
			
		case "Dino1Button":
			CheckForDino(1);
			break;
			
		case "Dino2Button":
			CheckForDino(2);
			break;
			
		case "Dino3Button":
			CheckForDino(3);
			break;			
			
		case "ShareButton":
			Share();
			break;			
			
		case "Video2Button":
			ShowVideo(2);
			break;
			
		case "Video3Button":
			ShowVideo(3);
			break;
			
		case "Video4Button":
			ShowVideo(4);
			break;
			
		case "Video5Button":
			ShowVideo(5);
			break;
			
		case "Video6Button":
			ShowVideo(6);
			break;			
		}		
	}
	
	void ShowVideo(int num)
	{
		// Records the requested number in Controller, then asks AdManager to show a video.
		Controller.SharedController().videoNumber = num;
		AdManager.SharedController().ShowChartboostVideo();		
	}
	
	void Share()
	{
		// Builds a share message with a store link: iOS uses the App Store id, and other platforms
		// use the Google Play or Amazon scheme with the package name, chosen by isAmazon.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			ShareController.SharedController().ShowView("Grow your Croc from a baby to a Giant!  https://itunes.apple.com/us/app/crocodile-simulator/id" + Controller.iosAppId + "?ls=1&mt=8");
		} else if (!Controller.SharedController().isAmazon){
			ShareBunch.GetInstance().ShareText("Grow your Croc from a baby to a Giant! market://details?id=" + Controller.androidPackageName);
		} else {
			ShareBunch.GetInstance().ShareText("Grow your Croc from a baby to a Giant! amzn://apps/android?p=" + Controller.androidPackageName);
		}
	}
	
	void CheckForDino(int num)
	{		
		// dinoNumber is stored before the check, so it keeps the chosen value even when the popup
		// opens. Dino 1 is always free, dino 2 needs level 50 and dino 3 level 100, unless the pro
		// version is owned. For example, level 60 with dino 3 leaves restrict true, so without pro
		// the low-level dino popup opens.
		Controller.SharedController().dinoNumber = num;		
		if (num == 1) {
			Resources.UnloadUnusedAssets();					
			Application.LoadLevelAsync("SelectModeScene");
		}
		else {
			if (Controller.SharedController()) {
				bool restrict = true;
				int level = Controller.SharedController().GetLevel();		
				if ((num == 2 && level >= 50) || (num == 3 && level >= 100)) {
					restrict = false;
				}
				if (Controller.SharedController().isProVersion || !restrict) {
					Controller.SharedController().dinoNumber = num;						
					Resources.UnloadUnusedAssets();
					Application.LoadLevelAsync("SelectModeScene");
				}
				else {
					LaunchLevelDinoWindow();
				}
			}			
			else {
				LaunchLevelDinoWindow();
			}
		}
	}			
				
	void CreateLoadingGroup()
	{		
		// Spawns the loading overlay under the object tagged CenterAnchor, centred and scaled to
		// 360.
		GameObject loading = Instantiate(Resources.Load("LoadingGroup") as GameObject) as GameObject;
		loading.transform.parent = GameObject.FindWithTag("CenterAnchor").transform;		
		loading.transform.localPosition = Vector3.zero;
		loading.transform.localScale = new Vector3(360, 360, 360);
	}
	
	void CheckForGamePlay(int number)
	{		
		// envNumber is written before any check, and CheckForMission later loads GamePlayScene
		// plus this number. Pro opens every scene, scene 1 is always open, and scenes 2 to 6 open
		// once the level reaches their unlock level or their video has been watched. Each clause
		// tests the watched video, so a watched video opens any number at the first clause. For
		// example, with scene4UnlockLevel 15 and level 10, scene 4 without a video falls through
		// to the low-level popup.
		Controller.SharedController().envNumber = number;
		int level = Controller.SharedController().GetLevel();
		// Map mode starts play directly; mission mode applies the same checks but opens the
		// mission list.
		if (!Controller.SharedController().isMissions) {
			if (Controller.SharedController().isProVersion) {
				LaunchGamePlay(number);
			}
			else if ((number == 2 && level >= Controller.SharedController().scene2UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchGamePlay(number);
			}
			else if ((number == 3 && level >= Controller.SharedController().scene3UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchGamePlay(number);
			}
			else if ((number == 4 && level >= Controller.SharedController().scene4UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchGamePlay(number);
			}
			else if ((number == 5 && level >= Controller.SharedController().scene5UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchGamePlay(number);
			}
			else if ((number == 6 && level >= Controller.SharedController().scene6UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchGamePlay(number);
			}else if (number == 1) {
				LaunchGamePlay(number);
			}
			else {
				LaunchLevelWindow();
			}
		}		
		else {
			if (Controller.SharedController().isProVersion) {
				LaunchMissions();
			}
			else if ((number == 2 && level >= Controller.SharedController().scene2UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchMissions();
			}
			else if ((number == 3 && level >= Controller.SharedController().scene3UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchMissions();
			}
			else if ((number == 4 && level >= Controller.SharedController().scene4UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchMissions();
			}
			else if ((number == 5 && level >= Controller.SharedController().scene5UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchMissions();
			}
			else if ((number == 6 && level >= Controller.SharedController().scene6UnlockLevel) || Controller.SharedController().isVideoWatched(number)) {
				LaunchMissions();
			}else if (number == 1) {
				LaunchMissions();
			}
			else {
				LaunchLevelWindow();
			}
		}
	}							
	
	void LaunchGamePlay(int number)
	{		
		// Energy is taken before loading; if none is left, the scene stays and the low-energy
		// popup opens.
		if (Controller.SharedController().DecreaseEnergy()) {			
			CreateLoadingGroup();						
			Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync("GamePlayScene" + number);
		}
		else {
			LaunchLowEnergyWindow();
		}
	}
	
	void LaunchMissions()
	{		
		// No energy is charged here; CheckForMission charges it when a mission is picked.
		Resources.UnloadUnusedAssets();
		Application.LoadLevel("MissionSelectScene");
	}
	
	void LaunchEnergyWindow()
	{		
		// Allows one popup at a time: nothing happens if a Window already exists.
		if (GameObject.FindWithTag("Window") == null) {			
			CreateWindow(Window.WindowType.kEnergy);
		}
	}
	
	void LaunchLevelWindow()
	{
		if (GameObject.FindWithTag("Window") == null) {
			CreateWindow(Window.WindowType.kLowLevel);
		}
	}
	
	void LaunchLevelDinoWindow()
	{
		if (GameObject.FindWithTag("Window") == null) {
			CreateWindow(Window.WindowType.kLowDinoLevel);
		}
	}
	
	void LaunchLowEnergyWindow()
	{
		if (GameObject.FindWithTag("Window") == null) {
			CreateWindow(Window.WindowType.kLessEnergy);
		}
	}
	
	void CreateWindow(Window.WindowType type)
	{	
		GameObject window = Instantiate(Resources.Load("Window") as GameObject) as GameObject;
		// Init sets the popup's content type before the popup is parented under CenterAnchor,
		// scaled to 1.3 and centred.
		window.GetComponent<Window>().Init(type);
		window.transform.parent = GameObject.FindWithTag("CenterAnchor").transform;
		window.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		window.transform.localPosition = Vector3.zero;
	}
	
	void CheckForMission(int missionNumber)
	{		
		// Locked missions ignore the tap and open no popup. Unlocked ones cost energy, set
		// missionNumber and load the environment scene stored in envNumber by CheckForGamePlay.
		if (Controller.SharedController().IsMissionUnlocked(missionNumber)) {			
			if (Controller.SharedController().DecreaseEnergy()) {
				Controller.SharedController().missionNumber = missionNumber;
				CreateLoadingGroup();						
				Resources.UnloadUnusedAssets();
				Application.LoadLevelAsync("GamePlayScene" + Controller.SharedController().envNumber);
			}
			else {
				LaunchLowEnergyWindow();
			}
		}				
	}
	
	void ShowLockAlert()
	{
		// Shows a native alert with an Ok button and one extra purchase button.
		string[] buttonTexts = new string[] {"Purchase Pro Version"};
		KTAlertView.sharedInstance.ShowAlertViewCS("Unlock Map", "You will need to purchase pro version to unlock this map.", "Ok", buttonTexts, 10);
	}
}
