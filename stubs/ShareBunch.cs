// Stand-in for the ShareBunch Android share-sheet plugin: the text is logged, nothing is shared.
using UnityEngine;

public class ShareBunch
{
	static readonly ShareBunch instance = new ShareBunch();

	public static ShareBunch GetInstance()
	{
		return instance;
	}

	public void ShareText(string text)
	{
		Debug.Log("Share: " + text);
	}
}
