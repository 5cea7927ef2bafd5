/*
 * A projectile that flies along the launch direction, or homes on the current player in follow
 * mode. It speeds up from half its launch speed to its full absolute speed. It destroys itself,
 * spawning an optional effect, when its life timer runs out, when it touches any in-mask non-owner
 * object without ITakeDamage, or after damaging a player-tagged target.
 */
using UnityEngine;

public class EnemyArrowBullet : EnemyBullet
{
    [SerializeField] private float addSpeed;
    [SerializeField] private FLY_TYPE_ENUM type = FLY_TYPE_ENUM.fly_straight;
    //不管哪种飞行方式，销毁特效都是一样的
    public GameObject m_DestoryEffect;
    /// <summary>
    /// Counts down in Update. If it is left at 0, the bullet is destroyed on its first frame.
    /// </summary>
    public float m_LiveTime = 0f;

    private float currentSpeed;

    void Awake()
    {

    }

    protected override void OnInitialzed()
    {
    }

    void Update()
    {
        m_LiveTime -= Time.deltaTime;
        if (m_LiveTime <= 0)
        {
            DestorySelf();
            return;
        }
        // A zero speed marks the first moving frame. With m_Speed 10 and addSpeed 0.5, the first
        // frame moves at 5.5, and later frames grow by 0.5 per frame, not per second, until capped
        // at 10.
        if (currentSpeed == 0)
        {
            currentSpeed = m_Speed * 0.5f;
        }
        currentSpeed += addSpeed;
        if (currentSpeed > Mathf.Abs(m_Speed))
        {
            currentSpeed = Mathf.Abs(m_Speed);
        }
        if (type == FLY_TYPE_ENUM.fly_follow)
        {
            // Homing re-aims at the player every frame. With no player, the bullet keeps heading
            // to the last stored target point.
            if (PlayerControllerBase.curPlayer != null)
            {
                m_TargetPosition = PlayerControllerBase.curPlayer.transform.position;
            }
            Vector3 dir = (m_TargetPosition - transform.position).normalized;
            transform.Translate(dir * Time.deltaTime * currentSpeed, Space.World);
        }
        else
        {
            transform.Translate(m_Dir * Time.deltaTime * currentSpeed, Space.World);
        }
    }

    protected override void NotColliderWith(Collider collider)
    {

    }

    protected override void OnColliderOwner()
    {

    }

    protected override void OnColliderTakeDamage(Collider collider, int damage)
    {
        // Damageable objects not tagged Player are ignored, and the bullet keeps flying.
        if (collider.gameObject.tag == "Player")
        {
            PlayerControllerBase.curPlayer.Damage(transform.gameObject, damage, m_Accuracy, DAMAGE_TYPE_ENUM.damage_type_normal, m_Critical);
            DestorySelf();
        }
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
