// Not part of Unity: the stand-in engine's own class, for the host program and the tests. It plays
// Unity's player loop on this machine: frames, scenes, messages by name, coroutines, invokes,
// destroys at the end of the frame, Instantiate, resources and the answers of the service stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using ChartboostSDK;

namespace UnityEngine
{
	/// <summary>
	/// Not part of Unity: marks a static method that builds the project's resource of that path,
	/// which Resources.Load hands out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ResourceAttribute : Attribute
	{
		public readonly string path;

		public ResourceAttribute(string path)
		{
			this.path = path;
		}
	}

	public static class Host
	{
		public static RuntimePlatform platform;
		public static string operatingSystem = "Linux";

		/// <summary>Every line Debug.Log wrote since the last Reset.</summary>
		public static readonly List<string> log = new List<string>();

		/// <summary>Exceptions thrown by scripts the engine called; Unity logs them and goes on.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>The texts of the GUI boxes drawn in the last frame.</summary>
		public static readonly List<string> guiBoxes = new List<string>();

		internal static float time, deltaTime, timeScale = 1;
		internal static bool mouseHeld;
		internal static float mouseX;
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static string pressedGuiButton;
		internal static string loadedLevelName = string.Empty;

		const float FrameTime = 1f / 60, FixedTime = 0.02f, AnswerDelay = 0.5f;
		internal static readonly object NoArgument = new object();
		static float fixedClock, realTime;
		static int frame;
		static bool buildingAssets;
		static List<Component> sleeping;
		static string pendingLevel;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Routine> invocations = new List<Routine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Tuple<float, Object>> doomedLater = new List<Tuple<float, Object>>();
		static readonly List<Tuple<float, Action>> answers = new List<Tuple<float, Action>>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal string method;
			internal int resumeFrame;
			internal float resumeAt, rate;
		}

		/// <summary>
		/// Keeps PlayerPrefs in this file, so that a later run goes on from there.
		/// </summary>
		public static void SetPrefsFile(string path)
		{
			PlayerPrefs.Load(path);
		}

		/// <summary>
		/// Adds a scene in build order; the builder makes its objects when the scene loads.
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>
		/// Runs the builder so that the objects it makes are assets (prefabs): not in the scene,
		/// never woken; only an Instantiate'd copy runs.
		/// </summary>
		public static T Asset<T>(Func<T> build)
		{
			bool wasBuilding = buildingAssets;
			buildingAssets = true;
			try
			{
				return build();
			}
			finally
			{
				buildingAssets = wasBuilding;
			}
		}

		public static void SetMouse(bool held, float deltaX)
		{
			mouseHeld = held;
			mouseX = deltaX;
		}

		public static void SetTouches(params Touch[] current)
		{
			touches.Clear();
			touches.AddRange(current);
		}

		/// <summary>
		/// The clip the animation plays, null when it plays none.
		/// </summary>
		public static string Playing(Animation animation)
		{
			return animation.playing;
		}

		public static void PressGui(string text)
		{
			pressedGuiButton = text;
		}

		/// <summary>
		/// Delivers the start of a contact to both objects: triggers when either collider is one,
		/// collisions otherwise.
		/// </summary>
		public static void Collide(GameObject a, GameObject b)
		{
			Contact(a, b, "Enter");
		}

		public static void Separate(GameObject a, GameObject b)
		{
			Contact(a, b, "Exit");
		}

		static void Contact(GameObject a, GameObject b, string phase)
		{
			Collider colliderA = a.GetComponent<Collider>();
			Collider colliderB = b.GetComponent<Collider>();
			if((colliderA && colliderA.isTrigger) || (colliderB && colliderB.isTrigger))
			{
				Send(a, "OnTrigger" + phase, colliderB, false);
				Send(b, "OnTrigger" + phase, colliderA, false);
			}
			else
			{
				Send(a, "OnCollision" + phase, new Collision(b), false);
				Send(b, "OnCollision" + phase, new Collision(a), false);
			}
		}

