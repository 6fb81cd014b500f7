/*
 * Makes a scene prop react when an object tagged "Player" touches it. It reports the hit to
 * GoatController, unfreezes the prop, and then either plays a death animation, destroys the prop,
 * or turns on an effect for certain named props. Start freezes props according to their name,
 * makes the rigidbody kinematic and attaches an ObjectRenderer to the first renderer found. The
 * Hit, AddExplosionForce and SetupForFall paths set flags that FixedUpdate turns into forces, and
 * timed coroutines clear those flags again. ToggleKinematic then starts a poll that makes the
 * rigidbody kinematic again once it slows down.
 */
using UnityEngine;
using System.Collections;

public class ObjectScript : MonoBehaviour {
	
	public bool fallingObject;
	public string deathAnim;
	
	private bool hitWater;
	private Renderer renderer;
	private bool isExploding;
	private bool bringDown;
	private Vector3 explosionPosition;
	private float force;
	
	private bool canBecomeKinematic;
	private bool canCheckForRemoval;
	private bool canDestroy;
	private bool canCheckForHit = true;
	
	// Use this for initialization
	void Start () {
		
		// The child's renderer is cached only when an Animation component exists and a child named
		// "Audience" is found.
		if(animation && transform.FindChild("Audience")){
			renderer = transform.FindChild("Audience").renderer;	
		}
		
		// Objects that have hoMove start without gravity. Hit and AddExplosionForce turn gravity
		// back on when they remove hoMove.
		if(gameObject.GetComponent<hoMove>()){
			rigidbody.useGravity = false;	
		}
		
		// The name match is case-sensitive, so each spelling is listed separately. Matching props
		// stay frozen until a Player hit clears the constraints in Hit.
		if(transform.name.Contains("tree") || transform.name.Contains("Tree") || transform.name.Contains("fence") || 
			transform.name.Contains("wall") || transform.name.Contains("Fence") || transform.name.Contains("Fance") || 
			transform.name.Contains("Gas_Banner") || transform.name.Contains("Male") || transform.name.Contains("Female") || 
			transform.name.Contains("Signboard") || transform.name.Contains("SunBed")){
			if(rigidbody){
				rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			}
		}
		
		// This runs after the substring check. Both names contain "Fance" or "Fence" and were
		// frozen above, so this clears their constraints again.
		if(transform.name.Equals("Metal_Fance1") || transform.name.Equals("Metal_Fence2")){
			if(rigidbody){
				rigidbody.constraints = RigidbodyConstraints.None;	
			}
		}
		
		// Hit reads this flag to choose between cross-fading deathAnim and destroying the object
		// at once.
		if(deathAnim == null || deathAnim.Equals(string.Empty)){
			canCheckForRemoval = false;	
		}else{
			canCheckForRemoval = true;
		}
		
		// Each rigidbody starts out kinematic. ToggleKinematic(true) sets isKinematic to !true,
		// which makes the body dynamic.
		if(rigidbody){
			rigidbody.isKinematic = true;	
		}
		
		canBecomeKinematic = false;
		
		// The search tries the object's own renderer first, then a renderer in its children.
		Renderer mainRenderer = null;
		if(gameObject.GetComponent<Renderer>()){
			mainRenderer = gameObject.GetComponent<Renderer>();	
		}else if(gameObject.GetComponentInChildren<Renderer>()){
			mainRenderer = gameObject.GetComponentInChildren<Renderer>();	
		}else if(gameObject.GetComponentsInChildren<Renderer>().Length > 0){
			mainRenderer = gameObject.GetComponentsInChildren<Renderer>()[0];	
		}
		
		// The new component receives a reference to this script through Init.
		ObjectRenderer rendScript = mainRenderer.gameObject.AddComponent<ObjectRenderer>();
		rendScript.Init(this.GetComponent<ObjectScript>());
		
		// Ragdolls start with every child rigidbody kinematic. Only a Player entering the trigger
		// in OnTriggerEnter releases them.
		ToggleRagdollKinematics(true);
	}
	
	void FixedUpdate(){
		// For non-falling objects the force is the one set by AddExplosionForce (3000), applied
		// within radius 10 until ToggleExplosion clears isExploding after 2 s. Falling objects use
		// a fixed 5000 within radius 5, or a steady downward push of 1000 once bringDown is set.
		if(isExploding && !fallingObject){
			if(rigidbody){
				rigidbody.AddExplosionForce(force, explosionPosition, 10);	
			}
		}else if(fallingObject){
			if(isExploding){
				rigidbody.AddExplosionForce(5000, explosionPosition, 5);	
			}else if(bringDown){
				rigidbody.AddForce(Vector3.down * 1000);
			}
		}
	}
	
	void OnCollisionEnter(Collision other){
		Hit (other.gameObject);
	}
	
	void OnTriggerEnter(Collider other){
		// Both branches call Hit. The ragdoll branch first makes its child rigidbodies dynamic so
		// the ragdoll can respond physically.
		if(transform.name.Contains("Ragdoll") && other.transform.tag.Equals("Player")){
			ToggleRagdollKinematics(false);
			Hit (other.gameObject);
		}else{
			Hit (other.gameObject);
		}
	}
	
