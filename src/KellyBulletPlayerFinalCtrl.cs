/*
 * Removes itself 2 seconds after Start and gives the trail a random tween duration between 0.02
 * and 0.1. build activates every bullet in bullets with the same angle.
 */
using System;
using UnityEngine;

public class KellyBulletPlayerFinalCtrl : BulletPlayerCtrl {
	public GameObject trail  ;

	private void Start() {
		Destroy(base.gameObject, 2f);
		this.trail.GetComponent<TweenPosition>().duration = UnityEngine.Random.Range(0.02f, 0.1f);
	}

	public override void build(GameObject owner, float angle, DAMAGE_TYPE_ENUM damageType) {
		for (int i = 0; i < bullets.Count; i++) {
			BaseBullet baseBullet = bullets[i];
			baseBullet.gameObject.SetActive(true);
			baseBullet.Initialize(owner, angle, this.speed, damageType);
		}
	}
}
