/*
 * Moves the alpha of the shared material toward a target at fadespeed per second; it starts opaque
 * and heads to 0 until GameControl calls SetTarget.
 */
using UnityEngine;

public partial class Fader : MonoBehaviour {

	public float fadespeed = 0.5f;

	Material mat;
	Color color;
	float fade;
	float fadetarget;

	// Use this for initialization
	void Start () {
		mat = GetComponent<MeshRenderer>().sharedMaterial;
		color = mat.color;
		fade = 1.0f;
		fadetarget = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Mathf.Sign gives 1 when fade equals the target, and the overshoot checks below snap fade
		// back onto the target.
		float dir = Mathf.Sign(fadetarget - fade);
		fade = Mathf.Clamp(fade + fadespeed * dir * Time.deltaTime, 0.0f, 1.0f);
		if(dir > 0 && fade > fadetarget){
			fade = fadetarget;
		}
		if(dir < 0 && fade < fadetarget){
			fade = fadetarget;
		}
		color.a = fade;
		mat.SetColor("_Color", color);
	}

	public void SetTarget(float targ){
		fadetarget = targ;
	}
}
