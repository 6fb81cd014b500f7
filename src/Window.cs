/*
 * Shows a popup whose title, message and optional in-app button are chosen by the WindowType given
 * to Init. When both buttons are visible, the in-app button sits at x 75 and the cancel button at
 * x -75. For the energy type, Update refreshes the recharge countdown every frame. Init hides any
 * visible stars on the mission-end window and records which ones it hid; CancelPressed and
 * InAppPressed restore them through DisplayStars before destroying the popup. InAppPressed opens a
 * store rating page, shows a video ad or buys energy, depending on the type, the platform and the
 * object's name.
 */
using UnityEngine;

public class Window : MonoBehaviour {
	public UILabel titleLabel, messageLabel;	
	public UIButton inAppButton, cancelButton;
	
	/// <summary>
	/// Set by Init and read by Update and InAppPressed, so Init has to run before either of them.
	/// </summary>
	private WindowType windowType;
	/// <summary>
	/// These flags record which mission-end stars Init hid, so that DisplayStars shows only those
	/// stars again.
	/// </summary>
	private bool leftStarShowing;
	private bool rightStarShowing;
	private bool centerStarShowing;
	
	// Use this for initialization
	void Start () {
		ChangeSprite(inAppButton.transform);
		ChangeSprite(cancelButton.transform);
	}
	
