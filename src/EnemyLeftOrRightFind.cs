/*
 * Drives a ground enemy that patrols, spots the player with two horizontal rays, chases, attacks
 * on a timer and dies when its HP runs out. Update runs a three-state machine held in enemyAI.
 * Normal alternates timed idle and walk phases and turns at walls. Target steers toward m_Player
 * and walks until within attackLength. Attack fires the animator's attack trigger every
 * 1/attackSpeed seconds. AttackCallBack resolves a hit as melee damage or an EnemyShoot shot, and
 * Damage lowers HP and starts the Dead coroutine when HP reaches zero.
 */
using UnityEngine;
using System.Collections;

public class EnemyLeftOrRightFind : MonoBehaviour, ITakeDamage
{
    /// <summary>
    /// Hurt reactions are triggered only while hurtCount is at most this value.
    /// </summary>
    [SerializeField]
    private int hurtMax = 6;
    private int hurtCount;

    /// <summary>
    /// Sibling component fetched in Start; Update skips all AI work while this or m_EnemyAIData is
    /// null.
    /// </summary>
    protected EnemyControll m_EnemyControll;

    protected EnemyAIData m_EnemyAIData;

    /// <summary>
    /// 0 selects the idle phase and 1 the walk phase of the normal state; m_IdleTemp counts down
    /// the seconds left in that phase.
    /// </summary>
    private int m_IdleType;
    protected float m_IdleTemp;
    /// <summary>
    /// Seconds accumulated toward the next attack; reset to zero on every state change and after
    /// each attack trigger.
    /// </summary>
    protected float m_AttackTemp;
    protected Vector2 m_Speed;

    protected Enemy_GROUND_AI enemyAI = Enemy_GROUND_AI.enemy_walk_normal;

    /// <summary>
    /// Player found by the rays; null when nothing is being tracked.
    /// </summary>
    private PlayerController m_Player;

    /// <summary>
    /// Base-layer animator state, refreshed each Update and read by doTarget and Damage to gate
    /// movement and hurt reactions.
    /// </summary>
    private AnimatorStateInfo stateInfo;

    private EnemyShoot m_Shoot;

    void Start()
    {
        m_EnemyControll = GetComponent<EnemyControll>();

        m_EnemyAIData = GetComponent<EnemyAIData>();

        m_Shoot = GetComponent<EnemyShoot>();

        // The first idle phase lasts a random time between minIdleTime and maxIdleTime.
        m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);

        m_IdleType = 0;


        // Starts facing left; RotateLookAtTarget then applies the matching fixed rotation because
        // the state is still normal.
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;

