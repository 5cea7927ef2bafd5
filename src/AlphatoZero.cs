/*
 * Fades the renderer material's _Color alpha from alpha toward zero at speed per second, keeping
 * its red, green and blue, and rewrites the color every frame.
 */
using UnityEngine;

public class AlphatoZero : MonoBehaviour {
	private MeshRenderer render;
	public float alpha = 1.0f;
	[Range(0,5)]
	public float speed = 1.0f;

	void Awake()
	{
		render = this.GetComponent<MeshRenderer> ();
	}

	void Update () 
	{
		// Stops once alpha is at or below 0; the last step can leave it slightly negative, and
		// that value is still applied.
		if(alpha > 0)
		{
			alpha -= Time.deltaTime*speed;

		}
		ApplyAlpha ();
	}

	void ApplyAlpha()
	{
		render.material.SetColor("_Color", new Color(render.material.GetColor("_Color").r,
		                                                         render.material.GetColor("_Color").g,render.material.GetColor("_Color").b,alpha));
	}
}
