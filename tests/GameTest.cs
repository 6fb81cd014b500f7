using System;
using UnityEngine;
using Xunit;

// The engine's state is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared world with the host's scenes registered, and ends with no
/// exception thrown inside the scripts.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		Scenes.Register();
	}

	public void Dispose()
	{
		Assert.Empty(Host.exceptions);
	}

	/// <summary>
	/// Starts the game as the host does and returns the persistent Controller.
	/// </summary>
	protected static Controller Boot(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, bool pro = false, bool amazon = false)
	{
		Host.platform = platform;
		Scenes.Start(pro, amazon);
		return Controller.SharedController();
	}

	/// <summary>
	/// Taps the active object of that name and runs two frames, so a scene it loads is in.
	/// </summary>
	protected static void Tap(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
		Host.Frame();
		Host.Frame();
	}

	protected static void TapAll(params string[] names)
	{
		foreach(string name in names)
		{
			Tap(name);
		}
	}

	/// <summary>
	/// The player runs into the active object of that name.
	/// </summary>
	protected static void Hit(string name)
	{
		Host.Collide(GameObject.Find(name), GameObject.FindWithTag("Player"));
	}

	/// <summary>
	/// From the main menu into a free play of the first map.
	/// </summary>
	protected static void Play()
	{
		TapAll("PlayButton", "MapsButton", "Scene1Button");
	}

	protected static string Text(string label)
	{
		return GameObject.Find(label).GetComponent<UILabel>().text;
	}

	protected static int Logged(string text)
	{
		return Host.log.FindAll(line => line.Contains(text)).Count;
	}

	protected static int Count(string name)
	{
		return Array.FindAll(Host.SceneObjects(), go => go.name == name && go.activeInHierarchy).Length;
	}
}
