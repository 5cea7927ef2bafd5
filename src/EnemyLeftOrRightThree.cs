/*
 * Runs a ground enemy's patrol, chase and attack loop through a three-state machine in enemyAI,
 * moving only by horizontal force with no animator move-speed updates. Normal alternates timed
 * idle and walk phases and reverses at walls. Two rays at the player's height switch it to target,
 * which steers toward m_Player and pushes forward until within attackLength. Attack then fires the
 * attack trigger on an interval of 1/attackSpeed. Damage applies hit, critical and defense rules
 * and starts Dead at zero HP; AttackCallBack turns an attack into melee damage or an EnemyShoot
 * shot.
 */
using UnityEngine;
using System.Collections;

public class EnemyLeftOrRightThree : MonoBehaviour, ITakeDamage
{
    /// <summary>
    /// Hurt triggers are allowed only while hurtCount does not exceed this limit.
    /// </summary>
    [SerializeField]
    private int hurtMax = 6;
    private int hurtCount;

    /// <summary>
    /// Fetched in Start; the state machine in Update runs only while both this and m_EnemyAIData
    /// are present.
    /// </summary>
    protected EnemyControll m_EnemyControll;

    protected EnemyAIData m_EnemyAIData;

    /// <summary>
    /// Phase selector for patrolling: 0 waits, 1 walks; m_IdleTemp holds the seconds left in the
    /// phase.
    /// </summary>
    private int m_IdleType;
    protected float m_IdleTemp;
    /// <summary>
    /// Attack cooldown accumulator; each transition helper and each fired attack set it back to
    /// zero.
    /// </summary>
    protected float m_AttackTemp;
    protected Vector2 m_Speed;

    protected Enemy_GROUND_AI enemyAI = Enemy_GROUND_AI.enemy_walk_normal;

    /// <summary>
    /// Tracked player, written by CheckFindTarget and cleared when the rays miss or patrol resumes.
    /// </summary>
    private PlayerController m_Player;

    private EnemyShoot m_Shoot;

    /// <summary>
    /// Animator base-layer state captured each frame and used by Damage to decide whether a hurt
    /// reaction may play.
    /// </summary>
    private AnimatorStateInfo stateInfo;

    void Start()
    {
        m_EnemyControll = GetComponent<EnemyControll>();

        m_EnemyAIData = GetComponent<EnemyAIData>();

        m_Shoot = GetComponent<EnemyShoot>();

        // Initial idle phase gets a random length between minIdleTime and maxIdleTime.
        m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);

        m_IdleType = 0;


        // Facing begins to the left, and the rotation for that facing is applied right away.
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;

