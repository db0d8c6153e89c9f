/*
 * Keeps a 4x4 grid of bounce pads stocked and shows its colour once visited. Update tops up pads
 * below maxPads, or below startPads during the first second. SpawnPad picks a free cell, creates
 * the pad as a child and calls FadeIn, and Bouncer.OnDestroy calls PadDied to drop it. isColored
 * is set by Player and cleared by GameControl, and picks platformColor or the grey.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Platform : MonoBehaviour {

	public float bounce = 500;
	public int maxPads = 3;
	public int startPads = 6;

	public float bouncerHeight = 0.5f;
	public GameObject padFab;
	public GameControl gameControl;
	public int level;
	public string levelName;
	public Color platformColor;
	public Color padColorA;
	public Color padColorB;
	public AudioClip[] bonkSounds;
	public List<Bouncer> pads;
	public bool isColored;

	Color grayColor;
	Material mat;
	float age;

	// Use this for initialization
	void Start () {
		pads = new List<Bouncer>();
		// The grey is the colour average capped at 0.7, kept nearly transparent.
		float graylevel = Mathf.Min((platformColor.r + platformColor.g + platformColor.b)/3, 0.7f);
		grayColor = new Color(graylevel, graylevel, graylevel, 0.05f);

		// renderer.material returns a copy for this object, so colouring one platform leaves the
		// others alone.
		mat = GetComponent<MeshRenderer>().material;
		mat.SetColor("_Color", grayColor);
	}
	
	// Update is called once per frame
	void Update () {
		age += Time.deltaTime;
		// At most one pad spawns per frame. With the defaults, six appear in the first second, and
		// afterwards a pad is added only when fewer than three remain.
		if(pads.Count < maxPads || (age < 1.0f && pads.Count < startPads))
			SpawnPad();

		if(isColored){
			mat.SetColor("_Color", platformColor);
		}else{
			mat.SetColor("_Color", grayColor);
		}
	}

	void SpawnPad(){
		bool isCollide = true;
		int chosenX = 0;
		int chosenZ = 0;
		// Random cells are retried until one matches no pad's ix and iz, so at least one of the 16
		// cells must be free.
		while(isCollide){
			chosenX = Random.Range(0,4);
			chosenZ = Random.Range(0,4);
			isCollide = false;
			for(int i = 0; i<pads.Count; i++){
				if(pads[i].ix == chosenX && pads[i].iz == chosenZ){
					isCollide = true;
				}
			}
		}
		// Cells sit 4 units apart, spanning -6 to 6 around the platform centre.
		// Pads spawn 13 units above the platform and rise to bouncerHeight.
		Vector3 randpos = new Vector3(-6 + chosenX*4 + transform.position.x, 13 + transform.position.y, -6 + chosenZ*4 + transform.position.z);
		GameObject pad_instance = Instantiate(padFab, randpos, Quaternion.identity) as GameObject;
		pad_instance.transform.parent = transform;
		Bouncer addedPad = pad_instance.GetComponent<Bouncer>();
		addedPad.gameControl = gameControl;
		addedPad.FadeIn(this, chosenX, chosenZ);
		pads.Add(addedPad);
	}

	public void PadDied(Bouncer pad){
		pads.Remove(pad);
	}

	public void OnCollisionEnter(Collision collision){
		// The sound plays at the first contact point.
		AudioSource.PlayClipAtPoint(bonkSounds[Random.Range(0,bonkSounds.Length)], collision.contacts[0].point);
	}
}
