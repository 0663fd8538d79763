/*
 * Runs the rounds of the game from one component that polls timers in Update and keeps its mode in
 * leveling. StartGame and StartFakeGame each build a fresh spawnparent, create a player and switch
 * the mode. Update then starts spawn coroutines when spawntimer passes, drops coins and hearts,
 * and redraws the timer bar and counter. A real round runs at Time.timeScale 5, and every duration
 * is multiplied by timescaleconstant (5) to match, so one shown second is five game seconds.
 * EndGame, or EndFakeGame for the demo, stops the spawning, resets the time scale and destroys
 * spawnparent together with everything parented to it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Values stay in force between rounds, so each start method must reset the ones it relies on
/// before it sets leveling. Level numbers of 0 and above index the scripted tables, and negative
/// numbers select endless mode.
/// </summary>
[System.Serializable]
public class GameScript : MonoBehaviour
{
    //player number
    public int playerid;

    //level
    public int level;
    /// <summary>
    /// Each entry is a list of spawn groups separated by '/'. Each group is "delay,enemy
    /// id,amount,interval", with the delay and interval in shown seconds; Copydata parses the entry
    /// into levelspawndata.
    /// </summary>
    public string[] leveldata;
    /// <summary>
    /// Length of each scripted level in shown seconds; Totaltime multiplies it by
    /// timescaleconstant.
    /// </summary>
    public float[] leveltimes;
    [HideInInspector]
    public float leveltimer;
    /// <summary>
    /// Length of the current scripted level in game seconds (leveltimes entry × 5), used as the
    /// divisor for the timer bar.
    /// </summary>
    private float leveltime;
    /// <summary>
    /// Game time at which Update starts the next spawn group. A value of -1 means the script has no
    /// groups left.
    /// </summary>
    private float spawntimer;
    /// <summary>
    /// One Vector4 per group: x delay, y enemy id, z amount, w interval.
    /// </summary>
    private Vector4[] levelspawndata;
    /// <summary>
    /// Index of the group that SpawnNew starts next.
    /// </summary>
    private int leveltimecounter;
    /// <summary>
    /// Camera background colours, indexed by the group number that levelname receives.
    /// </summary>
    public Color[] levelcolor;
    private int levelgroupname;
    private int levelgrouplv;

    //assets
    public GameObject[] enemy;
    public GameObject[] player;
    public GameObject fakeplayer;
    public GameObject emptyEnemy;
    public float distance;
    public GUIStyle[] GUIstyle;
    public Texture[] tex;

    //+
    public GameObject coinobj;
    public GameObject coineffect;
    public GameObject enemycoineffect;
    public GameObject heartobj;
    public GameObject hearteffect;

    //effect
    public GameObject endgameeffectwin;
    public GameObject endgameeffectloss;
    public GameObject startgameeffect;
    public GameObject effectendlessnewrecord;
    /// <summary>
    /// Next game time at which the demo round spawns a random enemy.
    /// </summary>
    private float fakespawntimer = 0;
    private float fakespawninterval = 1;

    //GUI
    private int GUIstate;
    private int leveling;//0 idle 1 playing 2 fake

    //spawner
    private GameObject spawner;
    [HideInInspector]
    public GameObject spawnparent;
    [HideInInspector]
    public GameObject playerobj;

    //GUI
    private GameObject GUIleveltimer;
    private GameObject GUIleveltimerword;
    private GameObject GUILevelShow;

    //timescale constant
    private int timescalefactor;
    /// <summary>
    /// Converts shown seconds to game seconds, matching the time scale of 5 that StartGame sets.
    /// </summary>
    private int timescaleconstant = 5;
    private GameObject guiLastCounter;
    /// <summary>
    /// Next game time at which the big counter may update and pulse again.
    /// </summary>
    private float lastcountertimer;

    //endlesslevelsetting
    private float endlesstimeroffset;
    private float endlessleveltime;

    //+
    private float coinspawntimer = 0;
    /// <summary>
    /// Highest enemy id (exclusive) for each endless stage, indexed by -level. The table skips 4,
    /// so at stage 4 the pool grows from ids 0–2 to ids 0–4 in one step.
    /// </summary>
    private int[] endlesslevelfix;

    //--------------------
    //levelspawner
    //  delay
    //      enemy id
    //      spawnamount
    //      spawninterval
    //--------------------

    // Use this for initialization
    void Start()
    {
        int i = -1;

        //setting level
        leveltimes = new float[300];
        leveldata = new string[300];
        // Once -level reaches the length of this table, Update keeps using the last value and adds
        // extra enemies instead.
        endlesslevelfix = new int[12];
        i++; endlesslevelfix[i] = 0;
        i++; endlesslevelfix[i] = 1;
        i++; endlesslevelfix[i] = 2;
        i++; endlesslevelfix[i] = 3;
        i++; endlesslevelfix[i] = 5;
        i++; endlesslevelfix[i] = 6;
        i++; endlesslevelfix[i] = 7;
        i++; endlesslevelfix[i] = 8;
        i++; endlesslevelfix[i] = 9;
        i++; endlesslevelfix[i] = 10;
        i++; endlesslevelfix[i] = 11;
        i++; endlesslevelfix[i] = 12;


        i = -1;

        // Worked example: 2 shown seconds after the start, 3 of enemy 0 spawn about 5 s apart
        // (each wait is 5×5×0.7–1.3 game seconds). About 10 s later, 5 more of enemy 0 follow
        // about 4 s apart, all within a 20-second level.
        i++; leveltimes[i] = 20; leveldata[i] = "0,0,3,5/10,0,5,4";
        i++; leveltimes[i] = 20; leveldata[i] = "0,0,3,0/10,0,5,3";
        i++; leveltimes[i] = 20; leveldata[i] = "0,3,1,0/5,3,2,0/5,0,3,5";
        i++; leveltimes[i] = 20; leveldata[i] = "0,0,5,3/10,3,5,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,3,4,0/8,0,4,3/5,3,4,5/5,0,5,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,0,8,3/10,3,5,3";
        i++; leveltimes[i] = 20; leveldata[i] = "0,1,3,5/10,1,3,4";
        i++; leveltimes[i] = 20; leveldata[i] = "0,1,4,5/10,0,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,4,0/5,0,5,5/15,1,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,5,5/0,3,5,6/15,0,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,5,4/10,1,5,4";
        i++; leveltimes[i] = 30; leveldata[i] = "0,1,2,0/5,1,2,0/0,0,2,0/5,3,1,0/0,1,1,0/0,0,3,0/5,1,3,0/5,1,3,0/5,3,3,1";
        i++; leveltimes[i] = 20; leveldata[i] = "0,2,3,6/15,2,3,5";
        i++; leveltimes[i] = 20; leveldata[i] = "0,2,3,5/5,0,3,5/10,2,1,0";
        i++; leveltimes[i] = 20; leveldata[i] = "0,2,3,5/5,3,3,3/9,2,2,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,2,5,5/0,0,3,3/10,3,3,5/20,0,3,3";
        i++; leveltimes[i] = 20; leveldata[i] = "0,2,2,0/5,2,2,0/5,1,1,0/5,2,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,3,5/5,2,2,0/10,2,2,0/5,1,2,2";
        i++; leveltimes[i] = 20; leveldata[i] = "0,4,1,0/5,4,10,1.5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,3,3,0/3,4,8,3/10,0,5,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,4,4,2/5,0,3,5/5,1,4,5/5,2,4,5/5,4,3,0";
        i++; leveltimes[i] = 20; leveldata[i] = "0,5,3,8/10,5,3,3";
        i++; leveltimes[i] = 20; leveldata[i] = "0,5,3,5/0,0,3,3/10,1,2,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,5,3/3,0,5,4/12,2,3,4/0,5,3,4";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,4,0/5,1,4,4/5,5,3,0/5,0,4,4";
        i++; leveltimes[i] = 25; leveldata[i] = "0,2,2,0/0,5,6,4/5,3,3,5/5,4,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,3,0/0,0,3,0/5,5,3,0/5,3,6,3/10,5,3,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,2,2/0,5,4,3/5,0,4,3/10,5,3,0/5,0,3,3/0,3,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,3,15,3/0,5,15,2";
        i++; leveltimes[i] = 30; leveldata[i] = "0,0,5,3/5,5,8,3/0,0,3,3/5,3,5,3/0,0,3,3/5,3,3,3/0,0,3,3/5,1,3,3/5,5,4,0";
        i++; leveltimes[i] = 20; leveldata[i] = "0,6,3,6/10,6,2,4";
        i++; leveltimes[i] = 20; leveldata[i] = "0,6,2,0/5,0,4,3/5,6,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,2,0/0,3,2,0/5,0,3,3/10,6,3,4/0,0,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,3,0/5,6,5,4/10,6,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,5,5/5,1,2,0/5,0,2,0/5,1,2,0/5,3,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,3,4,0/3,6,3,3/7,3,4,0/3,5,5,4/7,3,2,0/5,6,3,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,2,2,0/5,6,2,8/5,2,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,5,5/15,5,5,3/0,2,3,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,5,5/0,1,5,5/10,2,3,5/0,0,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,4,0/3,5,3,0/5,5,3,0/5,6,4,0/5,5,5,3/5,6,5,0";
        i++; leveltimes[i] = 30; leveldata[i] = "0,5,6,3/5,6,2,1/5,1,2,1/5,2,3,5/5,0,5,4/5,6,5,4";
        i++; leveltimes[i] = 30; leveldata[i] = "0,5,3,5/0,1,5,15/0,2,5,15/0,3,5,15/0,4,5,15/0,6,5,15";
        i++; leveltimes[i] = 20; leveldata[i] = "0,7,3,6/10,7,3,4";
        i++; leveltimes[i] = 20; leveldata[i] = "0,0,5,3/10,7,2,4";
        i++; leveltimes[i] = 25; leveldata[i] = "0,0,6,4/10,7,2,5/5,3,3,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,5,5/5,7,2,8/5,1,3,5/5,7,2,4";
        i++; leveltimes[i] = 25; leveldata[i] = "0,7,3,5/5,0,5,3/5,1,5,3/5,0,3,3/5,7,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,3,4,0/5,7,3,10/5,3,4,0/5,3,4,0/5,3,5,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,7,1,0/0,2,5,5/5,4,5,5/10,7,3,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,2,3,0/5,7,2,0/5,0,3,0/5,1,3,5/0,7,3,5/5,2,3,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,5,3,0/5,7,3,3/5,0,3,3/5,5,4,0/5,2,2,0/5,7,3,3/0,5,3,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,5,2,0/0,7,2,0/5,6,3,5/5,0,3,5/5,5,3,0/5,3,3,3/5,7,3,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,6,5,2/5,5,3,0/5,6,6,3/5,7,3,4/10,2,3,0";
        i++; leveltimes[i] = 30; leveldata[i] = "0,7,2,0/5,6,2,0/5,5,2,0/0,4,2,0/5,3,2,0/5,2,3,0/5,1,3,0/0,0,3,0";
        i++; leveltimes[i] = 20; leveldata[i] = "0,8,3,5/10,8,3,4";
        i++; leveltimes[i] = 20; leveldata[i] = "0,8,5,4/10,0,5,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,0,3,0/5,8,3,5/5,5,3,3/5,0,3,5/5,8,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,8,5,5/5,1,2,0/5,1,2,0/5,1,2,0/5,6,3,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,3,0/5,8,2,0/5,0,3,3/5,1,3,5/5,8,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,5,5/0,8,5,5/10,1,5,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,3,0/5,8,3,0/5,5,3,0/5,0,5,3/5,8,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,7,3/0,6,3,3/10,8,4,2/10,5,5,3/0,0,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,8,3,0/5,8,10,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,3,3/5,7,3,3/5,5,2,4/5,8,4,4/5,3,4,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,7,4,4/5,8,4,4/5,3,5,0/5,8,4,4/5,0,3,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,8,3,0/5,2,3,6/5,8,2,0/5,8,3,0/5,2,1,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,2,3,0/5,1,2,0/5,8,3,5/5,2,3,5/5,8,3,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,2,1,0/5,2,2,0/5,2,3,0/5,2,4,0/5,2,5,0/5,3,6,0";
        i++; leveltimes[i] = 30; leveldata[i] = "0,3,4,0/5,8,3,4/5,2,5,3/5,6,5,3/5,7,3,5/5,4,3,1";
        i++; leveltimes[i] = 20; leveldata[i] = "0,9,2,5/10,9,3,4";
        i++; leveltimes[i] = 20; leveldata[i] = "0,0,3,5/5,9,3,4/5,0,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,9,3,1/5,0,5,3/5,9,4,4/5,3,2,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,0,3,3/5,9,4,5/5,6,4,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,3,1/5,0,4,1/5,9,4,5/5,3,3,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,3,5,1/5,6,3,1/5,9,2,0/5,9,2,0/5,9,2,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,9,3,0/5,1,4,5/5,9,3,0/5,6,2,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,3,1/0,9,2,1/5,9,3,3/5,1,5,4/5,5,3,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,4,1/5,5,4,1/0,9,4,3/5,1,3,1/5,6,2,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,8,2,0/5,9,5,4/5,6,2,5/5,1,3,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,7,3,8/0,8,3,8/0,9,5,5";
        i++; leveltimes[i] = 25; leveldata[i] = "0,7,3,3/5,9,3,5/5,1,3,5/5,0,3,3/5,5,3,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,2,5,5/0,9,6,4/20,4,4,0/0,9,3,2";
        i++; leveltimes[i] = 30; leveldata[i] = "0,2,3,0/5,6,2,0/5,7,2,0/5,9,5,3/5,2,5,4";
        i++; leveltimes[i] = 35; leveldata[i] = "0,9,1,0/3,9,2,0/5,9,3,0/5,9,4,1/5,9,5,1/5,9,6,1/5,9,7,1";
        i++; leveltimes[i] = 20; leveldata[i] = "0,10,3,0/5,10,8,3/5,10,5,2";
        i++; leveltimes[i] = 20; leveldata[i] = "0,10,5,1/0,10,6,4/5,0,3,3/5,3,5,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,10,10,3/5,10,3,1/5,0,3,3/0,10,3,3/5,3,4,0/5,0,3,4";
        i++; leveltimes[i] = 25; leveldata[i] = "0,10,10,3/5,0,5,2/5,6,2,0/5,10,5,2/3,0,3,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,10,10,2.5/5,6,2,0/5,0,5,0/10,6,3,0/0,10,3,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,10,10,2.5/5,6,3,5/5,0,5,4/5,10,5,3/5,1,3,3";
        i++; leveltimes[i] = 25; leveldata[i] = "0,5,5,0/0,10,10,2.5/5,5,10,3/10,10,5,2/5,5,4,0";
        i++; leveltimes[i] = 25; leveldata[i] = "0,1,5,2/5,5,5,2/5,10,10,3/5,1,3,4/5,5,3,2/0,10,3,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,6,3,5/5,10,5,3/5,1,3,4/0,6,3,5/5,10,5,2/5,1,2,0";
        i++; leveltimes[i] = 30; leveldata[i] = "0,8,2,0/0,10,3,2/5,0,8,2/5,0,8,2/5,10,7,2/5,0,8,2";
        i++; leveltimes[i] = 30; leveldata[i] = "0,10,10,2.5/0,7,3,5/5,1,5,3/5,5,3,0/5,8,2,2/5,10,10,1";
        i++; leveltimes[i] = 30; leveldata[i] = "0,10,10,2.5/5,7,4,3/5,3,6,1/5,8,3,5/5,9,5,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,2,3,3/0,10,3,3/5,10,8,3/0,2,5,3/10,4,5,3/5,10,8,2";
        i++; leveltimes[i] = 30; leveldata[i] = "0,9,3,3/0,10,15,2/5,9,8,3/5,2,7,4";
        i++; leveltimes[i] = 45; leveldata[i] = "0,10,20,2/4,9,2,10/4,8,2,9/4,7,2,8/4,6,2,7/4,5,3,6/4,4,4,5/4,3,5,4/4,2,6,3/4,1,7,2/4,1,8,1";
        i++; leveltimes[i] = 20; leveldata[i] = "0,11,4,3/10,11,8,2";
        i++; leveltimes[i] = 25; leveldata[i] = "0,11,7,3/5,0,4,0/5,11,3,5";
        i++; leveltimes[i] = 30; leveldata[i] = "0,11,2,0/0,3,10,3/5,11,2,0/5,11,2,0";
        i++; leveltimes[i] = 30; leveldata[i] = "0,10,6,5/0,11,4,0/5,0,7,4/5,11,4,0/5,11,3,5/0,0,5,3";
        i++; leveltimes[i] = 30; leveldata[i] = "0,10,10,3/0,11,10,3/10,0,7,3/5,3,7,3";
        i++; leveltimes[i] = 35; leveldata[i] = "0,11,2,0/5,11,3,0/5,11,4,0/5,11,5,0/5,11,6,2/10,11,7,2";
        i++; leveltimes[i] = 35; leveldata[i] = "0,1,3,0/5,11,4,0/5,10,7,2/5,1,3,0/5,11,6,2/5,1,3,3";
        i++; leveltimes[i] = 35; leveldata[i] = "0,5,7,5/0,10,10,3/5,11,6,2/5,1,5,3/5,0,3,4/5,6,5,4";
        i++; leveltimes[i] = 35; leveldata[i] = "0,6,2,0/0,11,4,0/5,5,7,2/5,1,3,0/5,11,3,4/5,6,3,4/10,10,10,1/0,11,3,4";
        i++; leveltimes[i] = 35; leveldata[i] = "0,4,5,2/5,3,5,2/0,11,6,2/0,10,7,2/10,7,3,4/5,8,3,4/5,11,8,2/5,0,3,3";
        i++; leveltimes[i] = 35; leveldata[i] = "0,7,2,2/0,10,5,1/5,11,4,0/5,8,3,3/5,1,3,3/0,10,5,1/5,11,4,0/5,7,4,3/5,10,5,1";
        i++; leveltimes[i] = 35; leveldata[i] = "0,10,5,1/0,11,8,0/5,6,7,5/15,1,3,4";
        i++; leveltimes[i] = 40; leveldata[i] = "0,2,3,4/0,11,8,2/5,4,5,3/5,2,7,4/10,11,4,0/5,11,4,0/5,2,3,4/5,4,3,0";
        i++; leveltimes[i] = 40; leveldata[i] = "0,5,4,0/0,9,3,5/0,11,5,2/10,0,5,3/5,6,5,4/5,9,2,0/5,11,4,0/10,0,3,3";
        i++; leveltimes[i] = 45; leveldata[i] = "0,10,12,4/0,5,5,2/5,11,4,0/0,1,5,3/5,2,5,3/5,7,3,3/0,8,3,3/5,9,3,3/0,3,5,3/5,4,5,3/10,11,8,2/5,9,3,5/5,7,3,3";

        // Each of these objects must exist in the scene when Start runs, because GameObject.Find
        // returns null and the .gameObject access would then throw.
        spawner = GameObject.Find("SpawnDirector").gameObject;
        GUIleveltimer = GameObject.Find("GUI-LevelTimer").gameObject;
        GUIleveltimerword = GameObject.Find("GUI-LevelTimerWord").gameObject;
        GUILevelShow = GameObject.Find("GUI-Level").gameObject;
        guiLastCounter = GameObject.Find("GUI-LastCounter").gameObject;

        // The integer overload of Random.Range excludes its upper bound, so the first coin is
        // scheduled 25–49 game seconds out.
        coinspawntimer = Time.time + Random.Range(25,50);
        // Overrides the field's initial 1, so the demo spawns every 3–4.5 seconds.
        fakespawninterval = 3;
    }

    // Update is called once per frame
    void Update()
    {
        //HandleGUI
        if (Time.timeScale != 0)
        {
            // Records the last non-zero scale, so a pause that sets the scale to 0 leaves the
            // value unchanged.
            timescalefactor = (int)Time.timeScale;
        }
        if (leveling == 1)
        {
            if (level >= 0)
            {
                GUILevelShow.GetComponent<TextMesh>().text = "Lab " + (levelgroupname + 1) + "." + (levelgrouplv + 1);
                // The bar shrinks from 15 to 0 as the remaining share of the level falls. Example:
                // 50 of 100 game seconds left gives 0.5 × 15 = 7.5.
                float scale_timer = ((leveltimer - Time.time) / leveltime) * 15;
                Vector3 newscale_timer = GUIleveltimer.transform.localScale;
                newscale_timer.x = scale_timer;
                GUIleveltimer.transform.localScale = newscale_timer;
                // Dividing by timescaleconstant turns remaining game seconds into shown seconds; 47 game
                // seconds left shows Ceil(9.4) = 10.
                GUIleveltimerword.GetComponent<TextMesh>().text = "" + Mathf.Ceil((leveltimer - Time.time) / timescaleconstant);
                // The -1 check stops group spawning after the last scripted group has started.
                if (Time.time > spawntimer && spawntimer != -1)
                {
                    SpawnNew();
                }
                // Win condition. EndGame sets leveling to 0 as its first step, which keeps this
                // branch from sending the message again on later frames.
                if (((leveltimer - Time.time) / leveltime) <= 0)
                {
                    gameObject.SendMessage("EndGame",1);
                }
            }
            else
            {
                // level is negative here, so a level of -3 is shown as "Endless Lab 3".
                GUILevelShow.GetComponent<TextMesh>().text = "Endless Lab " + -level;
                    // The bar fills from 0 to 15 over each 50-game-second stage and drops back to
                    // 0 after the offset advances.
                    float scale_timer = ((Time.time - endlesstimeroffset) / endlessleveltime) * 15;
                    Vector3 newscale_timer = GUIleveltimer.transform.localScale;
                    newscale_timer.x = scale_timer;
                    GUIleveltimer.transform.localScale = newscale_timer;
                    // Shows elapsed shown seconds since the round began, because leveltimer holds
                    // the start time in this mode.
                    GUIleveltimerword.GetComponent<TextMesh>().text = "" + Mathf.Ceil((Time.time - leveltimer) / timescaleconstant);
                    // Each completed stage lowers level by one, which makes the next stage harder,
                    // and drops a heart. The offset grows by exactly one stage length, so a late
                    // frame does not shift later stages.
                    if ((Time.time - endlesstimeroffset) >= endlessleveltime)
                    {
                        level--;
                        endlesstimeroffset = endlesstimeroffset + endlessleveltime;
                        StartCoroutine(SpawnHeart());
                    }
                    if (Time.time > spawntimer && spawntimer != -1)
                    {
                        // From stage 12 onward the enemy pool stays at ids 0–11, and group size
                        // grows instead.
                        if (-level >= (endlesslevelfix.Length))
                        {
                            // d is drawn from 0 to -level−12 inclusive. At stage 14 d is 0–2, so
                            // the amount is Random.Range(3, 5+d), giving 3 to 6 at most; the
                            // interval is 2 or 3.
                            int d = Random.Range(0, (-level-endlesslevelfix.Length)+1);
                            EndlessSpawnNew(0, endlesslevelfix[endlesslevelfix.Length-1], Random.Range(3,5+d),Random.Range(2,4));
                        }
                        else
                        {
                            // Example: at stage 1 endlesslevelfix[1] is 1, so Random.Range(0, 1)
                            // can only pick enemy 0.
                            EndlessSpawnNew(0, endlesslevelfix[-level], Random.Range(3, 5), Random.Range(2, 4));
                        }
                    }
            }
            //spawncoin
            if (Time.time > coinspawntimer)
            {
                // Later coins come every 50–99 game seconds, which is 10–20 real seconds at scale
                // 5.
                coinspawntimer = Time.time + Random.Range(50, 100);
                StartCoroutine(SpawnCoin());
            }
            
            //lastsecondcounter
            if ((Time.time + 50) > leveltimer && Time.time < leveltimer)
            {
                // Within the last 50 game seconds of a scripted level this updates once per 5 game
                // seconds, showing the remaining shown seconds counting down from 10.
                if (Time.time > lastcountertimer)
                {
                    lastcountertimer = Time.time + timescaleconstant;
                    guiLastCounter.GetComponent<TextMesh>().text = "" + Mathf.Ceil((leveltimer - Time.time) / timescaleconstant);
                    StartCoroutine(lerpcounter());
                }
                
            }
            else if (Time.time >= leveltimer)
            {
                // After leveltimer has passed, which in endless mode is the whole round, this runs
                // at most once per 50 game seconds.
                if (Time.time > lastcountertimer)
                {
                   lastcountertimer = Time.time + 50;
                    if ((Time.time - leveltimer) > 25)
                    {
                        // The counter is shown only after more than 25 game seconds. Example: 52
                        // game seconds elapsed gives Ceil(10.4) − 1 = 10, so it marks every tenth
                        // shown second.
                        guiLastCounter.GetComponent<TextMesh>().text = "" + (Mathf.Ceil((Time.time - leveltimer) / timescaleconstant) - 1);
                        StartCoroutine(lerpcounter());
                    }
                }
            }
               
        }
        else if (leveling == 2)
        {
            if (Time.time > fakespawntimer)
            {
                // The demo runs at scale 1, so the wait is 3–4.5 real seconds, and the enemy id is
                // any index of the enemy array.
                fakespawntimer = Time.time + fakespawninterval * Random.Range(1f, 1.5f);
                Spawn(Random.Range(0, enemy.Length));
            }
        }
    }
    void OnGUI()
    {
    }

    /// <summary>
    /// Pulses the big counter over 40 frames: the size eases toward 5 while alpha = (5 − size)/5,
    /// so the text grows and fades together. Alpha is forced to 0 at the end, since 40 eased steps
    /// need not reach 5.
    /// </summary>
    public IEnumerator lerpcounter()
    {
        int i;
        float size = 0;

        for (i = 0; i < 40; i++)
        {
            size = Mathf.Lerp(size, 5, Time.deltaTime);
            Color countercolor = guiLastCounter.GetComponent<TextMesh>().color;
            countercolor.a = (5 - size) / 5;
            guiLastCounter.GetComponent<TextMesh>().color = countercolor;
            guiLastCounter.transform.localScale = new Vector3(size, size, size);
            yield return null;
        }
        Color endcolor = guiLastCounter.GetComponent<TextMesh>().color;
        endcolor.a = 0;
        guiLastCounter.GetComponent<TextMesh>().color = endcolor;

    }

    /// <summary>
    /// Begins a real round; nlevel of 0 or more picks a scripted level, and a negative value starts
    /// endless mode.
    /// </summary>
    public void StartGame(int nlevel)
    {
        // Lowers the stored "Nextvideo" count by one on every start; PlayerPrefs returns 0 if the
        // key is missing, giving -1.
        PlayerPrefs.SetInt("Nextvideo", PlayerPrefs.GetInt("Nextvideo") - 1);
        // SendMessage runs EndFakeGame before the next line, so the demo's spawnparent is
        // destroyed before this method replaces the field with a new one.
        gameObject.SendMessage("EndFakeGame");
        //effect
        Instantiate(startgameeffect, Vector3.zero, Quaternion.identity);

        //timecontroller
        Time.timeScale = timescaleconstant;

        leveltimecounter = 0;
        timescalefactor = (int)Time.timeScale;

        //set level
        level = nlevel;

        //normallevel
        if (level >= 0)
        {
            //copydata
            Copydata(level);

            //caltime
            Totaltime(level);

            // Example: a 20-second level ends 100 game seconds from now, which is 20 real seconds
            // at scale 5.
            leveltimer = Time.time + leveltime;
        }
        else
        {
            // 50 game seconds is one 10-second endless stage.
            endlessleveltime = 50;
            endlesstimeroffset = Time.time;
            leveltimer = Time.time;
            
        }



        //create new parent
        spawnparent = Instantiate(emptyEnemy, Vector3.zero, Quaternion.identity) as GameObject;
        // Fresh parent for this round's enemies and pickups; unlike in the demo, the player is not
        // put under it, so EndGame destroys the player separately.
        spawnparent.name = "EmptyEnemy";

        // The character index comes from StartScript on the same object and must be a valid index
        // into player.
        playerid = GetComponent<StartScript>().characterid;
        playerobj = Instantiate(player[playerid], Vector3.zero, Quaternion.identity) as GameObject;
        playerobj.name = "Player";
        // Passes the new player's maximum hp to any UpdateHealthm receiver on this object.
        SendMessage("UpdateHealthm", playerobj.GetComponent<hpScript>().mhp);

        //start
        spawntimer = Time.time + 2 * timescaleconstant;
        // The first group starts 10 game seconds (2 real seconds) after the start, through the
        // spawntimer set above. The delay field of group 0 is never read.
        leveling = 1;


        
    }

    public void StartFakeGame()
    {

        //timecontroller
        Time.timeScale = 1;

        //create new parent
        spawnparent = Instantiate(emptyEnemy, Vector3.zero, Quaternion.identity) as GameObject;
        spawnparent.name = "EmptyEnemy";

        playerobj = Instantiate(fakeplayer, Vector3.zero, Quaternion.identity) as GameObject;
        playerobj.name = "Player";
        // Parented so that destroying spawnparent in EndFakeGame also removes the demo player.
        playerobj.transform.parent = spawnparent.transform;

        SendMessage("UpdateHealthm", playerobj.GetComponent<hpScript>().mhp);

        // Update does nothing in the demo until this time passes.
        fakespawntimer = Time.time + fakespawninterval;


        //set GUI
        GUILevelShow.GetComponent<TextMesh>().text = "lab 0.0";
        // The demo draws a fixed, full timer display, because Update never redraws it in mode 2.
        float scale_timer = 15;
        Vector3 newscale_timer = GUIleveltimer.transform.localScale;
        newscale_timer.x = scale_timer;
        GUIleveltimer.transform.localScale = newscale_timer;
        GUIleveltimerword.GetComponent<TextMesh>().text = "30";

        //start
        leveling = 2;
    }

    /// <summary>
    /// Stops the demo and clears its objects; StartGame calls it through SendMessage before it
    /// builds a real round.
    /// </summary>
    public void EndFakeGame()
    {
        leveling = 0;
        Time.timeScale = 1;
        timescalefactor = (int)Time.timeScale;
        Destroy(spawnparent);
    }


    /// <summary>
    /// Ends a real round. Type 0 only removes the player, type 1 is a win and type 2 is a loss.
    /// Wins and losses play an effect, wait 3 real seconds at the reset scale, report the result,
    /// then hide GUI-Invert and destroy spawnparent.
    /// </summary>
    public IEnumerator EndGame(int type)
    {
        // Stopping by name works because both coroutines were started with their string names;
        // setting leveling to 0 also makes any running loop break on its next pass.
        StopCoroutine("Spawner");
        StopCoroutine("DetailSpawner");

        leveling = 0;
        Time.timeScale = 1;
        timescalefactor = (int)Time.timeScale;
        switch (type)
        {
            case 0:
                Destroy(playerobj);
                break;
            case 1:
                Instantiate(endgameeffectwin, new Vector3(0, 0, 0), Quaternion.identity);
                // The hp is read before the player is destroyed, because WinGame receives it after
                // the wait.
                int temphp = playerobj.GetComponent<hpScript>().hp;
                Destroy(playerobj);
                // Runs at Time.timeScale 1, which was set above, so this is 3 real seconds.
                yield return new WaitForSeconds(3);

                gameObject.SendMessage("WinGame", temphp);

                

                break;
            case 2:
                Instantiate(endgameeffectloss, new Vector3(0, 0, 0), Quaternion.identity);
                // The record effect is shown only in endless mode, where level is negative, and
                // only when the stored highscore is below the seconds survived that GameOver2
                // counts after the 3-second wait below.
                if ((GetComponent<StartScript>().endlesshighscore < (int)((Time.time + 3 - leveltimer) / timescaleconstant)) && level < 0)
                {
                    Instantiate(effectendlessnewrecord, new Vector3(0, 1, 0), Quaternion.identity);
                }
                // Share of the scripted level still left when the player lost, for example 0.25
                // with a quarter of the time remaining; GameOver forwards it to GameOver2.
                float per = (leveltimer - Time.time) / leveltime;
                Destroy(playerobj);
                yield return new WaitForSeconds(3);

                gameObject.SendMessage("GameOver", per);


                break;
        }
        //hide 
        GameObject.Find("GUI-Invert").transform.localScale = Vector3.zero;


        //delete old parent
        Destroy(spawnparent);
    }

    //spawn
    public void SpawnNew()
    {

        // Starts the current group, then schedules the next one from that group's delay. Example:
        // a delay of 10 gives a wait of 35–65 game seconds.
        StartCoroutine("Spawner", leveltimecounter);

        leveltimecounter++;
        // After the last group spawntimer becomes -1, and Update's check then stops calling this
        // method.
        if (leveltimecounter < levelspawndata.Length)
        {
            spawntimer = Time.time + levelspawndata[leveltimecounter].x * timescaleconstant * Random.Range(0.7f, 1.3f);
        }
        else
        {
            spawntimer = -1;
        }

        
    }
    /// <summary>
    /// The enemy id is picked with the integer Random.Range, so max is excluded. The next endless
    /// group comes 25–30 game seconds later, which is 5–6 real seconds.
    /// </summary>
    public void EndlessSpawnNew(int min, int max, int amount, float interval)
    {
        // The id, amount and interval are packed into a Vector3 because a coroutine started by
        // name takes a single argument; DetailSpawner unpacks them.
        StartCoroutine("DetailSpawner", new Vector3(Random.Range(min, max), amount, interval));
        spawntimer = Time.time + Random.Range(25f, 30f);
    }

    /// <summary>
    /// Drops a heart at a random spot and rotation under spawnparent, growing it toward 0.2 over 30
    /// frames before setting exactly 0.2.
    /// </summary>
    public IEnumerator SpawnHeart()
    {
        GameObject heart = Instantiate(heartobj, new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-4.5f, 4.5f), -1), Quaternion.identity) as GameObject;
        Vector3 rotation = heart.transform.localRotation.eulerAngles;
        rotation.z = Random.Range(0, 360);
        heart.transform.localRotation = Quaternion.Euler(rotation);
        heart.transform.parent = spawnparent.transform;
        float size = 0;
        int i;
        
        for (i = 0; i < 30; i++)
        {
            // Unity's == returns true for a destroyed object, so growth stops if the heart is
            // collected or the round is cleared mid-animation.
            if (heart == null)
            {
                break;
            }
            Vector3 scale = heart.transform.localScale;
            scale.x = size;
            scale.y = size;
            heart.transform.localScale = scale;
            size = Mathf.Lerp(size, 0.2f, Time.deltaTime * 2);
            yield return null;
        }
        if (heart != null)
        {
            size = 0.2f;
            Vector3 scale = heart.transform.localScale;
            scale.x = size;
            scale.y = size;
            heart.transform.localScale = scale;
        }
    }
    /// <summary>
    /// Same grow-in as SpawnHeart, with a wider area (±3 by ±5) and a final scale of 0.08.
    /// </summary>
    public IEnumerator SpawnCoin()
    {

        GameObject coin = Instantiate(coinobj,new Vector3(Random.Range(-3f, 3f), Random.Range(-5f, 5f), -1), Quaternion.identity) as GameObject;
        Vector3 rotation = coin.transform.localRotation.eulerAngles;
        rotation.z = Random.Range(0, 360);
        coin.transform.localRotation = Quaternion.Euler(rotation);
        coin.transform.parent = spawnparent.transform;
        float size = 0;
        int i;

        for (i = 0; i < 30; i++)
        {
            if (coin == null)
            {
                break;
            }
            Vector3 scale = coin.transform.localScale;
            scale.x = size;
            scale.y = size;
            coin.transform.localScale = scale;
            size = Mathf.Lerp(size, 0.08f, Time.deltaTime * 2);
            yield return null;
        }
        if (coin != null)
        {
            size = 0.08f;
            Vector3 scale = coin.transform.localScale;
            scale.x = size;
            scale.y = size;
            coin.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Spawns amount enemies of one id, waiting interval × 5 × 0.7–1.3 game seconds after each one,
    /// and quits as soon as the round leaves mode 1.
    /// </summary>
    public IEnumerator DetailSpawner(Vector3 data)
    {
        int id = (int)data.x;
        int amount = (int)data.y;
        float interval = data.z;
        int i;
        for (i = 0; i < amount; i++)
        {
            // Checked before every spawn, so a round that has ended gets no further enemies from a
            // group still waiting.
            if (leveling == 1)
            {
                Spawn(id);
                yield return new WaitForSeconds(timescaleconstant * interval * Random.Range(0.7f, 1.3f));
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Plays one scripted group from levelspawndata[counter]: z enemies of id y, with w × 5 ×
    /// 0.7–1.3 game seconds between them.
    /// </summary>
    public IEnumerator Spawner(int counter)
    {

        int i;
        for (i = 0; i < levelspawndata[counter].z; i++)
        {
            if (leveling == 1)
            {
                Spawn((int)levelspawndata[counter].y);
                yield return new WaitForSeconds(levelspawndata[counter].w * timescaleconstant * Random.Range(0.7f, 1.3f));
            }
            else
            {
                break;
            }
        }


    }

    //spawner
    public void Spawn(int id)
    {
        // The enemy starts at (100, 100, 0) with a random z rotation; this method sets no other
        // position.
        GameObject newenemy = Instantiate(enemy[id], new Vector3(100, 100, 0), Quaternion.identity) as GameObject;
        newenemy.transform.parent = spawnparent.transform;

        Vector3 rotation = newenemy.transform.localRotation.eulerAngles;
        rotation.z = Random.Range(0, 360);
        newenemy.transform.localRotation = Quaternion.Euler(rotation);
    }

    /// <summary>
    /// Fills levelspawndata from a leveldata entry by splitting on '/' into groups and on ',' into
    /// four numbers. A slot with no entry is null and would throw on Split.
    /// </summary>
    public void Copydata(int level)
    {

        //split
        string[] groups = leveldata[level].Split('/');

        //copy
        levelspawndata = new Vector4[groups.Length];


        for (int i = 0; i < levelspawndata.Length; i++)
        {
            string[] values = groups[i].Split(',');
            // The id and amount are parsed as integers, and the delay and interval as floats so
            // values such as 1.5 work on any device locale.
            levelspawndata[i] = new Vector4(float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture), int.Parse(values[1]), int.Parse(values[2]), float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture));
        }

    }
    /// <summary>
    /// Converts the level's shown seconds into game seconds, for example 25 × 5 = 125.
    /// </summary>
    public void Totaltime(int level)
    {
        //calculate
        leveltime = leveltimes[level] * timescaleconstant;
    }

    /// <summary>
    /// Receives the loss result from EndGame and forwards it to GameOver2 on this object.
    /// </summary>
    public void GameOver(float per)
    {
        gameObject.SendMessage("GameOver2", per);
    }

    /// <summary>
    /// Sets the group and level numbers that Update shows one-based, so (2, 4) shows "Lab 3.5". It
    /// also tints the camera background with the group's colour, so the group must be a valid index
    /// of levelcolor.
    /// </summary>
    public void levelname(Vector2 name)
    {
        levelgroupname = (int)name.x;
        levelgrouplv = (int)name.y;
        //set color
        Camera.main.backgroundColor = levelcolor[levelgroupname];
    }
}
