/*
 * Controls the player ball: input, platform tracking, and the win and death checks. FixedUpdate
 * applies diagonal input forces boosted by level and raycasts down to find the platform below. It
 * recolours a newly reached platform and points the camera at it. It also computes extraHeight for
 * Camzoom, calls WinGame above winlevel and damps horizontal speed. Update times stalled or
 * fast-falling spells and calls Die after 1.5 s, which notifies GameControl and destroys the
 * object.
 */
using UnityEngine;

public partial class Player : MonoBehaviour {

	public float maxSpeed = 20f;
	public float inputForceScale = 1.0f;

	public float winlevel = 256f;

	public float lateralDecay = 0.1f;

	public Vector3 startpos;
	public float deathFallSpeed;
	public AudioClip[] glisses;
	public AudioClip deathSound;
	public GameObject poofFab;
	public GameControl gameControl;
	public Camzoom camzoom;
	public Platform platform;
	public float extraHeight;
	public float lastBounceTime;

	Vector3 inputForce;
	float levelInputForce;
	float levelMaxSpeed;
	Vector3 decayvec;
	Vector3 latvec;
	bool falling;
	float deadtime;

	// Use this for initialization
	void Start () {
		inputForce = new Vector3(0,0,0);
		decayvec = new Vector3(0,0,0);
		latvec = new Vector3(0,0,0);
		transform.position = startpos;
	}
	
	void FixedUpdate () {
		inputForce.x = 0;
		inputForce.y = 0;
		inputForce.z = 0;

		// Each key pushes along a diagonal; S gives (1, 0, -1), and S with D gives (2, 0, 0). The
		// speed cap checks only the key's own axis.
		if(Input.GetKey(KeyCode.S) && GetComponent<Rigidbody>().velocity.z > -(maxSpeed + levelMaxSpeed)){
			// -z
			inputForce.z += -1;
			inputForce.x += 1;
		}
		if(Input.GetKey(KeyCode.W) && GetComponent<Rigidbody>().velocity.z < (maxSpeed + levelMaxSpeed)){
			// +z
			inputForce.z += 1;
			inputForce.x += -1;
		}
		if(Input.GetKey(KeyCode.A) && GetComponent<Rigidbody>().velocity.x > -(maxSpeed + levelMaxSpeed)){
			// -x
			inputForce.x += -1;
			inputForce.z += -1;
		}
		if(Input.GetKey(KeyCode.D) && GetComponent<Rigidbody>().velocity.x < (maxSpeed + levelMaxSpeed)){
			// +x
			inputForce.x += 1;
			inputForce.z += 1;
		}

		// Example: on level 2 the scale is 1 + 70 = 71, multiplied by deltaTime.
		GetComponent<Rigidbody>().AddForce(inputForce * (inputForceScale + levelInputForce) * Time.deltaTime);

		RaycastHit below;
		// Any hit below clears falling, but only a Platform hit changes the current platform.
		if(Physics.Raycast(transform.position, Vector3.down, out below)){
			falling = false;
			Platform newplat = below.transform.gameObject.GetComponent<Platform>();
			if(newplat != null){
				if(newplat != platform){
					AudioSource.PlayClipAtPoint(glisses[Random.Range(0, glisses.Length)], transform.position);
					newplat.isColored = true;
				}
				platform = newplat;
				camzoom.ZoomToPos(platform.transform.position);
				// Example: level 3 adds 105 to the input force and 1.8 to the speed cap.
				levelInputForce = platform.level * 35;
				levelMaxSpeed = platform.level * 0.6f;
			}
		}else{
			falling = true;
		}

		if(platform != null){
			// Height above the platform less 34.5, clamped to -3..40, drives Camzoom's height
			// zoom.
			extraHeight = transform.position.y - platform.gameObject.transform.position.y - 34.5f;
			extraHeight = Mathf.Clamp(extraHeight, -3, 40);
		}

		// Crossing winlevel ends the run once; WinGame destroys this object.
		if(transform.position.y > winlevel && !gameControl.won){
			gameControl.WinGame();
		}

		//eat the lateral
		decayvec = GetComponent<Rigidbody>().velocity * lateralDecay;
		// Only x and z of 10% of the velocity are pushed back against, so vertical motion is
		// untouched.
		latvec.x = decayvec.x;
		latvec.z = decayvec.z;
		GetComponent<Rigidbody>().AddForce(-latvec * Time.deltaTime);
	}

	void Update(){
		// The death timer grows while falling faster than deathFallSpeed with nothing below, or
		// while vertical speed is near zero. Any other frame resets it.
		if(falling && GetComponent<Rigidbody>().velocity.y < -deathFallSpeed){
			deadtime += Time.deltaTime;
		}else if(Mathf.Abs(GetComponent<Rigidbody>().velocity.y) < 0.001f){
			deadtime += Time.deltaTime;
		}else{
			deadtime = 0;
		}
		if(deadtime > 1.5f){
			Die();
		}
	}

	void Die(){
		AudioSource.PlayClipAtPoint(deathSound, transform.position);
		gameControl.PlayerDied();
		Object.Destroy(gameObject);
	}

	void OnCollisionEnter(Collision collision){
		// The puff is rotated -90 about x at the first contact point.
		Instantiate(poofFab, collision.contacts[0].point, Quaternion.Euler(-90,0,0));
	}
}
