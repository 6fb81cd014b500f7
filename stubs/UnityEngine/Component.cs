// Stand-in for Unity 4's Component, Behaviour, MonoBehaviour and Transform (see README).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awake;
		[NonSerialized] internal bool started;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		/// <summary>
		/// Read-only here; Unity's Component.tag can also be set.
		/// </summary>
		public string tag
		{
			get { return owner.tag; }
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public Rigidbody rigidbody
		{
			get { return owner.rigidbody; }
		}

		public Collider collider
		{
			get { return owner.collider; }
		}

		public AudioSource audio
		{
			get { return owner.audio; }
		}

		public Animation animation
		{
			get { return owner.animation; }
		}

		public Renderer renderer
		{
			get { return owner.renderer; }
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if(awake && gameObject.activeInHierarchy)
				{
					Host.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine to its first yield at once; the rest runs in later frames.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Host.StartRoutine(this, Host.Invoke(this, methodName, Host.NoArgument) as IEnumerator, methodName);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Host.StartRoutine(this, Host.Invoke(this, methodName, value) as IEnumerator, methodName);
		}

		/// <summary>
		/// Stops this behaviour's coroutines of that method that were started by its name; as in
		/// Unity, one started from an IEnumerator runs on.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			Host.StopRoutines(this, methodName);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Host.CancelInvokes(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public enum Space
	{
		World
	}

	public sealed class Transform : Component
	{
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Transform parentTransform;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
			}
		}

		internal void SetParent(Transform value)
		{
			if(parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if(value != null)
			{
				value.children.Add(this);
			}
		}

		internal Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			if(index < 0 || index >= children.Count)
			{
				throw new InvalidOperationException("Transform child out of bounds");
			}
			return children[index];
		}

		/// <summary>
		/// Only a direct child whose name matches exactly is found here. Unity's FindChild also
		/// takes a slash-separated path to a deeper descendant.
		/// </summary>
		public Transform FindChild(string name)
		{
			foreach(Transform child in children)
			{
				if(child.name == name)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Private here, while Unity exposes lossyScale publicly.
		/// </summary>
		Vector3 lossyScale
		{
			get
			{
				Vector3 parentScale = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(parentScale.x * localScale.x, parentScale.y * localScale.y, parentScale.z * localScale.z);
			}
		}

		Vector3 ToWorld(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return parentTransform == null ? local : parentTransform.ToWorld(local);
		}

		Vector3 ToLocal(Vector3 point)
		{
			Vector3 inParent = parentTransform == null ? point : parentTransform.ToLocal(point);
			Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(unrotated.x / localScale.x, unrotated.y / localScale.y, unrotated.z / localScale.z);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.ToWorld(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.ToLocal(value); }
		}

		/// <summary>
		/// Internal here, while Unity's Transform.rotation is public to scripts.
		/// </summary>
		internal Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Read-only here, while Unity's localEulerAngles can also be set.
		/// </summary>
		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		/// <summary>
		/// Moves in this transform's own axes.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			position += TransformDirection(translation);
		}

		/// <summary>
		/// Moves in world axes, the only space the scripts ask for.
		/// </summary>
		public void Translate(Vector3 translation, Space relativeTo)
		{
			// relativeTo is not read, and Space has only World here. In Unity, Space.Self moves
			// along the transform's own axes.
			position += translation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if(direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}
	}
}
