using UnityEngine;

public class LightToZero : MonoBehaviour {
	Light shit;
	public float Intensity = 8.0f;
	[Range(0,10)]
	public float speed = 1.0f;
	
	void Awake()
	{
		shit = this.GetComponent<Light> ();
	}
	
	void Update () 
	{
		// With the defaults of 8 and speed 1, the light dies out in about 8 seconds.
		if(Intensity > 0)
		{
			Intensity -= Time.deltaTime*speed;
			
		}
		ChangeWolegeca ();
	}
	
	void ChangeWolegeca()
	{
		// The value can end slightly below 0.
		shit.intensity = Intensity;
	}
}
