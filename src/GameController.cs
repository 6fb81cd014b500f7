using UnityEngine;

/// <summary>
/// Runs a level: keeps the run's score and kills, counts a mission down to its goal and saves the
/// run to Controller and the boards once.
/// </summary>
public class GameController : MonoBehaviour {
	
	private static GameController sharedInstance;
	
	[HideInInspector]
	public bool isUsingControls;
	
	// Shared by every train, so only one resetting train spawns the next group.
	[HideInInspector]
	public bool createNewTrain;
	
	public GameObject pausePanel;
	public GameObject gameOverBox;
	public UILabel loadingLabel;
	public UILabel scoreLabel;
	public UILabel energyLabel;
	public UILabel missionInfoLabel;
	public UILabel missionTimeLabel;
	public MissionEndWindow missionEndWindow;
	public GameObject trainGroup;
	
	private int score;
	private int kills;
	private bool isSubmitted;
	private bool isMissionOver;
	private float missionTime;
	
	void Awake () {
		sharedInstance = this;
	}
	
	// Use this for initialization
	void Start () {
		loadingLabel.gameObject.SetActive(false);
		pausePanel.SetActive(false);
		gameOverBox.SetActive(false);
		missionEndWindow.gameObject.SetActive(false);
		UpdateScore();
		UpdateEnergy();
		
		bool isMissions = Controller.SharedController().isMissions;
		missionInfoLabel.gameObject.SetActive(isMissions);
		missionTimeLabel.gameObject.SetActive(isMissions);
		if(isMissions){
			missionInfoLabel.text = Controller.SharedController().GetMissionInfo();
			missionTime = Controller.SharedController().GetMissionTime();
			UpdateMissionTime();
		}
		
		// Nothing in SoundManager starts its opening clip, so the level does.
		SoundManager.SharedController().StartCoroutine("PlayStartingClip");
	}
	
	// Update is called once per frame
	void Update () {
		if(!Controller.SharedController().isMissions || isMissionOver){
			return;
		}
		missionTime -= Time.deltaTime;
		if(missionTime <= 0){
			missionTime = 0;
			EndMission(false);
		}
		UpdateMissionTime();
	}
	
	public static GameController SharedController(){
		return sharedInstance;
	}
	
	/// <summary>
	/// Counts one hit. A mission that asks for points is won at its count of points, any other at
	/// its count of hits.
	/// </summary>
	public void AddHit(int points){
		score += points;
		kills++;
		UpdateScore();
		if(Controller.SharedController().isMissions && !isMissionOver){
			bool isScoreMission = Controller.SharedController().GetMissionInfo().Contains("Points");
			if((isScoreMission ? score : kills) >= Controller.SharedController().GetMissionCount()){
				EndMission(true);
			}
		}
	}
	
	/// <summary>
	/// Three stars with over two thirds of the time left, two with over a third, else one.
	/// </summary>
	private void EndMission(bool isWon){
		isMissionOver = true;
		if(isWon){
			float timeLeft = missionTime / Controller.SharedController().GetMissionTime();
			int stars = 1;
			if(timeLeft > 2f / 3f){
				stars = 3;
			}
			else if(timeLeft > 1f / 3f){
				stars = 2;
			}
			Controller.SharedController().SetStars(stars);
			Controller.SharedController().UnlockMission(Controller.SharedController().missionNumber + 1);
			missionEndWindow.gameObject.SetActive(true);
			missionEndWindow.leftStar.SetActive(true);
			missionEndWindow.middleStar.SetActive(stars >= 2);
			missionEndWindow.rightStar.SetActive(stars >= 3);
			SoundManager.SharedController().PlayMissionCompleteSound();
		}
		else{
			gameOverBox.SetActive(true);
		}
		CalculateAndSubmitScore();
		Controller.SharedController().CheckForChartboostVideo();
	}
	
	public void UpdateEnergy(){
		energyLabel.text = "" + Controller.SharedController().GetEnergyCount();
	}
	
	private void UpdateScore(){
		scoreLabel.text = "Score: " + score;
	}
	
	private void UpdateMissionTime(){
		missionTimeLabel.text = "Time: " + (int)System.Math.Ceiling(missionTime);
	}
	
	/// <summary>
	/// Saves the run once; later calls in the same run add nothing. iPhone submits to Game Center;
	/// other platforms but Amazon submit the high score and leave the totals for Controller's board
	/// chain to add.
	/// </summary>
	public void CalculateAndSubmitScore(){
		if(isSubmitted){
			return;
		}
		isSubmitted = true;
		Controller controller = Controller.SharedController();
		controller.SetHighScore(score);
		controller.SetTotalScore(score);
		controller.SetTotalKills(kills);
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			KTGameCenter.SharedCenter().SubmitScore(controller.GetHighScore(), Controller.highScoreId);
			KTGameCenter.SharedCenter().SubmitScore(controller.GetTotalScore(), Controller.totalScoreId);
			KTGameCenter.SharedCenter().SubmitScore(controller.GetTotalKills(), Controller.totalKillingsId);
		}
		else if(!controller.isAmazon){
			PlayGameServices.submitScore(Controller.androidHighScoreKey, score);
			Controller.totalScore = score;
			Controller.killingsScore = kills;
			Controller.shouldAdd = true;
			// The board chain adds them in a pass, started here when none is running.
			if(Controller.currentLeaderboardId == string.Empty && Controller.androidHighScoreKey != string.Empty){
				Controller.currentLeaderboardId = Controller.androidHighScoreKey;
				PlayGameServices.loadScoresForLeaderboard(Controller.currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
			}
		}
	}
}
