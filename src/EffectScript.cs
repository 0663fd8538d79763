/*
 * Animates a spawned effect. Start records its scale and alpha, stops any particle system, and
 * plays the sound when effects are unmuted and GUIstate is at least 2. FixedUpdate then eases
 * scale and alpha toward their targets until Blife runs out, and destroys the effect, and its
 * parent if destroyparent is set. The lifetime and lerp rates are scaled by timescaleconstant, 5.
 */
using UnityEngine;

[System.Serializable]
public class EffectScript : MonoBehaviour
{
	public bool destroyparent;
	public bool makeparent;
	/// <summary>
	/// Lifetime, multiplied by 5 in Start.
	/// </summary>
	public float Blife;
	public Vector2 targetsize;
	public float targetalpha;
	public float speed = 1;
	public bool targetsizebool = true;
	public bool targetalphabool = true;
	public AudioSource soundeffect;
	private float btimer;
	private Vector2 size;
	private float alpha;
	private int timescalefactor;
	private int timescaleconstant = 5;
	
	public virtual void Start ()
	{
		// Re-parents to the grandparent, so the effect stops following its direct parent.
		if (makeparent)
			transform.parent = transform.parent.parent;
		// A speed of 0 would freeze resizing, so it falls back to 1.
		if (speed == 0)
			speed = 1;
		
		Blife = Blife * timescaleconstant;
		btimer = Time.time + Blife;
		size.x = transform.localScale.x;
		size.y = transform.localScale.y;
		if (GetComponent<SpriteRenderer>() != null)
			alpha = GetComponent<SpriteRenderer>().color.a;
		if (GetComponent<TextMesh>() != null)
			alpha = GetComponent<TextMesh>().color.a;
		
		//Stop particles
		if (GetComponent<ParticleSystem>() != null)
		GetComponent<ParticleSystem>().Stop ();
		
		//Sound
		if (soundeffect != null)
		if (Camera.main.GetComponent<StartScript>().muteeffect == 0 &&
		    Camera.main.GetComponent<StartScript>().GUIstate >= 2)
			soundeffect.Play ();
	}
	
	public virtual void FixedUpdate ()
	{
		//BOOLCHECK
		if (Time.timeScale != 0)
			timescalefactor = (int)Time.timeScale;
		
		//Sound
		if (soundeffect != null)
			soundeffect.pitch = Time.timeScale/timescaleconstant;
		
		// Once the lifetime passes, the effect is removed instead of updated.
		if (Time.time > btimer) { //die
			if (destroyparent) { //destroyparent
				Destroy (transform.parent.gameObject); //destroyparentgameobject
			}
			Destroy (gameObject); //destroygameobject
		} else { //not die
			//Set
			transform.localScale = new Vector3 (size.x, size.y, 1); //size
			//Sprite color
			if (GetComponent<SpriteRenderer>() != null) {
				// Stored values are applied before the lerp below, so what shows is one step
				// behind.
				var col = GetComponent<SpriteRenderer>().color; //color
				col.a = alpha;
				GetComponent<SpriteRenderer>().color = col;
			}
			//Text Color
			if (GetComponent<TextMesh>() != null) {
				var col = GetComponent<TextMesh>().color; //color
				col.a = alpha;
				GetComponent<TextMesh>().color = col;
			}
			
			//Change
			if (targetsizebool)
			{
				// Each step covers deltaTime*2/5*speed of the gap. With a deltaTime of 0.02 and
				// speed 1 that is 0.008, so the scale nears targetsize gradually without reaching
				// it.
				size.x = Mathf.Lerp (size.x, targetsize.x, Time.deltaTime * 2/timescaleconstant*speed);
				size.y = Mathf.Lerp (size.y, targetsize.y, Time.deltaTime * 2/timescaleconstant*speed);
			}
			// Alpha eases at deltaTime*3/5 and ignores speed.
			if (targetalphabool)
			alpha = Mathf.Lerp (alpha, targetalpha, Time.deltaTime * 3/timescaleconstant);
		}
	}
}
