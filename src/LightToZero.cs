/*
 * Lowers the light's intensity from Intensity by speed per second until it reaches zero or
 * slightly below, and applies it each frame.
 */
using UnityEngine;

public class LightToZero : MonoBehaviour {
	Light lightSource;
	public float Intensity = 8.0f;
	[Range(0,10)]
	public float speed = 1.0f;
	
	void Awake()
	{
		lightSource = this.GetComponent<Light> ();
	}
	
	void Update () 
	{
		if(Intensity > 0)
		{
			Intensity -= Time.deltaTime*speed;
			
		}
		ApplyIntensity ();
	}
	
	void ApplyIntensity()
	{
		lightSource.intensity = Intensity;
	}
}
