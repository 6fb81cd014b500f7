// Stand-in for Unity 4's built-in components: plain rigid-body physics with no collision detection
// (the host delivers collisions and triggers), colliders, renderers, legacy animation, the
// Animator and audio (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		[NonSerialized] Vector3 force;

		public void AddForce(Vector3 force)
		{
			this.force += force;
		}

		/// <summary>
		/// Pushes the body away from the position, less with distance, not at all beyond the radius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if(distance > explosionRadius)
			{
				return;
			}
			Vector3 direction = distance > 0 ? away / distance : Vector3.up;
			force += direction * explosionForce * (1 - distance / explosionRadius);
		}

		/// <summary>
		/// One fixed step: forces and gravity go into the velocity, the body moves by it, and
		/// frozen axes stay.
		/// </summary>
		internal void Step(float dt)
		{
			if(!isKinematic)
			{
				velocity += force / mass * dt;
				if(useGravity)
				{
					velocity += new Vector3(0, -9.81f, 0) * dt;
				}
				velocity *= Math.Max(0, 1 - drag * dt);
				if((constraints & RigidbodyConstraints.FreezePositionX) != 0)
				{
					velocity.x = 0;
				}
				if((constraints & RigidbodyConstraints.FreezePositionY) != 0)
				{
					velocity.y = 0;
				}
				if((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
				{
					velocity.z = 0;
				}
				transform.position += velocity * dt;
			}
			force = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class Collision
	{
		readonly GameObject other;

		internal Collision(GameObject other)
		{
			this.other = other;
		}

		public GameObject gameObject
		{
			get { return other; }
		}

		public Transform transform
		{
			get { return other.transform; }
		}
	}

	/// <summary>
	/// Draws nothing; the host sends OnBecameVisible and OnBecameInvisible.
	/// </summary>
	public class Renderer : Component
	{
	}

	public sealed class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Legacy animation: clips by name; the clip last played counts as playing until Stop.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		[NonSerialized] internal string playing;

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationClip clip;
			return clips.TryGetValue(name, out clip) ? clip : null;
		}

		public bool isPlaying
		{
			get { return playing != null; }
		}

		public bool IsPlaying(string name)
		{
			return playing == name;
		}

		public bool Play(string animation)
		{
			if(!clips.ContainsKey(animation))
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			playing = animation;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			playing = null;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public sealed class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Plays nothing aloud; a source counts as playing from Play until Stop.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		[NonSerialized] bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
