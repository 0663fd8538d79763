using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the player program's scene the way a user does, with its own PlayerPrefs file.</summary>
public class Game : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	public Player Player;
	readonly string prefs = Path.GetTempFileName();

	/// <summary>Starts the game; each line given is "key&lt;tab&gt;value" in the PlayerPrefs file.</summary>
	public Game(params string[] savedPrefs)
	{
		File.WriteAllLines(prefs, savedPrefs);
		Restart();
	}

	public void Restart()
	{
		Engine.PrefsPath = prefs;
		UnityEngine.Random.InitState(1);
		Player = new Player(Output);
	}

	public void Dispose() => File.Delete(prefs);

	/// <summary>Runs one command and returns what it printed.</summary>
	public string Printed(string command)
	{
		var text = Output.GetStringBuilder();
		int from = text.Length;
		Player.Run(command);
		return text.ToString(from, text.Length - from);
	}

	/// <summary>Runs the commands and returns what the last "screen" among them printed.</summary>
	public string Run(params string[] commands)
	{
		string last = "";
		foreach (var c in commands)
		{
			var printed = Printed(c);
			if (c == "screen") last = printed;
		}
		return last;
	}

	public string Screen() => Run("screen");

	public StartScript Start => Camera.main.GetComponent<StartScript>();
	public GameScript Round => Camera.main.GetComponent<GameScript>();
	public string Pref(string key) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	public T Field<T>(object script, string name) => (T)script.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(script);

	/// <summary>From a first launch to the main menu, right handed.</summary>
	public void ToMenu() => Run("wait 5", "click 540 600", "wait 1");

	/// <summary>From the main menu to level select.</summary>
	public void ToLevels() => Run("click 360 700", "wait 2");

	/// <summary>From a fresh launch to a running round of level 0: four tutorial taps, the
	/// chapter card, then holding the start button.</summary>
	public void StartLevel0()
	{
		ToMenu();
		ToLevels();
		Run("click 180 720", "click 360 600", "click 360 600", "click 360 600", "click 360 600", "wait 1", "click 360 600", "wait 1", "press 517 997", "release");
	}

	/// <summary>Taps a cell of level select at a screen point, then holds the start button.</summary>
	public void Play(int x, int y) => Run($"click {x} {y}", "wait 1", "press 517 997", "release");

	/// <summary>Waits in steps of a tenth of a second, at most the given seconds, until the condition holds.</summary>
	public bool WaitFor(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.1f) Run("wait 0.1");
		return condition();
	}

	/// <summary>The player's ship in a running round.</summary>
	public GameObject Ship => GameObject.FindGameObjectsWithTag("Player").FirstOrDefault(p => !p.GetComponent<PlayerScript>().fakeplayer);

	/// <summary>The scripts raised no error and no exception.</summary>
	public void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Take(3)));
}
