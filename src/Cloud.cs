/*
 * Drifts a cloud sideways at a random constant velocity and reverses it when its offset from the
 * start passes 10 on x or z.
 */
using UnityEngine;

public partial class Cloud : MonoBehaviour {

	public float drift = 1.0f;

	Vector3 posmod;
	Vector3 origpos;
	Vector3 move;

	// Use this for initialization
	void Start () {
		posmod = new Vector3(0,0,0);
		origpos = transform.position;
		move = new Vector3(Random.Range(-drift, drift), 0, Random.Range(-drift, drift));
	}
	
	// Update is called once per frame
	void Update () {
		posmod += move * Time.deltaTime;
		// Both axes reverse together.
		if(Mathf.Abs(posmod.x) > 10 || Mathf.Abs(posmod.z) > 10){
			move *= -1;
		}
		transform.position = posmod + origpos;
	}
}
