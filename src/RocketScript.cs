/*
 * Holds a rocket in place until Activate. Activate shows the particle, plays the sound and pushes
 * the rocket upward with 1400 each physics step, with rotation and X/Z movement frozen. The rocket
 * destroys itself once it rises above y = 100.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour {
	
	public GameObject particle;
	private bool isActivated;
	
	// Use this for initialization
	void Start () {
		isActivated = false;
	}
	
	// FixedUpdate is called when simulating physics
	void FixedUpdate () {
		if(isActivated){
			rigidbody.AddForce(Vector3.up * 1400);	
		}
	}
	
	void Update(){
		if(isActivated){
			if(transform.position.y > 100){
				Destroy(gameObject);	
			}
		}	
	}
	
	public void Activate(){
		// The guard means only the first Activate has any effect.
		if(!isActivated){
			isActivated = true;
			particle.SetActive(true);
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;		
			if(gameObject.GetComponent<AudioSource>()){
				gameObject.GetComponent<AudioSource>().Play();	
			}
		}
	}
}
