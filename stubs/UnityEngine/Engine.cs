// Stand-in for the Unity player loop: the scene's objects, the frame with its fixed steps,
// Start / FixedUpdate / Update / OnGUI calls, coroutines, messages and deferred Destroy.
// The host program (stubs/Player) builds the scene and calls Frame; nothing here renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>One frame is 0.02 unscaled seconds; one fixed step is 0.02 game seconds.</summary>
		public const float FrameTime = 0.02f;
		public const float FixedStep = 0.02f;
		internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static int frameCount;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static int ScreenWidth = 720;
		public static int ScreenHeight = 1200;
		/// <summary>Where PlayerPrefs are kept between runs.</summary>
		public static string PrefsPath = "PlayerPrefs.txt";
		/// <summary>What the player sees from the stand-in services (ads, leaderboards).</summary>
		public static TextWriter Out = Console.Out;
		/// <summary>Debug.Log and print go here; the player log is off by default.</summary>
		public static TextWriter Log = TextWriter.Null;
		/// <summary>Errors and exceptions that scripts raised.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested;
		/// <summary>GUI calls of the last OnGUI pass.</summary>
		public static readonly List<GuiItem> Gui = new List<GuiItem>();

		public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);

		/// <summary>Clears the scene, the clocks, the input and the stand-in services.</summary>
		public static void Reset()
		{
			objects.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear(); Gui.Clear(); Errors.Clear();
			frameCount = 0;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			PlayerPrefs.Reload();
			Social.scores.Clear();
		}

		internal static void Register(GameObject g)
		{
			objects.Add(g);
			pendingStart.AddRange(g.components.OfType<MonoBehaviour>());
		}

		/// <summary>Takes an object and its children out of the scene, to serve as a prefab.</summary>
		public static void MakeAsset(GameObject g)
		{
			objects.Remove(g);
			pendingStart.RemoveAll(b => b.gameObject == g);
			foreach (var child in g.transform.children) MakeAsset(child.gameObject);
		}

		public static void Frame()
		{
			frameCount++;
			Time.BeginFrame();
			while (Time.fixedTime + FixedStep <= Time.frameTime + 1e-4f)
			{
				Time.fixedTime += FixedStep;
				Time.inFixedStep = true;
				RunStarts();
				Call("FixedUpdate");
				Physics2D.Step(FixedStep);
				Time.inFixedStep = false;
				FlushDestroy();
			}
			Input.BeginFrame();
			RunStarts();
			Call("Update");
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.steppedFrame < frameCount && Time.time >= c.resumeAt) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			FlushDestroy();
			Gui.Clear();
			Call("OnGUI");
			FlushDestroy();
			Input.EndFrame();
		}

		static void RunStarts()
		{
			foreach (var b in pendingStart.ToList())
			{
				if (b.destroyed) pendingStart.Remove(b);
				else if (b.enabled && b.gameObject.activeInHierarchy)
				{
					pendingStart.Remove(b);
					b.started = true;
					Invoke(b, "Start", null, false);
				}
			}
		}

		static void Call(string name)
		{
			foreach (var g in objects.ToList())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
						if (b.started && b.enabled && !b.destroyed && g.activeInHierarchy)
							Invoke(b, name, null, false);
		}

		/// <summary>Calls every method of that name on the object's scripts: one that takes the
		/// value, or one that takes nothing. An IEnumerator method runs as a coroutine.</summary>
		internal static bool Message(GameObject g, string name, object value, bool hasValue, bool requireReceiver)
		{
			bool found = false;
			if (g.destroyed || !g.activeInHierarchy) return false;
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
				if (!b.destroyed) found |= Invoke(b, name, value, hasValue);
			if (!found && requireReceiver) Fail($"SendMessage {name} has no receiver!");
			return found;
		}

		static bool Invoke(MonoBehaviour b, string name, object value, bool hasValue)
		{
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out var candidates))
				methods[key] = candidates = b.GetType().GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
			var method = candidates.FirstOrDefault(m => hasValue && m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, value))
				?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (method is null) return false;
			try
			{
				var result = method.Invoke(b, method.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException);
			}
			return true;
		}

		static bool Fits(Type t, object value) => value is null ? !t.IsValueType : t.IsInstanceOfType(value);

		internal static void Fail(object error)
		{
			Errors.Add(error.ToString());
			Console.Error.WriteLine(error);
		}

		static void FlushDestroy()
		{
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o is GameObject g) Remove(g, true);
				else if (o is Component c && !c.destroyed)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void Remove(GameObject g, bool detach)
		{
			if (g.destroyed) return;
			if (detach) g.transform.parentTransform?.children.Remove(g.transform);
			g.destroyed = true;
			foreach (var c in g.components) c.destroyed = true;
			objects.Remove(g);
			foreach (var child in g.transform.children) Remove(child.gameObject, false);
		}
	}

	/// <summary>One GUI call: a button, a label or a drawn texture, with the GUI colour it had.</summary>
	public class GuiItem
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Style;
		public Color Color;
	}
}
