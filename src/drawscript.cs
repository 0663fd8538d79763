/*
 * Once triggerme is called, eases the object's uniform scale toward targetsize each frame; init
 * restores initsize and replays any attached particle system.
 */
using UnityEngine;

[System.Serializable]
public class drawscript : MonoBehaviour {
	private int trigger=0;
	public float targetsize=0.0f;
	public float initsize=0.0f;
	private float size=0.0f;
	// Use this for initialization
	public void Start() {
		size=initsize;
		trigger=0;
	}
	
	// Update is called once per frame
	public void Update() {
		if(trigger==1){
			transform.localScale=new Vector3(size,size,size);
			// Lerp closes 3×deltaTime of the remaining gap, so size nears targetsize without
			// reaching it; scale shows the previous frame's value.
			size=Mathf.Lerp(size,targetsize,Time.deltaTime*3);
		}
	}
	public void triggerme(){
		trigger=1;
	}
	public void StopParticle(){
		GetComponent<ParticleSystem>().Stop();
	}

	public void init() {
		print("OKK");
		// Stops Update from overwriting the reset scale.
		trigger=0;
		size=initsize;
		transform.localScale=new Vector3(size,size,size);
		if(GetComponent<ParticleSystem>()){
			GetComponent<ParticleSystem>().Play();
		}
	}
}
