using UnityEngine;

/// <summary>
/// The prefabs and the atlas that the scripts load by name with Resources.Load, in their plainest
/// working form. The art is blank.
/// </summary>
public static class GameResources {
	
	[Resource("Window")]
	static GameObject Window(){
		return CreateWindow("Window");
	}
	
	[Resource("Window2")]
	static GameObject Window2(){
		return CreateWindow("Window2");
	}
	
	[Resource("Window3")]
	static GameObject Window3(){
		return CreateWindow("Window3");
	}
	
	[Resource("LoadingGroup")]
	static GameObject LoadingGroup(){
		GameObject group = new GameObject("LoadingGroup");
		group.tag = "LoadingGroup";
		CreateLabel(group, "LoadingLabel").text = "Loading...";
		return group;
	}
	
	[Resource("explosion05")]
	static GameObject Explosion(){
		return new GameObject("explosion05");
	}
	
	[Resource("Mobile Cartoon Soil")]
	static GameObject SoilAtlas(){
		return CreateAtlas("Mobile Cartoon Soil");
	}
	
	/// <summary>
	/// A popup with a title, a message, an in-app button and a cancel button whose taps reach the
	/// Window. The button sprites sit on the "Mobile Cartoon Rock" atlas.
	/// </summary>
	static GameObject CreateWindow(string name){
		GameObject go = new GameObject(name);
		go.tag = "Window";
		Window window = go.AddComponent<Window>();
		window.titleLabel = CreateLabel(go, "TitleLabel");
		window.messageLabel = CreateLabel(go, "MessageLabel");
		UIAtlas rock = CreateAtlas("Mobile Cartoon Rock").GetComponent<UIAtlas>();
		window.inAppButton = CreateButton(go, "InAppButton", window, "InAppPressed", rock, "Buttons_Buy");
		window.inAppButton.gameObject.AddComponent<UIImageButton>();
		window.cancelButton = CreateButton(go, "CancelButton", window, "CancelPressed", rock, "Buttons_Cancel");
		return go;
	}
	
	static UILabel CreateLabel(GameObject parent, string name){
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<UILabel>();
	}
	
	static UIButton CreateButton(GameObject parent, string name, Window window, string method, UIAtlas atlas, string spriteName){
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		UIButton button = go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(window, method));
		GameObject background = new GameObject("Background");
		background.transform.parent = go.transform;
		UISprite sprite = background.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return button;
	}
	
	static GameObject CreateAtlas(string name){
		GameObject go = new GameObject(name);
		go.AddComponent<UIAtlas>();
		return go;
	}
}
