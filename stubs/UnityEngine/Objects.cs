// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour with messages and coroutines. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool destroyed;
		public string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o == null);

		/// <summary>Copies a game object with its components and children; references inside the
		/// copied tree point at the copies.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Unity's Instantiate also accepts a component and clones the whole game object around
			// it, while this stub throws for anything that is not a GameObject.
			var source = original as GameObject ?? throw new ArgumentException("Instantiate copies game objects only");
			var map = new Dictionary<Object, Object>();
			Map(source, map);
			foreach (var pair in map.Where(p => p.Key is GameObject).ToList())
			{
				var from = (GameObject)pair.Key;
				var to = (GameObject)pair.Value;
				foreach (var c in from.components)
				{
					var copy = c.CopyTo(to, map);
					if (copy is not Transform) to.components.Add(copy);
				}
			}
			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (GameObject g in map.Values.OfType<GameObject>()) Engine.Register(g);
			return root as T;
		}

		static void Map(GameObject g, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name, false) { tag = g.tag, activeSelf = g.activeSelf };
			map[g] = copy;
			map[g.transform] = copy.transform;
			foreach (var c in g.components.Where(c => c is not Transform))
				map[c] = c.Blank();
			foreach (var child in g.transform.children) Map(child.gameObject, map);
		}

		internal static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
			if (value is Array a && value.GetType().GetElementType() is Type t && !t.IsPrimitive)
			{
				var copy = Array.CreateInstance(t, a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			return value is Array b ? b.Clone() : value;
		}

		/// <summary>Removes the object at the end of the current step of the frame.</summary>
		public static void Destroy(Object o)
		{
			if (!(o is null) && !o.destroyed) Engine.destroyQueue.Add(o);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (register) Engine.Register(this);
		}

		/// <summary>Setting it shows or hides the object and its children.</summary>
		public bool active { get => activeInHierarchy; set => activeSelf = value; }
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b && Engine.objects.Contains(this)) Engine.pendingStart.Add(b);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public void SendMessage(string methodName) => Engine.Message(this, methodName, null, false, true);
		public void SendMessage(string methodName, object value) => Engine.Message(this, methodName, value, true, true);

		/// <summary>
		/// Unity reads a name that contains slashes as a path down the hierarchy, while this stub
		/// matches the whole string against one object's name.
		/// </summary>
		public static GameObject Find(string name) =>
			Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);

		/// <summary>
		/// Unity throws when the tag is not defined in the project, while this stub simply returns
		/// an empty array for any tag it does not find.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

		/// <summary>An empty component of the same kind, filled later by CopyTo.</summary>
		internal virtual Component Blank() => (Component)MemberwiseClone();

		/// <summary>Fills the blank copy made for this component: engine components copy their
		/// state, scripts copy their public and inspector fields.</summary>
		internal virtual Component CopyTo(GameObject owner, Dictionary<Object, Object> map)
		{
			var copy = (Component)map[this];
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// In Unity, setting enabled on a script calls OnEnable or OnDisable. Here it is a plain
		/// flag that calls neither.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal override Component Blank() => null;
		internal override Component CopyTo(GameObject owner, Dictionary<Object, Object> map)
		{
			var t = owner.transform;
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
			foreach (var c in children)
			{
				var child = (Transform)map[c];
				child.parentTransform = t;
				t.children.Add(child);
			}
			return t;
		}

		/// <summary>Re-parenting keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
				var ps = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform root => parentTransform is null ? this : parentTransform.root;
		public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get => parentTransform is null ? localPosition
				: parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
			set
			{
				if (parentTransform is null) { localPosition = value; return; }
				var s = parentTransform.lossyScale;
				var p = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				localPosition = new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		/// <summary>The direct child with this name, or null.</summary>
		public Transform Find(string name) => children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == name);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal float resumeAt;
		internal int steppedFrame;
		internal bool done;

		/// <summary>Runs the routine to its next yield.</summary>
		internal void Step()
		{
			steppedFrame = Engine.frameCount;
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
				// Any yielded value other than WaitForSeconds resumes on a later frame. A yielded
				// Coroutine or IEnumerator is not waited for, unlike in Unity, where the outer
				// routine waits until it finishes.
				resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : float.MinValue;
			}
			catch (Exception e)
			{
				done = true;
				Engine.Fail(e);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = GetType().GetMethod(methodName, Engine.Flags);
			return StartCoroutine((IEnumerator)method.Invoke(this, new[] { value }), methodName);
		}

		/// <summary>
		/// Unity refuses to start a coroutine on an inactive game object and logs an error, while
		/// this stub starts it without checking.
		/// </summary>
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			var c = new Coroutine { routine = routine, owner = this, methodName = methodName };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>Stops the coroutines of this script that were started by this method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName))
				c.done = true;
		}

		internal override Component Blank() => (Component)Activator.CreateInstance(GetType());

		internal override Component CopyTo(GameObject owner, Dictionary<Object, Object> map)
		{
			var copy = base.CopyTo(owner, map);
			// Every public instance field is copied, including [NonSerialized] ones, which Unity
			// leaves at their defaults on a clone. Private [SerializeField] fields are not copied,
			// and a List stays shared with the original, whereas Unity gives the clone its own.
			for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					f.SetValue(copy, Remap(f.GetValue(this), map));
			((Behaviour)copy).enabled = enabled;
			return copy;
		}
	}
}
