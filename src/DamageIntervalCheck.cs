/*
 * Damage zone that hits each ITakeDamage at most once per interval while it stays inside, using
 * the current player's skill attack, accuracy and critical values. Update empties the hit list
 * every interval seconds until hitAllTime runs out. After that the list is never cleared again, so
 * each target can be hit at most once more. Enter and Stay apply the same checks: nothing happens
 * unless UIManager.IsGame is set. E_Friend skips objects tagged "Player", and E_Hostile skips
 * objects tagged "Enemy".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageIntervalCheck : MonoBehaviour
{
    float time = 0.0f;

    public float hitAllTime = 6.0f;

    public float interval = 1.0f;

    [SerializeField]
    FromHurt_Type_Enum hurt_Type = FromHurt_Type_Enum.E_Friend;

    List<ITakeDamage> objects = new List<ITakeDamage>();

    void Update()
    {
        // Counts down every frame; e.g. with 6 s and an interval of 1 s, the list is reset about
        // six times before resets stop.
        hitAllTime -= Time.deltaTime;
        if (hitAllTime >= 0)
        {
            time += Time.deltaTime;
            if (time >= interval)
            {
                // Reset to 0 rather than reduced by interval, so time left over from the frame is
                // dropped.
                time = 0;
                objects.Clear();
            }
        }
    }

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

    public virtual void OnTriggerEnter(Collider collider)
    {
        //游戏结束或结算的时候  该钩子不能起到任何的伤害作用.....
        if (UIManager.IsGame)
        { 
            //是英雄
            if (hurt_Type == FromHurt_Type_Enum.E_Friend && collider.gameObject.tag.Equals("Player"))
            {
                return;
            }
            if (hurt_Type == FromHurt_Type_Enum.E_Hostile && collider.gameObject.tag.Equals("Enemy"))
            {
                return;
            }

            ITakeDamage takeDamage = collider.gameObject.GetComponent(typeof(ITakeDamage)) as ITakeDamage;
            if (takeDamage != null && !isHaveHit(takeDamage))
            {
                takeDamage.Damage(this.gameObject, PlayerControllerBase.curPlayer.GetAttackByDamageType(DAMAGE_TYPE_ENUM.damage_type_skill), PlayerControllerBase.curPlayer.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_skill, PlayerControllerBase.curPlayer.DataCritical);
                objects.Add(takeDamage);
            }

        }
           
    }

    /// <summary>
    /// Stay lets a target that never left be hit again once the list has been cleared; Enter alone
    /// would fire only on arrival.
    /// </summary>
    public virtual void OnTriggerStay(Collider collider)
    {
        if (UIManager.IsGame)
        {
            if (hurt_Type == FromHurt_Type_Enum.E_Friend && collider.gameObject.tag.Equals("Player"))
            {
                return;
            }
            if (hurt_Type == FromHurt_Type_Enum.E_Hostile && collider.gameObject.tag.Equals("Enemy"))
            {
                return;
            }
            ITakeDamage takeDamage = collider.gameObject.GetComponent(typeof(ITakeDamage)) as ITakeDamage;
            if (takeDamage != null && !isHaveHit(takeDamage))
            {
                takeDamage.Damage(this.gameObject, PlayerControllerBase.curPlayer.GetAttackByDamageType(DAMAGE_TYPE_ENUM.damage_type_skill), PlayerControllerBase.curPlayer.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_skill, PlayerControllerBase.curPlayer.DataCritical);
                objects.Add(takeDamage);
            }
        }
       
    }
}
