/*
 * Checks the game's rules by calling the scene's own scripts directly and by driving input through
 * Game. Each test builds a Game on a fresh PlayerPrefs file, lets the scene run briefly or reaches
 * the menu, then calls script methods or sends messages and asserts on script fields, saved prefs
 * or printed screen text. Several tests end with NoErrors so that a passing assertion cannot hide
 * a script error raised along the way.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's rules, called on the scene's own scripts.</summary>
public class Rules
{
	[Fact]
	public void StarsFollowTheHealthLeft()
	{
		using var g = new Game();
		// A short wait runs the scene once before its scripts are called directly.
		g.Run("wait 0.1");
		g.Start.UpdateHealthm(5);
		// With maximum health 5: health 5 gives 3 stars, 4 and 3 give 2, 2 and 1 give 1, and 0
		// gives none.
		Assert.Equal(new[] { 3, 2, 2, 1, 1, 0 }, new[] { 5, 4, 3, 2, 1, 0 }.Select(g.Start.GetStar));
	}

	[Fact]
	public void LevelNamesCrossChapterBoundaries()
	{
		using var g = new Game();
		g.Run("wait 0.1");
		// The first chapters hold six levels each, so 14 = 2·6 + 2 gives chapter 2, index 2. Later
		// chapters differ: 113 gives chapter 9, index 14.
		Assert.Equal(new Vector2(0, 5), g.Start.getlevelname(5));
		Assert.Equal(new Vector2(1, 0), g.Start.getlevelname(6));
		Assert.Equal(new Vector2(2, 2), g.Start.getlevelname(14));
		Assert.Equal(new Vector2(9, 14), g.Start.getlevelname(113));
		Assert.Equal(new Vector2(8, -1), g.Start.getlevelname(-3));
	}

	[Fact]
	public void ProgressRoundTripsThroughSaveData()
	{
		using var g = new Game();
		g.Run("wait 0.1");
		var s = g.Start;
		s.initall();
		// initall writes SaveData as 115 slash-separated values, beginning 0, -1, -1.
		Assert.StartsWith("0/-1/-1/", g.Pref("SaveData"));
		Assert.Equal(115, g.Pref("SaveData").Split('/').Length);
		s.savethis(0, 3);
		// A lower result for the same level keeps the best: level 0 still reads 3 after getall.
		s.savethis(0, 1);
		s.savethis(1, 0);
		s.savethis(2, 2);
		s.saveall();
		// Clearing the in-memory value makes getall restore it from the saved pref, not from
		// memory.
		s.levelstar[0] = -1;
		s.getall();
		Assert.Equal(new[] { 3, 0, 2, -1 }, s.levelstar.Take(4));
		// Total is 3 + 0 + 2; the level left at -1 adds nothing.
		Assert.Equal(5, s.guitotalstar);
	}

	[Fact]
	public void ChapterOpenersUnlockAtTheirStarRequirement()
	{
		using var g = new Game();
		g.Run("wait 0.1");
		var s = g.Start;
		Assert.Equal(6, s.levelrequirestar[6]);
		Assert.Equal(12, s.levelrequirestar[12]);
		for (int i = 0; i < 5; i++) s.levelstar[i] = 1;
		s.checkunlocknewlevel();
		// Five stars fall short of level 6's requirement of six, so it stays locked at -1.
		Assert.Equal(-1, s.levelstar[6]);
		s.levelstar[5] = 1;
		s.checkunlocknewlevel();
		Assert.Equal(0, s.levelstar[6]);
		Assert.Equal(-1, s.levelstar[12]);
		Assert.Equal(6, s.guitotalstar);
	}

	[Fact]
	public void LevelDataBecomesSpawnGroups()
	{
		using var g = new Game();
		g.Run("wait 0.1");
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// German culture writes decimals with a comma, so the 1.5 below shows that Copydata parses
		// level data independently of culture. The finally block restores the culture for later
		// tests, which run one at a time.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try { g.Round.Copydata(18); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		var groups = g.Field<Vector4[]>(g.Round, "levelspawndata");
		Assert.Equal(new[] { new Vector4(0, 4, 1, 0), new Vector4(5, 4, 10, 1.5f) }, groups);
	}

	[Fact]
	public void BulletsHurtByTheirSideAndDieByTheirDeathType()
	{
		using var g = new Game();
		g.ToMenu();
		GameObject Spawn(GameObject prefab) => Object.Instantiate(prefab, new Vector3(50, 50, 0), Quaternion.identity);
		var enemy = Spawn(g.Round.enemy[9]);
		var player = Spawn(g.Round.player[1]);
		var enemyshot = g.Round.enemy[1].GetComponent<EnemyScript>().bullet;
		var playershot = g.Round.player[1].GetComponent<PlayerScript>().playerbullet;
		g.Run("wait 0.02");
		int Hurt(GameObject target, GameObject bullet)
		{
			int before = target.GetComponent<hpScript>().hp;
			// SendMessage calls the trigger handler directly, with no physics step.
			target.SendMessage("OnTriggerEnter2D", bullet.GetComponent<Collider2D>());
			return before - target.GetComponent<hpScript>().hp;
		}
		// Enemies take every bullet, players only the other side's.
		var shot = Spawn(enemyshot);
		Assert.Equal(1, Hurt(enemy, shot));
		Assert.Equal(0, Hurt(player, Spawn(playershot)));
		Assert.Equal(1, Hurt(player, Spawn(enemyshot)));
		// A bullet leaving its shooter does not hurt it.
		var own = Spawn(enemyshot);
		own.GetComponent<BulletScript>().parentobj = enemy;
		Assert.Equal(0, Hurt(enemy, own));
		g.Run("wait 1");
		// Unity's overloaded == reports a destroyed object as null, so this confirms the enemy's
		// hit removed the bullet.
		Assert.True(shot == null);

		// Dtype 1 survives every hit, Dtype 3 only dies to bullets.
		var flame = Spawn(g.Round.enemy[2].GetComponent<EnemyScript>().bullet);
		var mine = Spawn(g.Round.enemy[3].GetComponent<EnemyScript>().bullet);
		flame.SendMessage("Hit", 2);
		mine.SendMessage("Hit", 1);
		g.Run("wait 1");
		Assert.True(flame != null && mine != null);
		mine.SendMessage("Hit", 2);
		g.Run("wait 0.04");
		// The mine needs only a short wait to be gone after the second hit.
		Assert.True(mine == null);
		g.NoErrors();
	}

	[Fact]
	public void EveryEnemyKindSpawnsAndShootsItsBullets()
	{
		using var g = new Game();
		g.ToMenu();
		var seen = new System.Collections.Generic.HashSet<string>();
		for (int id = 0; id < g.Round.enemy.Length; id++) g.Round.Spawn(id);
		// One hundred half-second steps give 50 seconds. Names drop "(Clone)" so they match prefab
		// names.
		for (int i = 0; i < 100; i++)
		{
			g.Run("wait 0.5");
			foreach (var o in Engine.Objects) seen.Add(o.name.Replace("(Clone)", ""));
		}
		var shots = g.Round.enemy.Select(e => e.GetComponent<EnemyScript>().bullet).Where(b => b != null).Select(b => b.name);
		Assert.Empty(shots.Except(seen));
		Assert.Empty(g.Round.enemy.Select(e => e.name).Except(seen));
		g.NoErrors();
	}

	[Fact]
	public void WinningTheLastLevelOffersRetryNotNext()
	{
		// A SaveData of 115 zeros opens every level.
		using var g = new Game("SaveData\t" + string.Join("/", Enumerable.Repeat("0", 115)));
		g.ToMenu();
		g.ToLevels();
		// Three upward drags scroll level select down to the last level's cell.
		for (int i = 0; i < 3; i++) g.Run("press 360 1100", "move 360 100", "release");
		g.Run("wait 3");
		g.Play(540, 1040);
		g.Run("wait 0.1");
		Assert.Equal(113, g.Field<int>(g.Start, "levelnow"));
		g.Ship.GetComponent<hpScript>().fakeplayer = true;
		// GUIstate 3 is the state whose screen, two seconds later, shows the retry button.
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 60));
		var result = g.Run("wait 2", "screen");
		Assert.Contains("button \"retry\" GUIstyle[5] [360 825 180x90]", result);
		Assert.DoesNotContain("\"next\"", result);
		g.NoErrors();
	}

	[Fact]
	public void UnlockAllOwnsEveryCharacterAndOpensEveryLevel()
	{
		using var g = new Game();
		g.ToMenu();
		Assert.False(g.Start.checkallunlocked());
		g.Start.UnlockAll();
		g.Start.ShowLeaderboard2(1);
		Assert.True(g.Start.checkallunlocked());
		Assert.Equal(Enumerable.Repeat("0", 115), g.Pref("SaveData").Split('/'));
		Assert.Equal(Enumerable.Repeat("1", 30), g.Pref("charactersave").Split(','));
		// Restart makes a new Player on the same prefs file, so level select must now rely on what
		// was saved.
		g.Restart();
		g.Run("wait 5");
		g.ToLevels();
		Assert.Contains("button \"2\" GUIstyle[1] [270 630 180x180]", g.Screen());
		g.NoErrors();
	}

	[Fact]
	public void CharacterThirteenEarnsTenPercentMoreCoins()
	{
		// Only characters 0 and 13 are owned, and character 13 is selected.
		using var g = new Game("charactersave\t" + string.Join(",", Enumerable.Range(0, 30).Select(i => i == 0 || i == 13 ? 1 : 0)), "characterid\t13");
		g.StartLevel0();
		Assert.Equal(13, g.Ship.GetComponent<PlayerScript>().playerid);
		Assert.True(g.WaitFor(() => g.Start.GUIstate == 3, 30));
		Assert.Equal(5, g.Field<int>(g.Start, "lefthp"));
		Assert.Equal("41", g.Pref("Coin"));
		g.NoErrors();
	}
}
