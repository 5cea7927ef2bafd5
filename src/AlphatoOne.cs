/*
 * Raises alpha each frame by speed per second until it reaches 4 (it can overshoot slightly), then
 * writes it to the renderer material's _AllPower property.
 */
using UnityEngine;

public class AlphatoOne : MonoBehaviour {
	private MeshRenderer render;
	[HideInInspector]
	public float alpha = 0.01f;
	[Range(0,5)]
	public float speed = 1.0f;

	void Awake()
	{
		render = this.GetComponent<MeshRenderer> ();
	}

	void Update () 
	{
		if(alpha < 4)
		{
			alpha += Time.deltaTime*speed;
		}
		ApplyAlpha ();
	}

	void ApplyAlpha()
	{
			render.material.SetFloat("_AllPower",alpha);
	}
}
