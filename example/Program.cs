/*
 * Sets the host's platform and prefs file from the options, loads the boot scene and then the main
 * menu through Scenes, and prints the starting state. It then reads commands from standard input.
 * For each command it takes a snapshot, runs the command and a couple of frames, and prints only
 * the entries of the snapshot that differ. An error skips the diff. Prefs are saved once input
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The console host: plays Unity's part for the game's scripts on the stand-in engine. It boots the
/// game, then reads one command a line from standard input and prints what changed after each.
/// </summary>
public static class Program
{
	const string Usage = "options: [--platform desktop|iphone|android] [--pro] [--amazon] [--prefs FILE]\n" +
		"commands: tap NAME | hit NAME [OTHER] | leave NAME [OTHER] | send NAME MESSAGE | drag DX | gui TEXT | wait SECONDS | show [NAME]";

	public static int Main(string[] args)
	{
		string prefs = "PlayerPrefs.txt";
		bool pro = false, amazon = false;
		for(int i = 0; i < args.Length; i++)
		{
			if(args[i] == "--platform" && i + 1 < args.Length)
			{
				string platform = args[++i];
				// Any value other than iphone or android, including a misspelled one, quietly
				// gives LinuxPlayer rather than a usage error.
				Host.platform = platform == "iphone" ? RuntimePlatform.IPhonePlayer : platform == "android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
				if(Host.platform == RuntimePlatform.IPhonePlayer)
				{
					// Only the iPhone platform gets an operating system string here.
					Host.operatingSystem = "iPhone OS 8.1";
				}
			}
			else if(args[i] == "--prefs" && i + 1 < args.Length)
			{
				prefs = args[++i];
			}
			else if(args[i] == "--pro" || args[i] == "--amazon")
			{
				// The flags may repeat; the or-assignment keeps them set once given.
				pro |= args[i] == "--pro";
				amazon |= args[i] == "--amazon";
			}
			else
			{
				// Any unknown word, or --platform or --prefs given last with no value, ends the
				// program with exit code 2 before anything loads.
				Console.WriteLine(Usage);
				return 2;
			}
		}
		Host.SetPrefsFile(prefs);
		Scenes.Register();
		Scenes.Start(pro, amazon);
		Show();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without an echo, so a command file
			// can hold its own comments.
			if(line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			// The snapshot is taken before Run, so the diff shows only what this command and its
			// frames changed.
			Dictionary<string, string> before = Snapshot();
			string error = Run(line);
			if(error != null)
			{
				Console.WriteLine(error);
				continue;
			}
			PrintChanges(before, Snapshot());
		}
		// Prefs are saved only when input ends, not on a usage exit.
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Runs one command and the frames after it; returns what went wrong, or null.
	/// </summary>
	static string Run(string line)
	{
		// Splits into at most two parts: the command word and the rest. "gui Play Now" therefore
		// passes "Play Now" whole.
		string[] words = line.Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		float number;
		switch(words[0])
		{
		case "tap":
		case "hit":
		case "leave":
		case "send":
			string[] parts = rest.Split(' ');
			GameObject target = GameObject.Find(parts[0]);
			if(target == null)
			{
				return "no active object named " + parts[0];
			}
			if(words[0] == "tap")
			{
				target.SendMessage("OnClick");
			}
			else if(words[0] == "send")
			{
				// Send takes exactly a name and a message. A third word gives the usage text.
				if(parts.Length != 2)
				{
					return Usage;
				}
				target.SendMessage(parts[1]);
			}
			else
			{
				// With one name, the other object is the one tagged Player, so "hit Hydrant"
				// collides Hydrant with the player.
				GameObject other = parts.Length > 1 ? GameObject.Find(parts[1]) : GameObject.FindWithTag("Player");
				if(other == null)
				{
					return "no active object named " + (parts.Length > 1 ? parts[1] : "Player");
				}
				if(words[0] == "hit")
				{
					Host.Collide(target, other);
				}
				else
				{
					Host.Separate(target, other);
				}
			}
			break;
		case "drag":
			if(!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return Usage;
			}
			// Phone platforms get one moved touch with a horizontal delta of DX. Others get the
			// mouse set with DX. Either input lasts one frame and is cleared before the closing
			// two frames.
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				Touch touch = new Touch();
				touch.phase = TouchPhase.Moved;
				touch.deltaPosition = new Vector2(number, 0);
				Host.SetTouches(touch);
				Host.Frame();
				Host.SetTouches();
			}
			else
			{
				Host.SetMouse(true, number);
				Host.Frame();
				Host.SetMouse(false, 0);
			}
			break;
		case "gui":
			Host.PressGui(rest);
			break;
		case "wait":
			if(!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return Usage;
			}
			// Wait returns without the two closing frames.
			Host.Wait(number);
			return null;
		case "show":
			if(rest.Length > 0)
			{
				// Show runs no frames. Its diff is empty unless something else changed.
				return ShowObject(rest);
			}
			Show();
			return null;
		default:
			return Usage;
		}
		// Tap, hit, leave, send, drag and gui are followed by two frames, so the snapshot includes
		// what the scripts do over them.
		Host.Frame();
		Host.Frame();
		return null;
	}

	/// <summary>
	/// The loaded scene, the text of every active label and GUI box, and whether time is stopped.
	/// </summary>
	static Dictionary<string, string> Snapshot()
	{
		Dictionary<string, string> state = new Dictionary<string, string>();
		state["scene"] = Application.loadedLevelName;
		state["time"] = Time.timeScale == 0 ? "paused" : "running";
		foreach(GameObject go in Host.SceneObjects())
		{
			UILabel label = go.GetComponent<UILabel>();
			// Labels on inactive objects are left out, so hiding one prints "- name".
			if(label && go.activeInHierarchy)
			{
				string key = go.name;
				// Repeated names get a suffix in the order SceneObjects gives them: two
				// EnergyLabel objects become EnergyLabel and EnergyLabel#2.
				for(int i = 2; state.ContainsKey(key); i++)
				{
					key = go.name + "#" + i;
				}
				// Newlines are flattened so each entry prints on one line.
				state[key] = label.text.Replace("\n", " ");
			}
		}
		for(int i = 0; i < Host.guiBoxes.Count; i++)
		{
			state["gui box " + (i + 1)] = Host.guiBoxes[i].Replace("\n", " ");
		}
		return state;
	}

	static void Show()
	{
		foreach(KeyValuePair<string, string> entry in Snapshot())
		{
			Console.WriteLine("  " + entry.Key + ": " + entry.Value);
		}
	}

	/// <summary>
	/// One object, active or not: where it is, its body, the animation it plays and the clip of
	/// each of its audio sources.
	/// </summary>
	static string ShowObject(string name)
	{
		GameObject[] named = Array.FindAll(Host.SceneObjects(), found => found.name == name);
		// Prefers an active object of that name, else the first inactive one, so hidden objects
		// can still be shown.
		GameObject go = Array.Find(named, found => found.activeInHierarchy) ?? (named.Length > 0 ? named[0] : null);
		if(go == null)
		{
			return "no object named " + name;
		}
		Console.WriteLine("  " + name + ": " + (go.activeInHierarchy ? "active" : "inactive") + ", position " + go.transform.position + ", angles " + go.transform.eulerAngles);
		Rigidbody body = go.rigidbody;
		if(body)
		{
			Console.WriteLine("  body: " + (body.isKinematic ? "kinematic" : "not kinematic") + ", velocity " + body.velocity);
		}
		Animation animation = go.animation;
		if(animation)
		{
			Console.WriteLine("  animation: " + (animation.isPlaying ? Host.Playing(animation) : "none"));
		}
		foreach(AudioSource source in go.GetComponents<AudioSource>())
		{
			// Prints none for a stopped source or one without a clip.
			Console.WriteLine("  audio: " + (source.isPlaying && source.clip ? source.clip.name : "none"));
		}
		return null;
	}

	static void PrintChanges(Dictionary<string, string> before, Dictionary<string, string> after)
	{
		foreach(KeyValuePair<string, string> entry in after)
		{
			string old;
			if(!before.TryGetValue(entry.Key, out old))
			{
				// New keys print with +, changed ones as old -> new, and missing ones with -.
				Console.WriteLine("  + " + entry.Key + ": " + entry.Value);
			}
			else if(old != entry.Value)
			{
				Console.WriteLine("  " + entry.Key + ": " + old + " -> " + entry.Value);
			}
		}
		foreach(string key in before.Keys)
		{
			if(!after.ContainsKey(key))
			{
				Console.WriteLine("  - " + key);
			}
		}
	}
}
