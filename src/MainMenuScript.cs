using UnityEngine;

/// <summary>
/// Main menu figures: the energy count and the player's world rank, and the pro popup.
/// </summary>
public class MainMenuScript : MonoBehaviour {
	
	public UILabel energyLabel;
	public UILabel rankLabel;
	public GameObject proPopup;
	
	// Use this for initialization
	void Start () {
		UpdateEnergy();
		UpdateRank();
	}
	
	public void UpdateEnergy(){
		energyLabel.text = "" + Controller.SharedController().GetEnergyCount();
	}
	
	public void UpdateRank(){
		rankLabel.text = "World Rank: " + KTGameCenter.SharedCenter().highScoreRank;
	}
	
	public void ShowProPopup(){
		proPopup.SetActive(true);
	}
}