	/// <summary>
	/// The ragdoll is frozen again only while a trigger BoxCollider remains. Hit removes that
	/// collider through DestroyKinematicCheckCollider, and after that the ragdoll stays loose.
	/// </summary>
	void OnTriggerExit(Collider other){
		if(IsKinematicsCheckColliderPresent()){
			ToggleRagdollKinematics(true);
		}
	}
	
	private bool IsKinematicsCheckColliderPresent(){
		bool toReturn = false;
		BoxCollider[] colliders = gameObject.GetComponents<BoxCollider>();
		for(int i = 0; i < colliders.Length; i++){
			if(colliders[i].isTrigger){
				toReturn = true;
				break;
			}
		}
		return toReturn;
	}
	
	/// <summary>
	/// Only the first trigger BoxCollider is removed; any other BoxColliders are kept.
	/// </summary>
	private void DestroyKinematicCheckCollider(){
		BoxCollider theCollider = null;
		BoxCollider[] colliders = gameObject.GetComponents<BoxCollider>();
		for(int i = 0; i < colliders.Length; i++){
			if(colliders[i].isTrigger){
				theCollider = colliders[i];
				break;
			}
		}
		
		if(theCollider != null){
			Destroy(theCollider);
		}
	}
	
	/// <summary>
	/// GetComponentsInChildren also returns the root's own rigidbody, so the root is toggled
	/// together with the limbs.
	/// </summary>
	private void ToggleRagdollKinematics(bool isKinematic){
		if(transform.name.Contains("Ragdoll")){
			Rigidbody[] objects = gameObject.GetComponentsInChildren<Rigidbody>();
			for(int i = 0; i < objects.Length; i++){
				objects[i].isKinematic = isKinematic;
			}
		}
	}
	
