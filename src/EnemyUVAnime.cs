/*
 * Steps material id's _MainTex offset in whole frames, scrollSpeed frames per second, across a
 * countX by countY sheet.
 */
using UnityEngine;

public class EnemyUVAnime : MonoBehaviour
{
	private float offsetX ;
	private float offsetY ;
	
	public int scrollSpeed = 50 ;
	public int countX = 1 ;
	public int countY = 1 ;
	public int id = 0;
	
	private Renderer render ;
	
	void Start()
	{
		render = GetComponent<Renderer>();
		
	}
	
	void Update()
	{
		
		float time = Mathf.Floor((Time.time * scrollSpeed)) ;
		
		offsetX = time /countX ;
		// For example, countX 4, countY 2 and time 6 give offsetX 1.5 and offsetY -(6-2)/2/4 =
		// -0.5.
		offsetY = -(time - time % countX)/countY/countX ;
		render.materials[id].SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));
		if(offsetX > 100 || offsetX < -100)
		{
			offsetX = 0 ;
		}
		if(offsetY > 100 || offsetY < -100)
		{
			offsetY = 0 ;
		}
	}
}