	/// <summary>
	/// Loads the replacement atlas by name on each call and assigns it only to child sprites whose
	/// current atlas has the matching name. Sprites using other atlases stay unchanged.
	/// </summary>
	void ChangeSprite(Transform changeTransform){
		UISprite[] sprites = changeTransform.GetComponentsInChildren<UISprite>();
		UIAtlas atlas = Resources.Load ("Mobile Cartoon Soil", typeof(UIAtlas)) as UIAtlas;
		foreach(UISprite sprite in sprites){
			if(sprite.atlas.name.Equals("Mobile Cartoon Rock")){
				sprite.atlas = atlas;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown is computed every frame as refillTime minus GetTimeDiff, in seconds; for
		// example, 125 is shown as 2 minutes and 5 seconds.
		if(windowType == WindowType.kEnergy){
			int timeDiff = Controller.SharedController().refillTime - Controller.SharedController().GetTimeDiff();

			int energyCount = Controller.SharedController().GetEnergyCount ();
			// Eight or more energy counts as full, the same threshold SetupForEnergy uses.
			if(energyCount < 8){
				int minutes = timeDiff / 60;
				int seconds = timeDiff % 60;
				messageLabel.text = "You have " + energyCount + " energy.\n Energy will recharge\n in " + minutes + " minutes\n and " + seconds + " seconds.";
			}
			else{
				messageLabel.text = "Energy is full.";
			}
		}
	}
	
	public enum WindowType{
		kEnergy = 0,
		kLessEnergy = 1,
		kLowLevel = 2,
		kVideoAd = 3,
		kNoAd = 4,
		kReview = 5,
		kLowDinoLevel = 6
	}
	
	public void Init(WindowType type){
		windowType = type;
		switch(type){
		case WindowType.kEnergy:
			SetupForEnergy();
			break;
		case WindowType.kLessEnergy:
			titleLabel.text = "Energy";
			messageLabel.text = "Your Croc is tired! Please wait while\n the Croc recharges or\n Purchase more energy for $0.99";
			// When isAmazon is set or the app runs on Android, the purchase button is hidden and
			// the message drops the price.
			if(Controller.SharedController().isAmazon || Application.platform == RuntimePlatform.Android){
				inAppButton.gameObject.SetActive(false);
				messageLabel.text = "Out of energy! Please wait while\n the Croc recharges.";
			}
			else{
				inAppButton.gameObject.SetActive(true);
				inAppButton.transform.localPosition = new Vector3(75, inAppButton.transform.localPosition.y, inAppButton.transform.localPosition.z);
				cancelButton.transform.localPosition = new Vector3(-75, cancelButton.transform.localPosition.y, cancelButton.transform.localPosition.z);
			}
			break;
		case WindowType.kReview:
			titleLabel.text = "Review";
			messageLabel.text = "Would you like\n to review our app?";
			// The in-app button is reused as an accept button by giving all four image states, and
			// its child sprite, the same sprite.
			UIImageButton imageButton = inAppButton.gameObject.GetComponent<UIImageButton>();
			imageButton.normalSprite = "Buttons_Accept";
			imageButton.hoverSprite = "Buttons_Accept";
			imageButton.disabledSprite = "Buttons_Accept";
			imageButton.pressedSprite = "Buttons_Accept";
			inAppButton.GetComponentInChildren<UISprite>().spriteName = "Buttons_Accept";
			inAppButton.gameObject.SetActive(true);
			inAppButton.transform.localPosition = new Vector3(75, inAppButton.transform.localPosition.y, inAppButton.transform.localPosition.z);
			cancelButton.transform.localPosition = new Vector3(-75, cancelButton.transform.localPosition.y, cancelButton.transform.localPosition.z);
			break;
		case WindowType.kLowLevel:
			titleLabel.text = "Level";
			int envNumber = Controller.SharedController().envNumber;
			int envLevel = 0;
			string envName = string.Empty;
			
			// envNumber 2 through 6 each choose a name and an unlock level. Any other value leaves
			// the name empty and the level 0, which still appear in the message.
			if(envNumber == 6){
				envName = "Let's Eat";
				envLevel = Controller.SharedController().scene6UnlockLevel;
			}
			else if(envNumber == 5){
				envName = "Port City";
				envLevel = Controller.SharedController().scene5UnlockLevel;
			}
			else if(envNumber == 4){
				envName = "Canal Town";
				envLevel = Controller.SharedController().scene4UnlockLevel;
			}
			else if(envNumber == 3){
				envName = "Beach City";
				envLevel = Controller.SharedController().scene3UnlockLevel;
			}

			if(envNumber == 2){
				envName = "Lakeside";
				envLevel = Controller.SharedController().scene2UnlockLevel;
			}

			messageLabel.text = "You must get to level " + envLevel + "\n or watch a video\nto enter the " + envName;
			inAppButton.gameObject.SetActive(false);
			break;
		case WindowType.kVideoAd:
			titleLabel.text = "Energy";
			messageLabel.text = "Would you like to\n watch a video\n to earn an extra energy?";
			inAppButton.gameObject.SetActive(true);
			inAppButton.transform.localPosition = new Vector3(75, inAppButton.transform.localPosition.y, inAppButton.transform.localPosition.z);
			cancelButton.transform.localPosition = new Vector3(-75, cancelButton.transform.localPosition.y, cancelButton.transform.localPosition.z);
			break;
		case WindowType.kNoAd:
			titleLabel.text = "Ad";
			messageLabel.text = "Unable to load Ad.\nTry again Later.";
			inAppButton.gameObject.SetActive(false);
			break;
		case WindowType.kLowDinoLevel:
			titleLabel.text = "Dino";
			int dinoNumber = Controller.SharedController().dinoNumber;
			string dinoName = string.Empty;
			int dinoLevel = 0;
			// Dino 2 needs level 50 and dino 3 needs level 100. Any other number shows an empty
			// name and level 0.
			if(dinoNumber == 2){
				dinoName = "Raptor";
				dinoLevel = 50;
			}
			else if(dinoNumber == 3){
				dinoName = "Dilophosaurus";
				dinoLevel = 100;
			}
			messageLabel.text = "You need to reach level " + dinoLevel + " or \npurchase pro version to unlock\n" + dinoName;
			inAppButton.gameObject.SetActive(false);
			break;
		default:
			break;
		}
		
		// This runs only when GameController exists and its mission-end window is active. Each
		// star is hidden only if it was visible, and the matching flag is set.
		if(GameController.SharedController() != null && GameController.SharedController().missionEndWindow.gameObject.activeSelf){
			if(GameController.SharedController().missionEndWindow.leftStar.activeSelf){
				leftStarShowing = true;
				print("hide left star");
				GameController.SharedController().missionEndWindow.leftStar.SetActive(false);
			}
			
			if(GameController.SharedController().missionEndWindow.rightStar.activeSelf){
				rightStarShowing = true;
				GameController.SharedController().missionEndWindow.rightStar.SetActive(false);
			}
			
			if(GameController.SharedController().missionEndWindow.middleStar.activeSelf){
				centerStarShowing = true;
				GameController.SharedController().missionEndWindow.middleStar.SetActive(false);
			}
			
		}
	}
	
	private void SetupForEnergy(){
		titleLabel.text = "Energy";
		int energyCount = Controller.SharedController().GetEnergyCount();
		if(energyCount >= 8){
			messageLabel.text = "Energy is full.";
			inAppButton.gameObject.SetActive(false);
		}
		else{
			int timeDiff = Controller.SharedController().refillTime - Controller.SharedController().GetTimeDiff();
			int minutes = timeDiff / 60;
			int seconds = timeDiff % 60;
			messageLabel.text = "You have " + energyCount + " energy.\n Energy will recharge\n in " + minutes + " minutes\n and " + seconds + " seconds.";
			if(Controller.SharedController().isAmazon || Application.platform == RuntimePlatform.Android){
				inAppButton.gameObject.SetActive(false);
			}
			else{
				inAppButton.gameObject.SetActive(true);
				inAppButton.transform.localPosition = new Vector3(75, inAppButton.transform.localPosition.y, inAppButton.transform.localPosition.z);
				cancelButton.transform.localPosition = new Vector3(-75, cancelButton.transform.localPosition.y, cancelButton.transform.localPosition.z);
			}
		}
	}
	
	public void CancelPressed(){
		DisplayStars();
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Each recorded star is re-enabled and its flag cleared. If the mission-end window has become
	/// inactive by now, nothing is restored and the flags keep their values.
	/// </summary>
	private void DisplayStars(){
		if(GameController.SharedController() != null && GameController.SharedController().missionEndWindow.gameObject.activeSelf){
			if(leftStarShowing){
				leftStarShowing = false;
				GameController.SharedController().missionEndWindow.leftStar.SetActive(true);
			}
			
			if(rightStarShowing){
				rightStarShowing = false;
				GameController.SharedController().missionEndWindow.rightStar.SetActive(true);
			}
			if(centerStarShowing){
				centerStarShowing = false;
				GameController.SharedController().missionEndWindow.middleStar.SetActive(true);
			}
			
		}
	}
	
	public void InAppPressed(){
		DisplayStars();
		print ("transformName= " + transform.name);
		// Review opens a platform-specific store page on Android or iPhone; on other platforms it
		// only closes the popup.
		if(windowType == WindowType.kReview){
			if(Application.platform == RuntimePlatform.Android){
				Application.OpenURL ("http://www.amazon.com/gp/mas/dl/android?p=" + Controller.androidPackageName);
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer){
				OpenRateURLiOS();
			}
			Destroy (gameObject);
		}
		
		else{
			// A name containing "Window2" always selects the video ad, whatever the type.
			// Otherwise energy is bought only on iPhone when isAmazon is false, and the popup is
			// destroyed in every case.
			if(transform.name.Contains("Window2")){
				AdManager.SharedController().ShowChartboostVideo();
			}
			else if(!Controller.SharedController().isAmazon && Application.platform == RuntimePlatform.IPhonePlayer){
				Controller.SharedController().PurchaseEnergy();
			}
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// When iOSVersion is 7 or higher, the app page form of the store URL is used; older versions
	/// get the reviews page form. Both use Controller.iosAppId.
	/// </summary>
	private void OpenRateURLiOS(){
		if(Controller.SharedController().iOSVersion >= 7){
			Application.OpenURL("itms-apps://itunes.apple.com/app/id" + Controller.iosAppId);
		}
		else{
			Application.OpenURL ("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + Controller.iosAppId);
		}
		
	}
}