	private void Hit(GameObject obj){
		// canCheckForHit blocks repeated hits. Each accepted hit clears it, and only ToggleHit
		// sets it back, 1 s later.
		if(obj.CompareTag("Player") && canCheckForHit){
			if(rigidbody && rigidbody.constraints == RigidbodyConstraints.FreezeAll){
				rigidbody.constraints = RigidbodyConstraints.None;	
			}
			// Animated falling objects that have not touched water only get the 1 s cooldown and
			// return early, so GoatController is not told. After hitWater becomes true they take
			// the full hit path.
			if(fallingObject && rigidbody){
				if (animation){
					canCheckForHit = false;
					if(!hitWater){
						StartCoroutine(ToggleHit());
						return;	
					}
				}else if(gameObject.GetComponent<Animator>()){
					canCheckForHit = false;
					if(!hitWater){
						StartCoroutine(ToggleHit());
						return;	
					}	
				}
			}
			canCheckForHit = false;
			GoatController.SharedController().Hit(gameObject, false);
			// A moving object loses hoMove and becomes a solid body driven by gravity.
			if(gameObject.GetComponent<hoMove>()){
				gameObject.GetComponent<hoMove>().Stop();
				rigidbody.useGravity = true;
				collider.isTrigger = false;
				Destroy(gameObject.GetComponent<hoMove>());
			}
			// Appending "1" means this exact-name match fails next time, e.g. "Hydrant" becomes
			// "Hydrant1". Child 0 is shown, and HideWater destroys it after 3.5 s.
			if(transform.name.Equals("Hydrant") || transform.name.Equals("Grill") || 
				transform.name.Equals("Pack") || transform.name.Equals("Gas_bottle")){
				transform.name = transform.name + "1";	
				if(gameObject.audio){
					gameObject.audio.Play();	
				}
				if(transform.GetChild(0)){
					transform.GetChild(0).gameObject.SetActive(true);	
					StartCoroutine(HideWater(transform.GetChild(0).gameObject));
				}
			}else if(transform.name.Contains("Plane")){
				// The "explosion05" prefab is loaded from Resources and placed at this object. The
				// object itself is destroyed 1 s later.
				GameObject explosion = Instantiate(Resources.Load("explosion05")) as GameObject;
				explosion.transform.position = transform.position;
				Destroy(gameObject, 1);
			}else if(transform.name.Equals("football")){
				Destroy(gameObject);	
			}else if(transform.name == "Barrel6"){
				// The rename works the same way: "Barrel6" becomes "Barrel7", so this branch runs
				// only once.
				transform.name = "Barrel7";
				if(transform.GetChild(0)){
					transform.GetChild(0).gameObject.SetActive(true);	
				}
			}
			// This path runs if the Animation is playing or the object is falling. Non-ragdolls
			// with a deathAnim cross-fade to it and set canDestroy, so a later
			// ToggleKinematic(false) destroys them. Non-ragdolls without one are destroyed at
			// once. Ragdolls lose their trigger collider and stop animating.
			if(animation){
				if(animation.isPlaying || fallingObject){
                    if (!name.Contains("Ragdoll"))
                    {
                        if (canCheckForRemoval)
                        {
                            canDestroy = true;
                            animation.CrossFade(deathAnim);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        DestroyKinematicCheckCollider();
                        animation.Stop();
                    }
				}
			}else if(transform.name.Contains("Shrooms")){
				Destroy(gameObject);	
			}else if(gameObject.GetComponent<Animator>()){
				Animator anim = gameObject.GetComponent<Animator>();
				// Objects with an Animator are destroyed only when a controller is assigned or the
				// object is falling.
				if(anim.runtimeAnimatorController != null || fallingObject){
					Destroy (gameObject);			
				}
			}else{
				// Other objects are not destroyed; they only get the 1 s hit cooldown.
				StartCoroutine(ToggleHit());	
			}
		}else if(obj.CompareTag("TerrainTag") && obj.layer == 9){
			if(fallingObject){
				hitWater = true;	
			}
		}
	}
	
	IEnumerator HideWater(GameObject obj){
		yield return new WaitForSeconds(3.5f);	
		Destroy(obj);
	}
	
	private void AddRigidbody(Collision other){
		// A gravity-enabled rigidbody is added only when none exists.
		if(!gameObject.GetComponent<Rigidbody>()){
			Rigidbody mRigidBody = gameObject.AddComponent<Rigidbody>();	
			mRigidBody.useGravity = true;
		}
	}
	
	/// <summary>
	/// An animated object that is playing, or one with an Animator that has a controller, is
	/// destroyed. Unity defers Destroy to the end of the frame, so the rest still runs: hoMove is
	/// removed, constraints are cleared, and a 3000 force from pos is applied for 2 s.
	/// </summary>
	private void AddExplosionForce(Vector3 pos){
		if(animation){
			if(animation.isPlaying){
				Destroy(gameObject);
				animation.Stop();	
			}
		}else if(gameObject.GetComponent<Animator>() && gameObject.GetComponent<Animator>().runtimeAnimatorController != null){
			collider.isTrigger = true;
			Destroy(gameObject);				
		}
		
		if(gameObject.GetComponent<hoMove>()){
			Destroy(gameObject.GetComponent<hoMove>());
			rigidbody.useGravity = true;
		}
		
		if(rigidbody && rigidbody.constraints != RigidbodyConstraints.None){
			rigidbody.constraints = RigidbodyConstraints.None;
		}
		
		force = 3000;
		isExploding = true;
		explosionPosition = pos;
		StartCoroutine(ToggleExplosion());
	}
	
	IEnumerator ToggleExplosion(){
		yield return new WaitForSeconds(2);
		isExploding = false;
	}
	
	IEnumerator ToggleHit(){
		yield return new WaitForSeconds(1);
		canCheckForHit = true;
	}
	
	/// <summary>
	/// Only falling objects respond. They get a rigidbody with mass 40 and drag 1, and their box
	/// collider depth shrinks to 0.2. FixedUpdate then applies the 5000 force from pos for 2 s.
	/// </summary>
	public void SetupForFall(Vector3 pos){
		if(fallingObject){
			explosionPosition = pos;
			gameObject.AddComponent<Rigidbody>();
			rigidbody.mass = 40;
			rigidbody.angularDrag = 1;
			rigidbody.drag = 1;
			BoxCollider bc = collider as BoxCollider;
			bc.size = new Vector3(bc.size.x, bc.size.y, 0.2f);
			isExploding = true;
			StartCoroutine(ToggleExplosion());
		}
	}
	
	IEnumerator ToggleBringDown(){
		yield return new WaitForSeconds(1);
		// Once set, bringDown is never cleared here, so the downward push continues while no
		// explosion is active.
		bringDown = true;	
	}
	
	public void ToggleKinematic(bool activate){
		if(rigidbody){	
			// Cancelling first keeps repeated calls from stacking several polls.
			CancelInvoke("CheckToTurnOnKinematic");
			if(activate){
				rigidbody.isKinematic = !activate;
				canBecomeKinematic = false;
			}else{
				// Passing false starts a poll every 0.4 s. If Hit has already started the death
				// animation (canDestroy), the object is destroyed right away.
				canBecomeKinematic = true;
				InvokeRepeating("CheckToTurnOnKinematic", 0.4f, 0.4f);
				if(canCheckForRemoval){
					if(canDestroy){
						Destroy(gameObject);
					}
				}
			}
		}
	}
	
	private void CheckToTurnOnKinematic(){
		if(canBecomeKinematic){
			// The body becomes kinematic and the poll stops once its speed falls below 0.2. For
			// example, a velocity of (0.1, 0.1, 0) has magnitude ≈0.14, so the body freezes.
			if(rigidbody.velocity.magnitude < 0.2 && rigidbody.isKinematic == false){
				rigidbody.isKinematic = true;	
				canBecomeKinematic = false;
				CancelInvoke("CheckToTurnOnKinematic");
			}
		}
	}
}
