using UnityEngine;

/// <summary>
/// The window shown when a mission is won, with one star object per star earned.
/// </summary>
public class MissionEndWindow : MonoBehaviour {
	public GameObject leftStar, middleStar, rightStar;
}
