// Stand-in for the Unity player: builds the scene (Scene.cs), runs the frame loop in simulated
// time (50 frames to an unscaled second; game time follows Time.timeScale) and plays the game
// from commands typed one a line on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Player
{
	readonly TextWriter output;
	float x, y;

	/// <summary>Starts the game on a fresh engine; progress is read from Engine.PrefsPath.</summary>
	public Player(TextWriter output)
	{
		this.output = output;
		Engine.Reset();
		Engine.Out = output;
		Scene.Build();
	}

	public static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
			else if (args[i] == "--prefs") Engine.PrefsPath = args[i + 1];
			else if (args[i] == "--log") Engine.Log = new StreamWriter(args[i + 1]) { AutoFlush = true };
		}
		var player = new Player(Console.Out);
		Console.WriteLine("commands: wait S | click X Y | press X Y | move X Y | release | key Escape | screen | objects | quit");
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!player.Run(line)) break;
		return 0;
	}

	/// <summary>Carries out one command; false once the game has quit.</summary>
	public bool Run(string line)
	{
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		switch (words[0])
		{
			case "wait":
				for (int i = (int)Math.Round(Number(1) / Engine.FrameTime); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
				break;
			case "click":
				Point(true, Number(1), Number(2));
				Point(false, x, y);
				break;
			case "press":
			case "move":
				Point(true, Number(1), Number(2));
				break;
			case "release":
				Point(false, x, y);
				break;
			case "key":
				Input.TapKey(Enum.Parse<KeyCode>(words[1]));
				Engine.Frame();
				break;
			case "screen":
				Screen();
				break;
			case "objects":
				foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy))
					output.WriteLine($"{g.name} [{g.tag}] {g.transform.position}");
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
		if (Engine.QuitRequested) output.WriteLine("[quit]");
		return !Engine.QuitRequested;
	}

	/// <summary>Moves the pointer to a screen point (origin top left) and runs one frame.</summary>
	void Point(bool pressed, float px, float py)
	{
		x = px;
		y = py;
		Input.SetPointer(pressed, px, UnityEngine.Screen.height - py);
		Engine.Frame();
	}

	/// <summary>The last frame's GUI calls that were on screen and not fully transparent, then the visible
	/// texts and sprites of the scene's own objects.</summary>
	void Screen()
	{
		var screen = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
		foreach (var item in Engine.Gui.Where(i => i.Color.a > 0.01f && i.Rect.x < screen.width && i.Rect.y < screen.height
			&& i.Rect.x + i.Rect.width > 0 && i.Rect.y + i.Rect.height > 0))
			output.WriteLine(item.Kind == "texture" ? $"texture {item.Style} {item.Rect}" : $"{item.Kind} \"{item.Text}\" {item.Style} {item.Rect}");
		foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy && g.transform.lossyScale.x != 0))
		{
			var text = g.GetComponent<TextMesh>();
			if (text != null && text.text != "" && text.color.a > 0.01f) output.WriteLine($"text {g.name}: {text.text}");
			var sprite = g.GetComponent<SpriteRenderer>();
			if (Scene.Built.Contains(g) && sprite != null && sprite.color.a > 0.01f) output.WriteLine($"sprite {g.name}: {sprite.sprite?.name}");
		}
	}
}
