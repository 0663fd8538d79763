// Stand-in for the Unity engine's runtime services: Time, Input, Screen, the immediate-mode GUI,
// PlayerPrefs kept in a file, Application and Debug. Only the members the game's scripts call,
// plus the few the host program uses to feed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameTime, fixedTime, frameDelta, realTime, scale = 1;
		internal static bool inFixedStep;

		/// <summary>Game time: it runs timeScale times as fast as real time.</summary>
		public static float time => inFixedStep ? fixedTime : frameTime;
		public static float deltaTime => inFixedStep ? Engine.FixedStep : frameDelta;
		public static float timeScale { get => scale; set => scale = value; }
		public static float realtimeSinceStartup => realTime;

		internal static void Reset() { frameTime = fixedTime = frameDelta = realTime = 0; scale = 1; inFixedStep = false; }

		internal static void BeginFrame()
		{
			realTime += Engine.FrameTime;
			frameDelta = Engine.FrameTime * scale;
			frameTime += frameDelta;
		}
	}

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static bool held, wasHeld, down, up;
		static Vector3 pointer;
		static Vector2 pressPoint;
		static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>(), tapping = new HashSet<KeyCode>();

		/// <summary>Host: holds the mouse button down or lets it go at a screen point
		/// (origin bottom left), from the next frame on.</summary>
		public static void SetPointer(bool pressed, float x, float y)
		{
			held = pressed;
			pointer = new Vector3(x, y, 0);
		}

		/// <summary>Host: presses and releases a key within the next frame.</summary>
		public static void TapKey(KeyCode key) => tapped.Add(key);

		internal static void Reset() { held = wasHeld = down = up = false; tapped.Clear(); tapping.Clear(); }

		internal static void BeginFrame()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			if (down) pressPoint = GuiPoint;
			tapping.Clear();
			tapping.UnionWith(tapped);
			tapped.Clear();
		}

		internal static void EndFrame() { down = up = false; tapping.Clear(); }

		internal static Vector2 GuiPoint => new Vector2(pointer.x, Screen.height - pointer.y);

		/// <summary>A GUI control is clicked when the button is let go over it, having been
		/// pressed over it.</summary>
		internal static bool Clicked(Rect r) => up && r.Contains(GuiPoint) && r.Contains(pressPoint);

		public static Vector3 mousePosition => pointer;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
		public static bool GetKeyDown(KeyCode key) => tapping.Contains(key);
		public static bool GetKeyUp(KeyCode key) => tapping.Contains(key);
	}

	public static class Screen
	{
		public static int width => Engine.ScreenWidth;
		public static int height => Engine.ScreenHeight;
	}

	public class GUIStyle
	{
		public string name;
		public int fontSize;
	}

	/// <summary>Records each call of the frame's OnGUI pass in Engine.Gui.</summary>
	public static class GUI
	{
		public static Color color = Color.white;

		static void Record(string kind, Rect r, string text, string style) =>
			Engine.Gui.Add(new GuiItem { Kind = kind, Rect = r, Text = text, Style = style, Color = color });

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", position, text, style?.name);
			return Input.Clicked(position);
		}

		public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text, style?.name);

		public static void DrawTexture(Rect position, Texture image) => Record("texture", position, null, image?.name);
	}

	/// <summary>Keeps each key's int or string in memory and writes them all to
	/// Engine.PrefsPath whenever one changes.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(Engine.PrefsPath))
					foreach (var line in File.ReadAllLines(Engine.PrefsPath))
						if (line.IndexOf('\t') is int tab && tab > 0)
							values[line.Substring(0, tab)] = line.Substring(tab + 1);
				return values;
			}
		}

		/// <summary>Host: forgets what was read, so the next call reads Engine.PrefsPath.</summary>
		internal static void Reload() => values = null;

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(Engine.PrefsPath, values.Select(p => p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : string.Empty;
		public static void SetString(string key, string value) => Set(key, value);
	}

	public static class Application
	{
		public static void Quit() => Engine.QuitRequested = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log.WriteLine(message);
		public static void LogError(object message) => Engine.Fail(message);
	}
}
