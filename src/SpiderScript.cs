/*
 * Moves a spider forward until it touches the player. It then plays an attack, reports the hit to
 * GoatController and walks again three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpiderScript : MonoBehaviour
{

	bool isHit;
	
	void Start ()
	{
		isHit = false;
	}
	
	void Update ()
	{
		if (!isHit) {
			transform.Translate(-transform.forward * Time.deltaTime * 4, Space.World);
		}
	}
	
	void OnCollisionEnter(Collision other)
		{
		// The isHit guard stops repeated hits, and the movement, during the three-second window.
		if (other.gameObject.tag == "Player" && !isHit) {
			isHit = true;
			animation.Stop();
			animation.Play("attack");
			StartCoroutine(ToggleHit());
			GoatController.SharedController().Hit(gameObject, false);
		}
	}	
	
	IEnumerator ToggleHit()
	{
		yield return new WaitForSeconds(3.0f);
		isHit = false;
		animation.Play("walk");
	}
}
