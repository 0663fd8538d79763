/*
 * Drives one projectile from spawn to removal. Start applies the launch chosen by Stype, sets the
 * lifetime deadline and the Atype timer, and picks a default target. While the game is not paused,
 * FixedUpdate steers by Mtype and runs the Atype action, and Update starts Kill once the lifetime
 * runs out. Contacts between bullets of different sides go to Hit, whose Dtype decides whether
 * Kill runs. Kill disables the collider first, which turns later calls into no-ops, then plays the
 * end effect and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using Object = UnityEngine.Object;

[Serializable]
public class BulletScript : MonoBehaviour
{
	public AudioSource soundeffect;
	public int damage = 1;
	/// <summary>
	/// Bullets react only to bullets whose side differs from this value.
	/// </summary>
	public int side;
	/// <summary>
	/// When set, a bullet of another side that touches this one receives Hit.
	/// </summary>
	public bool thishitbullet;
	/// <summary>
	/// When set, this bullet takes Hit when it touches a bullet of another side.
	/// </summary>
	public bool bullethitthis;

	public int Stype;
	public int Mtype;
	public int Atype;
	public int Dtype;

	public bool RemoveFromParent;
	public float blife;

	public float Sforce;
	public float Storque;

	public float force;
	public float torque;
	/// <summary>
	/// Cleared to 0 when this object stops touching parentobj.
	/// </summary>
	public int hitoffset;

	public Vector2 Sforcex;
	public Vector2 Sforcey;
	public Vector2 Srotation;

	public float delayshoot;
	public Vector2 aiminterval;

	/// <summary>
	/// The object whose Collider2D Kill checks and disables: this one, or its child named "laser"
	/// when this one has no collider.
	/// </summary>
	public GameObject Collobj;

	public GameObject deadeffect;
	public GameObject bullet;

	public Vector2 deadscale;
	public Vector2 movescale;

	[HideInInspector] public GameObject parentobj;
	private float btimer;

	/// <summary>
	/// Defaults to the object named Player if nothing assigned a target before Start.
	/// </summary>
	[HideInInspector] public GameObject target;

	private int deading;

	private float delayshoottimer;
	private float blinktimer;
	private int blinkswitch;

	private float rocketaimtimer;
	private Vector3 rocketaimtarget;

	public virtual void Start()
	{
		if (soundeffect != null && Camera.main.GetComponent<StartScript>().muteeffect == 0 &&
		    Camera.main.GetComponent<StartScript>().GUIstate >= 2)
		{
			soundeffect.Play();
		}

		if (RemoveFromParent)
		{
			transform.parent = transform.parent.parent;
		}

		btimer = Time.time + blife;

		if (GameObject.Find("Player") != null && target == null)
		{
			target = GameObject.Find("Player");
		}

		if (GetComponent<Collider2D>() != null)
		{
			Collobj = gameObject;
		}
		else
		{
			Collobj = transform.Find("laser").gameObject;
		}

		switch (Stype)
		{
			case 0:
				if (GetComponent<Rigidbody2D>() != null)
				{
					GetComponent<Rigidbody2D>().AddForce(transform.up * Sforce);
					// Integer Random.Range excludes its max, so the factor is -1 or 0, and the
					// spin is either -Storque or none.
					GetComponent<Rigidbody2D>().AddTorque(Storque * UnityEngine.Random.Range(-1, 1));
				}
				break;
			case 1: // added to gameobject parent itself
				transform.parent = parentobj.transform;
				break;
			case 2:
				if (GetComponent<Rigidbody2D>() != null)
				{
					// Sforcex gives the range of the forward push and Sforcey the range of the
					// sideways push, each drawn once.
					GetComponent<Rigidbody2D>().AddForce(transform.up * UnityEngine.Random.Range(Sforcex.x, Sforcex.y));
					GetComponent<Rigidbody2D>().AddForce(transform.right * UnityEngine.Random.Range(Sforcey.x, Sforcey.y));
					GetComponent<Rigidbody2D>().AddTorque(Storque * UnityEngine.Random.Range(-1, 1));
				}
				break;
			case 3:
				if (GetComponent<Rigidbody2D>() != null)
				{
					// Tilts the launch by a random angle from Srotation, then pushes along the new
					// up axis.
					var z = transform.localRotation.eulerAngles.z + UnityEngine.Random.Range(Srotation.x, Srotation.y);
					var rotation = transform.localRotation;
					var euler = rotation.eulerAngles;
					euler.z = z;
					rotation.eulerAngles = euler;
					transform.localRotation = rotation;
					GetComponent<Rigidbody2D>().AddForce(transform.up * Sforce);
					GetComponent<Rigidbody2D>().AddTorque(Storque * UnityEngine.Random.Range(-1, 1));
				}
				break;
		}

		switch (Atype)
		{
			case 1:
				delayshoottimer = Time.time + delayshoot;
				break;
		}
	}

	public virtual void Update()
	{
		if (soundeffect != null)
		{
			// Pitch follows game speed: a time scale of 5 gives pitch 1, and a time scale of 1
			// gives 0.2.
			soundeffect.pitch = Time.timeScale / 5;
		}

		if (Time.time > btimer)
		{
			// This runs again every frame after expiry, and Kill ignores these repeats once it has
			// disabled the collider.
			StartCoroutine(Kill());
		}
	}

	public virtual void FixedUpdate()
	{
		// Steering and timed actions stop while paused, while deading is nonzero, or when there is
		// no target.
		if (deading == 0 && Camera.main.GetComponent<StartScript>().pausing == 0 && target != null)
		{
			switch (Mtype)
			{
				case 0: // none
					break;
				case 1: // forward
					FaceTarget(target.transform.position);
					GetComponent<Rigidbody2D>().AddForce(transform.up * force);
					break;
				case 2: // random scale
					// Eases the scale toward movescale at half of deltaTime per step, with up to
					// 5% random jitter per axis, so the shot pulses.
					transform.localScale = new Vector3
					(
						Mathf.Lerp(transform.localScale.x, movescale.x, Time.deltaTime / 2) * UnityEngine.Random.Range(0.95f, 1.05f),
						Mathf.Lerp(transform.localScale.y, movescale.y, Time.deltaTime / 2) * UnityEngine.Random.Range(0.95f, 1.05f), transform.localScale.z);
					break;
				case 3: // rocket 
					GetComponent<Rigidbody2D>().AddForce(transform.up * force);
					// rocketaimtimer starts at 0, so the first step re-aims at once.
					if (Time.time > rocketaimtimer)
					{
						// Each re-aim drops the current velocity, adds a burst of 100 times force
						// toward the target and snaps to face it. rocketaimtarget lies on the same
						// line ten times farther out, so only its direction matters.
						GetComponent<Rigidbody2D>().velocity = Vector3.zero;
						rocketaimtarget = transform.position + (target.transform.position - transform.position) * 10;
						GetComponent<Rigidbody2D>().AddForce(Vector3.Normalize(target.transform.position - transform.position) * force * 100);
						rocketaimtimer = Time.time + UnityEngine.Random.Range(aiminterval.x, aiminterval.y);
						var dir = rocketaimtarget - transform.position;
						var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
						var q = Quaternion.AngleAxis(angle - 90, Vector3.forward);
						transform.rotation = q;
					}
					break;
				case 4: // rotate
					// Adds 0.3 degrees per fixed step, which is 15 degrees a second at Unity's
					// default 0.02 s step.
					var z = transform.localRotation.eulerAngles.z + 0.3f;
					var rotation = transform.localRotation;
					var euler = rotation.eulerAngles;
					euler.z = z;
					rotation.eulerAngles = euler;
					transform.localRotation = rotation;
					break;
				case 5:
					// Beam anchored to the parent enemy: it stays only while the parent and the
					// parent's target both have a rotatorobj, and is destroyed otherwise.
					if (parentobj != null && parentobj.GetComponent<EnemyScript>().rotatorobj != null &&
					    parentobj.GetComponent<EnemyScript>().target.GetComponent<EnemyScript>().rotatorobj != null)
					{
						transform.localScale = new Vector3
						(
							Mathf.Lerp(transform.localScale.x, movescale.x, Time.deltaTime / 2) * UnityEngine.Random.Range(0.9f, 1.1f), transform.localScale.y, transform.localScale.z);
						// Stretches the y scale to the distance to target, so the beam spans the
						// gap while its width jitters by up to 10%.
						transform.localScale = new Vector3(transform.localScale.x,
							Vector3.Distance(transform.position, target.transform.position), transform.localScale.z);
						transform.position = parentobj.transform.position;
						FaceTarget(gameObject, parentobj.GetComponent<EnemyScript>().target.transform.position);
					}
					else
					{
						Destroy(gameObject);
					}
					break;
			}

			switch (Atype)
			{
				case 1:
					if (Time.time > delayshoottimer)
					{
						var b = Instantiate(bullet, transform.position, transform.rotation) as GameObject;
						b.transform.parent = transform.root;
						// Pushes the deadline out of reach, so the child bullet spawns only once.
						delayshoottimer = Time.time + 99999999;
					}
					break;
				case 2:
					if (Time.time > blinktimer)
					{
						// The next toggle comes after a quarter of the remaining life, so blinking
						// speeds up: with 8 s left it comes in 2 s, and with 6 s left in 1.5 s.
						blinktimer = Time.time + (btimer - Time.time) / 4;
						if (blinkswitch == 0)
						{
							GetComponent<SpriteRenderer>().color = Color.black;
							blinkswitch = 1;
						}
						else
						{
							GetComponent<SpriteRenderer>().color = Color.grey;
							blinkswitch = 0;
						}
					}
					break;
			}
		}
	}

	//Hit (0)destroy
	//Hit (1)none
	//Hit (2)chain spawn bullet and destroy
	//Hit (3)destroy only when hit by a bullet
	public virtual void Hit(int tagid)
	{
		// A tagid of 2 means a Bullet-tagged hitter. For Dtype 2, Kill also spawns the child
		// bullet.
		switch (Dtype)
		{
			case 0:
				StartCoroutine(Kill());
				break;
			case 1:
				break;
			case 2:
				StartCoroutine(Kill());
				break;
			case 3:
				if (tagid == 2)
				{
					StartCoroutine(Kill());
				}
				break;
		}
	}

	//Stype (0)forward flying with forward added 
	//Stype (1)temp added to parent gameobject
	//Stype (2)random added
	//Stype (3)random rotation with forward added
	//Mtype (0)nothing
	//Mtype (1)toward
	//Mtype (2)random scale
	//Mtype (3)rocket target
	//Mtype (4)rotate
	//Atype(0)nothing
	//Atype (1)delayed spawn
	//Atype (2)blinkblink
	public virtual IEnumerator Kill()
	{
		if (GetComponent<Collider2D>() != null)
		{
			Collobj = gameObject;
		}
		else
		{
			Collobj = transform.Find("laser").gameObject;
		}

		// Only the first run passes this check, because it disables the collider below. Repeated
		// calls from Update and Hit therefore give one effect and one destroy.
		if (Collobj.GetComponent<Collider2D>().enabled)
		{
			switch (Dtype) //Spawn bullet
			{
				case 2:
					var b = Instantiate(bullet, transform.position, transform.rotation) as GameObject;
					// Parents the spawned bullet to the hierarchy root so it outlives this object.
					b.transform.parent = transform.root;
					break;
			}

			if (deadeffect != null)
			{
				Instantiate(deadeffect, transform.position, transform.rotation);
			}

			if (transform.Find("Effect") != null)
			{
				transform.Find("Effect").GetComponent<ParticleSystem>().Stop();
			}

			Collobj.GetComponent<Collider2D>().enabled = false;

			if (gameObject.GetComponent<Rigidbody2D>() != null)
			{
				gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			}

			if (Dtype != 3)
			{
				var i = 0;
				var size = new Vector2(transform.localScale.x, transform.localScale.y);
				// Thirty steps 0.02 s apart shrink the bullet toward deadscale over about 0.6 s of
				// scaled time. With a deltaTime of 0.02, each step closes 8% of the gap, about 92%
				// in all. Dtype 3 skips this and vanishes at once.
				for (i = 0; i < 30; i++)
				{
					size.x = Mathf.Lerp(size.x, deadscale.x, Time.deltaTime * 4);
					size.y = Mathf.Lerp(size.y, deadscale.y, Time.deltaTime * 4);
					transform.localScale = new Vector3(size.x, size.y, 1);
					yield return new WaitForSeconds(.02f);
				}
			}

			Destroy(gameObject);
		}
	}

	public virtual void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject == parentobj && hitoffset == 1)
		{
			hitoffset = 0;
		}
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (thishitbullet && other.gameObject.tag == "Bullet" &&
		    other.gameObject.GetComponent<BulletScript>() != null &&
		    other.gameObject.GetComponent<BulletScript>().side != side)
		{
			// Sends this object's tag id, so a Dtype 3 bullet on the other side can tell it was
			// hit by a bullet.
			other.SendMessage("Hit", gettagid(gameObject.tag));
		}

		if (bullethitthis && other.gameObject.tag == "Bullet" && other.gameObject.GetComponent<BulletScript>() != null &&
		    other.gameObject.GetComponent<BulletScript>().side != side)
		{
			// tagid here comes from this object's own tag, not from the other's.
			Hit(gettagid(gameObject.tag));
		}
	}

	/*Direction Function*/
	public virtual void FaceTarget(Vector3 target)
	{
		// Atan2 measures from the x axis while the sprite points along up, hence the -90: a target
		// straight to the right gives angle 0 and a z rotation of -90.
		var dir = target - transform.position;
		var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		var q = Quaternion.AngleAxis(angle - 90, Vector3.forward);
		// Turns a fraction deltaTime*torque of the way on each call; a fraction of 1 or more snaps
		// straight to the target.
		transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * torque);
	}

	public virtual void FaceTarget(GameObject gameObject, Vector3 target)
	{
		var dir = target - gameObject.transform.position;
		var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		var q = Quaternion.AngleAxis(angle - 90, Vector3.forward);
		// Slerps from this component's rotation, not from the passed object's rotation.
		gameObject.transform.rotation = Quaternion.Slerp(transform.rotation, q,
			Time.deltaTime * torque);
	}

	public virtual int gettagid(string tag)
	{
		switch (tag)
		{
			case "Player":
				return 0;
			case "Enemy":
				return 1;
			case "Bullet":
				return 2;
		}

		// Unknown tags map to 0, the same as Player.
		return 0;
	}
}
