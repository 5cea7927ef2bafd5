/*
 * Same idle, target and attack loop as a flying follower, re-checked each Update against the
 * current player. The difference is that the timed attack only sets the animator's attack trigger.
 * The shot goes through the public AttackCallBack, which hands it to EnemyShoot. Falling out of
 * range, or the player's HP reaching zero, sends it to idle for a random time drawn from
 * EnemyAIData, after which it targets again. Damage applies dodge, critical and defense, plays a
 * name-based hurt sound and starts Dead once HP is zero.
 */
using UnityEngine;
using System.Collections;

public class EnemyFlyFollowAttack : MonoBehaviour , ITakeDamage {
	/// <summary>
	/// Time built up toward the next attack trigger. It is zeroed after each trigger and on
	/// entering attack or target.
	/// </summary>
	protected float m_AttackTemp;
	protected float m_IdleTemp;
	protected EnemyControll m_EnemyControll;
	protected EnemyAIData m_EnemyAIData;
	protected Enemy_AIR_AI enemyAI;
	protected PlayerController m_Player;
    private EnemyShoot m_Shoot;
    /// <summary>
    /// Refreshed every Update and read by RealHurtAnimation when a hit arrives.
    /// </summary>
    private AnimatorStateInfo stateInfo;

	private void Awake() {
        m_Shoot = GetComponent<EnemyShoot>();
		m_EnemyControll = GetComponent<EnemyControll>();
		m_EnemyAIData = GetComponent<EnemyAIData>();
		// Begins by targeting, so the enemy moves as soon as a player exists.
		enemyAI = Enemy_AIR_AI.air_ai_target;
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        // Runs before any Update has set m_Player, so it uses the ±90 degree facing from
        // MDirection.
        RotateLookAtTarget();
	}

