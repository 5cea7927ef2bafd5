/*
 * A projectile that moves along the launch direction, or in follow mode along a direction fixed
 * once at Start toward a point one unit above the player. Initialization plays a TweenRotation.
 * Speed ramps from half the launch speed up to the full absolute speed. It destroys itself, with
 * an optional effect, on timeout, on in-mask non-owner contacts without ITakeDamage, or after
 * damaging a player-tagged target.
 */
using UnityEngine;

public class EnemyFireBallBullet : EnemyBullet
{
    [SerializeField] private float addSpeed;
    [SerializeField] private FLY_TYPE_ENUM type = FLY_TYPE_ENUM.fly_straight;
    //不管哪种飞行方式，销毁特效都是一样的
    public GameObject m_DestoryEffect;
    /// <summary>
    /// Fixed homing direction, set only in Start. If there is no player then, it stays zero and
    /// follow mode does not move.
    /// </summary>
    private Vector3 dir;
    public float m_LiveTime = 0f;

    private float currentSpeed;
    public TweenRotation m_TweenRotation;
    void Awake()
    {

    }
    void Start()
    {
        if (PlayerControllerBase.curPlayer != null)
        {
            m_TargetPosition = PlayerControllerBase.curPlayer.transform.position + Vector3.up;
            dir = (m_TargetPosition - transform.position).normalized;
        }
        // Makes the first Update apply the half-speed start.
        currentSpeed = 0;


    }
    protected override void OnInitialzed()
    {
        // Called from Initialze, so m_TweenRotation must be assigned before a launcher initializes
        // this bullet.
        m_TweenRotation.PlayForward();
    }

    void Update()
    {
        m_LiveTime -= Time.deltaTime;

        if (m_LiveTime <= 0)
        {
            DestorySelf();
            return;
        }

        if (currentSpeed == 0)
        {
            currentSpeed = m_Speed * 0.5f;
        }
        // Grows by addSpeed per frame, not per second. With m_Speed 8 and addSpeed 1, the speeds
        // go 5, 6, 7, 8, 8 and so on.
        currentSpeed += addSpeed;
        if (currentSpeed > Mathf.Abs(m_Speed))
        {
            currentSpeed = Mathf.Abs(m_Speed);
        }
        if (type == FLY_TYPE_ENUM.fly_follow)
        {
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
