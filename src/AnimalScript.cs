/*
 * Moves an animal each frame along a type-dependent axis until it collides with the player. On
 * that hit it stops, plays a type-specific attack animation, reports the hit to GoatController and
 * resumes walking three seconds later.
 */
using UnityEngine;
using System.Collections;

public class AnimalScript : MonoBehaviour 
{
	public enum AnimalType{
		kStag,
		kLion,
		kElephant
	}
	
	public AnimalType animalType;
	private bool isHit;
	
	// Use this for initialization
	void Start () 
	{
		isHit = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isHit) 
		{
			// Stags move along local right, elephants along local back and lions along local left,
			// each at 4 units per second in world space.
			Vector3 axis = transform.TransformDirection(Vector3.right);
			
			if(animalType == AnimalType.kElephant)
				axis = transform.TransformDirection(Vector3.back);
			else if(animalType == AnimalType.kLion)
				axis = transform.TransformDirection(Vector3.left);
			
			transform.Translate (axis * Time.deltaTime * 4f, Space.World);
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		// isHit blocks repeat hits and movement during the three-second attack window that
		// ToggleHit ends.
		if(other.gameObject.CompareTag("Player") && !isHit)
		{
			isHit = true;
			animation.Stop ();
			
			string animName = "hornAttack1";
			
			if(animalType == AnimalType.kElephant)
				animName = "TuskComboAttack";
			else if(animalType == AnimalType.kLion)
				animName = "roar";
			
			animation.Play (animName);
			StartCoroutine(ToggleHit());
			GoatController.SharedController ().Hit(gameObject, false);
		}
	}
	
	IEnumerator ToggleHit()
	{
		yield return new WaitForSeconds(3f);
		isHit =false;
		animation.Play ("walk");
	}
}
