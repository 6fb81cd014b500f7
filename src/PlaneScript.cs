/*
 * Moves a plane with hoMove 1 s after Start. When the Player enters its trigger, the plane reports
 * the hit, switches to gravity physics and is pushed by a force of 150 from the Player's position
 * for 2 s. Reset then waits 5 s, puts the plane back at its starting position with zero rotation
 * and starts it moving again.
 */
using UnityEngine;
using System.Collections;

public class PlaneScript : MonoBehaviour {
	
	private bool canCheckForHit = true;
	private bool isBeingHit;
	private bool isExploding;
	private Vector3 explosionPosition;
	private Vector3 startingPosition;
	private float force;
	
	// Use this for initialization
	void Start () {
		// Reset uses this saved position.
		startingPosition = transform.position;
		StartCoroutine(StartPlane(1.0f));
	}
	
	void FixedUpdate(){
		if(isExploding){
			if(rigidbody){
				rigidbody.AddExplosionForce(force, explosionPosition, 10);	
			}
		}	
	}
		
			
	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("Player") && canCheckForHit){
			// canCheckForHit stays false until Reset restores it 5 s later, so each cycle counts
			// only one hit.
			canCheckForHit = false;
			GoatController.SharedController().Hit(gameObject, false);
			isBeingHit = true;
			if(gameObject.GetComponent<hoMove>()){
				gameObject.GetComponent<hoMove>().Stop();
				rigidbody.useGravity = true;
				collider.isTrigger = false;
			}
			AddExplosionForce(other.transform.position);
			StartCoroutine(Reset());
		}
	}
	
	IEnumerator StartPlane(float delay){
		yield return new WaitForSeconds(delay);
		// If the plane is hit before the delay ends, movement is not started here; Reset starts it
		// later.
		if(!isBeingHit){
			if(gameObject.GetComponent<hoMove>()){
				gameObject.GetComponent<hoMove>().StartMove();	
			}
		}
	}
	
	public void PlaySound(){
		if(gameObject.GetComponent<AudioSource>()){
			gameObject.GetComponent<AudioSource>().Play();	
		}
	}
	
	private void AddExplosionForce(Vector3 pos){
		force = 150;
		isExploding = true;
		explosionPosition = pos;
		StartCoroutine(ToggleExplosion());
	}
	
	IEnumerator Reset(){
		yield return new WaitForSeconds(5);
		// Clearing velocities and restoring the trigger and no-gravity settings returns the plane
		// to its path-following setup before hoMove restarts.
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		transform.position = startingPosition;
		isBeingHit = false;
		canCheckForHit = true;
		isExploding = false;
		rigidbody.useGravity = false;
		collider.isTrigger = true;
		transform.eulerAngles = new Vector3(0, 0, 0);
		if(!isBeingHit){
			gameObject.GetComponent<hoMove>().StartMove();	
		}
	}
	
	IEnumerator ToggleExplosion(){
		yield return new WaitForSeconds(2);
		isExploding = false;
	}
	
	IEnumerator ToggleHit(){
		yield return new WaitForSeconds(1);
		canCheckForHit = true;
	}
}