		public static void Wait(float seconds)
		{
			for(int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
			{
				Frame();
			}
		}

		/// <summary>
		/// One frame of a sixtieth of a second, in Unity's order: a pending scene load, Start,
		/// FixedUpdate with the physics step, Update, invokes, coroutines, service answers, OnGUI and
		/// the destroys due at the end of the frame.
		/// </summary>
		public static void Frame()
		{
			frame++;
			if(pendingLevel != null)
			{
				LoadPending();
			}
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			realTime += FrameTime;
			foreach(MonoBehaviour behaviour in Behaviours())
			{
				if(behaviour.awake && !behaviour.started && Runs(behaviour) && !behaviour.destroyQueued && !behaviour.gameObject.destroyQueued)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			for(fixedClock += deltaTime; fixedClock >= FixedTime; fixedClock -= FixedTime)
			{
				Message("FixedUpdate");
				foreach(GameObject go in SceneObjects())
				{
					Rigidbody body = go.GetComponent<Rigidbody>();
					if(body && go.activeInHierarchy)
					{
						body.Step(FixedTime);
					}
				}
			}
			Message("Update");
			RunRoutines(invocations);
			RunRoutines(routines);
			foreach(Tuple<float, Action> answer in answers.ToArray())
			{
				if(realTime >= answer.Item1)
				{
					answers.Remove(answer);
					try
					{
						answer.Item2();
					}
					catch(Exception e)
					{
						Report(e);
					}
				}
			}
			guiBoxes.Clear();
			Message("OnGUI");
			pressedGuiButton = null;
			mouseX = 0;
			foreach(Tuple<float, Object> late in doomedLater.ToArray())
			{
				if(time >= late.Item1)
				{
					doomedLater.Remove(late);
					doomed.Add(late.Item2);
				}
			}
			while(doomed.Count > 0)
			{
				Object obj = doomed[0];
				doomed.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		static void Message(string method)
		{
			foreach(MonoBehaviour behaviour in Behaviours())
			{
				if(behaviour.started && Runs(behaviour))
				{
					Message(behaviour, method, NoArgument);
				}
			}
		}

		static bool Runs(Behaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach(GameObject go in SceneObjects())
			{
				foreach(Component component in go.components)
				{
					if(component is MonoBehaviour)
					{
						found.Add((MonoBehaviour)component);
					}
				}
			}
			return found;
		}

		/// <summary>
		/// The scene's objects, active or not, in the order they were made.
		/// </summary>
		public static GameObject[] SceneObjects()
		{
			return objects.FindAll(go => !go.destroyed).ToArray();
		}

		internal static void Register(GameObject go)
		{
			if(buildingAssets)
			{
				go.isAsset = true;
			}
			else
			{
				objects.Add(go);
			}
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = go;
			go.components.Add(component);
			return component;
		}

		/// <summary>
		/// Awake, then OnEnable when enabled, for a component of an active scene object; while a
		/// scene builds, after the builder has made all its objects.
		/// </summary>
		internal static void Wake(Component component)
		{
			if(component.awake || component.destroyed || component.gameObject.isAsset || !component.gameObject.activeInHierarchy)
			{
				return;
			}
			if(sleeping != null)
			{
				sleeping.Add(component);
				return;
			}
			component.awake = true;
			Call(component, "Awake");
			if(component is Behaviour && ((Behaviour)component).enabled && !component.destroyed && component.gameObject.activeInHierarchy)
			{
				Call(component, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool activating)
		{
			if(go.isAsset)
			{
				return;
			}
			foreach(Component component in go.components.ToArray())
			{
				if(activating && !component.awake)
				{
					Wake(component);
				}
				else if(component.awake && component is Behaviour && ((Behaviour)component).enabled)
				{
					Call(component, activating ? "OnEnable" : "OnDisable");
				}
			}
			foreach(Transform child in go.transform.children.ToArray())
			{
				if(child.gameObject.activeSelf)
				{
					ActiveChanged(child.gameObject, activating);
				}
			}
		}

		internal static void Call(Component component, string method)
		{
			if(component is MonoBehaviour)
			{
				Message((MonoBehaviour)component, method, NoArgument);
			}
		}

		/// <summary>
		/// Calls a message; a coroutine it returns is started, as Unity does for Start and the On…
		/// messages.
		/// </summary>
		static void Message(MonoBehaviour target, string method, object argument)
		{
			IEnumerator routine = Invoke(target, method, argument) as IEnumerator;
			if(routine != null)
			{
				StartRoutine(target, routine, method);
			}
		}

		/// <summary>
		/// Finds the method by name, as Unity does, private ones too. An exception is logged and
		/// kept in exceptions.
		/// </summary>
		internal static object Invoke(MonoBehaviour target, string method, object argument)
		{
			MethodInfo info = FindMethod(target.GetType(), method, argument != NoArgument);
			if(info == null)
			{
				return null;
			}
			try
			{
				return info.Invoke(target, info.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch(TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + "." + name + (withArgument ? "(1)" : "(0)");
			MethodInfo found;
			if(methods.TryGetValue(key, out found))
			{
				return found;
			}
			for(Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach(MethodInfo info in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = info.GetParameters().Length;
					if(info.Name == name && (count == 0 || (withArgument && count == 1)) && (found == null || count == 1))
					{
						found = info;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogError(e);
		}

		internal static void Send(GameObject go, string method, object argument, bool requireReceiver)
		{
			bool received = false;
			foreach(Component component in go.components.ToArray())
			{
				if(component is MonoBehaviour && !component.destroyed && FindMethod(component.GetType(), method, argument != NoArgument) != null)
				{
					received = true;
					Message((MonoBehaviour)component, method, argument);
				}
			}
			if(!received && requireReceiver)
			{
				Debug.LogError("SendMessage " + method + " has no receiver!");
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string method)
		{
			if(body == null)
			{
				return null;
			}
			Routine routine = new Routine();
			routine.owner = owner;
			routine.body = body;
			routine.method = method;
			if(Step(routine))
			{
				routines.Add(routine);
			}
			return new Coroutine();
		}

		/// <summary>
		/// Runs the routine to its next yield: null waits a frame, WaitForSeconds scaled game time.
		/// </summary>
		static bool Step(Routine routine)
		{
			try
			{
				if(!routine.body.MoveNext())
				{
					return false;
				}
			}
			catch(Exception e)
			{
				Report(e);
				return false;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.resumeFrame = frame + 1;
			routine.resumeAt = wait == null ? 0 : time + wait.seconds;
			return true;
		}

		static void RunRoutines(List<Routine> list)
		{
			foreach(Routine routine in list.ToArray())
			{
				if(!list.Contains(routine))
				{
					continue;
				}
				if(!routine.owner || (list == routines && !routine.owner.gameObject.activeInHierarchy))
				{
					list.Remove(routine);
				}
				else if(frame >= routine.resumeFrame && time >= routine.resumeAt)
				{
					if(routine.body != null)
					{
						if(!Step(routine))
						{
							list.Remove(routine);
						}
					}
					else
					{
						routine.resumeAt += routine.rate;
						Message(routine.owner, routine.method, NoArgument);
					}
				}
			}
		}

		internal static void StopRoutines(MonoBehaviour owner, string method)
		{
			routines.RemoveAll(routine => routine.owner == owner && routine.method == method);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			Routine invocation = new Routine();
			invocation.owner = owner;
			invocation.method = method;
			invocation.resumeAt = time + delay;
			invocation.rate = rate;
			invocations.Add(invocation);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(invocation => invocation.owner == owner && invocation.method == method);
		}

		/// <summary>
		/// Not part of Unity: a service stand-in answers a moment later, never inside the call.
		/// </summary>
		internal static void Later(Action answer)
		{
			answers.Add(Tuple.Create(realTime + AnswerDelay, answer));
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if(delay > 0)
			{
				doomedLater.Add(Tuple.Create(time + delay, obj));
				return;
			}
			obj.destroyQueued = true;
			doomed.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if(obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if(go != null)
			{
				foreach(Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				bool active = go.activeInHierarchy;
				foreach(Component part in go.components.ToArray())
				{
					Release(part, active);
				}
				go.destroyed = true;
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if(component != null)
			{
				if(!(component is Transform))
				{
					Release(component, component.gameObject.activeInHierarchy);
					component.gameObject.components.Remove(component);
				}
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Release(Component component, bool active)
		{
			if(component.destroyed)
			{
				return;
			}
			if(component.awake && active && component is Behaviour && ((Behaviour)component).enabled)
			{
				Call(component, "OnDisable");
			}
			if(component.awake)
			{
				Call(component, "OnDestroy");
			}
			component.destroyed = true;
		}

		internal static Object Clone(Object original)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if(source == null)
			{
				return original;
			}
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			GameObject copy = CloneTree(source, null, copies, made);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach(KeyValuePair<Object, Object> pair in copies)
			{
				if(pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, copies);
				}
			}
			foreach(Component part in made)
			{
				Wake(part);
			}
			return component != null ? copies[component] : copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> copies, List<Component> made)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach(Component part in source.components)
			{
				if(!(part is Transform) && !part.destroyed)
				{
					Component partCopy = CreateComponent(copy, part.GetType());
					copies[part] = partCopy;
					made.Add(partCopy);
				}
			}
			foreach(Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, copies, made);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> copies)
		{
			for(Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!field.IsNotSerialized)
					{
						field.SetValue(to, CopyValue(field.GetValue(from), copies));
					}
				}
			}
		}

		/// <summary>
		/// Copies a field's value as Unity's serializer would: objects of the copied tree become
		/// their copies, lists and serializable classes are copied, other objects are shared.
		/// </summary>
		static object CopyValue(object value, Dictionary<Object, Object> copies)
		{
			if(value == null || value is string || value is Delegate || value.GetType().IsValueType)
			{
				return value;
			}
			if(value is Object)
			{
				Object copy;
				return copies.TryGetValue((Object)value, out copy) ? copy : value;
			}
			if(value is Array)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for(int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), copies), i);
				}
				return copy;
			}
			if(value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value)
				{
					copy.Add(CopyValue(item, copies));
				}
				return copy;
			}
			if(value is IDictionary)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach(DictionaryEntry entry in (IDictionary)value)
				{
					copy[entry.Key] = CopyValue(entry.Value, copies);
				}
				return copy;
			}
			if(value.GetType().IsSerializable)
			{
				object copy = FormatterServices.GetUninitializedObject(value.GetType());
				CopyFields(value, copy, copies);
				return copy;
			}
			return value;
		}

		internal static void RequestLoad(string name)
		{
			int index = scenes.FindIndex(scene => scene.Key == name);
			if(index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = name;
		}

		internal static void RequestLoad(int index)
		{
			if(index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = scenes[index].Key;
		}

		/// <summary>
		/// Destroys what DontDestroyOnLoad does not keep and lets the scene's builder make its
		/// objects; they wake once all are made.
		/// </summary>
		static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach(GameObject go in SceneObjects())
			{
				if(go.transform.parent == null && !go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			loadedLevelName = name;
			List<Component> made = sleeping = new List<Component>();
			try
			{
				scenes.Find(scene => scene.Key == name).Value();
			}
			finally
			{
				sleeping = null;
				foreach(Component component in made)
				{
					Wake(component);
				}
			}
		}

		internal static Object LoadResource(string path)
		{
			Object asset;
			if(resources.TryGetValue(path, out asset))
			{
				return asset;
			}
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if(Array.Exists(assembly.GetReferencedAssemblies(), name => name.Name == typeof(Host).Assembly.GetName().Name))
				{
					foreach(Type type in assembly.GetTypes())
					{
						foreach(MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						{
							foreach(ResourceAttribute resource in method.GetCustomAttributes(typeof(ResourceAttribute), false))
							{
								if(resource.path == path)
								{
									asset = Asset(() => (Object)method.Invoke(null, null));
									resources[path] = asset;
									return asset;
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Clears the world between tests: every object, scene, routine, resource and setting,
		/// PlayerPrefs (kept in memory) and the service stand-ins.
		/// </summary>
		public static void Reset()
		{
			foreach(GameObject go in SceneObjects())
			{
				if(go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			scenes.Clear();
			routines.Clear();
			invocations.Clear();
			doomed.Clear();
			doomedLater.Clear();
			answers.Clear();
			resources.Clear();
			pendingLevel = null;
			loadedLevelName = string.Empty;
			time = deltaTime = fixedClock = realTime = 0;
			timeScale = 1;
			platform = RuntimePlatform.LinuxPlayer;
			operatingSystem = "Linux";
			SetMouse(false, 0);
			touches.Clear();
			pressedGuiButton = null;
			guiBoxes.Clear();
			PlayerPrefs.Load(null);
			NotificationServices.scheduled.Clear();
			Chartboost.Reset();
			HZInterstitialAd.Reset();
			HZIncentivizedAd.Reset();
			PlayGameServices.Reset();
			KTInApp.Reset();
			log.Clear();
			exceptions.Clear();
		}
	}
}
