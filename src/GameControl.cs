/*
 * Runs the title, play and win states. On the title screen, any key hides the letters, spawns the
 * player prefab, wires its references, and colours and targets the first platform. Each frame,
 * gravity becomes startGravity plus gravityPerLevel times the current platform's level. Player
 * calls PlayerDied on death and WinGame above its winlevel. After a win, a key press accepted once
 * the credits have run over 2 s goes through ResetToTitle, which reuses PlayerDied.
 */
using UnityEngine;

public partial class GameControl : MonoBehaviour {

	public float startGravity = -10;
	public float gravityPerLevel = -2.5f;
	public GameObject credits;
	public GUIText leveltext;
	public Letter[] titletext;
	public GameObject playerfab;
	public Camzoom camzoom;
	public Platform[] platforms;
	public AudioClip[] fanfares;
	public Fader fader;
	public GameObject potato;
	public Player player;
	public bool won;

	Credits cred;
	Vector3 gravity;
	bool started;

	// Use this for initialization
	void Start () {
		cred = credits.GetComponent<Credits>();
		gravity = new Vector3(0, startGravity, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// After a win, started is still true, so only the second branch can fire.
		if(!started && Input.anyKeyDown){
			StartGame();
		}else if(won && Input.anyKeyDown && cred.rolltime > 2){
			ResetToTitle();
		}
		if(started && player != null && player.platform != null){
			leveltext.text = player.platform.levelName;
		}
		if(player != null && player.platform != null){
			// Example: level 4 gives -10 + (-2.5 × 4) = -20.
			gravity.y = startGravity + gravityPerLevel * player.platform.level;
		}

		// The last value stays in effect while there is no player.
		Physics.gravity = gravity;
	}

	void StartGame(){
		for(int i = 0; i<titletext.Length; i++){
			titletext[i].gameObject.SetActive(false);
		}
		started = true;
		GameObject player_instance = Instantiate(playerfab, Vector3.zero, Quaternion.identity) as GameObject;
		player = player_instance.GetComponent<Player>();
		// These references are used by the player's FixedUpdate and must be set here.
		player.gameControl = this;
		player.camzoom = camzoom;
		camzoom.ZoomToPos(platforms[0].transform.position);
		leveltext.gameObject.SetActive(true);
		platforms[0].isColored = true;
		player.platform = platforms[0];
		AudioSource.PlayClipAtPoint(fanfares[Random.Range(0, fanfares.Length)], player.transform.position);
	}

	public void PlayerDied(){
		started = false;
		won = false;
		player = null;
		for(int i = 0; i<titletext.Length; i++){
			titletext[i].gameObject.SetActive(true);
		}
		for(int i = 0; i<platforms.Length; i++){
			platforms[i].isColored = false;
		}
		leveltext.gameObject.SetActive(false);
		camzoom.ResetToTitle();
		fader.SetTarget(0.0f);
	}

	public void WinGame(){
		fader.SetTarget(1.0f);
		Destroy(player.gameObject);
		won = true;
		leveltext.gameObject.SetActive(false);
		cred.StartRolling();
		potato.SetActive(true);
	}

	void ResetToTitle(){
		cred.StopRolling();
		potato.SetActive(false);
		// PlayerDied clears won and started, returning to the title state.
		PlayerDied();
	}
}
