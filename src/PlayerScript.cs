/*
 * Moves, shoots and runs the special skill for one player ship, and draws its health and control
 * overlays. While StartScript reports pausing 0 and GUIstate 2, FixedUpdate samples up to ten
 * pointers with Getmpos into mpos, keeps the previous sample in lmpos, and turns the two into
 * Rigidbody2D forces, either as a drag or as a virtual stick. DisplayHealth, also run from
 * FixedUpdate, updates the hp readouts and charges the skill energy. Full energy spawns a pickup,
 * and touching it (or double tapping in stick mode) calls SkillActivate. The timeslowing flag then
 * stays 1 until the energy drains and SkillDeactivate runs. hpScript reads timeslowing and sends
 * Damage, Safe, SetHp0 and KilledEnemy here.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerScript : MonoBehaviour {

	public bool joystickcontrol;
	public bool fakeplayer;
	public int playerid;
	public GUIStyle[] GUIstyle;
	public Color[] color = new Color[4];
	public float force;
	public GameObject spawner;
    public Texture[] tex;
    public float doubleclickinterval;
    public int timeslow;
    public int timeslowt;
    public int timeslowc;
    /// <summary>
    /// Maximum skill energy. SkillActivate acts only when invertenergy equals it exactly, which the
    /// clamps in DisplayHealth and KilledEnemy make reachable.
    /// </summary>
    public float invertenergym;
    public Sprite[] clocktex;
    public float invertaddrate;
    public float invertenergyaddkill;
    public float invertdecreaserate;
    public GameObject playerbullet;
    public GameObject playerskillbullet;
    public GameObject skillpickup;
    public GameObject skilleffect;
    public float shootinterval;
    
	/// <summary>
	/// Screen positions of up to ten pointers for the current and previous samples; epos (-10,-10)
	/// marks an empty slot.
	/// </summary>
	private Vector2[] mpos= new Vector2[10];
    private Vector2[] lmpos = new Vector2[10];
    private Vector2 epos = new Vector2(-10, -10);
	private Vector3 startpos;
	private Vector3 endpos;
	private Vector3 movev;
	private GameObject Hpobj;
    private GameObject Hpobjc;
    private float shoottimer;
    private float sw;
    private float sh;
    private float sr;
    private float lclicktime;
    [HideInInspector]
    public int timeslowing;
    /// <summary>
    /// Alpha of the full-screen damage flash, eased toward 0 in OnGUI.
    /// </summary>
    private float targeta;
    private int timescalefactor;
    /// <summary>
    /// The normal round's time scale, which SkillDeactivate restores. It divides Time.deltaTime
    /// in the flash and hp ring smoothing and the energy refill, so these run five times slower.
    /// </summary>
    private int timescaleconstant=5;
    /// <summary>
    /// Eased copy of timeslowing that sets the scale of the invert overlay.
    /// </summary>
    private float frosty;
    private GameObject invertobj;
    private GameObject invertenergyobj;
    private float invertenergy;
    private float invertenergydisplay;
    private Vector3 lpos;
    /// <summary>
    /// 1 once a skill pickup has been spawned; it blocks another until the pickup is touched.
    /// </summary>
    private int spawnedpickup;
    /// <summary>
    /// The last bullet from Shoot, destroyed when player id 29's skill ends.
    /// </summary>
    private GameObject bulletspawnobj;
    private Color damageeffcolor;
    void Start () {
        sw = Screen.width;
        sh = Screen.height;
        // Scale relative to an 800-pixel width: a 1600-pixel screen gives 2, which makes the
        // control textures 300 pixels.
        sr = sw / 800;
        startpos = Vector3.zero;
        Hpobj = GameObject.Find("GUI-Hp").gameObject;
        Hpobjc = GameObject.Find("GUI-HpCircle").gameObject;
        invertobj = GameObject.Find("GUI-Invert").gameObject;
        invertenergyobj = GameObject.Find("GUI-InvertEnergyA").gameObject;
        invertenergy = 0;
		// Every slot starts empty, so the first sample is not read as a drag.
		for(var i =0;i<10;i++){
			mpos[i]=new Vector2(-10,-10);
		}
        for (var i = 0; i < lmpos.Length; i++)
        {
            lmpos[i] = mpos[i];
        }
    }
	
	void Update () {
        switch (playerid)
        {
            case 14:
                break;
            case 18:
            case 26:
            case 27:
            case 29:
                // Ids 18, 26, 27 and 29 fire automatically once per shootinterval while their
                // skill is active; SkillActivate resets shoottimer, so the first shot comes on the
                // next frame.
                if (timeslowing != 0)
                {
                    if (Time.time > shoottimer)
                    {
                        shoottimer = shootinterval+Time.time;
                        Shoot();
                    }
                }
                break;
        }

        if ((Camera.main.GetComponent<StartScript>().pausing == 0) && (Camera.main.GetComponent<StartScript>().GUIstate == 2))
        {

        }
        else
        {
            // Outside active play both samples are cleared, so the first sample after resuming has
            // no previous point and applies no force.
            for (var i = 0; i < 10; i++)
            {
                mpos[i] = new Vector2(-10, -10);
            }
            for (var i = 0; i < lmpos.Length; i++)
            {
                lmpos[i] = mpos[i];
            }
        }
    }

    public virtual void Shoot()
    {
        // Bullets spawn 0.2 units ahead along the ship's up axis and record this player as
        // parentobj, which hpScript checks for bullets with a hitoffset.
        GameObject b = Instantiate(playerbullet, this.transform.position + this.transform.up * 0.2f, this.transform.rotation) as GameObject;
        b.transform.parent = Camera.main.GetComponent<GameScript>().spawnparent.transform;
        b.GetComponent<BulletScript>().parentobj = this.gameObject;
        bulletspawnobj = b;
    }
    
    void FixedUpdate () {
        // A timeScale of 0 is skipped, so timescalefactor keeps its last nonzero value.
        if(Time.timeScale!=0)
            timescalefactor = (int)Time.timeScale;
        if (!fakeplayer)
        {
            DisplayHealth();
            // Energy at or above the maximum spawns one skill pickup; spawnedpickup blocks repeats
            // until the pickup is collected.
            if (!(invertenergy < invertenergym) && spawnedpickup==0)
            {
                spawnedpickup = 1;
                StartCoroutine(SpawnSkill());
            }
        }
        if ((Camera.main.GetComponent<StartScript>().pausing == 0) && (Camera.main.GetComponent<StartScript>().GUIstate == 2))
        {
            Getmpos();
            for (var i = 0; i < mpos.Length; i++)
            {
                if (!joystickcontrol)
                {
                    // Drag mode needs a point in both samples. The force is normalize(current -
                    // previous) * force * distance, with the distance capped at 2 units, so a
                    // finger moving 0.5 units right pushes right with 0.5 * force.
                    if (((mpos[i] != epos)) && ((lmpos[i] != epos)))
                    {
                        startpos = mtoworldpos(mpos[i]);
                        endpos = mtoworldpos(lmpos[i]);
                        movev = -Vector3.Normalize(startpos - endpos) * force * Mathf.Clamp(Vector3.Distance(startpos, endpos), 0, 2);
                        this.GetComponent<Rigidbody2D>().AddForce(-movev);
                    }
                }
                else
                {
                    // A fresh press (one with no previous point) fixes the stick anchor in
                    // startpos, which stays put while the finger is held. A second press within
                    // doubleclickinterval of the last one tries the skill.
                    if (((mpos[i] != epos)) && ((lmpos[i] == epos)))
                    {
                        startpos = mtoworldpos(mpos[i]);
                        if ((lclicktime != Time.time) && ((Time.time - lclicktime) < doubleclickinterval) && invertenergy > 0)
                        {
                            SkillActivate();
                        }
                        lclicktime = Time.time;
                    }
                    // The stick pushes from the anchor toward the finger's previous sample. After
                    // the two negations the force is normalize(previous - anchor) * force *
                    // distance, with the distance capped at 3, divided by 40; a finger 2 units
                    // above the anchor gives force / 20 upward.
                    if (((mpos[i] != epos)) && ((lmpos[i] != epos)))
                    {
                        endpos = mtoworldpos(lmpos[i]);
                        movev = -Vector3.Normalize(startpos - endpos) * force * Mathf.Clamp(Vector3.Distance(startpos, endpos), 0, 3)/-40;
                        this.GetComponent<Rigidbody2D>().AddForce(-movev);
                    }
                }
            }
        }

        switch (playerid)
        {
            // These ids turn toward their direction of travel on each step they move, while the
            // ids in the next group spin one degree per fixed step.
            case 0:
            case 1:
            case 5:
            case 12:
            case 14:
            case 17:
            case 18:
            case 22:
            case 23:
            case 24:
            case 26:
            case 28:
            case 29:
                if (lpos != transform.position)
                    FaceTarget(lpos);
                break;
            case 2:
            case 4:
            case 6:
            case 7:
            case 8:
            case 10:
            case 11:
            case 13:
            case 16:
            case 19:
            case 20:
            case 21:
            case 25:
            case 27:
                Quaternion q = transform.localRotation;
                Vector3 e = q.eulerAngles;
                e.z = transform.localRotation.eulerAngles.z + 1;
                q.eulerAngles = e;
                transform.localRotation = q;
                break;
        }
        // lpos keeps this step's position so the next step can work out the direction of travel.
        lpos = transform.position;
    }

	void OnGUI () {
        GUI.color = damageeffcolor;
        // The flash is black after Damage and white after Safe; Damage sets targeta to 0.8, and
        // here it eases toward 0 by Time.deltaTime / 5 per frame.
        targeta = Mathf.Lerp(targeta, 0, Time.deltaTime / timescaleconstant);
        Color c = GUI.color;
        c.a = targeta;
        GUI.color = c;
        GUI.DrawTexture(new Rect(0, 0, sw, sh), tex[1]);

        // frosty eases toward timeslowing, so the invert overlay follows the player and grows
        // toward scale 10 while a skill runs, then shrinks back afterwards.
        frosty = Mathf.Lerp(frosty, timeslowing, Time.deltaTime);
        invertobj.transform.position = this.transform.position;
        invertobj.transform.localScale = new Vector3(frosty*10, frosty*10, 1);

        if (!fakeplayer)
        {
            DisplayControls();
        }
	}

    public virtual void DisplayControls()
    {
        GUI.color = Color.white;
        Color c = GUI.color;
        c.a = 0.5f;
        GUI.color = c;
        // a is the control size in pixels, 150 scaled by sr. With a = 150 the resting knob sits at
        // y = sh - 300 and at x = sw - 300, or at x = 150 when StartScript.lefthander is set.
        var a = 150 * sr;
        var x = 0f;
        if (Camera.main.GetComponent<StartScript>().lefthander == 0)
            x = sw - a / 2 - a * 1.5f;
        else
            x = a*1.5f-a/2;
        // While slot 0 is active the knob follows the touch; GUI y grows downward, so the touch y
        // is flipped with sh - y.
        if (mpos[0].x == -10)
            GUI.DrawTexture(new Rect(x, sh - a / 2 - a * 1.5f, a, a), tex[3]);
        else
            GUI.DrawTexture(new Rect(mpos[0].x - a / 6, sh - mpos[0].y - a / 6, a / 2, a / 2), tex[3]);

        c = GUI.color;
        c.a = 0.5f;
        GUI.color = c;
        // The pad position reads the lefthander key from PlayerPrefs, and the pad texture is drawn
        // only when joystickcontrol is off.
        if (PlayerPrefs.GetInt("lefthander") == 0)
            x = sw - a*3;
        else
            x = 0;
        if (!joystickcontrol)
            GUI.DrawTexture(new Rect(x, sh - a*3, a*3, a*3), tex[2]);
    }

    public virtual void SkillActivate()
    {
        // Resetting shoottimer lets the auto-firing ids shoot on the next Update.
        shoottimer = Time.time;
        // Each case does nothing unless the energy is exactly full. The cases that set timeScale
        // set it to 1, and SkillDeactivate sets it back to 5.
        switch (playerid)
        {
            // Time Slower
            case 11:
                if (invertenergy == invertenergym)
                {
                    Instantiate(playerbullet, this.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                    timeslowing = 1;
                    Time.timeScale = 1;
                    timescalefactor = (int)Time.timeScale;
                }
                break;
            // Invert Player
            case 17:
                // Id 17 has its collider disabled and its sprite dropped to 20 percent alpha until
                // SkillDeactivate; it leaves timeScale unchanged.
                if (invertenergy == invertenergym)
                {
                    this.GetComponent<Collider2D>().enabled=false;
                    Color c = this.GetComponent<SpriteRenderer>().color;
                    c.a = 0.2f;
                    this.GetComponent<SpriteRenderer>().color = c;
                    timeslowing = 1;
                }
                break;
            // Bullet Hell
            case 18:
                if (invertenergy == invertenergym)
                {
                    timeslowing = 1;
                    Time.timeScale = 1;
                    timescalefactor = (int)Time.timeScale;
                    Instantiate(playerskillbullet, this.transform.position, Quaternion.identity);
                }
                break;
            default:
                if (invertenergy == invertenergym)
                {
                    timeslowing = 1;
                    Time.timeScale = 1;
                    timescalefactor = (int)Time.timeScale;
                }
                break;
        }
    }

    public virtual void SkillDeactivate()
    {
        // Runs when DisplayHealth drains the energy to 0. Each case acts only while timeslowing is
        // 1, so later calls do nothing.
        switch (playerid)
        {
            case 11:
                if (timeslowing == 1)
                {
                    timeslowing = 0;
                    Time.timeScale = timescaleconstant;
                    timescalefactor = (int)Time.timeScale;
                }
                break;
            case 17:
                if (timeslowing == 1)
                {
                    timeslowing = 0;
                    Color c = this.GetComponent<SpriteRenderer>().color;
                    c.a = 1;
                    this.GetComponent<SpriteRenderer>().color = c;
                    this.GetComponent<Collider2D>().enabled = true;
                }
                break;
            // Id 29 also destroys the bullet last spawned by Shoot.
            case 29:
                if (timeslowing == 1)
                {
                    timeslowing = 0;
                    Time.timeScale = timescaleconstant;
                    Destroy(bulletspawnobj);
                }
                break;
            default:
                if (timeslowing == 1)
                {
                    timeslowing = 0;
                    Time.timeScale = timescaleconstant;
                    timescalefactor = (int)Time.timeScale;
                }
                break;
        }
    }

    public virtual void DisplayHealth()
    {
        int hp = this.GetComponent<hpScript>().hp;
        int mhp = this.GetComponent<hpScript>().mhp;
        // seta is the hp fraction plus 0.5, and the ring scale eases toward it. For example, hp 3
        // of mhp 4 gives 1.25, and its 0.75 fraction sets the text and ring colours between
        // color[1]/color[3] at empty and color[0]/color[2] at full.
        var seta = hp * 1f / mhp + 0.5f;
        Hpobj.GetComponent<TextMesh>().text = hp.ToString();
        Vector3 s = Hpobjc.transform.localScale;
        s.x = Mathf.Lerp(Hpobjc.transform.localScale.x, seta, Time.deltaTime / timescaleconstant);
        Hpobjc.transform.localScale = s;
        s = Hpobjc.transform.localScale;
        s.y = Mathf.Lerp(Hpobjc.transform.localScale.y, seta, Time.deltaTime / timescaleconstant);
        Hpobjc.transform.localScale = s;
        Hpobj.GetComponent<TextMesh>().color = Color.Lerp(color[1], color[0], seta - 0.5f);
        Hpobjc.GetComponent<SpriteRenderer>().color = Color.Lerp(color[3], color[2], seta - 0.5f);

        // The clock sprite index is Round(energy / max * 24), which runs from 0 to 24; half energy
        // shows sprite 12.
        invertenergydisplay = Mathf.Lerp(invertenergydisplay, invertenergy, Time.deltaTime*2);
        invertenergyobj.GetComponent<SpriteRenderer>().sprite = clocktex[(int)Mathf.Round(invertenergy / invertenergym * 24)];

        // While a skill runs, the energy drains by invertdecreaserate per second of scaled time
        // and the skill ends at 0. Otherwise it refills at a fifth of invertaddrate, so a rate of
        // 1 fills a maximum of 10 in 50 seconds.
        if (timeslowing == 1)
        {
            invertenergy -= Time.deltaTime * invertdecreaserate;
            if (invertenergy <= 0)
            {
                SkillDeactivate();
            }
        }
        else
        {
            invertenergy += Time.deltaTime/timescaleconstant * invertaddrate;
        }
        // Clamping keeps the energy within 0 to invertenergym, which lets the equality test in
        // SkillActivate succeed.
        invertenergy = Mathf.Clamp(invertenergy, 0, invertenergym);
    }

	public virtual Vector3 mtoworldpos(Vector2 pos){
		// Uses the camera's near clip plane as the depth for converting a screen point to a world
		// point.
		return Camera.main.ScreenToWorldPoint(new Vector3 (pos.x, pos.y, Camera.main.nearClipPlane));
	}

	public virtual void Getmpos (){
        // The previous sample is kept before clearing, because the drag and stick logic compares
        // against it.
        for (var i = 0; i < lmpos.Length;i++)
        {
           lmpos[i] = mpos[i];
        }
        for (int i = 0; i < 10; i++)
        {
            mpos[i] = new Vector2(-10, -10);
        }

        // Mouse button 0 fills slot 0, then each touch overwrites the slots from 0 upward; touches
        // past the tenth are ignored.
        if (Input.GetMouseButton(0))
        {
            mpos[0] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (i >= 10)
                break;
            mpos[i] = new Vector2(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y);
        }
    }
    public virtual void Safe()
    {
        // hpScript sends Safe when player id 10 dodges a hit, which turns the flash white.
        damageeffcolor = Color.white;
    }


    public virtual void Damage(int dmg)
    {
        if (!fakeplayer)
        {
            damageeffcolor = Color.black;
            // Player id 14 turns the flash colour black but does not raise its alpha.
            switch (playerid)
            {
                case 14:
                    break;
                default:
                    targeta = 0.8f;
                    break;
            }
        }
    }
    public virtual void FaceTarget(Vector3 target)
    {
        // The ship's up axis turns away from target, which is the previous position, so the ship
        // faces along its movement, easing at Time.deltaTime * 10 per step.
        Vector3 diff = target-transform.position;
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle + 90, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 10);
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "coin")
        {
            Camera.main.GetComponent<StartScript>().coinsadded += 5;
            Instantiate(Camera.main.GetComponent<GameScript>().coineffect, other.gameObject.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
        }
        if (other.gameObject.tag == "skill")
        {
            SkillActivate();
            // Clearing spawnedpickup lets FixedUpdate spawn a new pickup once the energy is full
            // again.
            spawnedpickup = 0;
            Instantiate(skilleffect, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
        }
    }

    public virtual IEnumerator SpawnSkill()
    {
        // The pickup appears at a random point within x -2.5 to 2.5 and y -4.5 to 4.5, at z -1,
        // with a random spin, parented to GameScript's spawnparent.
        var pickup= Instantiate(skillpickup, new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-4.5f, 4.5f), -1), Quaternion.identity) as GameObject;
        Quaternion rot = pickup.transform.rotation;
        Vector3 e = rot.eulerAngles;
        e.z = Random.Range(0, 360);
        rot.eulerAngles = e;
        pickup.transform.rotation = rot;
        pickup.transform.parent = Camera.main.GetComponent<GameScript>().spawnparent.transform;
        var size = 0f;
        Vector3 s;
        // Over 30 frames the pickup grows from 0 toward 0.2 by Lerp, stopping early if it has been
        // collected and destroyed, then snaps to exactly 0.2.
        for (var i = 0; i < 30; ++i)
        {
            if (pickup == null)
                break;
            s = pickup.transform.localScale;
            s.x = size;
            pickup.transform.localScale = s;
            s = pickup.transform.localScale;
            s.y = size;
            pickup.transform.localScale = s;
            size = Mathf.Lerp(size, 0.2f, Time.deltaTime*2);
            yield return null;
        }
        if (pickup != null)
        {
            size = 0.2f;
            s = pickup.transform.localScale;
            s.x = size;
            pickup.transform.localScale = s;
            s = pickup.transform.localScale;
            s.y = size;
            pickup.transform.localScale = s;
        }
    }

    /// <summary>
    /// Sent by hpScript.Kill, so the readout shows 0 even when hp has gone below 0.
    /// </summary>
    public virtual void SetHp0()
    {
        Hpobj.GetComponent<TextMesh>().text = "0";
    }

    public virtual void KilledEnemy()
    {
        // Sent by hpScript when an enemy targeting this player dies; adds invertenergyaddkill,
        // clamped to the maximum.
        invertenergy += invertenergyaddkill;
        invertenergy = Mathf.Clamp(invertenergy, 0, invertenergym);
    }
}
