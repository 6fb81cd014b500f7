/*
 * Fills the profile screen's labels with kill, score, high-score and level stats from Controller,
 * and with world ranks from KTGameCenter. When isAmazon is set, it hides the rank labels and the
 * leaderboard and achievement buttons and moves the stat labels down 32 units. Four button
 * handlers each play a clip and an animation on goatAnim, and the animation returns to "idleStand"
 * after the clip's length.
 */
using UnityEngine;
using System.Collections;

public class ProfileScript : MonoBehaviour {
	
	public UILabel totalKillsLabel;
	public UILabel totalKillsWorldRankLabel;
	public UILabel totalScoreLabel;
	public UILabel totalScoreWorldRankLabel;
	public UILabel highScoreLabel;
	public UILabel highScoreWorldRankLabel;
	public UILabel goatLevelLabel;
	public Animation goatAnim;
	public AudioClip[] clips;
	
	// Use this for initialization
	void Start () {
		UpdateRanks();
	}
	
	public void UpdateRanks(){
		if(Controller.SharedController()){
			totalKillsLabel.text = "Total Kills: " + Controller.SharedController().GetTotalKills();
			totalScoreLabel.text = "Total Score: " + Controller.SharedController().GetTotalScore();
			highScoreLabel.text = "High Score: " + Controller.SharedController().GetHighScore();
			goatLevelLabel.text = "Your Crocodile is Level: " + Controller.SharedController().GetLevel();
		}
		
		if(KTGameCenter.SharedCenter()){
			totalKillsWorldRankLabel.text = "World Rank: " + KTGameCenter.SharedCenter().killingsRank;
			totalScoreWorldRankLabel.text = "World Rank: " + KTGameCenter.SharedCenter().totalScoreRank;
			highScoreWorldRankLabel.text = "World Rank: " + KTGameCenter.SharedCenter().highScoreRank;
		}
		
		// Each call moves the three stat labels down another 32 units; calling twice shifts them
		// by 64.
		if(Controller.SharedController().isAmazon){
			totalKillsWorldRankLabel.gameObject.SetActive(false);
			totalScoreWorldRankLabel.gameObject.SetActive(false);
			highScoreWorldRankLabel.gameObject.SetActive(false);
			totalKillsLabel.transform.localPosition = new Vector3(totalKillsLabel.transform.localPosition.x, totalKillsLabel.transform.localPosition.y - 32,
				totalKillsLabel.transform.localPosition.z);
			totalScoreLabel.transform.localPosition = new Vector3(totalScoreLabel.transform.localPosition.x, totalScoreLabel.transform.localPosition.y - 32,
				totalScoreLabel.transform.localPosition.z);
			highScoreLabel.transform.localPosition = new Vector3(highScoreLabel.transform.localPosition.x, highScoreLabel.transform.localPosition.y - 32,
				highScoreLabel.transform.localPosition.z);
			GameObject.Find("LeaderboardButton").SetActive(false);
			GameObject.Find("AchievementsButton").SetActive(false);
		}
	}
	
	/// <summary>
	/// Each AnimNPressed handler pairs clips[N-1] with one animation name, so clips must hold at
	/// least four entries.
	/// </summary>
	public void Anim1Pressed(){
		goatAnim.audio.Stop();
		
		goatAnim.audio.clip = clips[0];
		goatAnim.audio.Play();
		PlayAnim("biteHigh");
	}
	
	public void Anim2Pressed(){
		goatAnim.audio.Stop();
		
		goatAnim.audio.clip = clips[1];
		goatAnim.audio.Play();
		PlayAnim("runBite");
	}
	
	public void Anim3Pressed(){
		goatAnim.audio.Stop();
		
		goatAnim.audio.clip = clips[2];
		goatAnim.audio.Play();
		PlayAnim("biteLow");
	}
	
	public void Anim4Pressed(){
		goatAnim.audio.Stop();
		
		goatAnim.audio.clip = clips[3];
		goatAnim.audio.Play();
		PlayAnim("walkBite");
	}
	
	private void PlayAnim(string animName){
		// The coroutine is started by name, so stopping it by name works. This cancels a pending
		// idle switch, so the old timer cannot cut off the new animation. The delay equals the new
		// clip's length.
		StopCoroutine("ReturnToIdle");
		goatAnim.Stop();
		goatAnim.Play(animName);
		StartCoroutine("ReturnToIdle", goatAnim.GetClip(animName).length);
	}
	
	IEnumerator ReturnToIdle(float delay){
		yield return new WaitForSeconds(delay);
		goatAnim.Play("idleStand");
	}
}
