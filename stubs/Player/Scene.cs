// Stand-in for the game's Unity scene and prefabs: builds what the scripts look up and fills
// every inspector slot they index. Art is blank placeholders named after the slot they fill;
// the numbers (speeds, lives, intervals) are this stand-in's own.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the objects, prefabs and inspector values that the game's scripts look up, all in code.
/// Each Obj call records a scene object in Built. Each Prefab call goes through Engine.MakeAsset,
/// which takes the template out of the running scene. Build finishes by adding StartScript,
/// GameScript and LeaderboardScript to the camera.
/// </summary>
public static class Scene
{
	public const int Characters = 30;

	/// <summary>Objects that the scene itself holds, as opposed to spawned copies.</summary>
	public static readonly HashSet<GameObject> Built = new HashSet<GameObject>();

	static Texture Tex(string name) => new Texture { name = name };
	static Sprite Spr(string name) => new Sprite { name = name };
	static Texture[] Texes(string name, int n) => Enumerable.Range(0, n).Select(i => Tex($"{name}[{i}]")).ToArray();

	static GameObject Obj(string name, string tag = "Untagged", GameObject parent = null)
	{
		var g = new GameObject(name) { tag = tag };
		if (parent != null) g.transform.parent = parent.transform;
		Built.Add(g);
		return g;
	}

	static T With<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();

	static GameObject Sprite(GameObject g, string sprite, float alpha = 1)
	{
		var r = With<SpriteRenderer>(g);
		r.sprite = Spr(sprite);
		r.color = new Color(1, 1, 1, alpha);
		return g;
	}

	static GameObject Text(GameObject g, string text, float alpha = 1)
	{
		var t = With<TextMesh>(g);
		t.text = text;
		t.color = new Color(1, 1, 1, alpha);
		return g;
	}

