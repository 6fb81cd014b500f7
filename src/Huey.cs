using UnityEngine;

/// <summary>
/// Helicopter on the pallet pad: its rotor turns and its engine runs while the player stands on the
/// pad.
/// </summary>
public class Huey : MonoBehaviour {
	
	public void Activate(){
		animation.Play("rotor");
		audio.Play();
	}
	
	public void Deactivate(){
		animation.Stop();
		audio.Stop();
	}
}
