/*
 * Holds the boat fully frozen until the player collides. It then frees horizontal movement and
 * yaw, and releases each listed object from its animation so that SetupForFall can drop it toward
 * the player's position.
 */
using UnityEngine;

public class BoatScript : MonoBehaviour 
{
	public ObjectScript[] fallingObjects;
	private bool isHit;

	// Use this for initialization
	void Start () 
	{
		// The boat stays fully frozen until the player hits it.
		if(rigidbody)
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.transform.tag.Equals("Player"))
		{
			isHit = true;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		
			if(fallingObjects.Length > 0)
			{
				for(int i = 0; i < fallingObjects.Length; i++)
				{
					// Null entries are skipped. An object with a legacy Animation is released only
					// while that animation is playing. An object with an Animator has its
					// controller removed and the Animator disabled before falling.
					if(fallingObjects[i])
					{
						if(fallingObjects[i].animation)
						{
							if(fallingObjects[i].animation.isPlaying)
							{
								fallingObjects[i].animation.Stop ();
								fallingObjects[i].SetupForFall(other.transform.position);
							}
						}
						else if(fallingObjects[i].GetComponent<Animator>())
						{
							fallingObjects[i].GetComponent<Animator>().runtimeAnimatorController = null;
							fallingObjects[i].GetComponent<Animator>().enabled = false;
							fallingObjects[i].SetupForFall(other.transform.position);
						}
					}
				}
			}
		}
	}
}