        RotateLookAtTarget();
    }

    // Update is called once per frame
    void Update()
    {
        stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);

        if (m_EnemyControll != null && m_EnemyAIData != null)
        {
            if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
            {
                // Order matters: walking happens before the wall check, and a detection made last
                // switches state for the following frame.
                doNormal();
                CheckColliderWall();
                CheckFindTarget();

            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_target)
            {
                // A fresh scan that finds nobody nulls m_Player, which sends the enemy straight
                // back to patrol below.
                CheckFindTarget();
                if (m_Player == null || m_Player.DataHp <= 0)
                {
                    clearToNormal();
                }
                else
                {
                    doTarget();
                }
            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_attack)
            {
                // The player is not rescanned while attacking; only death or leaving attackLength
                // ends this state.
                if (m_Player == null || m_Player.DataHp <= 0)
                {
                    clearToNormal();
                }
                else
                {
                    doAttack();
                }
            }

        }
    }

    protected void doNormal()
    {
        if (m_IdleType == 0)
        {

            // Idle phase only counts down; for example minMoveTime 1 and maxMoveTime 2 then give a
            // walk of 1 to 2 seconds.
            m_IdleTemp -= Time.deltaTime;

            if (m_IdleTemp <= 0)
            {
                m_IdleType = 1;
                m_IdleTemp = Random.Range(m_EnemyAIData.minMoveTime, m_EnemyAIData.maxMoveTime);
            }
        }
        else if (m_IdleType == 1)
        {

            // The sign follows the facing, so MSpeedX 4 pushes with 4 to the right or -4 to the
            // left.
            int dir = 1;
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                dir = -1;
            }

            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * dir);

            m_IdleTemp -= Time.deltaTime;

            if (m_IdleTemp <= 0)
            {
                m_IdleType = 0;
                m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
            }
        }
    }

    protected void doTarget()
    {
        float targetX = m_Player.transform.position.x;
        float selfX = transform.position.x;
        // The direction flips only when the player lies behind the current facing; equal x counts
        // as right.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && targetX >= selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && targetX < selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();

        // Only x and y enter the distance, so depth is ignored.
        float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));

        // Out of range the enemy keeps pushing toward the player whatever animation is playing.
        if (dis > m_EnemyAIData.attackLength)
        {

            int dir = 1;
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                dir = -1;
            }

            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * dir);


        }
        else
        {
            // Once within attackLength, doAttack handles the enemy from the next frame.
            clearToAttack();
        }
    }

    protected void doAttack()
    {
        float targetX = m_Player.transform.position.x;
        float selfX = transform.position.x;
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && targetX >= selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && targetX < selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();

        float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));

        // Once the player is out of range the enemy chases again with the cooldown cleared.
        if (dis > m_EnemyAIData.attackLength)
        {
            clearToTarget();
        }
        else if (m_AttackTemp >= 1f / m_EnemyAIData.attackSpeed)
        {
            m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Attack);
            m_AttackTemp = 0;
        }
        else
        {
            // Time is added only on frames that do not fire.
            m_AttackTemp += Time.deltaTime;
        }
    }

    protected void CheckColliderWall()
    {
        // Reverses only when blocked on the side it is facing.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left
             && m_EnemyControll.m_ColliderLeft)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right
            && m_EnemyControll.m_ColliderRight)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
    }

    protected void CheckFindTarget()
    {
        bool isFind = false;

        int playerLayer = LayerMask.NameToLayer("Player");
        LayerMask playerMask = 1 << playerLayer;
        // Origin uses the collider center's x, the player's height plus half a unit and the map
        // start depth, so both rays run along the player's plane; curPlayer and LevelManager must
        // already exist.
        Vector3 pos1 = m_EnemyControll.GetColliderCenter();
        pos1.y = PlayerControllerBase.curPlayer.transform.position.y + 0.5f;
        pos1.z = LevelManager.Instance.MSelectMap.StartPoint.z;
        HitBox hit1 = GeneralFunction.DrawDebugRay(
            pos1,
            Vector3.left,
            m_EnemyAIData.warningLength,
            playerMask,
            true,
            Color.red);
        // The hit object must also be tagged Player.
        if (hit1 != null && hit1.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hit1.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }
        HitBox hit2 = GeneralFunction.DrawDebugRay(
            pos1,
            Vector3.right,
            m_EnemyAIData.warningLength,
            playerMask,
            true,
            Color.red);
        // A right-hand hit replaces any left-hand result.
        if (hit2 != null && hit2.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hit2.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }
        // No hit leaves enemyAI unchanged and only clears the target, so the calling state decides
        // what happens next.
        if (!isFind)
        {
            m_Player = null;

        }
    }

    /// <summary>
    /// Full reset to patrol, starting a new idle phase.
    /// </summary>
    private void clearToNormal()
    {
        m_Player = null;
        m_IdleType = 0;
        m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
        enemyAI = Enemy_GROUND_AI.enemy_walk_normal;
        m_AttackTemp = 0;
    }

    private void clearToAttack()
    {
        enemyAI = Enemy_GROUND_AI.enemy_walk_attack;
        m_AttackTemp = 0;
    }

    private void clearToTarget()
    {
        enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        m_AttackTemp = 0;
    }

    /// <summary>
    /// Dispatches on attackType: melee hurts the tracked player if still in range, remote fires
    /// through EnemyShoot, and other types do nothing.
    /// </summary>
    public void AttackCallBack()
    {
        if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_melee)
        {
            DamagePlayer();
        }
        else if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_remote)
        {
            m_Shoot.Shoot(m_EnemyControll);
        }
    }

    public void Damage(GameObject obj, int damage, int otherAccuracy, DAMAGE_TYPE_ENUM damageType, int critical)
    {
        // Hits on an enemy with no HP left are ignored, so Dead cannot start a second time.
        if (m_EnemyAIData.DataHp <= 0)
        {
            return;
        }
        // Accuracy is taken from the current player against this enemy's dodge.
        int accuracy = GeneralFunction.GetRealAccuracy(PlayerControllerBase.curPlayer.DataAccuracy, m_EnemyAIData.DataDodge);
        if (GeneralFunction.CheckHit(accuracy))
        {
            // The draw is 1 to 100 because the integer upper bound is exclusive; a critical of 10
            // doubles damage on 10 of those values, before defense is applied.
            int probability = Random.Range(1, 101);
            if (probability <= critical)
            {
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);
            m_EnemyAIData.Damage(realDamage);

            // This GameObject's name picks the hurt sound; unlisted names play none.
            if (name.Equals("1") || name.Equals("7") || name.Equals("9"))
            {
                GameAudioManager.PlayBGM("enemy1_7_9_hurt");
            }
            else if (name.Equals("2"))
            {
                GameAudioManager.PlayBGM("enemy2_hurt");
            }
            else if (name.Equals("3") || name.Equals("4"))
            {
                GameAudioManager.PlayBGM("enemy3_4_hurt");
            }
            else if (name.Equals("5"))
            {
                GameAudioManager.PlayBGM("enemy5_hurt");
            }
            else if (name.Equals("6"))
            {
                GameAudioManager.PlayBGM("enemy6_hurt");
            }
            else if (name.Equals("8"))
            {
                GameAudioManager.PlayBGM("role_hurt");
            }
            else if (name.Equals("10"))
            {
                GameAudioManager.PlayBGM("enemy10_hurt");
            }

            // Offset is 0.7 of the collider height, e.g. 2.1 units for a 3-unit collider.
            FontCreate.Instance.ShowNumber(
                    realDamage,
                    damageType,
                    gameObject,
                    new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));
            if (hurtCount <= hurtMax)
            {
                // A hurt reaction starts only from the idle, walk or hurt states.
                if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
                {
                    if (!stateInfo.IsName("attack") && !stateInfo.IsName("attack1") && !stateInfo.IsName("attack2"))
                    {
                        m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt);
                    }

                }
            }
            // HP at or below zero after this hit starts the death sequence.
            if (m_EnemyAIData.DataHp <= 0)
            {
                StartCoroutine(Dead());
            }
        }
        else
        {
            FontCreate.Instance.ShowMiss(gameObject);
        }

    }

    private void DamagePlayer()
    {
        if (m_Player != null)
        {
            // At hit time the player must still be within attackLength to take damage.
            float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
            if (dis <= m_EnemyAIData.attackLength)
            {
                m_Player.Damage(gameObject, m_EnemyAIData.DataAttack, m_EnemyAIData.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_normal, m_EnemyAIData.DataCritical);
            }
        }
    }




    private void RotateLookAtTarget()
    {


        // While patrolling the model gets a fixed yaw of -90 or 90 on MTransform.
        if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
        {
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
            }
            else
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
            }
        }
        else if (m_Player != null)
        {
            // Yaw from Atan2(x, z) on the flattened offset aims +Z at the player: a player
            // directly left gives -90, directly right gives 90.
            Vector3 s = transform.position; s.y = 0;
            Vector3 t = m_Player.transform.position; t.y = 0;
            Vector3 v = t - s;
            float ang = Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg;

            transform.localRotation = Quaternion.Euler(new Vector3(0, ang, 0));
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
        {
            m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        }
        else
        {
            m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        }
    }

    public IEnumerator Dead()
    {
        // The animator stops, the mesh takes the death material, Update halts because this
        // component is disabled, and the object moves to the Object layer.
        GetComponent<Animator>().enabled = false;
        GetComponentInChildren<SkinnedMeshRenderer>().material = Resources.Load<Material>("Effects/death");
        enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Object");
        // After 0.1 s the controller's death effect plays, a weapon drop is tried one unit up, the
        // death prefab spawns, and the object is destroyed.
        yield return new WaitForSeconds(0.1f);
        m_EnemyControll.enabled = true;
        m_EnemyControll.ShowDeathEffect();

        LevelManager.Instance.TryDropWeapon(transform.position + Vector3.up);
        Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemyDeath"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
