/*
 * Each fact builds a fresh Game, drives it with Run commands (wait, click, press, move, release,
 * key, screen) and checks the GUI lines that "screen" returns, the saved prefs, fields of the
 * start script and the engine's state. Click points use the GUI's top-left coordinates, so they
 * aim at the centres of recorded rects. The GUIstate values that appear are 0 for the menu, 1 for
 * the level list, -3 for waiting for the hold, 2 for a running round, 3 for the result and 4 for
 * characters. Most facts finish with NoErrors, and the using declaration disposes the Game when
 * the fact returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each feature of the game, played through the player program's scene as a user plays it.</summary>
public class Features
{
	/// <summary>
	/// Returns the first active, undestroyed object with the tag, or null when there is none,
	/// because FirstOrDefault on an empty array gives null.
	/// </summary>
	static GameObject Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag).FirstOrDefault();

	[Fact]
	public void LaunchAsksTheHandThenShowsTheMenuWithTheDemoRound()
	{
		using var g = new Game();
		var splash = g.Run("wait 5", "screen");
		Assert.Contains("button \"Right handed\"", splash);
		var menu = g.Run("click 540 600", "wait 1", "screen");
		Assert.Equal("0", g.Pref("lefthander"));
		// The play button has empty text. The EmptyEnemy and Player objects found next show that a
		// round is already running behind the menu.
		Assert.Contains("button \"\" GUIstyle[0] [180 600 360x360]", menu);
		Assert.NotNull(GameObject.Find("EmptyEnemy"));
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Player"));
		g.NoErrors();
	}

	[Fact]
	public void SettingsChangeTheHand()
	{
		using var g = new Game();
		g.ToMenu();
		Assert.Contains("\"Left handed\"", g.Run("click 660 30", "wait 0.1", "screen"));
		// Picking "Left handed" saves lefthander as 1 and returns to the menu, GUIstate 0.
		g.Run("click 180 600", "wait 1");
		Assert.Equal("1", g.Pref("lefthander"));
		Assert.Equal(0, g.Start.GUIstate);
		g.NoErrors();
	}

	[Fact]
	public void SoundTogglesMuteAndAreSaved()
	{
		using var g = new Game();
		g.ToMenu();
		var screen = g.Run("click 45 45", "click 135 45", "wait 0.1", "screen");
		Assert.Equal("1", g.Pref("muteeffect"));
		Assert.Equal("1", g.Pref("mutemusic"));
		Assert.False(g.Start.bgm.isPlaying);
		// Once both sounds are muted, both icons draw tex[8], so exactly two texture lines start
		// with that name.
		Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith("texture tex[8]")));
		g.Run("click 135 45");
		Assert.True(g.Start.bgm.isPlaying);
		g.NoErrors();
	}

	[Fact]
	public void LevelSelectShowsLocksScrollsAndGoesBack()
	{
		using var g = new Game();
		g.ToMenu();
		g.ToLevels();
		var levels = g.Screen();
		// Level 1 is a clickable button, while the next cell, at x 270, is an empty label, which
		// is how a locked level appears.
		Assert.Contains("button \"1\" GUIstyle[1] [90 630 180x180]", levels);
		Assert.Contains("label \"\" GUIstyle[1] [270 630 180x180]", levels);
		Assert.Contains("label \"6\" GUIstyle[8]", levels);
		Assert.Contains("label \"80\" GUIstyle[8]", levels);
		// Dragging 400 px upward scrolls the list far enough that "Lab 1" leaves the screen and
		// "Lab 6" comes into view.
		var scrolled = g.Run("press 360 1000", "move 360 800", "move 360 600", "release", "wait 1", "screen");
		Assert.DoesNotContain("\"Lab 1\"", scrolled);
		Assert.Contains("\"Lab 6\"", scrolled);
		g.Run("key Escape");
		Assert.Equal(0, g.Start.GUIstate);
		g.ToLevels();
		g.Run("click 54 54");
		Assert.Equal(0, g.Start.GUIstate);
		g.NoErrors();
	}

	[Fact]
	public void FirstLevelRunsTutorialCardAndHoldToStart()
	{
		using var g = new Game();
		g.ToMenu();
		g.ToLevels();
		Assert.Contains("sprite GUI-Tutorial-4", g.Run("click 180 720", "wait 0.1", "screen"));
		// Four clicks step through the tutorial cards; after them the level's picture,
		// leveltex[0], is drawn.
		var card = g.Run("click 360 600", "click 360 600", "click 360 600", "click 360 600", "wait 1", "screen");
		Assert.DoesNotContain("sprite GUI-Tutorial", card);
		Assert.Contains("texture leveltex[0]", card);
		var hold = g.Run("click 360 600", "wait 1", "screen");
		Assert.Contains("button \"\" GUIstyle[27] [450 930 135x135]", hold);
		// The press lands at the centre of the hold button [450 930 135x135]: 450 + 67.5 ≈ 517 and
		// 930 + 67.5 ≈ 997. Releasing it starts the round at time scale 5.
		var round = g.Run("press 517 997", "release", "wait 1", "screen");
		Assert.Equal(2, g.Start.GUIstate);
		Assert.Equal(5, Time.timeScale);
		Assert.Contains("text GUI-Level: Lab 1.1", round);
		// The stub's Vector4 defines no Equals, so the arrays compare element by element with the
		// default field-wise struct equality.
		Assert.Equal(new[] { new Vector4(0, 0, 3, 5), new Vector4(10, 0, 5, 4) }, g.Field<Vector4[]>(g.Round, "levelspawndata"));
		Assert.NotNull(g.Ship);
		g.NoErrors();
	}

	[Fact]
	public void RoundMovesSpawnsPaysAndRunsTheSkill()
	{
		using var g = new Game();
		g.StartLevel0();
		var ship = g.Ship;
		float y = ship.transform.position.y;
		// A smaller y is higher on the screen, so this drag from 900 to 750 moves upward.
		g.Run("press 360 900", "move 360 850", "move 360 800", "move 360 750", "release", "wait 0.2");
		Assert.True(ship.transform.position.y > y + 0.5f, "a drag upward moves the ship up");
		Assert.True(g.WaitFor(() => GameObject.FindGameObjectsWithTag("Enemy").Length > 0, 5));

		Assert.True(g.WaitFor(() => Tagged("coin") != null, 10));
		int coins = g.Start.coinsadded;
		// Placing the coin on the ship makes the pickup happen on the next frames, and it is worth
		// 5 coins.
		Tagged("coin").transform.position = ship.transform.position;
		g.Run("wait 0.1");
		Assert.Equal(coins + 5, g.Start.coinsadded);

		Assert.True(g.WaitFor(() => Tagged("skill") != null, 12));
		Tagged("skill").transform.position = ship.transform.position;
		g.Run("wait 0.1");
		// The skill sets timeslowing and drops the time scale from 5 to 1 until its energy runs
		// out.
		Assert.Equal(1, ship.GetComponent<PlayerScript>().timeslowing);
		Assert.Equal(1, Time.timeScale);
		Assert.True(g.WaitFor(() => Time.timeScale == 5, 15), "the skill ends when its energy is spent");
		Assert.True(g.WaitFor(() => g.Screen().Contains("text GUI-LastCounter"), 15));
		g.NoErrors();
	}

	[Fact]
	public void WinSavesStarsCoinsAndUnlocksTheNextLevel()
	{
		using var g = new Game();
		g.StartLevel0();
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 30));
		var result = g.Run("wait 2", "screen");
		// The save holds one value per level: 3 stars on level 1, 0 for level 2 (unlocked with no
		// stars) and -1 for level 3 (still locked).
		Assert.StartsWith("3/0/-1/", g.Pref("SaveData"));
		Assert.Equal("37", g.Pref("Coin"));
		Assert.Contains("texture startex2[3]", result);
		Assert.Contains("\"first won +20\"", result);
		Assert.Contains("button \"next\" GUIstyle[5] [360 825 180x90]", result);
		// 450 870 is the centre of the "next" rect [360 825 180x90]. It waits for the hold on
		// level index 1.
		g.Run("click 450 870", "wait 1");
		Assert.Equal(-3, g.Start.GUIstate);
		Assert.Equal(1, g.Field<int>(g.Start, "levelnow"));
		g.NoErrors();
	}

	[Fact]
	public void LossShowsTheShareSurvivedAndGoesBack()
	{
		using var g = new Game();
		g.StartLevel0();
		g.Run("wait 10");
		g.Ship.SendMessage("Damage", 5);
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 5));
		var result = g.Run("wait 10", "screen");
		// The regex accepts any two-digit share from 10% to 99%.
		Assert.Matches("label \"[1-9][0-9]%\"", result);
		Assert.Contains("button \"retry\" GUIstyle[5] [360 825 180x90]", result);
		Assert.DoesNotContain("coins", result);
		Assert.StartsWith("0/-1/", g.Pref("SaveData"));
		// 270 870 lies left of the retry button and goes back to the level list, GUIstate 1.
		g.Run("click 270 870", "wait 1");
		Assert.Equal(1, g.Start.GUIstate);
		g.NoErrors();
	}

	[Fact]
	public void PauseResumesAfterACountdownRetriesAndExits()
	{
		using var g = new Game();
		g.StartLevel0();
		// The pause button stops time: timeScale becomes 0. Escape then starts a countdown from 3,
		// after which the scale returns to 5.
		var paused = g.Run("wait 1", "click 76 1123", "wait 1", "screen");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("label \"Paused\"", paused);
		Assert.Contains("text GUI-Counter: 3", g.Run("key Escape", "screen"));
		g.Run("wait 3.1");
		Assert.Equal(0, g.Start.pausing);
		Assert.Equal(5, Time.timeScale);
		var ship = g.Ship;
		g.Run("click 76 1123", "click 360 740", "wait 1");
		Assert.Equal(-3, g.Start.GUIstate);
		// The old ship has been destroyed, and the stub's == counts a destroyed object as null.
		Assert.True(ship == null);
		g.Run("press 517 997", "release", "wait 1");
		Assert.Equal(2, g.Start.GUIstate);
		Assert.NotNull(g.Ship);
		g.Run("click 76 1123", "click 360 830", "wait 1");
		Assert.Equal(1, g.Start.GUIstate);
		Assert.Equal(1, Time.timeScale);
		g.NoErrors();
	}

	/// <summary>81 stars, level 2 (index 1) unlocked without stars, a right hand chosen.</summary>
	static readonly string[] Stars81 = { "SaveData\t3/0/" + string.Join("/", Enumerable.Repeat("3", 26)), "lefthander\t0" };

	/// <summary>From the splash to a running endless round.</summary>
	static void StartEndless(Game g)
	{
		g.Run("wait 5");
		g.ToLevels();
		g.Play(360, 360);
	}

	[Fact]
	public void EndlessRunsStagesAndSavesTheBest()
	{
		// Stars81 adds up to 3 + 0 + 26 × 3 = 81 stars, which is enough to open the endless mode
		// reached at 360 360.
		using var g = new Game(Stars81);
		StartEndless(g);
		Assert.Contains("text GUI-Level: Endless Lab 2", g.Run("wait 10.5", "screen"));
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("heart"));
		Assert.True(g.WaitFor(() => g.Field<int>(g.Round, "leveling") == 0, 120), "the endless round ends when the player dies");
		Assert.Contains("text NewRecordEffect(Clone): new record", g.Screen());
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 5));
		// In endless mode, level holds minus the stage count. With level -4, stages is 4, so best
		// must be at least 30.
		int stages = -g.Round.level, best = int.Parse(g.Pref("endlesshighscore"));
		var result = g.Run("wait 2", "screen");
		Assert.True(best >= 10 * (stages - 1) && best > 0);
		Assert.Contains($"label \"Endless lab {stages}\"", result);
		Assert.Contains("label \"new record\"", result);
		Assert.True(result.Contains($"label \"{best}\"") || result.Contains($"label \"{best + 1}\""), "the seconds survived, rounded");
		Assert.Contains("label \"sec survived\"", result);
		Assert.True(int.Parse(g.Pref("Coin")) >= 5 * stages);
		Assert.Contains($"button \"{best} sec\"", g.Run("click 270 870", "wait 2", "screen"));
		// Runs that end at a chosen survived time; GameOver2 counts 3 real seconds, 0.6 survived seconds, later.
		string EndAt(float survived)
		{
			g.Play(360, 360);
			g.Ship.GetComponent<hpScript>().fakeplayer = true;
			// Game time divided by the time scale of 5 gives survived seconds: 50 s of game time
			// counts as 10 s survived.
			Assert.True(g.WaitFor(() => (Time.time - g.Round.leveltimer) / 5 >= survived, survived + 1));
			g.Ship.GetComponent<hpScript>().fakeplayer = false;
			g.Ship.SendMessage("Damage", 99);
			var loss = g.Run("wait 0.1", "screen");
			Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 5));
			g.Run("wait 2", "click 270 870", "wait 2");
			return loss;
		}
		// By the counting above, ending at best - 0.2 gives best + 0.4, which rounds to best and
		// so sets no record. Ending at best + 0.45 gives best + 1.05, which rounds to best + 1 and
		// is a new record.
		Assert.DoesNotContain("NewRecordEffect", EndAt(best - 0.2f));
		Assert.Equal(best.ToString(), g.Pref("endlesshighscore"));
		Assert.Contains("text NewRecordEffect(Clone): new record", EndAt(best + 0.45f));
		Assert.Equal((best + 1).ToString(), g.Pref("endlesshighscore"));
		g.NoErrors();
	}

	[Fact]
	public void LeaderboardsShowTheStarTotalAndTheEndlessRecord()
	{
		using var g = new Game(Stars81);
		g.Run("wait 5");
		g.ToLevels();
		g.Play(360, 720);
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 40));
		int stars = g.Start.totalstar();
		Assert.True(stars > 81);
		g.Run("wait 2", "click 270 870", "wait 2");
		g.Play(360, 360);
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 120));
		g.Run("wait 2");
		// The boards print sorted by key, so "endless" comes before "stars".
		Assert.Equal($"[leaderboards]\n  endless: {g.Start.endlesshighscore}\n  stars: {stars}\n", g.Printed("click 360 240").Replace("\r", ""));
		g.Run("click 270 870", "wait 2");
		Assert.StartsWith("[leaderboards]", g.Printed("click 684 153"));
		g.NoErrors();
	}

	[Fact]
	public void RewardedVideoCreditsTheAmountItShows()
	{
		using var g = new Game(Stars81);
		g.Run("wait 5");
		g.ToLevels();
		g.Play(360, 720);
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 40));
		// The offer is 100 more than the coins added, and at least 10 is assumed for those: adding
		// 7 coins gives a button reading "add 110 more coins".
		int coins = int.Parse(g.Pref("Coin")), added = System.Math.Max(g.Start.coinsadded, 10);
		Assert.Contains($"button \"add {added + 100} more coins\"", g.Run("wait 2", "screen"));
		var after = g.Run("click 387 987", "wait 0.1", "screen");
		Assert.Contains("[ad] rewardedVideo played to the end", g.Output.ToString());
		Assert.Equal(coins + added + 100, int.Parse(g.Pref("Coin")));
		Assert.Contains($"label \"added {added + 100} coins\"", after);
		Assert.DoesNotContain("more coins", after);
		g.NoErrors();
	}

	[Fact]
	public void CharactersAreSelectedAndDrawnForCoins()
	{
		// Each argument is a saved pref written as key, tab, value. The player starts with 300
		// coins and owns characters 0 and 1.
		using var g = new Game("Coin\t300", "lefthander\t0", "charactersave\t1,1", "characterid\t0");
		g.Run("wait 5", "click 360 1005", "wait 1");
		Assert.Equal(4, g.Start.GUIstate);
		g.Run("click 553 522");
		Assert.Equal("1", g.Pref("characterid"));
		for (int draw = 1; draw <= 3; draw++)
		{
			int owned = g.Start.characterown.Sum();
			var reveal = g.Run("click 603 57", "wait 1", "click 360 600", "wait 2", "screen");
			// Each draw costs 100, so the coins go 200, 100, 0 over the three draws.
			Assert.Equal(300 - 100 * draw, int.Parse(g.Pref("Coin")));
			int id = g.Start.charactername.ToList().FindIndex(n => reveal.Contains($"label \"{n}\""));
			Assert.Contains($"sprite Player: charactersprite[{id}]", reveal);
			Assert.Equal(g.Start.characterrare[id] == 1, reveal.Contains("text rare: rare"));
			Assert.Equal(g.Start.characterrare[id] == 2, reveal.Contains("text legendary: legendary"));
			// The "new" mark appears only when the draw raised the owned count, meaning the
			// character was not already owned.
			Assert.Equal(owned < g.Start.characterown.Sum(), reveal.Contains("text new: new"));
			Assert.Equal("1", g.Pref("charactersave").Split(',')[id]);
			g.Run("click 360 1045", "wait 1");
		}
		Assert.Contains("button \"100 coins draw\"", g.Screen());
		// With 0 coins left, the draw button does nothing and the screen stays on characters.
		g.Run("click 603 57", "wait 1");
		Assert.Equal(4, g.Start.GUIstate);
		g.NoErrors();
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		using var g = new Game();
		g.StartLevel0();
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 30));
		// This goes back to the list and then the menu, and mutes the music so that the restart
		// can show the setting was kept.
		g.Run("wait 2", "click 270 870", "wait 1", "key Escape", "wait 1", "click 135 45");
		Assert.Equal("1", g.Pref("mutemusic"));
		g.Restart();
		var menu = g.Run("wait 5", "screen");
		Assert.DoesNotContain("Right handed", menu);
		Assert.Contains("texture tex[8] [90 9 72x72]", menu);
		Assert.False(g.Start.bgm.isPlaying);
		var levels = g.Run("click 360 700", "wait 5", "screen");
		Assert.Contains("button \"2\" GUIstyle[1] [270 630 180x180]", levels);
		// After the restart, level 2 is open, level 1 shows its three stars and the coin label
		// reads the 37 earned before.
		Assert.Contains("texture startex[3] [90 693 180x180]", levels);
		Assert.Contains("label \"37\" GUIstyle[7]", levels);
		g.NoErrors();
	}

	[Fact]
	public void EscapeOnTheMenuQuits()
	{
		using var g = new Game();
		g.ToMenu();
		g.Run("key Escape");
		// Escape on the menu calls Application.Quit, which in the stub only sets the QuitRequested
		// flag.
		Assert.True(Engine.QuitRequested);
		Assert.Contains("[quit]", g.Output.ToString());
	}
}
