/*
 * Drives one enemy from spawn to death. Start picks a target, places and turns the enemy by
 * Spawntype, and starts SpawnSize; while spawning is 1, FixedUpdate neither moves nor shoots.
 * FixedUpdate then steers by Mtype and fires by Atype through Shoot, which can also pause
 * wait-follow movement. The rotator type pairs with another enemy of the same name, found by
 * FindRandomGameObjectName. When Elife runs out, Kill sets deading so FixedUpdate stops, then
 * shrinks and destroys the enemy; most timers compare against Time.time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyScript : MonoBehaviour
{
	public bool dropcoins;
	public float force;
	public float rotatespeed;
	public int Spawntype;
	public int Stype;
	public int Mtype;
	public int Atype;
	public int Dtype;
	public GameObject bullet;
	public GameObject bullet2;
	public GameObject predictor;
	/// <summary>
	/// Minimum and maximum seconds of a beam shooter's quiet phase; noncoolinterval gives the
	/// matching range for its firing phase.
	/// </summary>
	public Vector2 cooldowninterval;
	public Vector2 noncoolinterval;
	/// <summary>
	/// Minimum and maximum for the random gap between shots, before it is multiplied by
	/// timescaleconstant; for example (1,2) gives 5 to 10 seconds.
	/// </summary>
	public Vector2 shootinterval;
	public float shootoffset;
	public float shootdelay;
	public Vector2 walkinterval;
	/// <summary>
	/// Lifetime in seconds; 0 means the enemy never expires on its own.
	/// </summary>
	public float Elife;
	[HideInInspector]
	public GameObject target;
	/// <summary>
	/// Starts at 0, so SpawnSize grows the enemy from nothing up to targetsize.
	/// </summary>
	private float size;
	private float targetsize;
	[HideInInspector]
	public int spawning;
	/// <summary>
	/// Set to 1 at the top of Kill, which stops FixedUpdate's work and keeps Kill from being
	/// started again.
	/// </summary>
	private int deading;
	private float shoottimer;
	private int timescalefactor = 1;
	private int timescaleconstant = 5;
	private float shootdelaytimer;
	private float elifetimer;
	private float walkrandomtimer;
	private Vector3 walktarget;
	private float cooldowntimer;
	/// <summary>
	/// 1 during a beam shooter's cooldown, when it may not fire; 0 while firing is allowed.
	/// </summary>
	private int cooling;
	private GameObject predictorobj;
	/// <summary>
	/// Makes sure the rotator's warning line starts only once per shot cycle.
	/// </summary>
	private int predicted;
	[HideInInspector]
	public GameObject rotatorobj;
	
	public virtual void Start ()
	{
		
		switch (Atype) {
		//case 0 - linear shooter
		//case 1 - beam shooter
		case 2: //rotator
				rotatorobj = transform.Find ("rotator").gameObject;
				// Moving the rotator to the enemy's parent means it no longer inherits the enemy's
				// rotation, so it can aim on its own; FixedUpdate copies the position to it each
				// step.
				rotatorobj.transform.parent = this.transform.parent;
				break;
		//case 3 - predictline
		//case 4 - random walk
		default: //not rotator
				// Every non-rotator chases the player, while a rotator starts with no target and
				// picks a partner later.
				target = GameObject.Find ("Player").gameObject;
				break;
		}
		
		switch (Spawntype) {
		case 0: //center spawn
				this.transform.position = new Vector3 (Random.Range (-3f, 3f), Random.Range(-5f, 5f), 0);
				break;
		case 1: //side spawn
				// Integer Random.Range leaves out the maximum, so this picks one of four edges.
				// Each edge sets z so the up axis points into the screen, for example 180 at the
				// top faces down.
				int randomside = Random.Range(0,4); //get side
				switch (randomside) {
				case 0: //top
					transform.position = new Vector3 (Random.Range (-3f, 3f), 5, 0);
					var toptransformangle = transform.rotation;
					var topangleeuler = toptransformangle.eulerAngles;
					topangleeuler.z = 180;
					toptransformangle.eulerAngles = topangleeuler;
					transform.rotation = toptransformangle;
					break;
				case 1: //bottom
					transform.position = new Vector3 (Random.Range (-3f, 3f), -5, 0);
					var bottransformangle = transform.rotation;
					var botangleeuler = bottransformangle.eulerAngles;
					botangleeuler.z = 0;
					bottransformangle.eulerAngles = botangleeuler;
					transform.rotation = bottransformangle;
					break;
				case 2: //right
					transform.position = new Vector3 (3, Random.Range(-5f, 5f), 0);
					var righttransformangle = transform.rotation;
					var rightangleeuler = righttransformangle.eulerAngles;
					rightangleeuler.z = 90;
					righttransformangle.eulerAngles = rightangleeuler;
					transform.rotation = righttransformangle;
					break;
				case 3: //left
					transform.position = new Vector3 (-3, Random.Range(-5f, 5f), 0);
					var lefttransformangle = transform.rotation;
					var leftangleeuler = lefttransformangle.eulerAngles;
					leftangleeuler.z = -90;
					lefttransformangle.eulerAngles = leftangleeuler;
					transform.rotation = lefttransformangle;
					break;
				}
				break;
		case 2: //random spawn
				// Places the enemy within 1 unit of the target on each axis, so target must
				// already be set above.
				float randomx = target.transform.position.x + Random.Range (-1.0f, 1.0f);
				transform.position = new Vector3 (randomx,transform.position.y,transform.position.z);
				float randomy = target.transform.position.y + Random.Range (-1.0f, 1.0f);
				transform.position = new Vector3 (transform.position.x,randomy,transform.position.z);
				GetComponent<Rigidbody2D>().AddTorque(100);
				break;
		}
		
		switch (Stype) { //shape
		case 1: // circle
				//random spin
				var transformangle = transform.rotation;
				var angleeuler = transformangle.eulerAngles;
				// Integer Random.Range gives an extra tilt of -50 to 49 degrees.
				angleeuler.z += Random.Range(-50,50);
				transformangle.eulerAngles = angleeuler;
				transform.rotation = transformangle;
				break;
		}
		
		if (predictor != null)
		{
			// The predictor is made a child so it moves with the enemy; FixedUpdate shrinks it
			// before each shot.
			predictorobj = Instantiate (predictor, transform.position, transform.rotation) as GameObject;
			predictorobj.transform.parent = this.transform;
		}
		
		// Both axes use the x scale, so the grown enemy is square.
		targetsize = transform.localScale.x;
		if (Elife != 0)
			elifetimer = Time.time + Elife;
		StartCoroutine (SpawnSize ());
		
		switch (Atype)
		{
			case 0: //linear
				// Only linear shooters get a starting delay; the others begin with shoottimer at
				// 0.
				shoottimer = Time.time + timescaleconstant*Random.Range (shootinterval.x, shootinterval.y);
				break;
		}
	}
	
	public virtual void FixedUpdate ()
	{
		//BOOLCHECK
		if (Time.timeScale != 0)
			timescalefactor = (int)Time.timeScale;
		
		//NotDying
		if (deading == 0 && Camera.main.GetComponent<StartScript>().pausing == 0) {
			//Move
			if (spawning == 0) {
				// Modes 0, 1 and 4 push along transform.up, so the turn made by FaceTarget sets
				// the direction of travel. Mode 2 does nothing, and mode 3 only turns.
				switch (Mtype) {
				case 0: //normal follow Mover
						if (target != null) {
							FaceTarget (this.gameObject,target.transform.position); //face player
							GetComponent<Rigidbody2D> ().AddForce (transform.up * force); //move forward
						}
						break;
				case 1: //wait follow
						// Shoot sets shootdelaytimer, so this enemy stops chasing for shootdelay
						// seconds after each shot.
						if (Time.time > shootdelaytimer) { //if no walk delay
							if (target != null) {
								FaceTarget (this.gameObject,target.transform.position); //face player
								GetComponent<Rigidbody2D> ().AddForce (transform.up * force); //move forward
							}
						}
						break;
				case 2: //point follow
						break;
				case 3: //wait point follow
						if (Time.time > shootdelaytimer) { //if no walk delay
							if (target != null) {
								FaceTarget (this.gameObject,target.transform.position); //face player
							}
						}
						break;
				case 4: //random walk
						// A new destination is chosen when the timer runs out or when the enemy is
						// within 1 unit of the old one.
						if (Time.time > walkrandomtimer || Vector3.Distance (transform.position, walktarget) <= 1) { //if time change direction, or destination
							walkrandomtimer = Time.time + Random.Range (walkinterval.x, walkinterval.y);
							// Random.Range(0,2)*2-1 is -1 or 1, which gives each axis a random
							// sign. For example, a sign of -1 on x gives x from -3 to -2, and y
							// always lies 3 to 5 units from the centre line.
							walktarget = new Vector3 (Random.Range (2f, 3f) * (Random.Range (0, 2) * 2 - 1), Random.Range (3f, 5f) * (Random.Range (0, 2) * 2 - 1), 0); //random place
						}
						FaceTarget (this.gameObject,walktarget); //face direction
						GetComponent<Rigidbody2D> ().AddForce (transform.up * force); //move forward
						break;
				}
				
				//Shoot
				if (predictorobj != null && shoottimer-Time.time < 3) {
					// Over the last 3 seconds before a shot the predictor shrinks: 3 seconds left
					// gives 1.2, 1.5 gives 0.95, and 0 gives 0.7.
					float predictionsize = (shoottimer-Time.time)/3*0.5f + 0.7f;
					predictorobj.transform.localScale = new Vector3(predictionsize, predictionsize, 1);
				}
				switch (Atype) {
				case 0: //normal shoot
						if (Time.time > shoottimer) {
							shoottimer = Time.time + timescaleconstant*Random.Range (shootinterval.x, shootinterval.y);
							Shoot (bullet);
						}
						break;
				case 1: // beamshoot
						// The phases alternate. cooldowntimer starts at 0, so the first step sets
						// cooling to 1 for a cooldowninterval, then a noncoolinterval follows with
						// cooling 0, in which shots are allowed, and so on.
						if (Time.time > cooldowntimer) {
							if (cooling == 0) {
								cooldowntimer = Time.time + Random.Range (cooldowninterval.x, cooldowninterval.y);
								cooling = 1;
							} else {
								cooldowntimer = Time.time + Random.Range (noncoolinterval.x, noncoolinterval.y);
								cooling = 0;
							}
						}
						if (cooling == 0)
						if (Time.time > shoottimer) {
							shoottimer = Time.time + timescaleconstant*Random.Range (shootinterval.x, shootinterval.y);
							Shoot (bullet);
						}
						break;
				case 2: //rotator
						rotatorobj.transform.position = transform.position; //make rotator follow
						if (target == null) { //if no target
							// Picks a same-named enemy that is free or already aimed at this one,
							// so two rotators can lock onto each other; the first gap before a
							// shot is 1.5 times longer.
							target = FindRandomGameObjectName (gameObject.name); //find new target
							StartCoroutine (Predictline ()); //predict
							shoottimer = Time.time + timescaleconstant*Random.Range (shootinterval.x, shootinterval.y)*1.5f; //reset timer
						} else { //has target
							FaceTarget (rotatorobj,target.transform.position); //rotatorpredictline
							// Three seconds before the shot, Predictline starts once and draws
							// bullet2 half a second later.
							if (Time.time > shoottimer - 3 && predicted == 0) { //predict line
								predicted = 1;
								StartCoroutine (Predictline ()); //predictline
							}
							if (Time.time > shoottimer) { //shoot time came
								predicted = 0;
								shoottimer = Time.time + timescaleconstant*Random.Range (shootinterval.x, shootinterval.y); //set new time
								var b = Shoot (bullet); //shoot bullet
								// The laser child is kept from hitting the shooter and its
								// partner, so only other objects between them can be struck.
								Physics2D.IgnoreCollision (b.transform.Find ("laser").GetComponent<Collider2D> (), gameObject.GetComponent<Collider2D> ()); //set laser to not collide with parent
								Physics2D.IgnoreCollision (b.transform.Find ("laser").GetComponent<Collider2D> (), target.GetComponent<Collider2D> ()); //set laser to not collide with current target
							}
						}
						break;
				}
			}
			
			//Die
			if (Elife != 0)
			if (Time.time > elifetimer) {
				// Kill sets deading at once, so the next step skips this block and Kill runs only
				// once.
				StartCoroutine (Kill ());
			}
			
		}
	}
	
	/// <summary>
	/// Waits half a second, then fires bullet2 as a warning line. target is checked only before the
	/// wait.
	/// </summary>
	public virtual IEnumerator Predictline ()
	{
		if (target != null) { //if target exists
			yield return new WaitForSeconds (0.5f); //wait
			Shoot (bullet2); //predictline
		}
	}
	
	/// <summary>
	/// Spawns the bullet shootoffset units along the enemy's up axis and parents it to the enemy's
	/// parent, so destroying the enemy does not destroy it. Rotators aim with rotatorobj's rotation
	/// and also hand their target to the bullet.
	/// </summary>
	public virtual GameObject Shoot (GameObject bullet)
	{
		GameObject thisbullet = null;
		switch (Atype) {
				case 2: //rotator
						thisbullet = Instantiate (bullet, transform.position + transform.up * shootoffset, rotatorobj.transform.rotation) as GameObject;
						thisbullet.transform.parent = this.transform.parent;
						thisbullet.GetComponent<BulletScript>().parentobj = this.gameObject;
						thisbullet.GetComponent<BulletScript>().target = target;
						break;
			
				default:
						thisbullet = Instantiate (bullet, transform.position + transform.up * shootoffset, transform.rotation) as GameObject;
						thisbullet.transform.parent = this.transform.parent;
						thisbullet.GetComponent<BulletScript>().parentobj = this.gameObject;
						break;
		}
		switch (Mtype) { //move
				case 1: //wait follow
						// For wait-follow enemies this starts the pause that FixedUpdate checks
						// before chasing again.
						shootdelaytimer = Time.time + shootdelay;
						break;
		}
		
		return thisbullet;
	}
	
	/// <summary>
	/// Atan2 gives the angle from +x, and subtracting 90 turns the up axis toward the point; for
	/// example, a point straight above gives 90-90=0. Slerp covers only
	/// deltaTime*rotatespeed/timescaleconstant of the turn each step, so turning is gradual. The
	/// parameter hides the component's own gameObject.
	/// </summary>
	public virtual void FaceTarget (GameObject gameObject, Vector3 target)
	{
		var difference = target - gameObject.transform.position;
		var rotateangle = Mathf.Atan2 (difference.y,difference.x) * Mathf.Rad2Deg; //turn atan to angle
		Quaternion newRotation = Quaternion.AngleAxis (rotateangle - 90, Vector3.forward); //rotate game object
		gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, newRotation, Time.deltaTime * rotatespeed / timescaleconstant); //slerp rotation
	}
	
	/// <summary>
	/// The grow-in is 50 waits of 0.02 seconds of scaled time. Each lerp covers only deltaTime*2 of
	/// the gap, so the scale is snapped to targetsize at the end.
	/// </summary>
	public virtual IEnumerator SpawnSize ()
	{
		spawning = 1;
		for (int i=0; i<50; i++) { //for 50
			size = Mathf.Lerp (size, targetsize, Time.deltaTime * 2);
			transform.localScale = new Vector3 (size, size, 1); //change size
			yield return new WaitForSeconds (0.02f);
		}
		transform.localScale = new Vector3 (targetsize, targetsize, 1); //end
		spawning = 0;
	}
	
	/// <summary>
	/// Turns off collision and sets targetsize to 0 before any waiting, so the shrink loops below
	/// lerp toward nothing.
	/// </summary>
	public virtual IEnumerator Kill ()
	{
		deading = 1; //dying
		if (transform.GetComponent<Collider2D> () != null)
		transform.GetComponent<Collider2D> ().enabled = false; //cannot collide anymore
		targetsize = 0; //make size shrink
		if (rotatorobj != null) //if there is rotator
			Destroy (rotatorobj); //kill rotator
		
		//Dropcoins
		if (dropcoins)
		if ((Elife != 0 && elifetimer > Time.time) || Elife == 0) {
			Camera.main.GetComponent<StartScript>().coinsadded += 2; //coins
			Instantiate (Camera.main.GetComponent<GameScript>().enemycoineffect, gameObject.transform.position, Quaternion.identity); //effect
		}
		
		// Both modes shrink over 60 waits, and mode 1 first fires bullet; any other Dtype destroys
		// the enemy at once.
		switch (Dtype) {
		case 0: //normal
				for (int i=0; i<60; i++) { //for 60
					size = Mathf.Lerp (size, targetsize, Time.deltaTime * 5);
					transform.localScale = new Vector3 (size, size, 1); //change size
					yield return new WaitForSeconds (0.02f);
				}
				break;
		case 1: //boom
				Shoot (bullet); //shoot
				for (int i=0; i<60; i++) { //for 60
					size = Mathf.Lerp (size, targetsize, Time.deltaTime * 5);
					transform.localScale = new Vector3 (size, size, 1); //change size
					yield return new WaitForSeconds (0.02f);
				}
				break;
		}
		Destroy (gameObject); //destroy
	}
	
	/// <summary>
	/// Flashes grey for half a second, then sets the colour to black.
	/// </summary>
	public virtual IEnumerator Damage (int dmg)
	{
		GetComponent<SpriteRenderer> ().color = Color.grey;
		yield return new WaitForSeconds (0.5f);
		GetComponent<SpriteRenderer> ().color = Color.black;
		
	}

	/// <summary>
	/// Scans Enemy-tagged objects for others with the given name and returns one at random, or null
	/// if none qualify. It holds up to 50 candidates.
	/// </summary>
	public virtual GameObject FindRandomGameObjectName (string name)
	{
		GameObject[] possibletarget = new GameObject[50];
		int found = 0;
		foreach (GameObject member in GameObject.FindGameObjectsWithTag("Enemy")) { //scan all enemies
			if (member.name == name)  //look for name
			if (member != gameObject) { //not myself
			// The member's target is null or is this enemy.
			if (member.GetComponent<EnemyScript>().target == null ||
				member.GetComponent<EnemyScript>().target == gameObject) { //not rotating
					possibletarget [found] = member;
					found++;
				}
			}
		}
		if (found > 0) {
			return possibletarget[Random.Range (0, found)];
		} else {
			return null;
		}
	}
}
