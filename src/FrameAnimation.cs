/*
 * Animates a sprite sheet on this object's renderer. The main texture is scaled to one tile of a
 * tileX by tileY grid, and its offset steps tile by tile every 1/framerate seconds. When loop is
 * set, the sequence repeats after delaytime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{
	public float delaytime;
	public bool loop;
	public int tileX = 1;
	public int tileY = 1;
	public float framerate = 12;
	List<Vector2> offsetArray;
	float secPerFrame = 0;
	int r;
	int c;
	int count;
	float timet;

	void Start()
	{
		StartCoroutine(Play());
	}

	public IEnumerator Play()
	{
		offsetArray = new List<Vector2>();

		secPerFrame = 1 / framerate;
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1.0f / tileX, 1.0f / tileY));
		for (r = 0; r < tileY; r++)
		{
			for (c = 0; c < tileX; c++)
			{
				// Rows run top to bottom, so tileX 2 and tileY 2 give offsets (0,0.5), (0.5,0.5),
				// (0,0), (0.5,0) in that order.
				offsetArray.Add(new Vector2(c * 1.0f / tileX, (tileY - 1 - r) * 1.0f / tileY));
			}
		}
		count = 0;
		timet = 0;
		while (true)
		{
			for (count = 0; count < tileY * tileX; count++)
			{
				var texOffset = offsetArray[count];
				GetComponent<Renderer>().material.SetTextureOffset("_MainTex", texOffset);
				if (count == (tileY * tileX) - 1)
				{
					timet += secPerFrame;
					yield return new WaitForSeconds(secPerFrame);
					break;
				}
				timet += secPerFrame;
				yield return new WaitForSeconds(secPerFrame);
			}
			if (!loop)
				break;
			timet += delaytime;
			yield return new WaitForSeconds(delaytime);
			timet = 0;
		}
	}
}
