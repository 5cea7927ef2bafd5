using UnityEngine;

public class AlphatoZero_projector : MonoBehaviour {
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
		// At speed 1 and a start of 1, the fade takes about one second.
		if(alpha > 0)
		{
			alpha -= Time.deltaTime*speed;
		}
		ApplyAlpha ();
	}

	void ApplyAlpha()
	{
		// Only alpha changes, and RGB is kept from the projector material.
		proj.material.SetColor("_Color", new Color(proj.material.GetColor("_Color").r,
		                                                   proj.material.GetColor("_Color").g,proj.material.GetColor("_Color").b,alpha));
	}
}