	static GameObject Prefab(string name, string tag = "Untagged", float scale = 1)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.localScale = new Vector3(scale, scale, 1);
		Engine.MakeAsset(g);
		return g;
	}

	static GameObject Body(GameObject g, float radius, bool trigger, float drag)
	{
		With<CircleCollider2D>(g).radius = radius;
		g.GetComponent<CircleCollider2D>().isTrigger = trigger;
		With<Rigidbody2D>(g).drag = drag;
		return g;
	}

	static GameObject Effect(string name, string text, float life, float grow = 1)
	{
		var g = Prefab(name);
		if (text != null) Text(g, text); else Sprite(g, name);
		var e = With<EffectScript>(g);
		e.Blife = life;
		e.targetsize = new Vector2(grow, grow);
		e.targetalpha = 0;
		return g;
	}

	static GameObject Bullet(string name, int side, int stype, int mtype, int atype, int dtype, float life, string tag = "Bullet")
	{
		var g = Body(Prefab(name, tag, 0.15f), 0.5f, true, 0);
		Sprite(g, name);
		var b = With<BulletScript>(g);
		b.side = side; b.Stype = stype; b.Mtype = mtype; b.Atype = atype; b.Dtype = dtype; b.blife = life;
		b.hitoffset = 1;
		b.deadscale = new Vector2(0, 0);
		b.deadeffect = effects["DeadEffect"];
		return g;
	}

	static GameObject Enemy(string name, int spawn, int shape, int move, int attack, int death, float force, int hp, float life, GameObject bullet)
	{
		var g = Body(Prefab(name, "Enemy", 0.5f), 0.5f, false, 1);
		Sprite(g, name).GetComponent<SpriteRenderer>().color = Color.black;
		var h = With<hpScript>(g);
		h.hp = h.mhp = hp;
		h.deadeffect = effects["DeadEffect"];
		h.damageeffect = effects["DamageEffect"];
		var e = With<EnemyScript>(g);
		e.Spawntype = spawn; e.Stype = shape; e.Mtype = move; e.Atype = attack; e.Dtype = death;
		e.force = force; e.rotatespeed = 25; e.Elife = life; e.bullet = bullet; e.dropcoins = true;
		e.shootinterval = new Vector2(1.5f, 2.5f);
		e.shootoffset = 0.3f;
		e.shootdelay = 5;
		e.walkinterval = new Vector2(10, 20);
		e.cooldowninterval = new Vector2(10, 15);
		e.noncoolinterval = new Vector2(10, 15);
		return g;
	}

	static readonly Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

	/// <summary>Builds the scene on an empty engine; the camera's scripts start on the first frame.</summary>
	public static GameObject Build()
	{
		Built.Clear();
		effects.Clear();
		foreach (var (name, text, life) in new[] {
			("DeadEffect", null, 0.5f), ("DamageEffect", null, 0.3f), ("CoinEffect", "+5", 1f), ("EnemyCoinEffect", "+2", 1f),
			("HeartEffect", "+1 hp", 1f), ("WinEffect", "clear", 1f), ("LossEffect", "fail", 1f), ("StartEffect", "go", 1f),
			("NewRecordEffect", "new record", 1f), ("SquareEffect", null, 1f), ("DrawEffectB", null, 1f), ("SkillEffect", null, 0.5f) })
			effects[name] = Effect(name, text, life, name == "SquareEffect" ? 10 : 2);

		// Bullets: enemy side 1, player side 0.
		var shot = Bullet("EnemyBullet", 1, 0, 0, 0, 0, 40);
		shot.GetComponent<BulletScript>().Sforce = 30;
		var flame = Bullet("Flame", 1, 2, 2, 0, 1, 15);
		flame.GetComponent<BulletScript>().Sforcex = new Vector2(20, 40);
		flame.GetComponent<BulletScript>().Sforcey = new Vector2(-10, 10);
		flame.GetComponent<BulletScript>().movescale = new Vector2(0.4f, 0.4f);
		var mine = Bullet("Mine", 1, 3, 0, 2, 3, 40);
		mine.GetComponent<BulletScript>().Srotation = new Vector2(0, 360);
		mine.GetComponent<BulletScript>().Sforce = 10;
		var splitter = Bullet("Splitter", 1, 3, 0, 1, 2, 30);
		splitter.GetComponent<BulletScript>().Srotation = new Vector2(-20, 20);
		splitter.GetComponent<BulletScript>().Sforce = 30;
		splitter.GetComponent<BulletScript>().delayshoot = 10;
		splitter.GetComponent<BulletScript>().bullet = shot;
		var rocket = Bullet("Rocket", 1, 0, 3, 0, 0, 40);
		rocket.GetComponent<BulletScript>().Sforce = 20;
		rocket.GetComponent<BulletScript>().force = 0.5f;
		rocket.GetComponent<BulletScript>().aiminterval = new Vector2(5, 10);
		var seeker = Bullet("Seeker", 1, 0, 1, 0, 0, 30);
		seeker.GetComponent<BulletScript>().Sforce = 10;
		seeker.GetComponent<BulletScript>().force = 0.3f;
		seeker.GetComponent<BulletScript>().torque = 5;
		var blinker = Bullet("BlinkShot", 1, 0, 4, 2, 0, 30);
		blinker.GetComponent<BulletScript>().Sforce = 20;
		blinker.GetComponent<BulletScript>().thishitbullet = true;
		blinker.GetComponent<BulletScript>().bullethitthis = true;
		var warning = Bullet("BeamWarning", 1, 1, 4, 0, 1, 10, "Untagged");
		var beam = Prefab("Beam");
		Sprite(beam, "Beam");
		var beamscript = With<BulletScript>(beam);
		beamscript.side = 1; beamscript.Mtype = 5; beamscript.Dtype = 1; beamscript.blife = 10; beamscript.torque = 50;
		beamscript.movescale = new Vector2(1, 1);
		var laser = new GameObject("laser") { tag = "Bullet" };
		laser.transform.parent = beam.transform;
		laser.transform.localPosition = new Vector3(0, 0.5f, 0);
		With<BoxCollider2D>(laser).size = new Vector2(0.1f, 1);
		laser.GetComponent<BoxCollider2D>().isTrigger = true;
		Engine.MakeAsset(laser);
		var playershot = Bullet("PlayerBullet", 0, 0, 0, 0, 0, 10);
		playershot.GetComponent<BulletScript>().Sforce = 100;
		var skillshot = Bullet("SkillBullet", 0, 0, 4, 1, 2, 10);
		skillshot.GetComponent<BulletScript>().bullet = playershot;
		skillshot.GetComponent<BulletScript>().delayshoot = 2;
		skillshot.GetComponent<BulletScript>().Sforce = 20;

		var predictor = Prefab("Predictor");
		Sprite(predictor, "Predictor");

		// Enemies: spawn, shape, move, attack and death types together cover every type the scripts switch on.
		var enemies = new[] {
			Enemy("Drifter", 1, 0, 0, 3, 0, 0.05f, 1, 60, null),
			Enemy("Shooter", 1, 0, 1, 0, 0, 0.08f, 2, 100, shot),
			Enemy("Flamer", 1, 0, 2, 1, 0, 0, 2, 120, flame),
			Enemy("Bomber", 2, 0, 0, 3, 1, 0.1f, 1, 40, mine),
			Enemy("Walker", 1, 0, 4, 0, 0, 0.15f, 2, 150, splitter),
			Enemy("Rotator", 0, 0, 3, 2, 0, 0, 3, 150, beam),
			Enemy("Sniper", 1, 0, 3, 0, 0, 0, 2, 120, rocket),
			Enemy("Hunter", 0, 0, 0, 0, 0, 0.12f, 2, 100, seeker),
			Enemy("Blinker", 1, 0, 1, 0, 0, 0.08f, 2, 120, blinker),
			Enemy("Tank", 1, 0, 0, 1, 1, 0.06f, 4, 150, shot),
			Enemy("Swarm", 0, 1, 0, 3, 0, 0.2f, 1, 50, null),
			Enemy("TwinRotator", 1, 1, 2, 2, 0, 0, 3, 150, beam) };
		foreach (var rotator in new[] { enemies[5], enemies[11] })
		{
			rotator.GetComponent<EnemyScript>().bullet2 = warning;
			rotator.GetComponent<EnemyScript>().shootinterval = new Vector2(3, 4);
			var r = new GameObject("rotator");
			r.transform.parent = rotator.transform;
			Engine.MakeAsset(r);
		}
		enemies[6].GetComponent<EnemyScript>().predictor = predictor;

		var coin = Prefab("Coin", "coin", 0.08f);
		With<CircleCollider2D>(coin).radius = 2;
		coin.GetComponent<CircleCollider2D>().isTrigger = true;
		var heart = Prefab("Heart", "heart", 0.2f);
		With<CircleCollider2D>(heart).isTrigger = true;
		var skill = Prefab("SkillPickup", "skill", 0.2f);
		With<CircleCollider2D>(skill).isTrigger = true;
		foreach (var g in new[] { coin, heart, skill }) Sprite(g, g.name);

		var charactersprites = Enumerable.Range(0, Characters).Select(i => Spr($"charactersprite[{i}]")).ToArray();
		GameObject Ship(int id, bool fake)
		{
			var g = Body(Prefab(fake ? "FakePlayer" : "Player" + id, "Player", 0.5f), 0.5f, false, 5);
			g.AddComponent<SpriteRenderer>().sprite = charactersprites[id];
			var h = With<hpScript>(g);
			h.hp = h.mhp = 5;
			h.fakeplayer = fake;
			h.damageeffect = effects["DamageEffect"];
			h.deadeffect = effects["DeadEffect"];
			var p = With<PlayerScript>(g);
			p.playerid = id; p.fakeplayer = fake;
			p.joystickcontrol = id % 3 == 2;
			p.force = 250; p.doubleclickinterval = 2.5f;
			p.invertenergym = 10; p.invertaddrate = 1; p.invertenergyaddkill = 2; p.invertdecreaserate = 1;
			p.shootinterval = 2;
			p.tex = Texes("PlayerScript.tex", 4);
			p.GUIstyle = new GUIStyle[0];
			p.color = new[] { Color.green, Color.red, Color.green, Color.red };
			p.clocktex = Enumerable.Range(0, 25).Select(i => Spr($"clocktex[{i}]")).ToArray();
			p.playerbullet = id == 11 ? shot : playershot;
			p.playerskillbullet = skillshot;
			p.skillpickup = skill;
			p.skilleffect = effects["SkillEffect"];
			return g;
		}

		// The scene's own objects.
		Text(Obj("GUI-Counter"), "");
		for (int i = 1; i <= 4; i++) Sprite(Obj("GUI-Tutorial-" + i), "tutorial-" + i, 0);
		var draw = Obj("DrawCardEffect");
		Sprite(Obj("Background", parent: draw), "draw-background");
		foreach (var name in new[] { "Effect", "Effect2", "Effect3", "Effect4", "Player" })
		{
			var g = Obj(name, parent: draw);
			With<ParticleSystem>(g);
			if (name == "Effect2") continue;
			var d = With<drawscript>(g);
			d.targetsize = name == "Player" ? 1 : 3;
			if (name == "Player") Sprite(g, "draw-player");
		}
		Text(Obj("tabtodraw", parent: draw), "tap to draw");
		Text(Obj("new", parent: draw), "new");
		Text(Obj("rare", parent: draw), "rare");
		Text(Obj("legendary", parent: draw), "legendary");
		Obj("SpawnDirector");
		Sprite(Obj("GUI-LevelTimer"), "timer-bar");
		Text(Obj("GUI-LevelTimerWord"), "");
		Text(Obj("GUI-Level"), "");
		Text(Obj("GUI-LastCounter"), "", 0);
		Text(Obj("GUI-Hp"), "");
		Sprite(Obj("GUI-HpCircle"), "hp-circle");
		var invert = Sprite(Obj("GUI-Invert"), "invert");
		invert.transform.localScale = Vector3.zero;
		Sprite(Obj("GUI-InvertEnergyA"), "clock");

		var camera = Obj("Main Camera", "MainCamera");
		camera.transform.position = new Vector3(0, 0, -10);
		With<Camera>(camera);
		AudioSource Audio() => With<AudioSource>(camera);
		var start = With<StartScript>(camera);
		start.versioncode = "stand-in build";
		start.bgm = Audio(); start.wingamesound = Audio(); start.lossgamesound = Audio();
		start.buttonclick = Audio(); start.drawcardsound = Audio();
		start.bgm.Play();
		start.GUIstyle = Enumerable.Range(0, 28).Select(i => new GUIStyle { name = $"GUIstyle[{i}]" }).ToArray();
		start.tex = Texes("tex", 14);
		start.color = new[] { new Color(0.3f, 0.6f, 0.9f, 1) };
		start.level = new int[10];
		start.leveltex = Texes("leveltex", 10);
		start.leveltext = Enumerable.Range(1, 10).Select(i => "Lab " + i).ToArray();
		start.startex = Texes("startex", 4);
		start.startex2 = Texes("startex2", 4);
		start.WinEffect = effects["WinEffect"];
		start.drawcost = 100;
		start.charactertex = Texes("charactertex", Characters);
		start.charactersprite = charactersprites;
		start.characterrare = Enumerable.Range(0, Characters).Select(i => new[] { 13, 26, 27 }.Contains(i) ? 2 : new[] { 10, 11, 14, 17, 18, 29 }.Contains(i) ? 1 : 0).ToArray();
		start.charactername = Enumerable.Range(0, Characters).Select(i => "Character " + i).ToArray();
		start.characterdescription = Enumerable.Range(0, Characters).Select(i =>
			i == 10 ? "dodges about half the hits" : i == 13 ? "earns 10% more coins" : i == 14 ? "takes no damage during its skill"
			: i == 17 ? "skill: passes through everything" : i == 18 ? "skill: bullet storm" : i == 26 || i == 27 || i == 29 ? "skill: shoots back"
			: "skill: slows time").ToArray();
		start.draweffectA = effects["SquareEffect"];
		start.draweffectB = effects["DrawEffectB"];

		var game = With<GameScript>(camera);
		game.enemy = enemies;
		game.player = Enumerable.Range(0, Characters).Select(i => Ship(i, false)).ToArray();
		game.fakeplayer = Ship(0, true);
		game.emptyEnemy = Prefab("EmptyEnemy");
		game.GUIstyle = new GUIStyle[0];
		game.tex = new Texture[0];
		game.coinobj = coin;
		game.heartobj = heart;
		game.coineffect = effects["CoinEffect"];
		game.enemycoineffect = effects["EnemyCoinEffect"];
		game.hearteffect = effects["HeartEffect"];
		game.endgameeffectwin = effects["WinEffect"];
		game.endgameeffectloss = effects["LossEffect"];
		game.startgameeffect = effects["StartEffect"];
		game.effectendlessnewrecord = effects["NewRecordEffect"];
		game.levelcolor = Enumerable.Range(0, 10).Select(i => new Color(0.1f * i, 0.5f, 1 - 0.1f * i, 1)).ToArray();

		With<LeaderboardScript>(camera);
		return camera;
	}
}
