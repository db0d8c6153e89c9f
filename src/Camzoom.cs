/*
 * Moves the camera toward a target point and shades the sky by the player's height. ZoomToPos,
 * called by GameControl and Player, stores the point plus posOffset. Update eases each axis toward
 * that target plus a term from player.extraHeight, or drifts along a fixed diagonal once
 * gameControl.won is set.
 */
using UnityEngine;

public partial class Camzoom : MonoBehaviour {

	public float posAccel = 2.0f;
	public float creditsZoom = 5.0f;
	public float skyMinHeight = -20f;
	public float skyMaxHeight = 330f;
	public GameControl gameControl;
	public Vector3 titlePos;
	public Vector3 posOffset;
	public Vector3 heightZoom;

	Vector3 posTarget;
	Vector3 realTarget;
	Vector3 pos;
	Vector3 heightPos;
	Color skyColor;

	// Use this for initialization
	void Start () {
		posTarget = new Vector3(0,0,0);
		realTarget = new Vector3(0,0,0);
		pos = new Vector3(0,0,0);
		heightPos = new Vector3(0,0,0);
		skyColor = new Color(0,0,0,0);
		
		ResetToTitle();
	}
	
	// Update is called once per frame
	void Update () {
		// Starting from the current position keeps the easing continuous.
		pos = transform.position;

		if(!gameControl.won){
			if(gameControl.player != null){
				heightPos.x = gameControl.player.extraHeight * heightZoom.x;
				heightPos.y = gameControl.player.extraHeight * heightZoom.y;
				heightPos.z = gameControl.player.extraHeight * heightZoom.z;
			}
			
			// heightPos keeps its last value while there is no player.
			realTarget = posTarget + heightPos;
			pos.x += Accel(pos.x, realTarget.x);
			pos.y += Accel(pos.y, realTarget.y);
			pos.z += Accel(pos.z, realTarget.z);
		}else{
			// During the credits, x grows while z and y fall, with y at 0.6 of the rate.
			pos.x += creditsZoom * Time.deltaTime;
			pos.z -= creditsZoom * Time.deltaTime;
			pos.y -= creditsZoom * Time.deltaTime * 0.6f;
		}
		transform.position = pos;

		if(gameControl.player != null){
			// The player's height maps linearly onto the grey level; with the defaults, y 155
			// gives (155 + 20) / 350 = 0.5.
			skyColor.r = (gameControl.player.transform.position.y -skyMinHeight) / (skyMaxHeight-skyMinHeight);
		}else{
			skyColor.r = 0.3f;
		}
		skyColor.g = skyColor.r;
		skyColor.b = skyColor.r;
		GetComponent<Camera>().backgroundColor = skyColor;
	}

	/// <summary>
	/// Each call covers deltaTime × posAccel of the remaining gap; with posAccel 2 at 60 fps that
	/// is about 3.3% per frame.
	/// </summary>
	float Accel(float start, float end){
		float diff = end - start;
		return diff * Time.deltaTime * posAccel;
	}
	
	public void ResetToTitle(){
		ZoomToPos(titlePos);
	}

	public void ZoomToPos(Vector3 topos){
		posTarget.x = topos.x + posOffset.x;
		posTarget.y = topos.y + posOffset.y;
		posTarget.z = topos.z + posOffset.z;
	}
}
