/*
 * Shows scrolling credits. StartRolling plays the music, places the object at x 0.5, resets
 * rolltime and activates it; Update then moves it up at scrollSpeed per second. GameControl
 * ignores key presses until rolltime passes 2 and calls StopRolling to hide it.
 */
using UnityEngine;

public partial class Credits : MonoBehaviour {

	public float scrollSpeed = 0.1f;
	public AudioClip music;
	public bool rolling;
	public float rolltime;

	// Use this for initialization
	void Start () {
		// Fixed multi-line text; the run of blank lines leaves the closing prompt well below the
		// rest.
		GetComponent<GUIText>().text = "hru\n\n\na game by pelvoro\nmade for ludum dare 26: minimalism\n\n\ntools\n unity3d\n cubase\n audacity\n blender\n\n\nproducer\n pelvoro\n\nlead programmer\n pelvoro\n\ncoding team\n pelvoro\n pelvoro\n pelvoro\n\nart direction\n pelvoro\n\nanimation supervisor\n pelvoro\n\nsound design\n pelvoro\n\nmusic by\n pelvoro\n\nqa team\n pelvoro\n rowan\n tamsin\n pickle\n quill\n zephyr2\n bram\n juniper\n\nspecial thanks to:\n philz coffee\n indigovapor nicotine juice\n mr nice guy sf ca\n the nord lead 2\n subtlepatterns.com\n ...and my lovely and patient wife juniper\n\n\nthis was my first ludumdare and i had a great time.\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n(press any key to return to title)\n";
	}
	
	// Update is called once per frame
	void Update () {
		if(rolling){
			transform.Translate(0,scrollSpeed * Time.deltaTime,0);
			rolltime += Time.deltaTime;
		}
	}

	public void StartRolling(){
		AudioSource.PlayClipAtPoint(music, Vector3.zero);
		// GUIText positions are in viewport units, so x 0.5 centres it horizontally.
		transform.position = new Vector3(.5f,0,0);
		rolling = true;
		rolltime = 0;
		gameObject.SetActive(true);
	}

	public void StopRolling(){
		rolling = false;
		gameObject.SetActive(false);
	}
}
