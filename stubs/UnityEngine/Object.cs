// Stand-in for Unity 4's UnityEngine.Object and GameObject: a plain engine that runs the game's
// scripts on this machine (see README). Only what the scripts call is here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyQueued;
		[NonSerialized] string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// A destroyed object counts as null, as in Unity.
		/// </summary>
		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if(aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}

		static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.destroyed;
		}

		/// <summary>
		/// Destroys the object at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			if(IsNull(obj))
			{
				return;
			}
			Host.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>
		/// Clones a GameObject with its children and components; references inside the copied tree
		/// point at the copies.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if(IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			return Host.Clone(original);
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] bool active = true;
		[NonSerialized] Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			components.Add(ownTransform);
			Host.Register(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Activating wakes components that never woke and enables the rest; deactivating disables
		/// them and stops their coroutines.
		/// </summary>
		public void SetActive(bool value)
		{
			if(active == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			active = value;
			if(wasActive != activeInHierarchy)
			{
				Host.ActiveChanged(this, value);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component component = Host.CreateComponent(this, type);
			Host.Wake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type)
		{
			foreach(Component component in components)
			{
				if(type.IsInstanceOfType(component) && !component.destroyed)
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach(Component component in components)
			{
				if(component is T && !component.destroyed)
				{
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Searches this object and its children, active ones only, depth first.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found) where T : Component
		{
			if(!activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach(Transform child in ownTransform.children)
			{
				child.gameObject.CollectInChildren(found);
			}
		}

		/// <summary>
		/// Calls the named method on every script of this object, private ones too.
		/// </summary>
		public void SendMessage(string methodName)
		{
			Host.Send(this, methodName, Host.NoArgument, true);
		}

		/// <summary>
		/// The first active scene object with that name.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach(GameObject go in Host.SceneObjects())
			{
				if(go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach(GameObject go in Host.SceneObjects())
			{
				if(go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}
}
