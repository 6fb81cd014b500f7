// Stand-in for the NGUI asset (UI widgets), which has no package: only the members the game's
// scripts call. NGUI sends OnClick to a tapped button; here the host does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : MonoBehaviour
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
}

public class UIButtonScale : MonoBehaviour
{
}

/// <summary>
/// A tap runs the onClick list.
/// </summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		foreach(EventDelegate call in onClick)
		{
			call.target.SendMessage(call.methodName);
		}
	}
}

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}
}

/// <summary>
/// A tap flips the value.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public bool value;

	void OnClick()
	{
		value = !value;
	}
}
