/*
 * Drives a platform. A static pallet calls heli.Activate while the Player is on it and
 * heli.Deactivate when the Player leaves. A moving pallet rises 0.1 per frame after Elevate until
 * StopElevate, and once the Player steps off it sinks 0.6 per frame down to y = 0.
 */
using UnityEngine;

public class PalletScript : MonoBehaviour {
	
	public bool movingPallet;
	public Huey heli;
	private bool shouldMove;
	private bool moveUp;
	private float standTime;
	
	// Use this for initialization
	void Start () {
		standTime = 0;
		shouldMove = false;
		moveUp = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!movingPallet){
			return;
		}
		if(shouldMove){
			if(moveUp){
				transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
			}
		}else{
			if(transform.position.y > 0){
				// Example: y = 1.0 goes to 0.4, then -0.2, which is clamped to 0.
				transform.position = new Vector3(transform.position.x, transform.position.y - 0.6f, transform.position.z);
				if(transform.position.y < 0){
					transform.position = new Vector3(transform.position.x, 0, transform.position.z);		
				}	
			}	
		}
	}
	
	void OnCollisionEnter(Collision other){
		if(other.gameObject.tag == "Player"){
			if(!movingPallet){
				heli.Activate();
			}
		}
	}
	
	void OnCollisionExit(Collision other){
		if(other.gameObject.tag == "Player"){
			if(movingPallet){
				// Stepping off clears the movement state, so Update sinks the pallet back down.
				shouldMove = false;
				moveUp = false;
				standTime = 0;
				shouldMove = false;
			}else{
				heli.Deactivate();
			}
		}
	}
	
	public void Elevate(){
		// Elevate does nothing while shouldMove is true. Only a collision exit clears shouldMove,
		// so after StopElevate the pallet holds its height.
		if(!shouldMove){
			shouldMove = true;
			moveUp = true;	
		}			
	}
	
	public void StopElevate(){
		moveUp = false;	
	}
}
