using UnityEngine;

public class AlphatoZero_projector1 : MonoBehaviour {
	Projector proj;
	public float alpha = 1.0f;
	[Range(0,5)]
	public float speed = 1.0f;

	void Awake()
	{
		proj = this.GetComponent<Projector> ();
		// A projector's material is the shared asset: each effect fades its own copy.
		proj.material = new Material(proj.material);
	}

	void Update () 
	{
		if(alpha > 0)
		{
			alpha -= Time.deltaTime*speed;
		}
		ApplyAlpha ();
	}

	void ApplyAlpha()
	{
		// All four channels take alpha, so the projection fades toward black as well as
		// transparent.
		proj.material.SetColor("_Color", new Color(alpha,alpha,alpha,alpha));
	}
}
