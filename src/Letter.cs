/*
 * Sways a title letter. FixedUpdate adds sine-driven drift to the stored rotation and height, with
 * a phase taken from x so letters move out of step; Update applies the stored values.
 */
using UnityEngine;

public partial class Letter : MonoBehaviour {

	Vector3 startrot;
	Vector3 startpos;
	Vector3 rot;
	Vector3 pos;

	// Use this for initialization
	void Start () {
		startrot = transform.rotation.eulerAngles;
		startpos = transform.position;
		rot = startrot;
		pos = startpos;
	}
	
	void FixedUpdate () {
		rot.y += Mathf.Sin(Time.time * 2 + transform.position.x * 0.1f) * 0.03f;
		rot.z += Mathf.Sin(Time.time * 2 + transform.position.x * 0.05f) * 0.06f;
		pos.y += Mathf.Sin(Time.time * 1.8f + transform.position.x * 0.1f) * 0.008f;
	}

	void Update(){
		transform.rotation = Quaternion.Euler(rot);
		transform.position = pos;
	}
}