        RotateLookAtTarget();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_EnemyControll != null && m_EnemyAIData != null)
        {
            stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);
            if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
            {
                // Moves first, then turns if blocked on the facing side, then scans; a detection
                // changes enemyAI, which takes effect from the next frame.
                doNormal();
                CheckColliderWall();
                CheckFindTarget();

            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_target)
            {
                // Rescanning each frame drops the chase as soon as neither ray hits, because
                // CheckFindTarget then nulls m_Player and the check below falls back to normal.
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
                // No rescan in this state, so the player stays targeted until it dies or leaves
                // attackLength.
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
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);

            // When the idle time runs out the walk phase begins; for example minMoveTime 2 and
            // maxMoveTime 4 give a walk of 2 to 4 seconds.
            m_IdleTemp -= Time.deltaTime;

            if (m_IdleTemp <= 0)
            {
                m_IdleType = 1;
                m_IdleTemp = Random.Range(m_EnemyAIData.minMoveTime, m_EnemyAIData.maxMoveTime);
            }
        }
        else if (m_IdleType == 1)
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);

            // Left-facing walks push with a negative force, e.g. MSpeedX 3 becomes -3.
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
        // Flips only when the player is behind the current facing; a player at exactly the same x
        // counts as being to the right.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && targetX >= selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && targetX < selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();

        // Distance is measured in x and y only, so depth differences are ignored.
        float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));

        if (dis > m_EnemyAIData.attackLength)
        {
            // Walking force is applied only from the idle, walk or hurt animator states, so the
            // enemy does not slide during other animations such as attacks.
            if (stateInfo.IsName("idle") || stateInfo.IsName("walk")||stateInfo.IsName("hurt"))
            {
                m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);

                int dir = 1;
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
                {
                    dir = -1;
                }
                m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * dir);
            }

        }
        else
        {
            // Stops the walk animation and lets doAttack take over from the next frame.
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);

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

        // Leaving attackLength returns to chasing with a cleared timer.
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
            // The timer is not advanced on the frame that fires.
            m_AttackTemp += Time.deltaTime;
        }
    }

    protected void CheckColliderWall()
    {
        // Turns around only when the side it currently faces is blocked.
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
        // Mask with only the Player layer's bit set.
        LayerMask playerMask = 1 << playerLayer;
        // The ray starts at the collider center in x but half a unit above the player's position
        // in height and at the map start point's depth, which lines it up with the player; this
        // needs PlayerControllerBase.curPlayer and LevelManager set.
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
        // A hit counts only if the object also carries the Player tag.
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
        // When both rays hit, the right-hand result overwrites m_Player.
        if (hit2 != null && hit2.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hit2.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }
        // Neither ray hit: the target is dropped but enemyAI is left as it is, and Update handles
        // the fallback.
        if (!isFind)
        {
            m_Player = null;
        }
    }

    /// <summary>
    /// Returns to patrol with a fresh idle phase and a cleared attack timer.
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
    /// Resolves an attack by attackType: melee damages the tracked player directly, remote passes
    /// this enemy's controller to EnemyShoot, and any other type does nothing.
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
        // An enemy that is already dead ignores further hits, which also keeps Dead from being
        // started twice.
        if (m_EnemyAIData.DataHp <= 0)
        {
            return;
        }
        // The hit chance comes from the current player's accuracy set against this enemy's dodge.
        int accuracy = GeneralFunction.GetRealAccuracy(PlayerControllerBase.curPlayer.DataAccuracy, m_EnemyAIData.DataDodge);
        if (GeneralFunction.CheckHit(accuracy))
        {
            // Integer Random.Range excludes its upper bound, so this draws 1 to 100; critical 25
            // crits on 25 of those values and doubles the damage before defense reduces it.
            int probability = Random.Range(1, 101);
            if (probability <= critical)
            {
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);
            m_EnemyAIData.Damage(realDamage);

            // The hurt sound is picked by this GameObject's name; any name not listed plays
            // nothing.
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

            // The damage number appears 0.7 of the collider height above the object, e.g. 1.4
            // units for a 2-unit collider.
            FontCreate.Instance.ShowNumber(
                    realDamage,
                    damageType,
                    gameObject,
                    new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));

            if (hurtCount <= hurtMax)
            {
                if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
                {
                    if (!stateInfo.IsName("attack") && !stateInfo.IsName("attack1") && !stateInfo.IsName("attack2"))
                    {
                        m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt);
                    }

                }
            }


            // Death starts only after the hit feedback has been shown.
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
            // Range is checked again at hit time, so a player who moved out of attackLength after
            // the trigger takes no damage.
            float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
            if (dis <= m_EnemyAIData.attackLength)
            {
                m_Player.Damage(gameObject, m_EnemyAIData.DataAttack, m_EnemyAIData.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_normal, m_EnemyAIData.DataCritical);
            }
        }
    }




    private void RotateLookAtTarget()
    {


        // In the normal state the facing is a fixed -90 or 90 degree yaw on MTransform.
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
            // Positions are flattened onto the x-z plane; Atan2(x, z) gives the yaw that points +Z
            // at the player, e.g. a player straight to the right gives 90 and one to the left
            // gives -90, the same angles as the fixed facings.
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
        // Stops the animator and swaps in the death material; disabling this component halts
        // Update, and the object moves to the Object layer.
        GetComponent<Animator>().enabled = false;
        GetComponentInChildren<SkinnedMeshRenderer>().material = Resources.Load<Material>("Effects/death");
        enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Object");
        // After 0.1 s the controller is enabled again to show its death effect, a weapon drop is
        // tried one unit above the body, the death prefab is spawned, and the object is destroyed.
        yield return new WaitForSeconds(0.1f);
        m_EnemyControll.enabled = true;
        m_EnemyControll.ShowDeathEffect();

        LevelManager.Instance.TryDropWeapon(transform.position + Vector3.up);
        Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemyDeath"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

}
