/*
 * A projectile that moves along the launch direction every frame at the absolute value of
 * m_InitVelocity.x plus m_Speed. It destroys itself, with an optional effect, when its life timer
 * runs out or on any in-mask contact other than its owner. It deals no damage itself; touching a
 * damageable object just destroys it.
 */
using UnityEngine;

public class EnemySimpleBullet : EnemyBullet
{
    //不管哪种飞行方式，销毁特效都是一样的
    public GameObject m_DestoryEffect;
    /// <summary>
    /// Counts down in Update. A value of 0 destroys the bullet on its first frame.
    /// </summary>
    public float m_LiveTime = 0f;

    void Update()
    {

        m_LiveTime -= Time.deltaTime;

        if (m_LiveTime <= 0)
        {
            DestorySelf();
            return;
        }
        // The absolute value keeps motion along m_Dir, so a speed of -8 still moves 8 units per
        // second forward.
        transform.Translate(m_Dir * (Time.deltaTime * Mathf.Abs(m_InitVelocity.x + m_Speed)), Space.World);
    }

    protected override void NotColliderWith(Collider collider)
    {

    }

    protected override void OnColliderOwner()
    {

    }

    protected override void OnColliderTakeDamage(Collider collider, int damage)
    {
        DestorySelf();
    }

    protected override void OnColliderOther(Collider collider)
    {
        DestorySelf();
    }

    protected virtual void DestorySelf()
    {
        if (m_DestoryEffect != null)
        {
            GameObject.Instantiate(m_DestoryEffect, transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }
}
