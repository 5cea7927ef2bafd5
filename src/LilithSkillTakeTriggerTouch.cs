/*
 * A skill trigger that damages each ITakeDamage at most once with skill damage, skipping colliders
 * named exactly Lilith. An effect spawns on every new hit and on every other contact.
 * showExplosionAndDestory here only spawns the effect; this object is not destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LilithSkillTakeTriggerTouch : TakeTriggerTouch {
	/// <summary>
	/// Targets already damaged; entries are compared by reference.
	/// </summary>
	private List<ITakeDamage> objects = new List<ITakeDamage>();

	private bool isHaveHit(ITakeDamage obj) {
		bool result = false;
		for (int i = 0; i < this.objects.Count; i++) {
			if (this.objects[i] == obj) {
				result = true;
				break;
			}
		}
		return result;
	}

	public override void ColliderTakeDamage(Collider collider,ITakeDamage takeDamage) {
		// Exact name match, so a renamed or cloned Lilith object is not skipped.
		if (collider.name.Equals("Lilith")) {
			return;
		}
		if (takeDamage != null && !this.isHaveHit(takeDamage)) {
			takeDamage.Damage(base.gameObject, PlayerControllerBase.curPlayer.GetAttackByDamageType(DAMAGE_TYPE_ENUM.damage_type_skill), PlayerControllerBase.curPlayer.DataAccuracy ,
			                  DAMAGE_TYPE_ENUM.damage_type_skill, PlayerControllerBase.curPlayer.DataCritical);
			showExplosionAndDestory();
			// Recorded after damage, so a later trigger from the same target is ignored.
			this.objects.Add(takeDamage);
		}
	}

	public override void showExplosionAndDestory(){
		if (this.destoryEffect != null) {
			GameObject effect = UnityEngine.Object.Instantiate<GameObject>(this.destoryEffect, base.transform.position, Quaternion.identity);
			if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null){
				effect.transform.parent = UIManager.effectRoot.transform;
			}
		}
	}

	public override void ColliderOther(Collider collider){
		showExplosionAndDestory();
	}
}
