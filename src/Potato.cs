using UnityEngine;

public partial class Potato : MonoBehaviour {

	Vector3 rot;

	// Use this for initialization
	void Start () {
		// Degrees per second around x, y and z.
		rot = new Vector3(10,15,20);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(rot * Time.deltaTime);
	}
}
