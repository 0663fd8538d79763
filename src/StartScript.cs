/*
 * Runs every menu and result screen of the game from one integer, GUIstate, which OnGUI switches
 * on each frame; Update records pointer positions, turns drags into scroll momentum and steps the
 * tutorial and chapter-intro overlays. Gameplay runs in other components on the same GameObject,
 * reached through SendMessage (StartGame, EndGame, StartFakeGame, EndFakeGame, levelname), while
 * the public handlers GameOver2 and WinGame end a run and open the result screen. Progress is kept
 * in PlayerPrefs: a slash-separated star list, a comma-separated ownership list, and single ints
 * for coins, sound flags, handedness and the endless best. Screen fades come from the Lerp
 * coroutine, which writes into the shared lerp array that OnGUI reads as alpha values and slide
 * offsets.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityScript.Lang;

[Serializable]
public partial class StartScript : MonoBehaviour
{
	/// <summary>
	/// Text drawn in the bottom-left corner of the main menu.
	/// </summary>
	public string versioncode;

	/// <summary>
	/// 1 silences sound effects; every click and jingle checks for 0 before playing. Stored under
	/// "muteeffect".
	/// </summary>
	public int muteeffect;

	/// <summary>
	/// 1 keeps the background music stopped. Stored under "mutemusic".
	/// </summary>
	public int mutemusic;

	public AudioSource bgm;

	public AudioSource wingamesound;

	public AudioSource lossgamesound;

	public AudioSource buttonclick;

	public AudioSource drawcardsound;

	/// <summary>
	/// Screen shown by OnGUI: -3 tap-to-start, -2 handedness choice, -1 splash, 0 main menu, 1
	/// level select, 2 in game, 3 results, 4 character list, 5 draw waiting for a tap, 6 drawn
	/// character shown.
	/// </summary>
	public int GUIstate;

	/// <summary>
	/// Styles are picked by index; Start rescales the font size of some of them by sr.
	/// </summary>
	public GUIStyle[] GUIstyle;

	/// <summary>
	/// tex[0] is drawn full screen as a flat fill tinted by GUI.color; the other entries are icons
	/// picked by index.
	/// </summary>
	public Texture[] tex;

	/// <summary>
	/// color[0] is the theme tint used for backgrounds, labels and the level grid.
	/// </summary>
	public Color[] color;

	/// <summary>
	/// Number of levels in each chapter; Start overwrites the inspector values, and the sum sets
	/// leveltotal.
	/// </summary>
	public int[] level;

	/// <summary>
	/// Chapter intro card images, indexed by chapter.
	/// </summary>
	public Texture[] leveltex;

	/// <summary>
	/// Chapter titles drawn above each chapter's level grid.
	/// </summary>
	public string[] leveltext;

	/// <summary>
	/// Star images drawn under unlocked level cells, indexed by that level's star count.
	/// </summary>
	public Texture[] startex;

	/// <summary>
	/// Large star image on the result screen, indexed by GetStar.
	/// </summary>
	public Texture[] startex2;

	/// <summary>
	/// One entry per global level index: -1 locked, 0 unlocked with no stars, 1 to 3 best stars
	/// earned. Start sizes it one slot past the last level.
	/// </summary>
	public int[] levelstar;

	[HideInInspector]
	public int[] levelrequirestar;

	[HideInInspector]
	public int lefthander;

	public GameObject WinEffect;

	/// <summary>
	/// Coins spent on each character draw.
	/// </summary>
	public int drawcost;

	public int drawcostnew;

	/// <summary>
	/// Current coin balance; changes go through updatecoin so that they are also saved.
	/// </summary>
	public int coins;

	/// <summary>
	/// Displayed coin count, eased toward coins by Showcoin.
	/// </summary>
	private float coinslerp;

	public Texture[] charactertex;

	public Sprite[] charactersprite;

	public string[] charactername;

	public string[] characterdescription;

	/// <summary>
	/// Rarity tier per character: 0 common, 1 rare, 2 legendary. A draw picks a tier first and then
	/// a character of that tier.
	/// </summary>
	public int[] characterrare;

	[HideInInspector]
	public int characterid;

	/// <summary>
	/// Vertical offset of the character list; characterscrollv is its per-frame velocity.
	/// </summary>
	private float characterscrolly;

	private float characterscrollv;

	/// <summary>
	/// 1 if the character at that index is owned, 0 if not.
	/// </summary>
	public int[] characterown;

	/// <summary>
	/// Prefabs spawned around a draw reveal; draweffectA is also the square burst from
	/// ShowSquareEffect.
	/// </summary>
	public GameObject draweffectA;

	public GameObject draweffectB;

	[HideInInspector]
	public int endlesshighscore;

	private int cutsceneing;

	/// <summary>
	/// Splash logo alpha from 0 to 1, driven by CutScene.
	/// </summary>
	private float cutsceneoffset;

	/// <summary>
	/// Screen size in pixels, read once in Start.
	/// </summary>
	private float sw;

	private float sh;

	/// <summary>
	/// Layout scale against an 800-pixel-wide design; every size and position is multiplied by it.
	/// </summary>
	private float sr;

	/// <summary>
	/// Animated values written by the Lerp coroutine: 0 slides the level grid, 1 fades the grid, 2
	/// fades the background, 3 fades the result screen, 4 fades the handedness preview.
	/// </summary>
	private float[] lerp;

	private float[] lerptarget;

	/// <summary>
	/// Vertical offset of the level list; scrollyv is its per-frame velocity, damped in Update.
	/// </summary>
	private float scrolly;

	private float scrollyv;

	[HideInInspector]
	public int pausing;

	/// <summary>
	/// Pointer positions for this frame in screen coordinates (origin bottom-left), set to epos
	/// when no pointer is present; lmpos holds the previous frame's positions.
	/// </summary>
	private Vector2[] mpos;

	private Vector2[] lmpos;

	/// <summary>
	/// Off-screen sentinel that marks "no pointer" in mpos and lmpos.
	/// </summary>
	private Vector2 epos;

	/// <summary>
	/// TextMesh object that shows the resume countdown.
	/// </summary>
	private GameObject CounterObj;

	/// <summary>
	/// Set to 1 once the pointer has moved during the current press. Level and character buttons
	/// ignore clicks while it is 1, so a drag does not start a level.
	/// </summary>
	private int scrolling;

	/// <summary>
	/// Fraction passed to GameOver2; 0 after a win. The result screen shows 100 minus this as a
	/// percentage.
	/// </summary>
	private float leftpercentage;

	/// <summary>
	/// Percentage shown on the result screen, eased toward leftpercentage * 100.
	/// </summary>
	private float showpercentage;

	/// <summary>
	/// Player health at the end of the run; 0 after a loss, which hides the next button.
	/// </summary>
	private int lefthp;

	/// <summary>
	/// (chapter, index within chapter) of the finished level, from getlevelname.
	/// </summary>
	private Vector2 levelnames;

	/// <summary>
	/// Seconds survived, shown for endless runs.
	/// </summary>
	private float lefttime;

	[HideInInspector]
	public int coinsadded;

	private float coinsaddedlerp;

	/// <summary>
	/// 1 when the win was the first clear of that level, which adds the "first won +20" line.
	/// </summary>
	private int newlevelunlocked;

	/// <summary>
	/// 1 when the last endless run beat the stored best.
	/// </summary>
	private int endlessnewrecord;

	/// <summary>
	/// Total number of levels across all chapters; 114 with the counts set in Start.
	/// </summary>
	private int leveltotal;

	/// <summary>
	/// Global index of the level being played, or -1 for endless.
	/// </summary>
	private int levelnow;

	private float guirotation;

	/// <summary>
	/// Remaining tutorial steps. Each click counts it down from 4, and while it is nonzero
	/// tutorialobj[tutorialing] is shown.
	/// </summary>
	private int tutorialing;

	/// <summary>
	/// Tutorial sprites in slots 1 to 4; slot 0 stays empty so that slot numbers match tutorialing.
	/// </summary>
	private GameObject[] tutorialobj;

	[HideInInspector]
	public int newintroduction;

	/// <summary>
	/// Card slide position: 0 one screen height above centre, 1 centred.
	/// </summary>
	private float newintroductionoffset;

	/// <summary>
	/// Chapter index whose intro card is shown.
	/// </summary>
	private int newintroductionnow;

	/// <summary>
	/// Child objects of DrawCardEffect, looked up once in Start and toggled or messaged during a
	/// draw.
	/// </summary>
	private GameObject drawbackground;

	private GameObject draweffect;

	private GameObject draweffect2;

	private GameObject draweffect3;

	private GameObject draweffect4;

	private GameObject drawplayer;

	private GameObject drawtabtodraw;

	private GameObject drawnew;

	private GameObject drawcardeffect;

	private GameObject drawrare;

	private GameObject drawlegendary;

	/// <summary>
	/// Holds the 0 to 99 roll at first and is then replaced by the chosen rarity tier.
	/// </summary>
	private int drawrarity;

	/// <summary>
	/// Index of the character drawn most recently.
	/// </summary>
	private int drawncharacter;

	/// <summary>
	/// Chapter whose title row is the last one at or above mid-screen in the current level-list
	/// layout.
	/// </summary>
	private int scrollylevel;

	/// <summary>
	/// State to return to when the handedness screen closes.
	/// </summary>
	private int configbackGUIstate;

	/// <summary>
	/// 1 once a rewarded video finished for the current result; set back to 0 when a run ends.
	/// </summary>
	private int advertised;

	/// <summary>
	/// Cached star total, refreshed by getall and checkunlocknewlevel.
	/// </summary>
	public int guitotalstar;

	private float guititleeffectsize;

	/// <summary>
	/// Reveal effects from the last draw; destroyed before the next draw starts.
	/// </summary>
	private GameObject drawAobj;

	private GameObject drawBobj;

	/// <summary>
	/// Maximum player health, set by UpdateHealthm; GetStar rates a run against it.
	/// </summary>
	private int tempplayerhpm;

	/// <summary>
	/// 1 hides the no-ads button and suppresses the result-screen video.
	/// </summary>
	private int noads;

	/// <summary>
	/// Results left before the next result-screen video; each win or loss decrements it.
	/// </summary>
	private int nextvideo;

	/// <summary>
	/// Allocates the fixed-size working arrays before the serialized inspector values are applied.
	/// </summary>
	public StartScript()
	{
		startex = new Texture[3];
		startex2 = new Texture[3];
		lerp = new float[10];
		lerptarget = new float[10];
		mpos = new Vector2[10];
		lmpos = new Vector2[10];
		// The (-10, -10) sentinel lies outside the screen, so it never matches a real pointer
		// position.
		epos = new Vector2(-10f, -10f);
	}

	/// <summary>
	/// Sets up the scene and loads saved progress. The order matters: levelstar and
	/// levelrequirestar are sized from leveltotal before getall and setlevelrequirestar fill them,
	/// and characterown is sized before getcharacter reads into it.
	/// </summary>
	public virtual void Start()
	{
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		// Per-chapter level counts, summing to 114 with a running total of 6, 12, 21, 30, 42, 54,
		// 69, 84, 99, 114 at the end of each chapter.
		level[0] = 6;
		level[1] = 6;
		level[2] = 9;
		level[3] = 9;
		level[4] = 12;
		level[5] = 12;
		level[6] = 15;
		level[7] = 15;
		level[8] = 15;
		level[9] = 15;
		CounterObj = GameObject.Find("GUI-Counter").gameObject;
		int index;
		tutorialobj = new GameObject[5];
		// Finds "GUI-Tutorial-1" to "GUI-Tutorial-4" and stores them under the matching index.
		for (index = 1; index <= 4; index++)
		{
			tutorialobj[index] = GameObject.Find("GUI-Tutorial-" + index).gameObject;
		}
		drawbackground = GameObject.Find("DrawCardEffect").transform.Find("Background").gameObject;
		draweffect = GameObject.Find("DrawCardEffect").transform.Find("Effect").gameObject;
		draweffect2 = GameObject.Find("DrawCardEffect").transform.Find("Effect2").gameObject;
		draweffect3 = GameObject.Find("DrawCardEffect").transform.Find("Effect3").gameObject;
		draweffect4 = GameObject.Find("DrawCardEffect").transform.Find("Effect4").gameObject;
		drawplayer = GameObject.Find("DrawCardEffect").transform.Find("Player").gameObject;
		drawtabtodraw = GameObject.Find("DrawCardEffect").transform.Find("tabtodraw").gameObject;
		drawnew = GameObject.Find("DrawCardEffect").transform.Find("new").gameObject;
		drawrare = GameObject.Find("DrawCardEffect").transform.Find("rare").gameObject;
		drawlegendary = GameObject.Find("DrawCardEffect").transform.Find("legendary").gameObject;
		drawcardeffect = GameObject.Find("DrawCardEffect").gameObject;
		// The draw scene stays hidden until a draw starts in GUIstate 4.
		drawcardeffect.active = false;
		sw = Screen.width;
		sh = Screen.height;
		// Example: a 1080-pixel-wide screen gives sr = 1.35, so style 1 gets a font size of
		// (int)(150 * 1.35) = 202.
		sr = sw / 800f;
		// Resets any speed-up or pause left over from a previous scene.
		Time.timeScale = 1f;
		// The splash sequence sets GUIstate to -1 and later moves on to the handedness screen or
		// the main menu.
		StartCoroutine(CutScene());
		GUIstyle[1].fontSize = (int)(150f * sr);
		GUIstyle[2].fontSize = (int)(150f * sr);
		GUIstyle[3].fontSize = (int)(60f * sr);
		GUIstyle[4].fontSize = (int)(300f * sr);
		GUIstyle[5].fontSize = (int)(100f * sr);
		GUIstyle[7].fontSize = (int)(80f * sr);
		GUIstyle[8].fontSize = (int)(100f * sr);
		GUIstyle[11].fontSize = (int)(70f * sr);
		GUIstyle[12].fontSize = (int)(50f * sr);
		GUIstyle[13].fontSize = (int)(50f * sr);
		GUIstyle[15].fontSize = (int)(50f * sr);
		GUIstyle[16].fontSize = (int)(80f * sr);
		GUIstyle[19].fontSize = (int)(70f * sr);
		GUIstyle[26].fontSize = (int)(70f * sr);
		lerp[0] = 1f;
		lerp[1] = 1f;
		lerp[2] = 2f;
		leveltotal = 0;
		for (index = 0; index < level.Length; index++)
		{
			leveltotal += level[index];
		}
		// One extra slot so that savethis(levelnow + 1, 0) after the last level and
		// levelrequirestar[114] stay in range.
		levelstar = new int[leveltotal + 1];
		levelrequirestar = new int[leveltotal + 1];
		getall();
		characterown = new int[charactertex.Length];
		getcharacter();
		getcoin();
		Initendlesshighscore(0);
		InitAds();
		setlevelrequirestar();
		getmusic();
		// Music is only stopped here; it is not started here when unmuted.
		if (mutemusic == 1)
		{
			bgm.Stop();
		}
		savemusic();
		scrolly = 300f * sr;
		characterscrolly = 100f * sr;
		guititleeffectsize = 1200f * sr;
		// The int overload of Random.Range excludes its upper bound, so this yields 4.
		nextvideo = UnityEngine.Random.Range(4, 5);
		InitLeftHander(0);
	}

	/// <summary>
	/// Captures pointer input once per frame before OnGUI runs, so OnGUI can tell a new press
	/// (lmpos empty, mpos set) from a held one.
	/// </summary>
	public virtual void Update()
	{
		Getmpos();
		if (GUIstate == 2 && Time.timeScale != 0f)
		{
			// Music follows game speed while playing: timeScale 5 gives pitch 1 and volume 0.5,
			// and timeScale 1 clamps to pitch 0.5 and volume 0.25.
			bgm.pitch = Mathf.Clamp(Time.timeScale / 5f, 0.5f, 1f);
			bgm.volume = Mathf.Clamp(Time.timeScale / 5f, 0.5f, 1f) * 0.5f;
		}
		else
		{
			// Outside play, volume eases back toward 0.5; the step is scaled by timeScale, so it
			// stays put while paused at 0.
			bgm.volume = Mathf.Lerp(bgm.volume, 0.5f, Time.timeScale / 100f);
		}
		if (GUIstate == 1 && lmpos[0] != epos && mpos[0] != epos)
		{
			// Screen y grows upward, so dragging up gives a positive delta, which lowers scrolly
			// below and moves the list up with the finger.
			scrollyv = mpos[0].y - lmpos[0].y;
			// Any movement beyond 0.1 pixel in either direction counts as a drag.
			if (scrollyv > 0.1f || !(scrollyv >= -0.1f))
			{
				scrolling = 1;
			}
		}
		// A fresh press clears the drag flag, so a still tap can press buttons again.
		if (lmpos[0] == epos && mpos[0] != epos)
		{
			scrolling = 0;
		}
		if (GUIstate == 4 && lmpos[0] != epos && mpos[0] != epos)
		{
			characterscrollv = mpos[0].y - lmpos[0].y;
			if (characterscrollv > 0.1f || !(characterscrollv >= -0.1f))
			{
				scrolling = 1;
			}
		}
		// Any click advances the tutorial by one step; when the count reaches 0 only the slot 1
		// sprite is hidden here.
		if (tutorialing != 0 && Input.GetMouseButtonDown(0))
		{
			tutorialing--;
			if (tutorialing == 0)
			{
				Color tutorialcolor = tutorialobj[1].GetComponent<SpriteRenderer>().color;
				tutorialcolor.a = 0f;
				tutorialobj[1].GetComponent<SpriteRenderer>().color = tutorialcolor;
			}
		}
		// Tapping while the intro card is shown moves to the tap-to-start screen; tapping while it
		// is sliding out just keeps newintroduction at 0.
		if (newintroduction == 1 || newintroduction == 0)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (newintroduction == 1)
				{
					GUIstate = -3;
				}
				newintroduction = 0;
			}
		}
		// Momentum: velocity decays by 5% each frame and keeps moving the list after release.
		scrollyv *= 0.95f;
		scrolly -= scrollyv;
		characterscrollv *= 0.95f;
		characterscrolly -= characterscrollv;
	}

	/// <summary>
	/// Draws the overlays first and then the screen for the current GUIstate. Buttons act only on
	/// the frame they are clicked, and several branches change GUIstate while drawing, so the new
	/// screen appears on the next GUI pass.
	/// </summary>
	public virtual void OnGUI()
	{
		Color tint;
		string leveltitle;
		string resulttext;
		string resultsubtext;
		int savedfontsize;
		if (newintroduction == 1 || newintroduction == 0)
		{
			GUI.color = Color.black;
			tint = GUI.color;
			// Dim overlay at 30% black while the card is shown; at state 0 the alpha is 0.
			tint.a = newintroduction * 0.3f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			GUI.color = Color.white;
			// Dividing deltaTime by timeScale gives roughly real time, so the slide speed does not
			// depend on game speed; the check avoids dividing by zero while paused.
			if (Time.timeScale != 0f)
			{
				newintroductionoffset = Mathf.Lerp(newintroductionoffset, newintroduction, Time.deltaTime / Time.timeScale * 2f);
			}
			GUI.DrawTexture(new Rect(sw / 2f - 300f * sr, sh / 2f - 300f * sr - (1f - newintroductionoffset) * sh, 600f * sr, 600f * sr), leveltex[newintroductionnow]);
		}
		// The card requested after the first level's tutorial appears only once all tutorial steps
		// are clicked through.
		if (newintroduction == 2 && tutorialing == 0)
		{
			newintroduction = 1;
		}
		if (tutorialing != 0)
		{
			displaytutorialobj(tutorialing);
		}
		switch (GUIstate)
		{
		// Tap-to-start screen shown before each run begins.
		case -3:
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[13]);
			if (Mathf.Round(Time.time) % 2 == 0)
			{
				tint = GUI.color;
				tint.a = 0.5f;
				GUI.color = tint;
				GUI.color = Color.green;
			}
			else
			{
				tint = GUI.color;
				tint.a = 1f;
				GUI.color = tint;
				GUI.color = Color.green;
			}
			GUI.Button(new Rect(sw - (150f * sr) * 2f, sh - (150f * sr) * 2f, 150f * sr, 150f * sr), string.Empty, GUIstyle[27]);
			// GUI rects measure y from the top while mpos measures it from the bottom, hence sh -
			// y in the hit test. Holding the pointer on the button starts the run.
			if (Input.GetMouseButton(0))
			{
				if (new Rect(sw - (150f * sr) * 2f, sh - (150f * sr) * 2f, 150f * sr, 150f * sr).Contains(new Vector2(mpos[0].x, sh - mpos[0].y)))
				{
					// SendMessage also reaches this script's own StartGame, which resets
					// coinsadded for the new run.
					gameObject.SendMessage("StartGame", levelnow);
					GUIstate = 2;
				}
			}
			break;
		case -2:
			DisplayLeftRightControl();
			break;
		case -1:
			GUI.color = Color.black;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			GUI.color = new Color(1f, 1f, 1f, cutsceneoffset);
			GUI.DrawTexture(new Rect(sw / 2f - 100f * sr, sh / 2f - 100f * sr, 200f * sr, 200f * sr), tex[1]);
			break;
		// Main menu: the play and character buttons, sound toggles, handedness settings and a
		// level-grid preview, plus Escape to quit.
		case 0:
			GUI.color = color[0];
			tint = GUI.color;
			tint.a = 0.8f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = lerp[0];
			GUI.color = tint;
			GUI.Label(new Rect(0f, sh - 50f * sr, 200f * sr, 50f * sr), versioncode, GUIstyle[12]);
			GUI.DrawTexture(new Rect(sw / 2f - sh / 2f, 0f, sh, sh), tex[2]);
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				Application.Quit();
			}
			if (GUI.Button(new Rect(sw / 2f - 200f * sr, sh / 2f - 0f * sr, 400f * sr, 400f * sr), string.Empty, GUIstyle[0]))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				GUIstate = 1;
				ShowSquareEffect();
				// Slides the level grid in (lerp[0] from 1 to 0) and fades the menu background
				// (lerp[2]).
				StartCoroutine(Lerp(0, 1f, 0f, 2f));
				StartCoroutine(Lerp(2, 1f, 0f, 3f));
			}
			if (GUI.Button(new Rect(sw / 2f - 150f * sr, sh / 2f + 300f * sr, 300f * sr, 300f * sr), string.Empty, GUIstyle[9]))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				// Stops the background demo run while the character list is open.
				gameObject.SendMessage("EndFakeGame");
				GUIstate = 4;
				// Reloads ownership from PlayerPrefs so the list matches the saved state.
				getcharacter();
			}
			Displaymusic();
			ShowConfig(GUIstate);
			// lerp[4] is 0 except right after a handedness choice, when the preview fades out over
			// the menu.
			DisplayFakeLeftRightControl(lerp[4]);
			ShowRateLike(1f);
			GUI.color = color[0] * 0.3f;
			guirotation = (guirotation + 0.1f) % 360f;
			GUI.color = Color.white;
			ShowLevel();
			DisplayNoAdsButton(1f);
			break;
		// Level select: the menu art fades out as lerp[0] goes to 0 while the grid and top bar
		// fade in with lerp[1] * (1 - lerp[0]).
		case 1:
			GUI.color = color[0];
			tint = GUI.color;
			tint.a = lerp[0] * 0.8f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			tint = GUI.color;
			tint.a = (1f - lerp[2]) * 0.8f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = lerp[0];
			GUI.color = tint;
			GUI.DrawTexture(new Rect(sw / 2f - sh / 2f, 0f, sh, sh), tex[12]);
			GUI.Label(new Rect(sw / 2f - 200f * sr, sh / 2f + 0f * sr, 400f * sr, 400f * sr), string.Empty, GUIstyle[0]);
			GUI.Label(new Rect(sw / 2f - 150f * sr, sh / 2f + 300f * sr, 300f * sr, 300f * sr), string.Empty, GUIstyle[9]);
			guirotation = (guirotation + 0.1f) % 360f;
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = 0.3f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(sw / 2f - sh / 2f, 0f, sh, sh), tex[12]);
			GUI.color = Color.grey;
			tint = GUI.color;
			tint.a = lerp[1] * (1f - lerp[0]);
			GUI.color = tint;
			ShowLevel();
			GUI.color = color[0];
			tint = GUI.color;
			tint.a = lerp[1] * (1f - lerp[0]);
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, 120f * sr), tex[0]);
			GUI.color = Color.grey;
			tint = GUI.color;
			tint.a = lerp[1] * (1f - lerp[0]);
			GUI.color = tint;
			if (GUI.Button(new Rect(10f * sr, 10f * sr, 100f * sr, 100f * sr), string.Empty, GUIstyle[6]) || Input.GetKeyDown(KeyCode.Escape))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				// Slides the grid back down before returning to the menu.
				StartCoroutine(Lerp(0, 0f, 1f, 2f));
				GUIstate = 0;
			}
			Showcoin(lerp[1] * (1f - lerp[0]));
			ShowStar(lerp[1] * (1f - lerp[0]));
			ShowStarLeaderboard(lerp[1] * (1f - lerp[0]));
			DisplayNoAdsButton(1f);
			break;
		// In game: the grid keeps fading out with lerp[1], and the pause menu or the pause button
		// is drawn over the running level.
		case 2:
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = lerp[1];
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			ShowLevel();
			GUI.color = Color.white;
			// Pause menu; the game is frozen at timeScale 0 by PauseOrResume.
			if (pausing == 1)
			{
				GUI.color = Color.white;
				tint = GUI.color;
				tint.a = 0.5f;
				GUI.color = tint;
				GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
				GUI.color = new Color(0.3f, 0.3f, 0.3f, 1f);
				GUI.Label(new Rect(sw / 2f - 100f * sr, sh / 2f - 200f * sr, 200f * sr, 100f * sr), "Paused", GUIstyle[2]);
				if (GUI.Button(new Rect(sw / 2f - 50f * sr, sh / 2f + 30f * sr, 100f * sr, 50f * sr), "resume", GUIstyle[3]) || Input.GetKeyDown(KeyCode.Escape))
				{
					if (muteeffect == 0)
					{
						buttonclick.Play();
					}
					PauseOrResume();
				}
				if (GUI.Button(new Rect(sw / 2f - 50f * sr, sh / 2f + 230f * sr, 100f * sr, 50f * sr), "exit", GUIstyle[3]))
				{
					if (muteeffect == 0)
					{
						buttonclick.Play();
					}
					// Exit restores normal time, ends the run without a result screen and brings
					// back the level grid with the background demo.
					Time.timeScale = 1f;
					pausing = 0;
					StartCoroutine(Lerp(1, 0f, 1f, 3f));
					StartCoroutine(Lerp(2, 1f, 0f, 3f));
					gameObject.SendMessage("EndGame", 0);
					GUIstate = 1;
					gameObject.SendMessage("StartFakeGame");
				}
				if (GUI.Button(new Rect(sw / 2f - 50f * sr, sh / 2f + 130f * sr, 100f * sr, 50f * sr), "retry", GUIstyle[3]))
				{
					if (muteeffect == 0)
					{
						buttonclick.Play();
					}
					// GUIstate ends at -3; the earlier assignment to 2 is overwritten later in
					// this same branch.
					GUIstate = 2;
					gameObject.SendMessage("EndGame", 0);
					pausing = 0;
					// Runs resume at timeScale 5, the normal in-game speed that Resume also uses.
					Time.timeScale = 5f;
					gameObject.SendMessage("levelname", getlevelname(levelnow));
					GUIstate = -3;
				}
				Displaymusic();
				ShowConfig(GUIstate);
				DisplayFakeLeftRightControl(lerp[4]);
			}
			else if (pausing == 0)
			{
				GUI.color = Color.white;
				if (GetComponent<GameScript>().playerobj != null)
				{
					float pausex;
					// Right-handed players get the pause button at bottom left, left-handed
					// players at bottom right.
					if (lefthander == 0)
					{
						pausex = 10f * sr;
					}
					else
					{
						pausex = sw - 150f * sr - 10f * sr;
					}
					if (GUI.Button(new Rect(pausex, sh - 150f * sr - 10f * sr, 150f * sr, 150f * sr), string.Empty, GUIstyle[14]))
					{
						if (muteeffect == 0)
						{
							buttonclick.Play();
						}
						PauseOrResume();
					}
				}
			}
			break;
		// Result screen after WinGame or GameOver2, faded in through lerp[3].
		case 3:
			// A loss (nonzero leftpercentage) tints the background redder.
			if (leftpercentage == 0f)
			{
				GUI.color = color[0];
			}
			else
			{
				GUI.color = color[0] + new Color(0.1f, -0.1f, -0.1f, 0f);
			}
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			tint = GUI.color;
			tint.a = lerp[3] * 0.3f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(sw / 2f - sh / 2f, 0f, sh, sh), tex[12]);
			GUI.color = color[0] * 0.5f;
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			GUI.DrawTexture(new Rect(sw / 2f - 250f * sr, sh / 2f - 220f * sr, 500f * sr, 500f * sr), tex[3]);
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = lerp[3] * 0.2f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(sw / 2f - 150f * sr, sh / 2f - 120f * sr, 300f * sr, 300f * sr), charactertex[characterid]);
			leveltitle = null;
			resulttext = null;
			resultsubtext = null;
			savedfontsize = GUIstyle[4].fontSize;
			// Levels show "Lab chapter.level" counting from 1; endless runs show the endless level
			// number and time survived.
			if (levelnow >= 0)
			{
				leveltitle = "Lab " + (levelnames.x + 1f) + "." + (levelnames.y + 1f);
				resulttext = Mathf.Round(100f - showpercentage) + "%";
				resultsubtext = "survived";
			}
			else
			{
				// Endless levels use a negative level value in GameScript, so negating it gives
				// the number shown.
				leveltitle = "Endless lab " + -GetComponent<GameScript>().level;
				resulttext = lefttime.ToString();
				resultsubtext = "sec survived";
				print(endlessnewrecord);
				if (endlessnewrecord == 1)
				{
					GUI.color = Color.red;
					tint = GUI.color;
					tint.a = lerp[3];
					GUI.color = tint;
					GUI.Label(new Rect(sw / 2f - 200f * sr, sh / 2f - 150f * sr, 400f * sr, 100f * sr), "new record", GUIstyle[8]);
				}
			}
			// The title is drawn 1.5 times larger and then restored, since the style is shared
			// with other labels.
			GUIstyle[8].fontSize = (int)(GUIstyle[8].fontSize * 1.5f);
			GUI.color = Color.grey;
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			GUI.Label(new Rect(sw / 2f - 200f * sr, sh / 2f - 350f * sr, 400f * sr, 100f * sr), leveltitle, GUIstyle[8]);
			GUIstyle[8].fontSize = (int)(GUIstyle[8].fontSize / 1.5f);
			GUI.color = color[0] * 0.5f;
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			// showpercentage starts at 100 and eases toward leftpercentage * 100. Example: a loss
			// with per 0.3 settles the label at 100 - 30 = 70%.
			showpercentage = Mathf.Lerp(showpercentage, leftpercentage * 100f, Time.deltaTime);
			GUI.Label(new Rect(sw / 2f - 200f * sr, sh / 2f - 150f * sr, 400f * sr, 100f * sr), resulttext, GUIstyle[4]);
			// Subtitle drawn at 30% of the result font size, then restored from savedfontsize.
			GUIstyle[4].fontSize = (int)(GUIstyle[4].fontSize * 0.3f);
			GUI.color = color[0] * 0.5f;
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			GUI.Label(new Rect(sw / 2f - 200f * sr, sh / 2f + 120f * sr, 400f * sr, 100f * sr), resultsubtext, GUIstyle[4]);
			GUIstyle[4].fontSize = savedfontsize;
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			ShowLeaderboard(lerp[3]);
			Showcoin(lerp[3]);
			// Coin lines appear only when the run earned coins, so regular-level losses
			// (coinsadded reset to 0) show none.
			if (coinsadded != 0)
			{
				coinsaddedlerp = Mathf.Lerp(coinsaddedlerp, coinsadded, Time.deltaTime);
				GUI.Label(new Rect(sw / 2f - 200f * sr, 100f * sr, 400f * sr, 100f * sr), "+" + Mathf.Round(coinsaddedlerp), GUIstyle[15]);
				if (newlevelunlocked == 1)
				{
					GUI.Label(new Rect(sw / 2f - 200f * sr, 130f * sr, 400f * sr, 100f * sr), "first won +20", GUIstyle[15]);
				}
				if (advertised == 0)
				{
					// Round(time * 10) % 5 is 0 for about one tenth of a second in every half
					// second, giving a yellow flash.
					if (Mathf.Round(Time.time * 10f) % 5f == 0f)
					{
						GUI.color = Color.yellow;
					}
					else
					{
						GUI.color = color[0];
					}
					tint = GUI.color;
					tint.a = lerp[3];
					GUI.color = tint;
					GUI.DrawTexture(new Rect(sw / 2f - 210f * sr + 30f * sr, sh / 2f + 400f * sr, 60f * sr, 60f * sr), tex[9]);
					// Shown amount is at least 10 plus 100. Example: coinsadded 14 shows "add 114
					// more coins", and coinsadded 3 clamps up to 10 and shows 110.
					if (GUI.Button(new Rect(sw / 2f - 150f * sr + 30f * sr, sh / 2f + 400f * sr, 300f * sr, 60f * sr), "add " + (Mathf.Clamp(coinsadded, 10, coinsadded) + 100) + " more coins", GUIstyle[13]))
					{
						if (muteeffect == 0)
						{
							buttonclick.Play();
						}
						// The reward is credited in HandleShowResult, which also sets advertised
						// so this button turns into a label.
						ShowAd("rewardedVideo");
					}
				}
				else
				{
					if (Mathf.Round(Time.time * 10f) % 5f == 0f)
					{
						GUI.color = Color.yellow;
					}
					else
					{
						GUI.color = color[0];
					}
					tint = GUI.color;
					tint.a = lerp[3];
					GUI.color = tint;
					GUI.Label(new Rect(sw / 2f - 150f * sr, sh / 2f + 400f * sr, 300f * sr, 60f * sr), "added " + (Mathf.Clamp(coinsadded, 10, coinsadded) + 100) + " coins", GUIstyle[15]);
				}
			}
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			if (GUI.Button(new Rect(sw / 2f - 200f * sr, sh / 2f + 250f * sr, 200f * sr, 100f * sr), "back", GUIstyle[5]))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				// Back to level select with normal time, the grid fading in and the background
				// demo running again.
				Time.timeScale = 1f;
				pausing = 0;
				StartCoroutine(Lerp(1, 0f, 1f, 3f));
				StartCoroutine(Lerp(2, 1f, 0f, 3f));
				GUIstate = 1;
				gameObject.SendMessage("StartFakeGame");
			}
			// Next appears only after a win that is not the last level; otherwise the same spot
			// offers retry.
			if (levelnow + 1 < leveltotal && lefthp > 0)
			{
				if (GUI.Button(new Rect(sw / 2f, sh / 2f + 250f * sr, 200f * sr, 100f * sr), "next", GUIstyle[5]))
				{
					if (muteeffect == 0)
					{
						buttonclick.Play();
					}
					GUIstate = 2;
					levelnow++;
					gameObject.SendMessage("levelname", getlevelname(levelnow));
					newintroductionnow = (int)getlevelname(levelnow).x;
					// The first level of a chapter (index 0 within it) shows the chapter intro
					// card first; any other level goes straight to the tap-to-start screen.
					if (getlevelname(levelnow).y == 0f)
					{
						newintroduction = 1;
					}
					else
					{
						GUIstate = -3;
					}
				}
			}
			else if (GUI.Button(new Rect(sw / 2f, sh / 2f + 250f * sr, 200f * sr, 100f * sr), "retry", GUIstyle[5]))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				GUIstate = 2;
				gameObject.SendMessage("levelname", getlevelname(levelnow));
				GUIstate = -3;
			}
			// A video plays once nextvideo has counted down and no reward video was watched for
			// this result; the counter resets first, so it fires once per countdown.
			if (advertised == 0 && noads == 0 && nextvideo <= 0)
			{
				nextvideo = UnityEngine.Random.Range(4, 5);
				Advertisement.Show("video");
			}
			GUI.color = new Color(1f, 1f, 0.6f, 1f);
			tint = GUI.color;
			tint.a = lerp[3];
			GUI.color = tint;
			// Star count for this result from the remaining health.
			GUI.DrawTexture(new Rect(sw / 2f - 200f * sr, sh / 2f - 300f * sr, 400f * sr, 400f * sr), startex2[GetStar(lefthp)]);
			Displaymusic();
			ShowConfig(GUIstate);
			DisplayFakeLeftRightControl(lerp[4]);
			DisplayNoAdsButton(1f);
			break;
		// Character list with a paid draw button; coins are deducted when the draw starts, before
		// anything is revealed.
		case 4:
			GUI.color = color[0];
			GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
			GUI.color = Color.white;
			tint = GUI.color;
			tint.a = 0.3f;
			GUI.color = tint;
			ShowCharacters(1f);
			GUI.color = color[0];
			tint = GUI.color;
			tint.a = 1f;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0f, 0f, sw, 120f * sr), tex[0]);
			GUI.color = Color.grey;
			if (GUI.Button(new Rect(10f * sr, 10f * sr, 100f * sr, 100f * sr), string.Empty, GUIstyle[6]) || Input.GetKeyDown(KeyCode.Escape))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				GUIstate = 0;
				gameObject.SendMessage("StartFakeGame");
			}
			if (Mathf.Round(Time.time) % 2 == 0)
			{
				GUI.color = Color.white;
			}
			else
			{
				GUI.color = Color.yellow;
			}
			// Greys out the button when coins fall short; clicking it then does nothing.
			if (coins < drawcost)
			{
				GUI.color = Color.grey;
			}
			if (GUI.Button(new Rect(sw - 250f * sr, 30f * sr, 240f * sr, 60f * sr), drawcost + " coins draw", GUIstyle[13]))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				if (coins >= drawcost)
				{
					if (drawAobj != null)
					{
						Destroy(drawAobj);
					}
					if (drawBobj != null)
					{
						Destroy(drawBobj);
					}
					drawcardeffect.active = true;
					drawtabtodraw.active = true;
					drawnew.active = false;
					drawrare.active = false;
					drawlegendary.active = false;
					draweffect.SendMessage("StopParticle");
					draweffect3.SendMessage("StopParticle");
					draweffect4.SendMessage("StopParticle");
					// Roll 0 to 99: above 30 (69 values) picks common, 6 to 30 (25 values) picks
					// rare, 0 to 5 (6 values) picks legendary.
					drawrarity = UnityEngine.Random.Range(0, 100);
					if (drawrarity > 30)
					{
						draweffect.SendMessage("init");
						drawrarity = 0;
					}
					else if (drawrarity > 5)
					{
						draweffect3.SendMessage("init");
						drawrarity = 1;
					}
					else
					{
						draweffect4.SendMessage("init");
						drawrarity = 2;
					}
					drawplayer.SendMessage("init");
					updatecoin(coins - drawcost);
					GUIstate = 5;
				}
			}
			Showcoin(1f);
			DisplayNoAdsButton(1f);
			break;
		// Waits for a new press with the tab graphic flickering, then reveals a character.
		case 5:
		{
			// Tilts the tab to +10 degrees for about a tenth of a second in every half second and
			// to -10 degrees otherwise.
			if (Mathf.Round(Time.time * 10f) % 5f == 0f)
			{
				Quaternion localRotation = drawtabtodraw.transform.localRotation;
				Vector3 eulerAngles = localRotation.eulerAngles;
				eulerAngles.z = 10f;
				localRotation.eulerAngles = eulerAngles;
				drawtabtodraw.transform.localRotation = localRotation;
			}
			else
			{
				Quaternion localRotation = drawtabtodraw.transform.localRotation;
				Vector3 eulerAngles = localRotation.eulerAngles;
				eulerAngles.z = -10f;
				localRotation.eulerAngles = eulerAngles;
				drawtabtodraw.transform.localRotation = localRotation;
			}
			// A new press is a pointer present now but absent last frame, so holding a finger down
			// does not trigger it.
			if (mpos[0] != epos && lmpos[0] == epos)
			{
				if (muteeffect == 0)
				{
					drawcardsound.Play();
				}
				// Draws random indexes until one has the rarity tier rolled earlier.
				for (; ; )
				{
					drawncharacter = UnityEngine.Random.Range(0, charactertex.Length);
					if (characterrare[drawncharacter] == drawrarity)
					{
						break;
					}
				}
				// The "new" badge appears only if the character was not owned before this draw.
				if (characterown[drawncharacter] == 0)
				{
					drawnew.active = true;
				}
				if (characterrare[drawncharacter] == 1)
				{
					drawrare.active = true;
				}
				if (characterrare[drawncharacter] == 2)
				{
					drawlegendary.active = true;
				}
				drawAobj = (GameObject)Instantiate(draweffectA, new Vector3(0f, -0.5f, 0f), Quaternion.identity);
				drawBobj = (GameObject)Instantiate(draweffectB, new Vector3(0f, -0.5f, 0f), Quaternion.identity);
				drawplayer.GetComponent<SpriteRenderer>().sprite = charactersprite[drawncharacter];
				// Ownership is saved right away, before the player leaves the reveal.
				characterown[drawncharacter] = 1;
				savecharacter();
				draweffect2.GetComponent<ParticleSystem>().Play();
				draweffect.SendMessage("triggerme");
				draweffect3.SendMessage("triggerme");
				draweffect4.SendMessage("triggerme");
				drawplayer.SendMessage("triggerme");
				drawtabtodraw.active = false;
				GUIstate = 6;
			}
			break;
		}
		// Shows the drawn character's name; back resets the effects and hides the draw scene.
		case 6:
			GUI.color = Color.white;
			GUI.Label(new Rect(sw / 2f - 400f * sr, sh - 300f * sr, 800f * sr, 65f * sr), charactername[drawncharacter], GUIstyle[16]);
			if (GUI.Button(new Rect(sw / 2f - 100f * sr, sh - 200f * sr, 200f * sr, 65f * sr), "back", GUIstyle[13]))
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				draweffect.SendMessage("init");
				drawplayer.SendMessage("init");
				drawcardeffect.active = false;
				GUIstate = 4;
			}
			break;
		}
	}

	/// <summary>
	/// Gives full alpha to the tutorial sprite whose slot equals id and zero alpha to the others;
	/// slot 0 is skipped.
	/// </summary>
	public virtual void displaytutorialobj(int id)
	{
		int index;
		for (index = 1; index < tutorialobj.Length; index++)
		{
			if (index == id)
			{
				Color shown = tutorialobj[index].GetComponent<SpriteRenderer>().color;
				shown.a = 1f;
				tutorialobj[index].GetComponent<SpriteRenderer>().color = shown;
			}
			else
			{
				Color hidden = tutorialobj[index].GetComponent<SpriteRenderer>().color;
				hidden.a = 0f;
				tutorialobj[index].GetComponent<SpriteRenderer>().color = hidden;
			}
		}
	}

	/// <summary>
	/// Draws one row per character, 250 * sr tall (icon 150 plus 100 spacing), offset by
	/// characterscrolly. Unowned characters are drawn black and have no select button, and the
	/// selected row gets a yellowish tint.
	/// </summary>
	public virtual void ShowCharacters(float alpha)
	{
		int index;
		float iconsize = 150f * sr;
		Color tint;
		for (index = 0; index < charactertex.Length; index++)
		{
			if (characterid == index)
			{
				GUI.color = color[0] * 0.7f + new Color(0.3f, 0.3f, 0f, 1f);
				tint = GUI.color;
				tint.a = alpha * 0.3f;
				GUI.color = tint;
			}
			else
			{
				GUI.color = color[0] * 0.7f;
				tint = GUI.color;
				tint.a = alpha * 0.3f;
				GUI.color = tint;
			}
			if (characterown[index] == 0)
			{
				GUI.color = color[0] * 0f;
				tint = GUI.color;
				tint.a = alpha * 0.3f;
				GUI.color = tint;
			}
			GUI.Label(new Rect(80f * sr, (iconsize + 100f * sr) * index + characterscrolly + 100f * sr - 20f * sr, sw - 160f * sr, iconsize + 40f * sr), string.Empty, GUIstyle[13]);
			// Clicks count only when not dragging, and only for owned characters that are not
			// already selected.
			if (characterid != index && characterown[index] == 1 && GUI.Button(new Rect(sw - 160f * sr - 100f * sr, (iconsize + 100f * sr) * index + characterscrolly + 100f * sr + 100f * sr, iconsize, iconsize - 90f * sr), "Select", GUIstyle[13]) && scrolling == 0)
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				characterid = index;
				savecharacter();
			}
			GUI.color = color[0];
			tint = GUI.color;
			tint.a = alpha;
			GUI.color = tint;
			if (characterown[index] == 0)
			{
				GUI.color = color[0] * 0f;
			}
			else
			{
				GUI.color = Color.white;
			}
			tint = GUI.color;
			tint.a = alpha;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(80f * sr, (iconsize + 100f * sr) * index + characterscrolly + 100f * sr, iconsize, iconsize), charactertex[index]);
			GUI.color = color[0] * 0.3f;
			tint = GUI.color;
			tint.a = alpha;
			GUI.color = tint;
			GUI.Label(new Rect(80f * sr + iconsize + 10f * sr, (iconsize + 100f * sr) * index + characterscrolly + 100f * sr + 40f * sr, sw - 210f * sr - iconsize, iconsize), characterdescription[index], GUIstyle[12]);
			// Rare names are purple and legendary names yellow; commons keep the colour from the
			// description label.
			if (characterrare[index] == 1)
			{
				GUI.color = new Color(0.9f, 0f, 0.9f, 1f);
			}
			else if (characterrare[index] == 2)
			{
				GUI.color = new Color(0.9f, 0.9f, 0f, 1f);
			}
			tint = GUI.color;
			tint.a = alpha;
			GUI.color = tint;
			GUI.Label(new Rect(80f * sr + iconsize + 10f * sr, (iconsize + 100f * sr) * index + characterscrolly + 100f * sr - 30f * sr, sw, iconsize), charactername[index], GUIstyle[11]);
		}
		// After the loop index equals the character count, so this clamp lets the last row scroll
		// to about 300 * sr above the bottom, and the top stops at 100 * sr.
		characterscrolly = Mathf.Clamp(characterscrolly, -((iconsize + 100f * sr) * index - sh + 300f * sr), 100f * sr);
		// Placeholder row drawn after the last character.
		GUI.Label(new Rect(80f * sr, (iconsize + 100f * sr) * index + characterscrolly + 100f * sr - 20f * sr, sw - 160f * sr, iconsize + 40f * sr), "Coming Soon", GUIstyle[2]);
	}

	/// <summary>
	/// Pausing freezes time at once; resuming goes through the Resume countdown instead of
	/// restoring speed directly.
	/// </summary>
	public virtual void PauseOrResume()
	{
		if (pausing == 0)
		{
			Time.timeScale = 0f;
			pausing = 1;
		}
		else
		{
			StartCoroutine(Resume());
		}
	}

	/// <summary>
	/// Counts down three seconds of real time while pausing is 2, writing the rounded remainder to
	/// the counter (2.6 s left shows "3").
	/// </summary>
	public virtual IEnumerator Resume()
	{
		// Real time is used because Time.time does not advance at timeScale 0.
		float waittime = Time.realtimeSinceStartup + 3f;
		pausing = 2;
		while (Time.realtimeSinceStartup < waittime)
		{
			CounterObj.GetComponent<TextMesh>().text = Mathf.Round(waittime - Time.realtimeSinceStartup).ToString();
			yield return null;
		}
		CounterObj.GetComponent<TextMesh>().text = string.Empty;
		// Restores the speed that matches the player's state: 1 while the player's time slow is
		// active, otherwise the normal 5.
		if (GetComponent<GameScript>().playerobj != null)
		{
			if (GetComponent<GameScript>().playerobj.GetComponent<PlayerScript>().timeslowing == 1)
			{
				Time.timeScale = 1f;
			}
			else
			{
				Time.timeScale = 5f;
			}
		}
		pausing = 0;
	}

	/// <summary>
	/// Splash: waits 1 s, fades the logo in over 60 frames, holds 1 s, fades it out, then opens the
	/// handedness screen on first launch or the main menu otherwise.
	/// </summary>
	public virtual IEnumerator CutScene()
	{
		GUIstate = -1;
		cutsceneing = 1;
		int i;
		cutsceneoffset = 0f;
		yield return new WaitForSeconds(1f);
		for (i = 0; i < 60; i++)
		{
			cutsceneoffset = Mathf.Lerp(cutsceneoffset, 1f, Time.deltaTime * 3f);
			yield return null;
		}
		// Snaps to the exact end value, since 60 eased frames only get close to it.
		cutsceneoffset = 1f;
		yield return new WaitForSeconds(1f);
		for (i = 0; i < 60; i++)
		{
			cutsceneoffset = Mathf.Lerp(cutsceneoffset, 0f, Time.deltaTime * 3f);
			yield return null;
		}
		cutsceneoffset = 0f;
		if (!PlayerPrefs.HasKey("lefthander"))
		{
			GUIstate = -2;
		}
		else
		{
			GUIstate = 0;
		}
		// Starts the background demo run behind the menu.
		gameObject.SendMessage("StartFakeGame");
	}

	/// <summary>
	/// Draws a non-interactive copy of the handedness screen faded by alpha. The chosen side's
	/// button grows from sw/2 at alpha 1 to sw at alpha 0, and the button results are ignored.
	/// </summary>
	public virtual void DisplayFakeLeftRightControl(float alpha)
	{
		GUI.color = new Color(0.2f, 0.2f, 0.2f, alpha);
		GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
		// Font size of the shared style is saved and restored around the label.
		int savedfontsize = GUIstyle[4].fontSize;
		GUI.color = new Color(0.7f, 0.7f, 1f, alpha * 0.8f);
		float buttonsize = sw / 2f * (2f - alpha);
		if (lefthander == 1)
		{
			GUI.Button(new Rect(sw / 4f - buttonsize / 2f, sh / 2f - buttonsize / 2f, buttonsize, buttonsize), "Left handed", GUIstyle[19]);
			GUI.color = new Color(1f, 0.7f, 0.7f, alpha * 0.8f);
			GUI.Button(new Rect(sw / 2f, sh / 2f - sw / 4f, sw / 2f, sw / 2f), "Right handed", GUIstyle[19]);
			GUI.color = new Color(0.9f, 0.9f, 0.9f, alpha);
		}
		else
		{
			GUI.Button(new Rect(0f, sh / 2f - sw / 4f, sw / 2f, sw / 2f), "Left handed", GUIstyle[19]);
			GUI.color = new Color(1f, 0.7f, 0.7f, alpha * 0.8f);
			GUI.Button(new Rect(sw * 3 / 4f - buttonsize / 2f, sh / 2f - buttonsize / 2f, buttonsize, buttonsize), "Right handed", GUIstyle[19]);
			GUI.color = new Color(0.9f, 0.9f, 0.9f, alpha);
		}
		GUIstyle[4].fontSize = (int)(70f * sr);
		GUI.Label(new Rect(0f, sh / 2f - 400f * sr, sw, 100f * sr), "This game is an one handed game\nPlease choose your side", GUIstyle[4]);
		GUIstyle[4].fontSize = savedfontsize;
	}

	/// <summary>
	/// Interactive handedness screen: saves the choice, returns to configbackGUIstate and fades out
	/// the preview overlay through lerp[4].
	/// </summary>
	public virtual void DisplayLeftRightControl()
	{
		GUI.color = new Color(0.2f, 0.2f, 0.2f, 1f);
		GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[0]);
		int savedfontsize = GUIstyle[4].fontSize;
		GUI.color = new Color(0.7f, 0.7f, 1f, 0.8f);
		if (GUI.Button(new Rect(0f, sh / 2f - sw / 4f, sw / 2f, sw / 2f), "Left handed", GUIstyle[26]))
		{
			UpdateLeftHander(1);
			// configbackGUIstate is 0 on first launch, so the first choice leads to the main menu.
			GUIstate = configbackGUIstate;
			ShowSquareEffect();
			StartCoroutine(Lerp(4, 1f, 0f, 3f));
		}
		GUI.color = new Color(1f, 0.7f, 0.7f, 0.8f);
		if (GUI.Button(new Rect(sw / 2f, sh / 2f - sw / 4f, sw / 2f, sw / 2f), "Right handed", GUIstyle[19]))
		{
			UpdateLeftHander(0);
			GUIstate = configbackGUIstate;
			ShowSquareEffect();
			StartCoroutine(Lerp(4, 1f, 0f, 3f));
		}
		GUI.color = new Color(0.9f, 0.9f, 0.9f, 1f);
		GUIstyle[4].fontSize = (int)(70f * sr);
		GUI.Label(new Rect(0f, sh / 2f - 400f * sr, sw, 100f * sr), "This game is an one handed game\nPlease choose your side", GUIstyle[4]);
		GUIstyle[4].fontSize = savedfontsize;
	}

	/// <summary>
	/// Settings button in the top-right corner that opens the handedness screen and remembers which
	/// state to return to.
	/// </summary>
	public virtual void ShowConfig(int lastGUIstate)
	{
		if (GUI.Button(new Rect(sw - 100f * sr, 0f, 100f * sr, 100f * sr), string.Empty, GUIstyle[20]))
		{
			GUIstate = -2;
			configbackGUIstate = lastGUIstate;
		}
	}

	public virtual void ShowRateLike(float alpha)
	{
	}

	/// <summary>
	/// Eases lerp[id] from 'from' toward 'to' over 90 frames, then sets it exactly to 'to'. Real
	/// time is used, so fades run at the same pace while paused (timeScale 0) or sped up (5). Two
	/// coroutines on the same id both write it, and the last writer wins each frame.
	/// </summary>
	public virtual IEnumerator Lerp(int id, float from, float to, float speed)
	{
		lerp[id] = from;
		lerptarget[id] = to;
		int i;
		float lasttime = Time.realtimeSinceStartup;
		for (i = 0; i < 90; i++)
		{
			// Each step covers frameTime * speed * 1.5 of the remaining gap. Example: speed 3 at
			// 60 fps moves 7.5% of the gap per frame.
			lerp[id] = Mathf.Lerp(lerp[id], lerptarget[id], (Time.realtimeSinceStartup - lasttime) * speed * 1.5f);
			lasttime = Time.realtimeSinceStartup;
			yield return null;
		}
		lerp[id] = lerptarget[id];
	}

	/// <summary>
	/// Lays out the endless button and every chapter's levels in a centred three-column grid. Row 0
	/// holds the endless button (its title sits at row -1), then each chapter adds a title row plus
	/// one row per three levels; chapter 0 (6 levels) uses rows 1 to 3. levelid counts across
	/// chapters, so levelid - 1 is the global index into levelstar. The whole grid is shifted down
	/// by sh * lerp[0].
	/// </summary>
	public virtual void ShowLevel()
	{
		int index;
		int column;
		int row = 0;
		int levelid = 0;
		float cellsize = 200f * sr;
		int endlessrequirestar;
		int endlessrow;
		Color tint;
		GUI.color = Color.black;
		tint = GUI.color;
		tint.a = lerp[1] * (1f - lerp[0]);
		GUI.color = tint;
		// Endless mode needs 80 stars in total.
		endlessrequirestar = 80;
		endlessrow = 0;
		GUI.Label(new Rect(0f, scrolly + cellsize * (endlessrow - 1) + sh * lerp[0], sw, cellsize), "Endless", GUIstyle[2]);
		GUI.color = Color.white;
		tint = GUI.color;
		tint.a = lerp[1] * (1f - lerp[0]);
		GUI.color = tint;
		if (guitotalstar >= endlessrequirestar)
		{
			if (GUI.Button(new Rect(sw / 2f - cellsize / 2f - cellsize, scrolly + cellsize * endlessrow + sh * lerp[0], cellsize * 3f, cellsize), endlesshighscore + " sec", GUIstyle[1]) && GUIstate == 1 && scrolling == 0)
			{
				if (muteeffect == 0)
				{
					buttonclick.Play();
				}
				GUIstate = 2;
				levelnow = -1;
				StartCoroutine(Lerp(1, 1f, 0f, 3f));
				newintroduction = 3;
				gameObject.SendMessage("EndFakeGame");
				gameObject.SendMessage("levelname", new Vector2(8f, 1f));
				GUIstate = -3;
			}
		}
		else
		{
			GUI.Label(new Rect(sw / 2f - cellsize / 2f - cellsize + 1f * cellsize, scrolly + cellsize * endlessrow + sh * lerp[0] - 10f * sr, cellsize, cellsize), endlessrequirestar.ToString(), GUIstyle[8]);
			GUI.DrawTexture(new Rect(sw / 2f - cellsize / 2f - cellsize + 1f * cellsize, scrolly + cellsize * endlessrow + sh * lerp[0], cellsize, cellsize), tex[6]);
		}
		for (index = 0; index < level.Length; index++)
		{
			row++;
			GUI.color = Color.black;
			tint = GUI.color;
			tint.a = lerp[1] * (1f - lerp[0]);
			GUI.color = tint;
			GUI.Label(new Rect(0f, scrolly + cellsize * row + sh * lerp[0], sw, cellsize), leveltext[index], GUIstyle[2]);
			// Records the chapter of the last title row that is not below the middle of the
			// screen.
			if (!(scrolly + cellsize * row > sh / 2f))
			{
				scrollylevel = index;
			}
			for (column = 0; column < level[index]; column++)
			{
				if (column % 3 == 0)
				{
					row++;
				}
				levelid++;
				GUI.color = Color.white;
				tint = GUI.color;
				tint.a = lerp[1] * (1f - lerp[0]);
				GUI.color = tint;
				// Outside level select the grid is only a numbered preview, with no lock state or
				// buttons.
				if (GUIstate != 1)
				{
					GUI.Label(new Rect(sw / 2f - cellsize / 2f - cellsize + column % 3 * cellsize, scrolly + cellsize * row + sh * lerp[0], cellsize, cellsize), (column + 1).ToString(), GUIstyle[1]);
				}
				else
				{
					// Locked cell: drawn grey at 30% alpha, then colour and alpha are restored for
					// the following labels.
					if (levelstar[levelid - 1] == -1)
					{
						tint = GUI.color;
						tint.r = 0.7f;
						GUI.color = tint;
						tint = GUI.color;
						tint.g = 0.7f;
						GUI.color = tint;
						tint = GUI.color;
						tint.b = 0.7f;
						GUI.color = tint;
						tint = GUI.color;
						tint.a = GUI.color.a * 0.3f;
						GUI.color = tint;
						GUI.Label(new Rect(sw / 2f - cellsize / 2f - cellsize + column % 3 * cellsize, scrolly + cellsize * row + sh * lerp[0], cellsize, cellsize), string.Empty, GUIstyle[1]);
						tint = GUI.color;
						tint.r = 1f;
						GUI.color = tint;
						tint = GUI.color;
						tint.g = 1f;
						GUI.color = tint;
						tint = GUI.color;
						tint.b = 1f;
						GUI.color = tint;
						tint = GUI.color;
						tint.a = GUI.color.a / 0.3f;
						GUI.color = tint;
						// Only chapter first levels have a requirement, so only they show the
						// required star count over a star icon.
						if (levelrequirestar[levelid - 1] != 0)
						{
							GUI.Label(new Rect(sw / 2f - cellsize / 2f - cellsize + column % 3 * cellsize, scrolly + cellsize * row + sh * lerp[0] - 10f * sr, cellsize, cellsize), levelrequirestar[levelid - 1].ToString(), GUIstyle[8]);
							GUI.DrawTexture(new Rect(sw / 2f - cellsize / 2f - cellsize + column % 3 * cellsize, scrolly + cellsize * row + sh * lerp[0], cellsize, cellsize), tex[6]);
						}
					}
					else
					{
						if (GUI.Button(new Rect(sw / 2f - cellsize / 2f - cellsize + column % 3 * cellsize, scrolly + cellsize * row + sh * lerp[0], cellsize, cellsize), (column + 1).ToString(), GUIstyle[1]) && GUIstate == 1 && scrolling == 0)
						{
							if (muteeffect == 0)
							{
								buttonclick.Play();
							}
							GUIstate = 2;
							// Global level index; chapter and column go to the game as the level
							// name.
							levelnow = levelid - 1;
							StartCoroutine(Lerp(1, 1f, 0f, 3f));
							newintroduction = 3;
							newintroductionnow = index;
							gameObject.SendMessage("levelname", new Vector2(index, column));
							gameObject.SendMessage("EndFakeGame");
							// The very first level runs the four-step tutorial and then shows the
							// intro card; other chapter openers show the card at once; all
							// remaining levels go straight to tap-to-start.
							if (levelnow == 0)
							{
								tutorialing = 4;
								newintroduction = 2;
							}
							else if (column == 0)
							{
								newintroduction = 1;
							}
							else
							{
								GUIstate = -3;
							}
						}
						GUI.color = color[0];
						tint = GUI.color;
						tint.a = lerp[1] * 0.7f;
						GUI.color = tint;
						GUI.DrawTexture(new Rect(sw / 2f - cellsize / 2f - cellsize + column % 3 * cellsize, scrolly + cellsize * row + sh * lerp[0] + 70f * sr, cellsize, cellsize), startex[levelstar[levelid - 1]]);
					}
				}
			}
		}
		// Bottom limit keeps the last row plus its star strip on screen; top limit is 300 * sr.
		scrolly = Mathf.Clamp(scrolly, -(cellsize * (row + 1) + 70f * sr - sh), 300f * sr);
	}

	/// <summary>
	/// Loss handler: opens the result screen and pays coins only for endless runs. Example for
	/// endless: level -3 adds 5 * 3 = 15 coins.
	/// </summary>
	public virtual void GameOver2(float per)
	{
		int survivedtime;
		GUIstate = 3;
		StartCoroutine(Lerp(3, 0f, 1f, 3f));
		lefthp = 0;
		leftpercentage = per;
		showpercentage = 100f;
		// Regular levels give no coins on a loss.
		if (levelnow >= 0)
		{
			coinsaddedlerp = 0f;
			coinsadded = 0;
		}
		else
		{
			// Game time runs at timeScale 5, so dividing by 5 converts it to real seconds.
			survivedtime = (int)((Time.time - GetComponent<GameScript>().leveltimer) / 5f);
			coinsadded += 5 * -GetComponent<GameScript>().level;
			updatecoin(coins + coinsadded);
			// Only a strictly higher time counts as a new record and is posted to the leaderboard.
			if (survivedtime > endlesshighscore)
			{
				endlessnewrecord = 1;
				gameObject.SendMessage("UpdateLeaderboard", survivedtime);
			}
			else
			{
				endlessnewrecord = 0;
			}
			Updateendlesshighscore(survivedtime);
		}
		nextvideo--;
		levelnames = getlevelname(levelnow);
		lefttime = Mathf.Round((Time.time - GetComponent<GameScript>().leveltimer) / 5f);
		newlevelunlocked = 0;
		if (muteeffect == 0)
		{
			lossgamesound.Play();
		}
		advertised = 0;
	}

	/// <summary>
	/// Win handler. Example: lefthp 3 on the level with levelnames (1, 2) gives
	/// round(3 * 3 + (1 + 1 + 2 + 1)) = 14 coins, plus 20 on a first clear = 34, and character 13
	/// raises that to round(37.4) = 37. The level's best stars are raised, the next level is
	/// unlocked and the stars are saved.
	/// </summary>
	public virtual void WinGame(int hp)
	{
		if (muteeffect == 0)
		{
			wingamesound.Play();
		}
		GUIstate = 3;
		StartCoroutine(Lerp(3, 0f, 1f, 3f));
		Instantiate(WinEffect, transform.position + new Vector3(0f, 0f, 10f), transform.rotation);
		lefthp = hp;
		leftpercentage = 0f;
		showpercentage = 100f;
		coinsaddedlerp = 0f;
		levelnames = getlevelname(levelnow);
		coinsadded = (int)(coinsadded + Mathf.Round(lefthp * 3f + (levelnames.x + 1f + levelnames.y + 1f)));
		// A level that is unlocked but has no stars yet (0) counts as a first clear.
		if (levelstar[levelnow] == 0)
		{
			coinsadded += 20;
			newlevelunlocked = 1;
		}
		else
		{
			newlevelunlocked = 0;
		}
		if (characterid == 13)
		{
			coinsadded = (int)Mathf.Round(coinsadded * 1.1f);
		}
		updatecoin(coins + coinsadded);
		savethis(levelnow, GetStar(lefthp));
		// savethis only raises values, so this turns a locked -1 into 0 and leaves an earned score
		// as it is.
		savethis(levelnow + 1, 0);
		// Must follow the star update so that the new total can unlock chapter openers.
		checkunlocknewlevel();
		gameObject.SendMessage("UpdateStarLeaderboard", totalstar());
		advertised = 0;
		nextvideo--;
		print("Saved" + levelnow + lefthp);
		saveall();
	}

	/// <summary>
	/// Moves this frame's positions into lmpos, clears all ten slots to epos, then fills slot 0
	/// from the mouse and slots 0 to 9 from touches; a touch overwrites the mouse value in slot 0.
	/// </summary>
	public virtual void Getmpos()
	{
		int index;
		for (index = 0; index < mpos.Length; index++)
		{
			lmpos[index] = mpos[index];
		}
		for (index = 0; index < 10; index++)
		{
			mpos[index] = new Vector2(-10f, -10f);
		}
		if (Input.GetMouseButton(0))
		{
			mpos[0] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		for (index = 0; index < Input.touchCount; index++)
		{
			if (index >= 10)
			{
				break;
			}
			mpos[index] = new Vector2(Input.GetTouch(index).position.x, Input.GetTouch(index).position.y);
		}
	}

	/// <summary>
	/// Three stars for full health; two for at least 60% of maximum rounded; one for any health
	/// left; zero otherwise. Example with maximum 5: 5 gives 3, 3 or 4 give 2, 1 or 2 give 1, 0
	/// gives 0.
	/// </summary>
	public virtual int GetStar(int hp)
	{
		return (hp != tempplayerhpm) ? ((hp >= Mathf.Round(tempplayerhpm * 0.6f)) ? 2 : ((hp >= 1) ? 1 : 0)) : 3;
	}

	/// <summary>
	/// Fills levelstar from the "SaveData" string, one slash-separated value per level in index
	/// order. Empty entries keep the current value. Without a saved string it creates a fresh one
	/// through initall.
	/// </summary>
	public virtual void getall()
	{
		string text = null;
		int index;
		if (PlayerPrefs.HasKey("SaveData"))
		{
			text = PlayerPrefs.GetString("SaveData");
			if (text.IndexOf("/") != -1)
			{
				string[] stars = text.Split('/');
				for (index = 0; index < stars.Length; index++)
				{
					if (!string.IsNullOrEmpty(stars[index]))
					{
						levelstar[index] = UnityBuiltins.parseInt(stars[index]);
					}
				}
			}
			guitotalstar = totalstar();
		}
		else
		{
			initall();
		}
	}

	/// <summary>
	/// Fresh progress: level 0 unlocked with no stars and every other level locked, saved as
	/// "0/-1/-1/...".
	/// </summary>
	public virtual void initall()
	{
		int index;
		string text = string.Empty;
		levelstar[0] = 0;
		text += levelstar[0];
		for (index = 1; index < levelstar.Length; index++)
		{
			levelstar[index] = -1;
			text += "/";
			text += levelstar[index];
		}
		PlayerPrefs.SetString("SaveData", text);
	}

	/// <summary>
	/// Writes every levelstar entry as one slash-separated string, the format getall reads back.
	/// </summary>
	public virtual void saveall()
	{
		int index;
		string text = string.Empty;
		for (index = 0; index < levelstar.Length; index++)
		{
			if (index != 0)
			{
				text += "/";
			}
			text += levelstar[index];
		}
		PlayerPrefs.SetString("SaveData", text);
	}

	/// <summary>
	/// Writes a save string that marks every level unlocked with no stars, sets the displayed total
	/// to 100 (above the endless threshold of 80) and marks every character owned.
	/// </summary>
	public virtual void UnlockAll()
	{
		int index;
		string text = string.Empty;
		guitotalstar = 100;
		for (index = 0; index < levelstar.Length; index++)
		{
			if (index != 0)
			{
				text += "/";
			}
			text += "0";
		}
		PlayerPrefs.SetString("SaveData", text);
		for (index = 0; index < characterown.Length; index++)
		{
			characterown[index] = 1;
		}
		savecharacter();
	}

	/// <summary>
	/// Stores a score only if it beats the current value; since locked is -1, star 0 also works as
	/// an unlock.
	/// </summary>
	public virtual void savethis(int level, int star)
	{
		if (levelstar[level] < star)
		{
			levelstar[level] = star;
		}
		print("really saved" + level + "," + star + "," + levelstar[level]);
	}

	/// <summary>
	/// Converts a global level index to (chapter, index within chapter) by subtracting chapter
	/// sizes. Example: 14 minus 6 gives 8, minus 6 gives 2, and 2 is below 9, so the result is (2,
	/// 2). Negative input (endless) returns (8, -1).
	/// </summary>
	public virtual Vector2 getlevelname(int levelnow)
	{
		int index;
		Vector2 result = new Vector2();
		if (levelnow < 0)
		{
			result = new Vector2(8f, -1f);
		}
		else
		{
			for (index = 0; index < level.Length; index++)
			{
				if (levelnow - level[index] >= 0)
				{
					levelnow -= level[index];
					continue;
				}
				break;
			}
			result = new Vector2(index, levelnow);
		}
		return result;
	}

	/// <summary>
	/// Sums only positive entries, so locked levels (-1) do not reduce the total.
	/// </summary>
	public virtual int totalstar()
	{
		int index;
		int total = 0;
		for (index = 0; index < levelstar.Length; index++)
		{
			if (levelstar[index] > 0)
			{
				total += levelstar[index];
			}
		}
		return total;
	}

	/// <summary>
	/// Recomputes the star total and unlocks each still-locked chapter opener whose requirement it
	/// now meets.
	/// </summary>
	public virtual void checkunlocknewlevel()
	{
		guitotalstar = totalstar();
		int index;
		for (index = 0; index < levelrequirestar.Length; index++)
		{
			if (levelrequirestar[index] != 0 && guitotalstar >= levelrequirestar[index] && levelstar[index] == -1)
			{
				levelstar[index] = 0;
			}
		}
	}

	/// <summary>
	/// Puts a requirement at each chapter boundary equal to the number of levels before it.
	/// Example: after chapter 0 (6 levels), index 6 needs 6 stars, and after chapter 1, index 12
	/// needs 12. The last boundary writes index 114, the extra slot.
	/// </summary>
	public virtual void setlevelrequirestar()
	{
		int index;
		int chapterstart = 0;
		for (index = 0; index < level.Length; index++)
		{
			chapterstart += level[index];
			levelrequirestar[chapterstart] = chapterstart;
		}
	}

	/// <summary>
	/// Saves ownership as a comma-separated list in character order, together with the selected
	/// character.
	/// </summary>
	public virtual void savecharacter()
	{
		int index;
		string text = string.Empty;
		for (index = 0; index < charactertex.Length; index++)
		{
			if (index != 0)
			{
				text += ",";
			}
			text += characterown[index];
		}
		PlayerPrefs.SetString("charactersave", text);
		PlayerPrefs.SetInt("characterid", characterid);
	}

	/// <summary>
	/// Loads ownership from the saved list; characters beyond the saved list's length start
	/// unowned. Without a save, only character 0 is owned and it is selected.
	/// </summary>
	public virtual void getcharacter()
	{
		int index;
		if (PlayerPrefs.HasKey("charactersave"))
		{
			string[] owned = PlayerPrefs.GetString("charactersave").Split(',');
			for (index = 0; index < owned.Length; index++)
			{
				characterown[index] = UnityBuiltins.parseInt(owned[index]);
			}
			for (; index < charactertex.Length; index++)
			{
				characterown[index] = 0;
			}
			characterid = PlayerPrefs.GetInt("characterid");
		}
		else
		{
			for (index = 0; index < charactertex.Length; index++)
			{
				characterown[index] = 0;
			}
			characterown[0] = 1;
			characterid = 0;
		}
	}

	/// <summary>
	/// Draws the coin icon and balance at the top centre; the number eases toward coins at a rate
	/// of 2 per second.
	/// </summary>
	public virtual void Showcoin(float alpha)
	{
		GUI.color = Color.white;
		Color tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		GUI.DrawTexture(new Rect(sw / 2f + 10f * sr, 25f * sr, 60f * sr, 60f * sr), tex[7]);
		GUI.color = Color.yellow;
		tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		coinslerp = Mathf.Lerp(coinslerp, coins, Time.deltaTime * 2f);
		GUI.Label(new Rect(sw / 2f - 240f * sr, 0f, 240f * sr, 120f * sr), Mathf.Round(coinslerp).ToString(), GUIstyle[7]);
	}

	/// <summary>
	/// Sets the balance and saves it under "Coin" at once.
	/// </summary>
	public virtual void updatecoin(int nc)
	{
		coins = nc;
		PlayerPrefs.SetInt("Coin", coins);
	}

	public virtual void getcoin()
	{
		if (PlayerPrefs.HasKey("Coin"))
		{
			coins = PlayerPrefs.GetInt("Coin");
		}
		else
		{
			coins = 0;
		}
	}

	/// <summary>
	/// Two toggles at top left: the first mutes effects (the click sound plays only once unmuted),
	/// the second stops or restarts the music. Each toggle saves both flags, and a muted toggle
	/// gets the tex[8] overlay.
	/// </summary>
	public virtual void Displaymusic()
	{
		float buttonsize = 80f * sr;
		if (GUI.Button(new Rect(10f * sr, 10f * sr, buttonsize, buttonsize), string.Empty, GUIstyle[17]))
		{
			muteeffect = 1 - muteeffect;
			if (muteeffect == 0)
			{
				buttonclick.Play();
			}
			savemusic();
		}
		if (GUI.Button(new Rect(10f * sr + 20f * sr + buttonsize, 10f * sr, buttonsize, buttonsize), string.Empty, GUIstyle[18]))
		{
			mutemusic = 1 - mutemusic;
			if (mutemusic == 1)
			{
				bgm.Stop();
			}
			else
			{
				bgm.Play();
			}
			savemusic();
			if (muteeffect == 0)
			{
				buttonclick.Play();
			}
		}
		if (muteeffect == 1)
		{
			GUI.DrawTexture(new Rect(10f * sr, 10f * sr, buttonsize, buttonsize), tex[8]);
		}
		if (mutemusic == 1)
		{
			GUI.DrawTexture(new Rect(10f * sr + 10f * sr + buttonsize, 10f * sr, buttonsize, buttonsize), tex[8]);
		}
	}

	/// <summary>
	/// Missing keys leave the current values, which are the inspector defaults on first launch.
	/// </summary>
	public virtual void getmusic()
	{
		if (PlayerPrefs.HasKey("muteeffect"))
		{
			muteeffect = PlayerPrefs.GetInt("muteeffect");
		}
		if (PlayerPrefs.HasKey("mutemusic"))
		{
			mutemusic = PlayerPrefs.GetInt("mutemusic");
		}
	}

	public virtual void savemusic()
	{
		PlayerPrefs.SetInt("muteeffect", muteeffect);
		PlayerPrefs.SetInt("mutemusic", mutemusic);
	}

	/// <summary>
	/// Message handler that stores the player's maximum health for GetStar.
	/// </summary>
	public virtual void UpdateHealthm(int nhp)
	{
		tempplayerhpm = nhp;
	}

	/// <summary>
	/// Plays the rewarded video of the result screen; HandleShowResult receives how it ended.
	/// </summary>
	public virtual void ShowAd(string placement)
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(placement, options);
	}

	/// <summary>
	/// Result callback for a rewarded video: a finished view credits the amount that the offer
	/// shows (coinsadded, at least 10, plus 100) and turns the result-screen offer into an "added"
	/// label; skipped or failed views are only logged.
	/// </summary>
	public virtual void HandleShowResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			updatecoin(coins + Mathf.Clamp(coinsadded, 10, coinsadded) + 100);
			advertised = 1;
		}
		else if (result == ShowResult.Skipped)
		{
			Debug.Log("The ad was skipped before reaching the end.");
		}
		else if (result == ShowResult.Failed)
		{
			Debug.LogError("The ad failed to be shown.");
		}
	}

	/// <summary>
	/// Message handler (also reached by this script's own StartGame message) that clears the
	/// previous run's earnings.
	/// </summary>
	public virtual void StartGame(int level)
	{
		coinsadded = 0;
	}

	/// <summary>
	/// Loads the endless best or stores 0 on first launch.
	/// </summary>
	public virtual void Initendlesshighscore(int nscore)
	{
		if (PlayerPrefs.HasKey("endlesshighscore"))
		{
			endlesshighscore = PlayerPrefs.GetInt("endlesshighscore");
		}
		else
		{
			PlayerPrefs.SetInt("endlesshighscore", 0);
		}
	}

	/// <summary>
	/// Keeps the best only when the new score is strictly higher.
	/// </summary>
	public virtual void Updateendlesshighscore(int nscore)
	{
		if (nscore > endlesshighscore)
		{
			endlesshighscore = nscore;
			PlayerPrefs.SetInt("endlesshighscore", nscore);
		}
	}

	/// <summary>
	/// Leaves lefthander at its default (0, right-handed) when no choice is saved; CutScene uses
	/// the same key to decide whether to ask.
	/// </summary>
	public virtual void InitLeftHander(int nh)
	{
		if (PlayerPrefs.HasKey("lefthander"))
		{
			lefthander = PlayerPrefs.GetInt("lefthander");
		}
	}

	public virtual void UpdateLeftHander(int nh)
	{
		lefthander = nh;
		PlayerPrefs.SetInt("lefthander", nh);
	}

	/// <summary>
	/// Spawns the square burst effect at the world origin.
	/// </summary>
	public virtual void ShowSquareEffect()
	{
		Instantiate(draweffectA, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// True when every character is owned.
	/// </summary>
	public virtual bool checkallunlocked()
	{
		int index;
		for (index = 0; index < characterown.Length; index++)
		{
			if (characterown[index] == 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Star icon and total stars drawn at the top right of level select.
	/// </summary>
	public virtual void ShowStar(float alpha)
	{
		GUI.color = color[0] * 0.3f;
		Color tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		GUI.DrawTexture(new Rect(sw - 100f * sr, 0f * sr, 100f * sr, 100f * sr), tex[4]);
		GUI.color = color[0];
		tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		GUI.Label(new Rect(sw - 300f * sr, 0f * sr, 200f * sr, 100f * sr), guitotalstar.ToString(), GUIstyle[7]);
	}

	/// <summary>
	/// Opens the leaderboard through another component's ShowLeaderboardUIopen handler.
	/// </summary>
	public virtual void ShowLeaderboard(float alpha)
	{
		GUI.color = Color.white;
		Color tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		if (GUI.Button(new Rect(sw / 2f - 50f * sr, sh / 2f - 450f * sr, 100f * sr, 100f * sr), string.Empty, GUIstyle[22]))
		{
			gameObject.SendMessage("ShowLeaderboardUIopen", 0);
		}
	}

	public virtual void ShowLeaderboard2(float alpha)
	{
		GUI.color = Color.white;
		Color tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		if (GUI.Button(new Rect(sw - 330f * sr, 20f * sr, 80f * sr, 80f * sr), string.Empty, GUIstyle[22]))
		{
			gameObject.SendMessage("ShowLeaderboardUIopen", 0);
		}
	}

	/// <summary>
	/// Opens the star-total leaderboard through another component's ShowStarLeaderboardUIopen
	/// handler.
	/// </summary>
	public virtual void ShowStarLeaderboard(float alpha)
	{
		GUI.color = Color.white;
		Color tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		if (GUI.Button(new Rect(sw - 80f * sr, 130f * sr, 80f * sr, 80f * sr), string.Empty, GUIstyle[22]))
		{
			gameObject.SendMessage("ShowStarLeaderboardUIopen", 0);
		}
	}

	/// <summary>
	/// Shown only while noads is 0; a click asks another component to start the BuyNoAds purchase.
	/// </summary>
	public virtual void DisplayNoAdsButton(float alpha)
	{
		GUI.color = Color.white;
		Color tint = GUI.color;
		tint.a = alpha;
		GUI.color = tint;
		if (noads == 0 && GUI.Button(new Rect(0f * sr, sh - 150f * sr, 100f * sr, 100f * sr), string.Empty, GUIstyle[25]))
		{
			gameObject.SendMessage("BuyNoAds");
		}
	}

	/// <summary>
	/// Message handler that switches ads off: it hides the no-ads button and stops the
	/// result-screen video.
	/// </summary>
	public virtual void UpdateAds()
	{
		noads = 1;
	}

	public virtual void InitAds()
	{
		noads = 1;
		if (PlayerPrefs.HasKey("NoAds"))
		{
			noads = 1;
		}
	}
}
