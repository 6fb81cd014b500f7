/*
 * Ends the run of vehicles moved by an hoMove component. Each one is stopped and loses that
 * component, becomes solid and falls under gravity, then is destroyed one second later.
 */
using UnityEngine;
using System.Collections;

public class VehicleEndScript : MonoBehaviour {	

	void Start()
	{
	}
		
	void OnTriggerEnter(Collider other)
	{		
		if (other.gameObject.GetComponent<hoMove>()) {
			other.gameObject.GetComponent<hoMove>().Stop();
			Destroy(other.gameObject.GetComponent<hoMove>());
			// Turning off the trigger lets the vehicle land on colliders as it falls instead of
			// passing through them.
			other.gameObject.collider.isTrigger = false;
			other.gameObject.rigidbody.useGravity = true;			
			StartCoroutine(RemoveTruck(other.gameObject));
		}		
	}
	
	IEnumerator RemoveTruck(GameObject obj)
	{
		yield return new WaitForSeconds(1);
		Destroy(obj);
	}
	
}
