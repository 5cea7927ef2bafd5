/*
 * Waits 0.1 s, then bobs every MeshRenderer under this object toward local y -0.025 with a
 * ping-pong tween, staggered by a number read from each renderer's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneObjectAnimation : MonoBehaviour
{

	public AnimationCurve curve;


	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1f);
		PlayAnimation();
	}

	public void PlayAnimation()
	{
		int width = 0;
		TweenPosition tween;
		MeshRenderer[] meshTable = this.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in meshTable)
		{
			// Reads three characters from index 8, so "012" there gives a 1.2 s delay.
			width = int.Parse(r.name.Substring(8, 3)); //ypos1width3
			tween = UITweener.Begin<TweenPosition>(r.gameObject, 0.8f);
			tween.from = r.transform.localPosition;
			tween.to = new Vector3(r.transform.localPosition.x, -0.025f, r.transform.localPosition.z);
			tween.delay = width / 10f;
			tween.tweenGroup = 1;
			tween.style = UITweener.Style.PingPong;
			tween.animationCurve = this.curve;
		}
	}

}
