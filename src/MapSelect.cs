using UnityEngine;

/// <summary>
/// The map choice screen; a map whose video has been watched loses its video button.
/// </summary>
public class MapSelect : MonoBehaviour {
	
	public void HideVideoButton(int number){
		GameObject.Find("Video" + number + "Button").SetActive(false);
	}
}
