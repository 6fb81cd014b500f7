using UnityEngine;

/// <summary>
/// Has no behaviour; only its presence on an object can matter.
/// </summary>
public class CameraStopScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
}
