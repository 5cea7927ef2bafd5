/*
 * Fires bullets in a fan: bullet i gets angle - 10 + 3.5i. The controller removes itself 2 seconds
 * after Start.
 */
using UnityEngine;

// 娜娜发射出的子弹发射器发射的物体的控制器
public class NanaBulletPlayerFinalCtrl : BulletPlayerCtrl {
	private float startAngle = -10f;
	private float intervalAngle = 3.5f;

	private void Start() {
		Destroy(base.gameObject, 2f);
	}

	public override void build(GameObject owner , float angle , DAMAGE_TYPE_ENUM damageType) {
		for (int i = 0; i < bullets.Count; i++) {
			BaseBullet baseBullet = bullets[i];
			baseBullet.gameObject.SetActive(true);
			// For example, five bullets at angle 0 get -10, -6.5, -3, 0.5 and 4.
			baseBullet.Initialize(owner,angle + startAngle + intervalAngle * i, this.speed, damageType);
		}
	}
}
