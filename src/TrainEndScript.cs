/*
 * Stops a whole train when any car tagged checkTag enters this trigger or hits this collider.
 * Every child of that car's parent gets Stop(1) on its VehicleScript.
 */
using UnityEngine;

public class TrainEndScript : MonoBehaviour {
	
	public string checkTag;
	
	void Start () {
	}
	
	void OnTriggerEnter(Collider other)
	{		
		if (other.gameObject.CompareTag(checkTag)) {			
			// Each child of the parent must carry a VehicleScript.
			for (int i = 0;i < other.transform.parent.childCount;i ++) {
				other.transform.parent.GetChild(i).GetComponent<VehicleScript>().Stop(1);
			}						
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag(checkTag)) {			
			for (int i = 0;i < other.transform.parent.childCount;i ++) {
				other.transform.parent.GetChild(i).GetComponent<VehicleScript>().Stop(1);
			}						
		}
	}
}
