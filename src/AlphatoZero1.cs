/*
 * Fades the renderer material's _TintColor alpha from alpha toward zero at speed per second,
 * keeping its red, green and blue, and rewrites the color every frame.
 */
using UnityEngine;

public class AlphatoZero1 : MonoBehaviour {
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
		if(alpha > 0)
		{
			alpha -= Time.deltaTime*speed;

		}
		ApplyAlpha ();
	}

	void ApplyAlpha()
	{
		render.material.SetColor("_TintColor", new Color(render.material.GetColor("_TintColor").r,
		                                                 render.material.GetColor("_TintColor").g,render.material.GetColor("_TintColor").b,alpha));
	}
}
