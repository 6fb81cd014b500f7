using UnityEngine;

/// <summary>
/// The player's dino. Every hit on a world object scores a fixed number of points and one kill for
/// the run.
/// </summary>
public class GoatController : MonoBehaviour {
	
	private static GoatController sharedInstance;
	
	public int pointsPerHit = 10;
	public CameraScript cameraScript;
	// One model per dino, in dino number order.
	public GameObject[] dinoModels;
	public GameObject rider;
	
	void Awake () {
		sharedInstance = this;
	}
	
	// Use this for initialization
	void Start () {
		cameraScript.Init(transform);
		
		// dinoNumber stays 0 until a dino button is tapped, which plays the first dino.
		int dinoNumber = Controller.SharedController().dinoNumber;
		if(dinoNumber == 0){
			dinoNumber = 1;
		}
		for(int i = 0; i < dinoModels.Length; i++){
			dinoModels[i].SetActive(i == dinoNumber - 1);
		}
		rider.SetActive(Controller.SharedController().GetRiderValue());
	}
	
	public static GoatController SharedController(){
		return sharedInstance;
	}
	
	/// <summary>
	/// Every caller passes false for the flag, which has no behaviour of its own.
	/// </summary>
	public void Hit(GameObject obj, bool flag){
		GameController.SharedController().AddHit(pointsPerHit);
	}
}
