// Stand-in for the Unity engine's built-in components: Camera, 2D rigidbodies and colliders with
// their trigger and collision messages, TextMesh, SpriteRenderer, ParticleSystem, AudioSource and
// the Texture and Sprite assets. No rendering, no sound, and no physics response: bodies move by
// their velocities and forces, and overlaps send the messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Sprite : Object { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor;

		/// <summary>The enabled camera on the object tagged MainCamera.</summary>
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		/// <summary>Orthographic: the screen spans 2 * orthographicSize units in height.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Always treats the camera as orthographic and unrotated; Unity's ScreenToWorldPoint
			// also handles perspective cameras and a rotated camera.
			float unit = 2 * orthographicSize / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		/// <summary>Degrees a second about z.</summary>
		public float angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		Vector2 force;
		float torque;

		public void AddForce(Vector2 f) => force += f;
		public void AddTorque(float t) => torque += t;

		internal void Step(float dt)
		{
			// No gravity is added here, unlike Unity, where a body with the default gravityScale
			// of 1 is pulled by Physics2D.gravity.
			velocity = (velocity + force * (dt / mass)) * (1 / (1 + drag * dt));
			angularVelocity = (angularVelocity + torque * Mathf.Rad2Deg * dt / mass) / (1 + angularDrag * dt);
			force = new Vector2(0, 0);
			torque = 0;
			transform.position += (Vector3)velocity * dt;
			if (angularVelocity != 0) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
		}
	}

	public class Collider2D : Behaviour
	{
		static int lastId;
		internal int id = ++lastId;
		public bool isTrigger;

		internal override Component CopyTo(GameObject owner, Dictionary<Object, Object> map)
		{
			var copy = (Collider2D)base.CopyTo(owner, map);
			copy.id = ++lastId;
			return copy;
		}

		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; !(t is null); t = t.parent)
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r) return r;
				return null;
			}
		}

		internal float Radius => this is CircleCollider2D c ? c.radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y))
			: Math.Min(Math.Abs(((BoxCollider2D)this).size.x * transform.lossyScale.x), Math.Abs(((BoxCollider2D)this).size.y * transform.lossyScale.y)) / 2;

		internal bool Overlaps(Collider2D other)
		{
			// When both colliders are boxes, the other one is treated as a circle of half its
			// shorter side, and colliders have no offset; Unity tests the exact shapes, offsets
			// included.
			if (this is BoxCollider2D box) return box.Touches(other.transform.position, other.Radius);
			if (other is BoxCollider2D otherBox) return otherBox.Touches(transform.position, Radius);
			return Vector3.Distance((Vector2)transform.position, (Vector2)other.transform.position) < Radius + other.Radius;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		/// <summary>Whether a circle touches this box, turned with the object about z.</summary>
		internal bool Touches(Vector3 center, float radius)
		{
			var local = Quaternion.Inverse(transform.rotation) * (center - transform.position);
			float hx = Math.Abs(size.x * transform.lossyScale.x) / 2, hy = Math.Abs(size.y * transform.lossyScale.y) / 2;
			var nearest = new Vector2(Mathf.Clamp(local.x, -hx, hx), Mathf.Clamp(local.y, -hy, hy));
			return Vector3.Distance((Vector2)local, nearest) < radius;
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static Dictionary<(int, int), (Collider2D, Collider2D)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

		static (int, int) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

		public static void IgnoreCollision(Collider2D a, Collider2D b) => ignored.Add(Key(a, b));

		internal static void Reset() { ignored.Clear(); touching.Clear(); }

		/// <summary>Moves the bodies, then sends Enter messages for new overlaps and
		/// OnTriggerExit2D for ended ones.</summary>
		internal static void Step(float dt)
		{
			var live = Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
			foreach (var body in live.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList()) body.Step(dt);
			var colliders = live.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					var ra = a.attachedRigidbody;
					var rb = b.attachedRigidbody;
					if ((ra is null && rb is null) || ra == rb || ignored.Contains(Key(a, b)) || !a.Overlaps(b)) continue;
					now[Key(a, b)] = (a, b);
				}
			foreach (var pair in now.Where(p => !touching.ContainsKey(p.Key)).Select(p => p.Value).ToList())
			{
				var (a, b) = pair;
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, "OnTriggerEnter2D", b);
					Send(b, "OnTriggerEnter2D", a);
				}
				else
				{
					Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, collider = b });
					Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, collider = a });
				}
			}
			// Only trigger pairs get exit messages, and no Stay messages are ever sent; Unity also
			// sends OnCollisionExit2D and the Stay messages.
			foreach (var pair in touching.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList())
			{
				var (a, b) = pair;
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, "OnTriggerExit2D", b);
					Send(b, "OnTriggerExit2D", a);
				}
			}
			touching = now;
		}

		static void Send(Collider2D to, string message, object about)
		{
			if (!to.destroyed && !((about as Collider2D)?.destroyed ?? false))
				Engine.Message(to.gameObject, message, about, true, false);
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioSource : Component
	{
		public float pitch = 1;
		public float volume = 1;
		/// <summary>
		/// Stays true until Stop is called; in Unity it turns false once a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
