/*
 * Drives a ground enemy through three states held in enemyAI: patrol, which alternates idling and
 * walking and turns at walls; chase; and attack. It moves between them when horizontal rays find
 * the player and by distance to the player. The enemy starts in ranged mode, triggering attack1,
 * whose callback shoots through EnemyShoot. Once HP falls to m_HpLvChange of the first recorded
 * HP, it switches to melee mode for good, triggering attack2 and using the shorter attackLength1
 * reach. Damage works out hit, crit and defense, plays a hurt sound chosen by object name, and
 * starts the death coroutine at zero HP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyLeftOrRightTwo : MonoBehaviour, ITakeDamage
{
    /// <summary>
    /// The hurt trigger fires only while hurtCount is at most this value.
    /// </summary>
    [SerializeField] private int hurtMax = 6;
    /// <summary>
    /// Fraction of starting HP that switches to melee. With 0.3 and 100 starting HP, the switch
    /// happens at 30 HP or less.
    /// </summary>
    [SerializeField] private float m_HpLvChange = 0.3f;
    private int hurtCount;
    /// <summary>
    /// Starting HP, recorded on the first Damage call. Zero means not yet recorded.
    /// </summary>
    private int m_HpInit;
    /// <summary>
    /// Countdown for the current patrol phase, in seconds.
    /// </summary>
    protected float m_IdleTemp;
    /// <summary>
    /// Time gathered since the last attack trigger.
    /// </summary>
    protected float m_AttackTemp;
    protected Enemy_GROUND_AI enemyAI;
    protected EnemyControll m_EnemyControll;
    protected EnemyAIData m_EnemyAIData;
    /// <summary>
    /// Patrol phase: 0 is idling, 1 is walking.
    /// </summary>
    private int m_IdleType;
    protected Vector2 m_Speed;
    private PlayerController m_Player;
    private AnimatorStateInfo stateInfo;
    private EnemyShoot m_Shoot;

    /// <summary>
    /// 1 selects the ranged chase and attack, 2 selects melee.
    /// </summary>
    private int modeEnum = 1;

    // Use this for initialization
    void Start()
    {
        // EnemyControll, EnemyAIData and EnemyShoot must sit on the same GameObject, because the
        // methods below use them without null checks.
        m_EnemyControll = GetComponent<EnemyControll>();
        m_EnemyAIData = GetComponent<EnemyAIData>();
        m_Shoot = GetComponent<EnemyShoot>();
        m_IdleTemp = UnityEngine.Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
        m_IdleType = 0;
        // Patrol starts facing left.
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        RotateLookAtTarget();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_EnemyControll != null && m_EnemyAIData != null)
        {
            // Refreshed from layer 0 every frame. The chase movement and Damage read it to decide
            // whether walking or a hurt reaction is allowed.
            stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);
            if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
            {

                // Order matters: patrol movement first, then turning at walls, then the ray
                // search, which may switch to chase for the next frame.
                doNormal();
                CheckColliderWall();
                CheckFindTarget();
            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_target)
            {
                // Sight is rechecked every chase frame, and losing the player drops back to
                // patrol. The attack state does not recheck sight; it keeps the target until the
                // player is out of reach.
                CheckFindTarget();
                if (m_Player == null)
                {
                    clearToNormal();
                }
                else
                {
                    if (modeEnum == 1)
                    {
                        doRangeTarget();
                    }
                    else
                    {
                        doMeleeTarget();
                    }
                }
            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_attack)
            {
                if (modeEnum == 1)
                {
                    doRangeAttack();
                }
                else
                {
                    doMeleeAttack();
                }
            }
        }
    }

    protected void doNormal()
    {

        // Idle phase: hold still, count down, then walk for a fresh random move time. With ranges
        // of 2 to 3 seconds, the enemy idles 2 to 3 s, then walks 2 to 3 s, and repeats.
        if (m_IdleType == 0)
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);
            m_IdleTemp -= Time.deltaTime;
            if (m_IdleTemp <= 0)
            {
                m_IdleType = 1;
                m_IdleTemp = UnityEngine.Random.Range(m_EnemyAIData.minMoveTime, m_EnemyAIData.maxMoveTime);
            }
        }
        else if (m_IdleType == 1)
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);
            int m_moveDir = 1;
            // Facing left gives a negative push.
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                m_moveDir = -1;
            }
            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * m_moveDir);
            m_IdleTemp -= Time.deltaTime;
            if (m_IdleTemp <= 0)
            {
                m_IdleType = 0;
                m_IdleTemp = UnityEngine.Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
            }
        }
    }


    protected void doRangeTarget()
    {
        float otherX = m_Player.transform.position.x;

        float myX = transform.position.x;
        // Turns toward the player using the x positions only. An equal x counts as the right side.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && otherX >= myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && otherX < myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
        // Distance in the XY plane; z is ignored.
        float m_Length = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y),
                                                                                new Vector2(transform.position.x, transform.position.y));
        if (m_Length > m_EnemyAIData.attackLength)
        {
            // Walks only in idle, walk or hurt animation states, so no push is applied while an
            // attack animation plays.
            if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
            {
                m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);
                int m_moveDir = 1;
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
                {
                    m_moveDir = -1;
                }
                m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * m_moveDir);
            }
        }
        else
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);
            // Entering attack resets m_AttackTemp, so the first trigger waits a full interval.
            clearToAttack();
        }
    }

    protected void doMeleeTarget()
    {
        float otherX = m_Player.transform.position.x;

        float myX = transform.position.x;
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && otherX >= myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && otherX < myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
        float m_Length = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y),
                                                                                new Vector2(transform.position.x, transform.position.y));
        // Melee reach uses attackLength1. Unlike the ranged chase, the hurt state does not allow
        // walking here.
        if (m_Length > m_EnemyAIData.attackLength1)
        {
            if (stateInfo.IsName("idle") || stateInfo.IsName("walk"))
            {
                m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);
                int m_moveDir = 1;
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
                {
                    m_moveDir = -1;
                }
                m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * m_moveDir);
            }
        }
        else
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);
            clearToAttack();
        }
    }


    protected void CheckColliderWall()
    {
        // The wall flags from EnemyControll reverse the patrol direction before the next push.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && m_EnemyControll.m_ColliderLeft)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && m_EnemyControll.m_ColliderRight)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
    }

    protected void doRangeAttack()
    {
        if (m_Player == null)
        {
            clearToNormal();
            return;
        }

        float otherX = m_Player.transform.position.x;

        float myX = transform.position.x;
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && otherX >= myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && otherX < myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
        float m_Length = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y),
                                                                                new Vector2(transform.position.x, transform.position.y));
        // The player has moved out of ranged reach, so the enemy goes back to chasing. Changing
        // state resets the attack timer.
        if (m_Length > m_EnemyAIData.attackLength)
        {
            clearToTarget();
        }
        else
        {
            // Cooldown of 1 / attackSpeed; 1.3 gives about 0.769 s. The timer gathers time only on
            // frames with no trigger. An attackSpeed of 0 makes the interval infinite, so no
            // attack fires.
            if (m_AttackTemp >= 1 / m_EnemyAIData.attackSpeed)
            {
                m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Attack1);
                m_AttackTemp = 0;
            }
            else
            {
                m_AttackTemp += Time.deltaTime;
            }
        }
    }

    protected void doMeleeAttack()
    {
        if (m_Player == null)
        {
            clearToNormal();
            return;
        }

        float otherX = m_Player.transform.position.x;

        float myX = transform.position.x;
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && otherX >= myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && otherX < myX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
        float m_Length = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y),
                                                                                new Vector2(transform.position.x, transform.position.y));
        // Uses the melee reach. DamagePlayer checks the same reach again when the hit lands.
        if (m_Length > m_EnemyAIData.attackLength1)
        {
            clearToTarget();
        }
        else
        {
            if (m_AttackTemp >= 1 / m_EnemyAIData.attackSpeed)
            {
                m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Attack2);
                m_AttackTemp = 0;
            }
            else
            {
                m_AttackTemp += Time.deltaTime;
            }
        }
    }

    public void OnDrawGizmos()
    {
        if (m_EnemyAIData != null)
        {
            Gizmos.color = Color.blue;
            // Draws only the ranged reach, not attackLength1.
            Gizmos.DrawSphere(transform.position, m_EnemyAIData.attackLength);
        }
    }
    private void clearToNormal()
    {
        // Drops the target and restarts the idle phase with a fresh random time.
        m_Player = null;
        m_IdleType = 0;
        m_IdleTemp = UnityEngine.Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
        enemyAI = Enemy_GROUND_AI.enemy_walk_normal;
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

    public void Attack1CallBack()
    {
        // Fires through EnemyShoot with this enemy's controller; no range check is made here.
        m_Shoot.Shoot(m_EnemyControll);
    }

    public void Attack2CallBack()
    {
        // Damage is applied only if the player is still within melee reach at this moment.
        DamagePlayer();
    }

    public void Damage(GameObject obj, int damage, int otherAccuracy, DAMAGE_TYPE_ENUM damageType, int critical)
    {
        // Starting HP is recorded lazily, at the first hit, for the HP ratio below.
        if (m_HpInit == 0)
        {
            m_HpInit = m_EnemyAIData.DataHp;
        }
        // Hits after death are ignored, so Dead cannot be started twice.
        if (m_EnemyAIData.DataHp <= 0)
        {
            return;
        }
        // Hit chance comes from the current player's accuracy against this enemy's dodge.
        int m_Accuracy = GeneralFunction.GetRealAccuracy(PlayerControllerBase.curPlayer.DataAccuracy, m_EnemyAIData.DataDodge);
        if (GeneralFunction.CheckHit(m_Accuracy))
        {
            // Rolls 1 to 100 inclusive, since the int overload of Range excludes its maximum. A
            // critical of 25 crits on rolls 1 to 25, or 25%. A critical of 0 never crits, and 100
            // always does.
            int currentCritical = UnityEngine.Random.Range(1, 101);
            if (currentCritical <= critical)
            {
                //啊，暴击
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            // A crit doubles the damage before defense is applied.
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);

            // EnemyAIData.Damage stops HP at zero.
            m_EnemyAIData.Damage(realDamage);
            // The hurt sound is chosen by the exact GameObject name. Names not listed play
            // nothing.
            if (gameObject.name.Equals("1") || gameObject.name.Equals("7") || gameObject.name.Equals("9"))
            {
                GameAudioManager.PlayBGM("enemy1_7_9_hurt");
            }
            else if (gameObject.name.Equals("2"))
            {
                GameAudioManager.PlayBGM("enemy2_hurt");
            }
            else if (gameObject.name.Equals("3") || gameObject.name.Equals("4"))
            {
                GameAudioManager.PlayBGM("enemy3_4_hurt");
            }
            else if (gameObject.name.Equals("5"))
            {
                GameAudioManager.PlayBGM("enemy5_hurt");
            }
            else if (gameObject.name.Equals("6"))
            {
                GameAudioManager.PlayBGM("enemy6_hurt");
            }
            else if (gameObject.name.Equals("8"))
            {
                GameAudioManager.PlayBGM("role_hurt");
            }
            else if (gameObject.name.Equals("10"))
            {
                GameAudioManager.PlayBGM("enemy10_hurt");
            }

            // The float cast avoids integer division. With 100 starting HP and 25 left, lv is
            // 0.25, which is at or below 0.3, so the enemy enters melee mode. Every later hit
            // below the threshold resets it to patrol again.
            float lv = (float)m_EnemyAIData.DataHp / m_HpInit;
            if (lv <= m_HpLvChange)
            {
                modeEnum = 2;
                clearToNormal();
            }

            // The damage number appears at 70% of the collider's height above the enemy.
            FontCreate.Instance.ShowNumber(realDamage, damageType, gameObject, new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));
            if (hurtCount <= hurtMax)
            {
                // The hurt trigger fires only from idle, walk or hurt states, so attack animations
                // are not interrupted.
                if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
                {
                    if (!stateInfo.IsName("attack") && !stateInfo.IsName("attack1") && !stateInfo.IsName("attack2"))
                    {
                        m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt);
                    }
                }
            }
            // Death starts after the number is shown, and only on a hit that lands.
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

    protected void CheckFindTarget()
    {
        bool isGet = false;
        // The rays only see the Player layer.
        int layer = LayerMask.NameToLayer("Player");
        LayerMask mask = 1 << layer;

        // The ray starts at the collider's center x, at the player's own height plus 0.5, and at
        // the map's start-point depth, so it lines up with the player.
        // PlayerControllerBase.curPlayer must not be null here.
        Vector3 center = m_EnemyControll.GetColliderCenter();
        center.y = PlayerControllerBase.curPlayer.transform.position.y + 0.5f;
        center.z = LevelManager.Instance.MSelectMap.StartPoint.z;
        HitBox hitboxL = GeneralFunction.DrawDebugRay(center, Vector3.left, m_EnemyAIData.warningLength, mask, true, Color.red);
        if (hitboxL != null)
        {
            if (hitboxL.value.tag.Equals("Player"))
            {
                //发现玩家
                isGet = true;
                m_Player = hitboxL.value.GetComponent<PlayerController>();
                enemyAI = Enemy_GROUND_AI.enemy_walk_target;
            }
        }

        // Cast after the left ray, so a right-side hit overwrites the left one.
        HitBox hitboxR = GeneralFunction.DrawDebugRay(center, Vector3.right, m_EnemyAIData.warningLength, mask, true, Color.red);
        if (hitboxR != null)
        {
            if (hitboxR.value.tag.Equals("Player"))
            {
                //发现玩家
                isGet = true;
                m_Player = hitboxR.value.GetComponent<PlayerController>();
                enemyAI = Enemy_GROUND_AI.enemy_walk_target;
            }
        }
        // A miss clears the target but leaves enemyAI alone. Update then returns to patrol from
        // the chase state.
        if (!isGet)
        {
            m_Player = null;
        }
    }

    private void DamagePlayer()
    {
        if (m_Player != null)
        {
            float m_Length = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y),
                                                                                    new Vector2(transform.position.x, transform.position.y));
            // Distance is checked again when the hit lands, so a player who has moved out of reach
            // takes no damage.
            if (m_Length <= m_EnemyAIData.attackLength1)
            {
                m_Player.Damage(this.gameObject, m_EnemyAIData.DataAttack, m_EnemyAIData.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_normal, m_EnemyAIData.DataCritical);
            }
        }
    }

    private void RotateLookAtTarget()
    {
        // Patrol uses a fixed yaw on MTransform: -90 to face left and 90 to face right.
        if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
        {
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90f, 0));
            }
            else
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
            }
        }
        else if (m_Player != null)
        {
            // With a target, yaw comes from the XZ offset and is set on this transform, not
            // MTransform. A player straight along +x gives atan2(1, 0), which is 90 degrees.
            Vector3 selfPos = transform.position;
            selfPos.y = 0;
            Vector3 targetPos = m_Player.transform.position;
            targetPos.y = 0;
            Vector3 newDir = (targetPos - selfPos);
            float angle = Mathf.Atan2(newDir.x, newDir.z) * Mathf.Rad2Deg;
            transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
        }
        else
        {
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90f, 0));
            }
            else
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
            }

        }
    }

    public IEnumerator Dead()
    {
        // Disabling this component stops Update. Moving to the Object layer takes the enemy off
        // its former layer before the 0.1 s wait.
        GetComponent<Animator>().enabled = false;
        GetComponentInChildren<SkinnedMeshRenderer>().material = Resources.Load<Material>("Effects/death");
        enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Object");
        yield return new WaitForSeconds(0.1f);
        m_EnemyControll.ShowDeathEffect();
        // The weapon drop is placed one unit above the enemy, then the death effect is spawned and
        // the object destroyed.
        LevelManager.Instance.TryDropWeapon(transform.position + Vector3.up);
        Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemyDeath"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
