using UnityEngine;

/// <summary>
/// Added by ObjectScript to the prop's renderer; the prop is physical while it is seen.
/// </summary>
public class ObjectRenderer : MonoBehaviour {
	
	private ObjectScript objectScript;
	
	public void Init(ObjectScript script){
		objectScript = script;
	}
	
	void OnBecameVisible(){
		objectScript.ToggleKinematic(true);
	}
	
	void OnBecameInvisible(){
		objectScript.ToggleKinematic(false);
	}
}
