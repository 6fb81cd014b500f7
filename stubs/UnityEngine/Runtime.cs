// Stand-in for Unity 4's runtime services: time, input, logging, the application and its scenes,
// PlayerPrefs, Resources, immediate-mode GUI, coroutine yields and iOS local notifications (see
// README). The state behind them lives in Host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		/// <summary>This host's own platform, the default.</summary>
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public sealed class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }

		/// <summary>
		/// At 0 scaled time stops and FixedUpdate stops; Update still runs.
		/// </summary>
		public static float timeScale
		{
			get { return Host.timeScale; }
			set { Host.timeScale = value; }
		}
	}

	public sealed class Input
	{
		public static bool GetMouseButton(int button)
		{
			return button == 0 && Host.mouseHeld;
		}

		public static float GetAxis(string axisName)
		{
			return axisName == "Mouse X" ? Host.mouseX : 0;
		}

		public static int touchCount
		{
			get { return Host.touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return Host.touches[index];
		}
	}

	public sealed class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>
		/// Between min and max, max left out.
		/// </summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}

	public sealed class Debug
	{
		/// <summary>
		/// Writes to standard output and keeps the line in Host.log.
		/// </summary>
		public static void Log(object message)
		{
			string line = message == null ? "Null" : message.ToString();
			Host.log.Add(line);
			Console.WriteLine(line);
		}

		internal static void LogError(object message)
		{
			Log("Error: " + message);
		}
	}

	public sealed class SystemInfo
	{
		public static string operatingSystem
		{
			get { return Host.operatingSystem; }
		}
	}

	public sealed class Application
	{
		public static RuntimePlatform platform
		{
			get { return Host.platform; }
		}

		public static string loadedLevelName
		{
			get { return Host.loadedLevelName; }
		}

		/// <summary>
		/// The scene loads at the next frame; a name the host does not know logs an error.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Host.RequestLoad(name);
		}

		public static void LoadLevel(int index)
		{
			Host.RequestLoad(index);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			Host.RequestLoad(levelName);
			return new AsyncOperation();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string file;

		public static int GetInt(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		/// <summary>
		/// Writes the values to the host's file; tests keep them in memory.
		/// </summary>
		public static void Save()
		{
			if(file == null)
			{
				return;
			}
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, object> pair in values)
			{
				lines.Add((pair.Value is int ? "i " : "s ") + Uri.EscapeDataString(pair.Key) + " " + Uri.EscapeDataString(pair.Value.ToString()));
			}
			File.WriteAllLines(file, lines.ToArray());
		}

		internal static void Load(string path)
		{
			file = path;
			values.Clear();
			if(path == null || !File.Exists(path))
			{
				return;
			}
			foreach(string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split(' ');
				if(parts.Length == 3)
				{
					string value = Uri.UnescapeDataString(parts[2]);
					values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? (object)int.Parse(value) : value;
				}
			}
		}
	}

	public sealed class Resources
	{
		/// <summary>
		/// The project's resource of that name (a builder marked [Resource]), null when there is none.
		/// </summary>
		public static Object Load(string path)
		{
			return Host.LoadResource(path);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			if(asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				return ((GameObject)asset).GetComponent(systemTypeInstance);
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public class GUI
	{
		/// <summary>
		/// The box's text is shown to the host.
		/// </summary>
		public static void Box(Rect position, string text)
		{
			Host.guiBoxes.Add(text);
		}

		/// <summary>
		/// True once after the host has pressed the button with this text.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			if(Host.pressedGuiButton == text)
			{
				Host.pressedGuiButton = null;
				return true;
			}
			return false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		/// <summary>
		/// Counts scaled game time.
		/// </summary>
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class LocalNotification
	{
		public DateTime fireDate;
		public string alertBody;
	}

	/// <summary>
	/// iOS notifications: the stand-in keeps the scheduled ones and logs each.
	/// </summary>
	public sealed class NotificationServices
	{
		internal static readonly List<LocalNotification> scheduled = new List<LocalNotification>();

		public static LocalNotification[] scheduledLocalNotifications
		{
			get { return scheduled.ToArray(); }
		}

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			Debug.Log("Notification at " + notification.fireDate.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.alertBody);
			scheduled.Add(notification);
		}

		public static void CancelAllLocalNotifications()
		{
			scheduled.Clear();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Not part of Unity: the compiler sees a namespace only through a type in it, and
	/// ShareController's using names this one.
	/// </summary>
	sealed class Namespace
	{
	}
}