	private void Update() {
		// Looked up each frame. With no player, state and timers do not advance.
		m_Player = PlayerController.curPlayer;
        stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);
		if (m_Player != null) {
			if (enemyAI == Enemy_AIR_AI.air_ai_idle){
				// The subtraction happens before the test. For example, 2 s of idle runs out after
				// about 120 frames at 60 fps.
				if ((m_IdleTemp -= Time.deltaTime) <=0 ) {
					clearToTarget();
				}
			}
			else if (enemyAI == Enemy_AIR_AI.air_ai_target) {
				if (m_Player.DataHp <= 0) {
					clearToIdle();
				}
				else {
					doTarget();
				}
				
			} else if (enemyAI == Enemy_AIR_AI.air_ai_attack) {
				if (m_Player.DataHp <= 0) {
					clearToIdle();
				}
				else {
					doAttack();
				}
			}
		}
	}

	protected void doTarget() {
        float targetX = m_Player.transform.position.x;
        float selfX = transform.position.x;
        // Reverses facing only if the enemy faces away from the player. Equal x counts as the
        // right side.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && targetX >= selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && targetX < selfX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
        // Uses only x and y, so a gap along z does not count toward range.
        float distance = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
        if (distance > m_EnemyAIData.attackLength)
        {
            // The force sign follows MDirection as read after the facing check.
            int dir = 1;
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left) {
                dir = -1;
            }
            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * dir);
        }
        else {
            // Entering attack zeroes the timer, so the first trigger comes one interval later.
            clearToAttack();
        }
    }

	protected void doAttack() {
        float targetX = m_Player.transform.position.x;
        float selfX = transform.position.x;
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && targetX >= selfX) {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && targetX < selfX) {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
		float distance = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
		if (distance > m_EnemyAIData.attackLength)
        {
            // Out of range means idle, not target, so the enemy stops for a random wait before
            // chasing.
            clearToIdle();
        }
        else
        {
			// The interval is 1/attackSpeed; attackSpeed 4 triggers every 0.25 s. On the frame
			// that triggers, no time is added.
			if(m_AttackTemp>= 1.0f/m_EnemyAIData.attackSpeed) {
                m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Attack);
                m_AttackTemp = 0;
            } else {
				m_AttackTemp += Time.deltaTime;
			}
        }
    }

    /// <summary>
    /// Fires the EnemyShoot projectile with this enemy's controller. The attack step above never
    /// calls it directly.
    /// </summary>
    public void AttackCallBack() {
        m_Shoot.Shoot(m_EnemyControll);
    }

    private void clearToAttack() {
		enemyAI = Enemy_AIR_AI.air_ai_attack;
		m_AttackTemp = 0;
	}
	
	private void clearToTarget() {
		enemyAI = Enemy_AIR_AI.air_ai_target;
		m_IdleTemp = 0;
		m_AttackTemp = 0;
	}
	
	private void clearToIdle() {
		enemyAI = Enemy_AIR_AI.air_ai_idle;
		// Both bounds of the float range can be drawn. The attack timer is kept until the next
		// switch to target.
		m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime,m_EnemyAIData.maxIdleTime);
	}

	public void Damage (GameObject obj, int damage, int otherAccuracy,DAMAGE_TYPE_ENUM damageType, int critical) {
		// Further hits after death do nothing, so the death coroutine starts only once.
		if (m_EnemyAIData.DataHp <= 0) {
			return;
		}
		int accuracy = GeneralFunction.GetRealAccuracy(otherAccuracy, m_EnemyAIData.DataDodge);
		if (GeneralFunction.CheckHit(accuracy)) {
            // The roll is 1 to 100, so critical is a percent chance. For example, critical 10
            // crits on rolls 1 to 10.
            int probability = Random.Range(1, 101);
            if (probability <= critical)
            {
                // Damage is doubled before defense reduces it.
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);
			m_EnemyAIData.Damage(realDamage);
			// The hurt sound depends on the object's name. Unlisted names are silent.
			if (name.Equals("1") || name.Equals("7") || name.Equals("9")) {
				GameAudioManager.PlayBGM("enemy1_7_9_hurt");
			}
			else if (name.Equals("2")) {
				GameAudioManager.PlayBGM("enemy2_hurt");
			}
			else if (name.Equals("3") || name.Equals("4")) {
				GameAudioManager.PlayBGM("enemy3_4_hurt");
			}
			else if (name.Equals("5")) {
				GameAudioManager.PlayBGM("enemy5_hurt");
			}
			else if (name.Equals("6")) {
				GameAudioManager.PlayBGM("enemy6_hurt");
			}
			else if (name.Equals("8")) {
				GameAudioManager.PlayBGM("role_hurt");
			}
			else if (name.Equals("10")) {
				GameAudioManager.PlayBGM("enemy10_hurt");
			}

            // Shows the final damage above the enemy at 70% of the collider height.
            FontCreate.Instance.ShowNumber(realDamage, damageType, gameObject, new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));
            RealHurtAnimation();
            if (m_EnemyAIData.DataHp <= 0) {
                StartCoroutine(Dead());
            }
        }
        else {
            FontCreate.Instance.ShowMiss(gameObject);
		}
	}

    /// <summary>
    /// Sets hurt only from idle, walk or hurt states, leaving attack animations running.
    /// </summary>
    protected virtual void RealHurtAnimation() {
        if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt")) {
            if (!stateInfo.IsName("attack") && !stateInfo.IsName("attack1") && !stateInfo.IsName("attack2")) {
                m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt);
            }
        }
    }

    /// <summary>
    /// In idle it snaps MTransform to −90 or 90 degrees by MDirection. Otherwise it yaws the object
    /// toward the player using atan2(x, z) with heights flattened; a player straight to the −x side
    /// gives −90 degrees.
    /// </summary>
    private void RotateLookAtTarget() {
        if (enemyAI == Enemy_AIR_AI.air_ai_idle) {
			if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left) {
				m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
			}
			else {
				m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
			}
        }
        else {
            if (m_Player != null)
            {
                Vector3 thisPos = transform.position;
                thisPos.y = 0;
                Vector3 targetPos = m_Player.transform.position;
                targetPos.y = 0;
                Vector3 target = targetPos - thisPos;
                float angle = Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg;
                transform.localRotation = Quaternion.Euler(new Vector3(0, angle , 0));
            }
            else {
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
                {
                    m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                }
                else
                {
                    m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                }
            }
        }
    }

    /// <summary>
    /// Stops the animator, applies the death material and disables this script, then moves the
    /// object to the "Object" layer.
    /// </summary>
    public IEnumerator Dead() {
        GetComponent<Animator>().enabled = false;
        GetComponentInChildren<SkinnedMeshRenderer>().material = Resources.Load<Material>("Effects/death");
        enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Object");
        // The coroutine keeps running after the component is disabled, so the effect, the weapon
        // drop one unit up and the destruction still happen.
        yield return new WaitForSeconds(0.1f);
        m_EnemyControll.enabled = true;
        m_EnemyControll.ShowDeathEffect();
		LevelManager.Instance.TryDropWeapon(transform.position + Vector3.up);
        Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemyDeath"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
