/*
 * Runs one bounce pad: it moves into place, shimmers, launches the colliding body and then sinks
 * away. Platform.SpawnPad calls FadeIn, which stores the pad's grid cell, picks its colours and
 * sets fadedir to 1 with bouncerHeight as the target. FixedUpdate grows fadespeed in the direction
 * of fadedir, and Update moves the pad along y by fadespeed until localPosition.y crosses
 * fadetarget. A hit from a layer-8 object pushes it up and calls FadeAway, so the pad sinks to 0.4
 * and destroys itself. OnDestroy then removes it from the platform's list.
 */
using UnityEngine;

public partial class Bouncer : MonoBehaviour {

	public float fadeAccel = 5.0f;
	public Material matTemplate;
	public AudioClip[] boings;
	public GameControl gameControl;
	public int ix;
	public int iz;

	Material mat;
	Vector3 fadevec;
	Color origcolor;
	Color pulsecolor;
	Color graycolor;
	float shimmerRate;
	float shimmerAmount;
	float fadedir;
	float fadespeed;
	float fadetarget;
	bool pulsing;
	float pulsetime;
	Vector3 bounceForce;
	Platform platform;

	// Use this for initialization
	void Start () {
		fadevec = new Vector3(0,0,0);
		// Each pad gets its own material instance, so colour changes on one pad do not touch the
		// others built from matTemplate.
		mat = new Material(matTemplate);
		mat.name = "instantiated bouncer material";
		GetComponent<MeshRenderer>().sharedMaterial = mat;
		origcolor = new Color(0,0,0);
		// A random rate and depth per pad keep the pads from shimmering in step.
		shimmerRate = Random.Range(2.0f, 2.6f);
		shimmerAmount = Random.Range(0.0f, 0.06f);
	}

	void FixedUpdate () {
		if(fadedir < 0 || fadedir > 0){
			// The speed changes by fadeAccel per second in the fade direction. With fadeAccel 5,
			// fadedir -1 and a 0.02 s step, each step subtracts 0.1.
			fadespeed += fadeAccel * fadedir * Time.deltaTime;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(fadedir < 0 || fadedir > 0){
			// fadespeed is used as an offset for each frame, not multiplied by deltaTime.
			fadevec.y = fadespeed;
			transform.Translate(fadevec);
			// The stop test depends on direction. A sinking pad stops at or below the target and
			// is destroyed; a pad moving up stops there and its speed is zeroed.
			if((fadedir < 0 && transform.localPosition.y <= fadetarget) || (fadedir > 0 && transform.localPosition.y >= fadetarget)){
				if(fadedir < 0){
					Object.Destroy(gameObject);
				}else{
					fadedir = 0;
					fadespeed = 0;
				}
			}
		}
		// After a bounce, g and b rise from 0.3 to 1 within about 0.117 s (0.7 / 6), so the red
		// flash turns white.
		if(pulsing){
			pulsetime += Time.deltaTime;
			pulsecolor.r = 1;
			pulsecolor.g = Mathf.Clamp(0.3f+pulsetime*6, 0, 1);
			pulsecolor.b = Mathf.Clamp(0.3f+pulsetime*6, 0, 1);
		}
		// Alpha swings between -shimmerAmount and +shimmerAmount, and the grey colour uses four
		// times that.
		pulsecolor.a = Mathf.Sin(Time.time*shimmerRate)*shimmerAmount;
		graycolor.a = pulsecolor.a*4;
		// The pad shows its full colour only after its platform has been coloured.
		if(platform != null && platform.isColored){
			mat.SetColor("_Color", pulsecolor);
		}else{
			mat.SetColor("_Color", graycolor);
		}
	}

	void OnCollisionEnter(Collision collision){
		// Only layer-8 objects bounce, and the bounce timing is stored on gameControl.player, so
		// that reference must exist.
		if(collision.gameObject.layer == 8){
			bounceForce.y = platform.bounce;
			// Example: with bounce 500, the push is 500 upward, or 250 if the previous bounce was
			// within 0.1 s.
			if(Time.time - gameControl.player.lastBounceTime > 0.1f){
				collision.gameObject.GetComponent<Rigidbody>().AddForce(bounceForce);
			}else{
				collision.gameObject.GetComponent<Rigidbody>().AddForce(bounceForce * 0.5f);
			}
			gameControl.player.lastBounceTime = Time.time;
			AudioSource.PlayClipAtPoint(boings[Random.Range(0, boings.Length)], transform.position);
			FadeAway();
		}
	}

	public void FadeIn(Platform plat, int iix, int iiz){
		ix = iix;
		iz = iiz;
		platform = plat;
		fadedir = 1;
		fadetarget = platform.bouncerHeight;

		// Each channel is drawn between the platform's padColorA and padColorB.
		pulsecolor = new Color(Random.Range(plat.padColorA.r, plat.padColorB.r), Random.Range(plat.padColorA.g, plat.padColorB.g), Random.Range(plat.padColorA.b, plat.padColorB.b));
		origcolor = pulsecolor;
		// The grey level is the channel average capped at 0.7; for example (0.9, 0.8, 1.0)
		// averages 0.9 and becomes 0.7.
		float graylevel = Mathf.Min((origcolor.r + origcolor.g + origcolor.b)/3, 0.7f);
		graycolor = new Color(graylevel, graylevel, graylevel, 0.1f);
	}

	void FadeAway(){
		fadedir = -1;
		// The pad sinks to local height 0.4 and starts the pulse flash.
		fadetarget = 0.4f;
		pulsing = true;
	}

	public void OnDestroy() {
		// platform is unset if FadeIn never ran.
		if(platform != null)
			platform.PadDied(this);
		// The pad's own material copy goes with it.
		Object.Destroy(mat);
	}
}
