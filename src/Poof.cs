using UnityEngine;

public partial class Poof : MonoBehaviour {

	float age;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		age += Time.deltaTime;
		// Each poof lives two seconds and then removes itself.
		if(age > 2.0f){
			Object.Destroy(gameObject);
		}
	}
}
