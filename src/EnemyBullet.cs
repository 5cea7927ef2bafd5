/*
 * Base class for enemy projectiles. Initialze stores the shooter, the damage stats and a unit
 * direction built from an angle in degrees, sets the sprite's z rotation, then calls the
 * OnInitialzed hook. OnTriggerEnter sorts each trigger contact into one of four virtual hooks,
 * checked in this order: outside the layer mask, the owner itself, an object carrying ITakeDamage,
 * or anything else. Subclasses supply the movement and decide what each contact does.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    protected GameObject m_Owner;
    /// <summary>
    /// 发射方向
    /// </summary>
    protected Vector3 m_Dir;
    /// <summary>
    /// 发射速度
    /// </summary>
    protected Vector3 m_InitVelocity;
    /// <summary>
    /// 发射目标点，只有在飞行曲线时才需要设置
    /// </summary>
    protected Vector3 m_TargetPosition;
    /// <summary>
    /// 命中率，这个是指原始命中率
    /// </summary>
    protected int m_Accuracy;
    /// <summary>
    /// 伤害值，是由发射点人物传入值计算处理得到
    /// </summary>
    protected int m_Damage;
    protected float m_Speed;
    protected int m_Critical;
    protected float m_Angle;
    /// <summary>
    /// 碰撞层
    /// </summary>
    public LayerMask m_LayerMask;

    /// <summary>
    /// flag changes only the visual rotation, never m_Dir. When flag is true, angle 0 rotates to
    /// 180 and any other angle rotates to 0. When flag is false, the rotation equals the angle.
    /// </summary>
    public void Initialze(GameObject owner, float angle, float speed, int damage, int accuracy, bool flag, int critical)
    {
        m_Angle = angle;
        m_Critical = critical;
        m_Dir = GetVector3ByAngle(m_Angle);
        m_Owner = owner;
        m_Speed = speed;
        m_Damage = damage;
        m_Accuracy = accuracy;

        float r = angle;
        if (flag)
        {
            if (r == 0)
            {
                r = 180;
            }
            else
            {
                r = 0;
            }
        }

        transform.rotation = Quaternion.Euler(0, 0, r);
        // Runs last, so subclass hooks see every field already set.
        OnInitialzed();
    }

    protected Vector3 GetVector3ByAngle(float angle)
    {
        // Converts degrees to radians for a unit vector in the XY plane. 90 gives (0,1,0) and 180
        // gives (-1,0,0).
        float r = angle * Mathf.PI / 180;
        return new Vector3(Mathf.Cos(r), Mathf.Sin(r), 0);
    }

    protected virtual void OnInitialzed()
    {

    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        // Tests the collider's layer bit in the mask. Layer 8, for example, must have bit value
        // 256 set.
        if ((m_LayerMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            NotColliderWith(collider);
            return;
        }
        bool isSelf = (collider.gameObject == m_Owner ? true : false);
        if (isSelf)
        {
            OnColliderOwner();
            return;
        }
        // The component's presence is all that matters here; the bullet's own stored m_Damage is
        // passed on.
        ITakeDamage takeDamageInterface = (ITakeDamage)collider.gameObject.GetComponent(typeof(ITakeDamage));
        if (takeDamageInterface != null)
        {
            OnColliderTakeDamage(collider, m_Damage);
            return;
        }
        OnColliderOther(collider);
    }

    /// <summary>
    /// 在这个子弹碰撞层之外的物体都会被调用
    /// </summary>
    /// <param name="collider"></param>
    protected virtual void NotColliderWith(Collider collider)
    {

    }

    /// <summary>
    /// 与发射者自身碰撞时调用
    /// </summary>
    protected virtual void OnColliderOwner()
    {

    }

    /// <summary>
    /// 实现ITakeDamage接口的物体将会被调用
    /// </summary>
    /// <param name="collider"></param>
    /// <param name="damage"></param>
    protected virtual void OnColliderTakeDamage(Collider collider, int damage)
    {

    }

    protected virtual void OnColliderOther(Collider collider)
    {

    }
}
