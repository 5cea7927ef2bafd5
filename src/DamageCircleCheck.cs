/*
 * Skill-damage area. Each ITakeDamage it touches is hit at most once for its whole lifetime, using
 * the current player's skill attack, accuracy and critical values. destoryEffect is spawned at
 * this position on each such hit and on touching anything else.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageCircleCheck : TakeTriggerTouch {

    /// <summary>
    /// Never cleared, so a target that re-enters is not hit again.
    /// </summary>
    List<ITakeDamage> objects = new List<ITakeDamage>();

    /// <summary>
    /// Linear search by reference; cost grows with the number of targets already hit.
    /// </summary>
    bool isHaveHit(ITakeDamage obj)
    {
        bool isHave = false;
        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i] == obj)
            {
                isHave = true;
                break;
            }
        }
        return isHave;
    }

    public override void ColliderTakeDamage(Collider collider, ITakeDamage takeDamage)
    {
        if (takeDamage != null && !isHaveHit(takeDamage))
        {
            takeDamage.Damage(this.gameObject, PlayerControllerBase.curPlayer.GetAttackByDamageType(DAMAGE_TYPE_ENUM.damage_type_skill), PlayerControllerBase.curPlayer.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_skill, PlayerControllerBase.curPlayer.DataCritical);
            showExplosionAndDestory();
            objects.Add(takeDamage);
        }
    }

    public override void showExplosionAndDestory()
    {
        // Only spawns the effect and does not destroy this object; in UI display mode the effect
        // is parented under UIManager.effectRoot when that exists.
        if (destoryEffect != null)
        {
            GameObject temp = UnityEngine.Object.Instantiate(destoryEffect, base.transform.position, Quaternion.identity);

            if (PlayerControllerBase.isShowByUI)
            {
                if (UIManager.effectRoot != null)
                    temp.transform.parent = UIManager.effectRoot.transform;
            }
        }
    }
    public override void ColliderOther(Collider collider)
    {
        showExplosionAndDestory();
    }
}
