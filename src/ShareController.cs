/*
 * Keeps a static instance and, on iPhone only, passes this object's name and a message to the
 * native showShareView function. On other platforms ShowView does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.SocialPlatforms;

public class ShareController : MonoBehaviour {
	private static ShareController sharedInstance;
    [DllImport("__Internal")]
	private static extern void showShareView(string gameobjectName, string message);
	
    void Awake()
    {
		// The first instance to wake stays as the shared one; later instances do not replace it.
		if(sharedInstance == null){
        	sharedInstance = this;	
		}
    }
	
	// Use this for initialization
	void Start () {
	}
	
	public static ShareController SharedController(){
		return sharedInstance;
	}
	
	public void ShowView(string message){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
        	showShareView(this.gameObject.name, message); // Native call
		}
    }
}
