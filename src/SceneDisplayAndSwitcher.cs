using UnityEngine;

/// <summary>
/// Universal script that allows you to add a name for the scene and load other levels
/// </summary>
public class SceneDisplayAndSwitcher : MonoBehaviour
{

   // List the scene numerically here for prev and next scene transition
   public int PreviousScene;
    
   // Name of scene you wish to show
   public string SceneDisplayName = "Scene01";
    
   // List the scene numerically here for prev and next scene transition
   public int NextScene = 2;
     
   /// <summary>
   /// This debug overlay is redrawn on every GUI event. The buttons load scenes by build index, and
   /// PreviousScene defaults to 0.
   /// </summary>
   private void OnGUI() 
   {            
      GUI.Box(new Rect(10, 10, 200, 75), "Current Scene:\n" + SceneDisplayName);
            
  // Both buttons sit inside the box, at y = 55.
  if (GUI.Button(new Rect(20, 55, 80, 20), "Previous"))
    {
      Application.LoadLevel(PreviousScene);
 }

   if (GUI.Button(new Rect(120, 55, 80, 20), "Next"))
    {
       Application.LoadLevel(NextScene);
     }
   }
     
}
