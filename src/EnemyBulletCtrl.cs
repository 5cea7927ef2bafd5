/*
 * A spawned group of bullets that destroys itself 3 seconds after Start. build passes one shared
 * set of launch parameters to every listed bullet, with the rotation flag on.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBulletCtrl : MonoBehaviour
{
    public List<EnemyBullet> bullets = new List<EnemyBullet>();

    void Start()
    {
        Destroy(gameObject, 3);
    }

    public virtual void build(GameObject owner, float angle, float speed, int damage, int accuracy, int critical)
    {
        foreach (EnemyBullet sb in bullets)
        {
            sb.Initialze(owner, angle, speed, damage, accuracy, true, critical);
        }
    }
}
