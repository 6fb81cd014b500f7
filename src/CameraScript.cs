/*
 * Orbits the camera around a target. After Init it plays an intro spin, then lets the player swing
 * it around the target with a mouse drag or a one-finger touch, easing it back to the recorded
 * rest offset afterwards. GameController's isUsingControls flag and pause panel suppress this
 * input. After SetupForRagdoll, the camera also follows and looks at the ragdoll each frame at a
 * fixed offset.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour 
{
	
	public Transform target;
	public float speed;
	/// <summary>
	/// posDiff and angleDiff hold the rest offset of local position and Euler angles from the
	/// target, recorded in Init and again when the intro ends.
	/// </summary>
	Vector3 posDiff = Vector3.zero;
	Vector3 angleDiff = Vector3.zero;
	Vector3 rPosDiff = Vector3.zero;
	/// <summary>
	/// Set after the player rotates the camera; cleared once RevertCamera gets within 0.05 of the
	/// rest position.
	/// </summary>
	bool shouldRevert;
	[HideInInspector] public bool startingRotation;
	float minYPos;
	float maxYPos;
	bool isIndependent;
	Transform ragdoll;
	
	// Use this for initialization
	public void Init (Transform t) 
	{
		target = t;
		startingRotation = true;
		
		// These offsets are provisional; Update replaces them when the intro spin finishes.
		posDiff = new Vector3 (transform.localPosition.x - target.localPosition.x, transform.localPosition.y - target.localPosition.y, transform.localPosition.z - target.localPosition.z);
		angleDiff = new Vector3 (transform.localEulerAngles.x - target.localEulerAngles.x, transform.localEulerAngles.y - target.localEulerAngles.y, transform.localEulerAngles.z - target.localEulerAngles.z);
		
		SetMinMaxPositions();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(target == null)
		{
			return;
		}
		
		// The intro turns 2.5 degrees each frame and stops once local Y angle falls within the
		// last step before 0, then records the rest offset from there.
		if(startingRotation)
		{
			transform.RotateAround (target.position, Vector3.down, 2.5f);
			if(transform.localEulerAngles.y >= 0 && transform.localEulerAngles.y < 2.5f)
			{
				startingRotation = false;
				posDiff = new Vector3 (transform.localPosition.x - target.localPosition.x, transform.localPosition.y - target.localPosition.y, transform.localPosition.z - target.localPosition.z);
				angleDiff = new Vector3 (transform.localEulerAngles.x - target.localEulerAngles.x, transform.localEulerAngles.y - target.localEulerAngles.y, transform.localEulerAngles.z - target.localEulerAngles.z);
				
				SetMinMaxPositions();
			}
			return;
		}
		else
		{
			// Desktop uses a left-mouse drag with Mouse X. Mobile uses a single moved touch,
			// negated and scaled by 0.1. Example: a touch delta x of 20 gives val -2, a rotation
			// of -2*speed around the down axis.
			if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			{
				//PC controls
				if(Input.GetMouseButton(0) && !GameController.SharedController().isUsingControls)
				{
					RotateCamera(Input.GetAxis("Mouse X"), false);
				}
				else if(posDiff != Vector3.zero && !GameController.SharedController().isUsingControls && shouldRevert)
				{
					RevertCamera();
				}
			}
			else
			{
				//mobile controls
				if(!GameController.SharedController().isUsingControls && Input.touchCount == 1)
				{
					Touch touch = Input.GetTouch (0);
					if(touch.phase == TouchPhase.Moved)
					{
						RotateCamera(-touch.deltaPosition.x * 0.1f, true);
					}
				}
				else if(posDiff != Vector3.zero && !GameController.SharedController().isUsingControls && shouldRevert)
				{
					RevertCamera();
				}
			}
		}
		
		// Runs after the input handling and sets position and facing directly, overriding any
		// rotation or revert applied above in the same frame.
		if(isIndependent)
		{
			Vector3 pos = new Vector3 (ragdoll.position.x + rPosDiff.x, ragdoll.position.y + rPosDiff.y, ragdoll.position.z + rPosDiff.z);
			transform.position = pos;
			transform.LookAt (ragdoll.position);
		}
	}
	
	void RotateCamera(float val, bool touch)
	{
		if(GameController.SharedController().pausePanel.activeSelf)
			return;
		
		if(!shouldRevert)
		{
			SetMinMaxPositions();
		}
		
		if(touch)
			transform.RotateAround (target.position, Vector3.down, val * speed);
		else
			transform.RotateAround (target.position, Vector3.up, val * speed);
		
		shouldRevert = true;
	}
	
	void RevertCamera()
	{
		// Keeps the current local Y, so only X and Z ease back; the factor 3*deltaTime gives a
		// smooth approach rather than a fixed duration.
		Vector3 posVec = new Vector3 (target.localPosition.x + posDiff.x, transform.localPosition.y, target.localPosition.z + posDiff.z);
		transform.localPosition = Vector3.Lerp (transform.localPosition, posVec, Time.deltaTime * 3f);
		
		Vector3 angleVec = new Vector3 (target.localEulerAngles.x + angleDiff.x, target.localEulerAngles.y + angleDiff.y, target.localEulerAngles.z + angleDiff.z);
		transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.Euler (angleVec), Time.deltaTime * 3f);
		
		// The revert ends on position distance alone; the rotation may still be slightly off when
		// shouldRevert clears.
		float dist = Vector3.Distance (transform.localPosition, posVec);
		if(dist < 0.05f)
		{
			shouldRevert = false;
		}
	}
	
	/// <summary>
	/// Records a band from 0.9 below to 0.6 above the current local Y; RotateCamera refreshes it
	/// only when no revert is pending.
	/// </summary>
	void SetMinMaxPositions()
	{
		minYPos = transform.localPosition.y - 0.9f;
		maxYPos = transform.localPosition.y + 0.6f;
	}
	
	public void SetupForRagdoll(Transform trg)
	{
		ragdoll = trg;
		
		// A world-space offset captured once, so the follow keeps the same distance and direction
		// from the ragdoll.
		rPosDiff = new Vector3 (transform.position.x - trg.position.x, transform.position.y - trg.position.y, transform.position.z - trg.position.z);

		isIndependent = true;
	}
}
