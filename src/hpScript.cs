/*
 * Tracks hit points for players and enemies and turns collisions into damage. Bullet triggers and
 * enemy contact send a Damage message, Damage filters it using the PlayerScript's playerid and
 * skill state, and hit subtracts points, spawns an effect and sends Kill once hp reaches 0. Damage
 * and death effects are parented to the scene object named EmptyEnemy, which Start looks up and
 * Update looks up again whenever the cached reference is null. A player who touches a heart
 * regains one point, never above mhp.
 */
using UnityEngine;

[System.Serializable]
public class hpScript : MonoBehaviour {

	/// <summary>
	/// When set, Damage ignores all incoming damage.
	/// </summary>
	public bool fakeplayer;
	public int hp;
    public int mhp;
    public GameObject deadeffect;
    public GameObject damageeffect;

	private GameObject spawnparent;

    void Start(){
        // Looked up here as well, so a hit in the first physics step, before the first Update,
        // can parent its effect.
        spawnparent = GameObject.Find("EmptyEnemy").gameObject;
	}
	
	void Update () {
        if (spawnparent == null)
        {
            spawnparent = GameObject.Find("EmptyEnemy").gameObject;
        }
    }
	
	void OnCollisionEnter2D(Collision2D other) {
        // Contact with an enemy costs the player one point, but only once that enemy's spawning
        // flag is 0; the enemy's velocity is then zeroed.
        if ((this.gameObject.tag == "Player") && (other.gameObject.tag == "Enemy") && other.gameObject.GetComponent<EnemyScript>().spawning==0)
        {
            this.gameObject.SendMessage("Damage",1);
            other.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
    }

	void OnTriggerEnter2D(Collider2D other) {
		if ((this.gameObject.tag == "Enemy") || (this.gameObject.tag == "Player"))
        {
            if (other.gameObject.tag == "Bullet")
            {
                if (other.gameObject.GetComponent<BulletScript>() != null)
                {
                    // A bullet with a nonzero hitoffset never hurts the object recorded as its
                    // parentobj.
                    if ((other.gameObject.GetComponent<BulletScript>().hitoffset != 0) && (other.gameObject.GetComponent<BulletScript>().parentobj == gameObject)) { }
                    else
                    if ((gettagid(this.gameObject.tag) != other.gameObject.GetComponent<BulletScript>().side) || (gettagid(this.gameObject.tag) == 1))
                    {
                        this.gameObject.SendMessage("Damage", other.gameObject.GetComponent<BulletScript>().damage);
                        // The bullet is told the tag id of what it hit.
                        other.gameObject.SendMessage("Hit", gettagid(this.gameObject.tag));
                    }
                }
                else
                    if ((gettagid(this.gameObject.tag) != other.gameObject.transform.parent.GetComponent<BulletScript>().side) || (gettagid(this.gameObject.tag) == 1))
                {
                    this.gameObject.SendMessage("Damage", other.gameObject.transform.parent.GetComponent<BulletScript>().damage);
                    other.gameObject.transform.parent.gameObject.SendMessage("Hit", gettagid(this.gameObject.tag));
                }
            }
        }

        if ((this.gameObject.tag == "Player") && (other.gameObject.tag == "heart"))
        {
            // The heart is used up and its effect spawned even at full health.
            if (hp < mhp)
                hp+=1;
            Instantiate(Camera.main.GetComponent<GameScript>().hearteffect, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
        }
    }

    public virtual void Damage(int dmg)
    {
        if (!fakeplayer)
        {
            if (this.GetComponent<PlayerScript>() != null)
            {
                int playerid = this.GetComponent<PlayerScript>().playerid;
                // Player id 10 dodges about half of all hits: Random.Range(1, 100) on ints yields
                // 1 to 99, so 49 of the 99 values take the hit and the rest send Safe instead.
                if (playerid == 10)
                {
                    if (Random.Range(1, 100) < 50)
                        hit(dmg);
                    else
                        this.SendMessage("Safe");
                }
                else
                if (playerid != 14)
                {
                    hit(dmg);
                }
                else if (this.GetComponent<PlayerScript>().timeslowing == 0)
                {
                    // Reached only for player id 14, which takes damage only while its timeslowing
                    // is 0, that is, outside its active skill.
                    hit(dmg);
                }
            }
            else
            {
                hit(dmg);
            }
        }
    }
    public virtual void hit(int dmg)
    {
        // hp may go below 0, and any value at or below 0 triggers death.
        hp -= dmg;
        if (damageeffect != null)
        {
            GameObject effect = Instantiate(damageeffect, transform.position, transform.rotation) as GameObject;
            effect.transform.parent = spawnparent.transform;
        }
        if (hp <= 0)
        {
            // When an enemy dies while targeting a player, that player receives KilledEnemy, which
            // adds skill energy.
            if ((this.gameObject.tag == "Enemy") && (this.gameObject.GetComponent<EnemyScript>().target != null) && (this.gameObject.GetComponent<EnemyScript>().target.tag == "Player"))
                this.gameObject.GetComponent<EnemyScript>().target.SendMessage("KilledEnemy");
            // Kill is sent as a message, so every component on this object that has a Kill method
            // reacts.
            this.gameObject.SendMessage("Kill");
        }
    }

    public virtual void Kill()
    {
        if (deadeffect != null)
        {
            GameObject effect = Instantiate(deadeffect, transform.position, transform.rotation) as GameObject;
            effect.transform.parent = spawnparent.transform;
        }
        if (this.gameObject.tag == "Player")
        {
            // A dead player shows 0 on the hp readout, and the camera receives EndGame with the
            // argument 2.
            this.gameObject.SendMessage("SetHp0");
            Camera.main.gameObject.SendMessage("EndGame", 2);
        }
    }

    /// <summary>
    /// Maps tags to side ids for the bullet checks; any other tag counts as 0, the same as Player.
    /// </summary>
    public virtual int gettagid(string tag)
    {
        switch (tag)
        {
            case "Player": return 0;
            case "Enemy": return 1;
            case "Bullet": return 2;
        }
        return 0;
    }
}
