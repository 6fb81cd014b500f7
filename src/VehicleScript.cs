/*
 * Drives a vehicle back and forth along its local x axis at a constant 30 units per second once
 * startTime seconds have passed. Stop(1) marks an end point and reverses direction, while Stop(2)
 * or Stop(-1) releases the vehicle to free physics and starts a 5-second Reset. Touching the
 * Player reports one hit to GoatController and calls Stop(-1) on every sibling under the same
 * parent. canCheckForEnd and canCheckForHit serve as 1-second cooldowns, and
 * GameController.createNewTrain keeps Reset from spawning more than one new group at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VehicleScript : MonoBehaviour {
	public int startTime;
	
	private bool isBeingHit = false;
	bool shouldStop = true;
	/// <summary>
	/// The parity of this value picks the direction: odd moves along local left, even along local
	/// right. It starts at 1, so the first run goes left, and each Stop(1) adds one, so 1 becomes 2
	/// and the vehicle reverses.
	/// </summary>
	int destination;
	Vector3 startPos;
	Vector3 startRotation;
	bool canCheckForHit = true;
	bool canCheckForEnd;
	bool createNewOne;
	
	void Start () {
		createNewOne = false;
		canCheckForEnd = true;
		destination = 1;
		startPos = transform.position;
		startRotation = transform.eulerAngles;
		// The string form is used so that StopCoroutine("MoveTrain") in Stop can cancel it. The
		// int startTime becomes MoveTrain's float delay.
		StartCoroutine("MoveTrain", startTime);
	}
	
	/// <summary>
	/// The velocity is set again on every physics step while shouldStop is false, which keeps the
	/// speed at a steady 30.
	/// </summary>
	void FixedUpdate () {
		if(!shouldStop){
			if(destination % 2 != 0)
				rigidbody.velocity = transform.TransformDirection(Vector3.left) * 30;
			else
				rigidbody.velocity = transform.TransformDirection(Vector3.right) * 30;
		}
	}
	
	IEnumerator MoveTrain(float delay){
		yield return new WaitForSeconds(delay);
		// A vehicle hit during the delay does not start moving.
		if(!isBeingHit){
			collider.isTrigger = true;
			rigidbody.useGravity = false;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			shouldStop = false;
			if(gameObject.GetComponent<AudioSource>()){
				gameObject.GetComponent<AudioSource>().Play();
			}
			// Any Stop(1) that arrives within one second of starting is ignored.
			canCheckForEnd = false;
			StartCoroutine(ToggleCheckForEnd());
		}
		
	}
	
	public void Stop(int dest){
		if(dest == 1 && !canCheckForEnd)
			return;
		if(dest == 1){
			if(!canCheckForEnd){
				return;
			}
			destination++;
			isBeingHit = false;
			shouldStop = true;
			StartCoroutine("MoveTrain", startTime);
			canCheckForEnd = false;
			shouldStop = true;
			rigidbody.velocity = Vector3.zero;
			StartCoroutine(ToggleCheckForEnd());
			return;
		}
		else if(dest == 2 || dest == -1){
			// Stopping Reset before starting it means a repeated knock restarts the single
			// 5-second countdown rather than adding a second one.
			StopCoroutine("MoveTrain");
			StopCoroutine("Reset");
			StartCoroutine("Reset");
			isBeingHit = true;
			shouldStop = true;
		}
		// Reached by dest 2, -1 and any value other than 1: the vehicle becomes a solid body under
		// gravity with no constraints.
		rigidbody.velocity = Vector3.zero;
		collider.isTrigger = false;
		rigidbody.useGravity = true;
		rigidbody.constraints = RigidbodyConstraints.None;
	}
	
	IEnumerator ToggleCheckForEnd(){
		yield return new WaitForSeconds(1f);
		canCheckForEnd = true;
	}
	
	void OnCollisionEnter(Collision other){
		if(other.gameObject.CompareTag("Player") && canCheckForHit){
			canCheckForHit = false;
			GoatController.SharedController().Hit(gameObject, false);
			// Every child of the parent must carry VehicleScript, or GetComponent returns null
			// here.
			for(int i = 0; i < transform.parent.childCount; i++){
				transform.parent.GetChild(i).GetComponent<VehicleScript>().Stop(-1);
			}
			
			if(animation){
				collider.isTrigger = true;
				animation.Stop();
			}
			else if(gameObject.GetComponent<Animator>()){
				collider.isTrigger = true;
				Destroy(gameObject.GetComponent<Animator>());
			}
			StartCoroutine(ToggleHit());
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("Player") && canCheckForHit){
			canCheckForHit = false;
			GoatController.SharedController().Hit(gameObject, false);
			for(int i = 0; i < transform.parent.childCount; i++){
				transform.parent.GetChild(i).GetComponent<VehicleScript>().Stop(-1);
			}
			Stop(-1);
			if(animation){
				collider.isTrigger = true;
				animation.Stop();
			}
			else if(gameObject.GetComponent<Animator>()){
				collider.isTrigger = true;
				Destroy(gameObject.GetComponent<Animator>());
			}
			
			StartCoroutine(ToggleHit());
		}
	}
	
	IEnumerator Reset(){
		yield return new WaitForSeconds(5f);
		
		// Only the first vehicle to get here spawns a new trainGroup. ToggleNewTrain clears the
		// flag 0.1 seconds later and destroys this vehicle's parent group.
		if(!GameController.SharedController().createNewTrain){
			GameController.SharedController().createNewTrain = true;
			Instantiate(GameController.SharedController().trainGroup);
			StartCoroutine(ToggleNewTrain());
		}
		isBeingHit = false;
		transform.eulerAngles = Vector3.zero;
		transform.position = startPos;
		collider.isTrigger = true;
		rigidbody.useGravity = false;
		rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		// Decrementing flips the parity, so destination 1 becomes 0 and the next run goes local
		// right.
		destination--;
		StartCoroutine("MoveTrain", 1f);
	}
	
	IEnumerator ToggleNewTrain(){
		yield return new WaitForSeconds(0.1f);
		GameController.SharedController().createNewTrain = false;
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	IEnumerator ToggleHit(){
		yield return new WaitForSeconds(1f);
		canCheckForHit = true;
	}
}
