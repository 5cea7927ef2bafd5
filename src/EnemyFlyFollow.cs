/*
 * Runs a flying enemy through three states, idle, target and attack, and re-checks the state
 * against the current player every frame in Update. In target it turns toward the player and
 * pushes sideways until the player is within attackLength. In attack it fires through EnemyShoot
 * on a timer set by attackSpeed. Leaving range, or a player with no HP, drops it to idle for a
 * random wait before it chases again. Damage rolls hit and critical, lowers HP in EnemyAIData,
 * plays a hurt sound picked by object name and starts Dead at zero HP.
 */
using UnityEngine;
using System.Collections;

public class EnemyFlyFollow : MonoBehaviour , ITakeDamage {
	/// <summary>
	/// Seconds built up toward the next shot. It is reset to 0 after each shot and whenever attack
	/// or target is entered.
	/// </summary>
	protected float m_AttackTemp;
	/// <summary>
	/// Idle time left, counted down in Update. clearToIdle sets it and clearToTarget zeroes it.
	/// </summary>
	protected float m_IdleTemp;
	protected EnemyControll m_EnemyControll;
	protected EnemyAIData m_EnemyAIData;
	protected Enemy_AIR_AI enemyAI;
	protected PlayerController m_Player;
    private EnemyShoot m_Shoot;
    /// <summary>
    /// Sampled at the start of each Update, so RealHurtAnimation sees the state from the most
    /// recent frame, not the moment of the hit.
    /// </summary>
    private AnimatorStateInfo stateInfo;

	private void Awake() {
        m_Shoot = GetComponent<EnemyShoot>();
		m_EnemyControll = GetComponent<EnemyControll>();
		m_EnemyAIData = GetComponent<EnemyAIData>();
		// Starts in target state, so the first Update with a player present chases at once.
		enemyAI = Enemy_AIR_AI.air_ai_target;
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        // m_Player is still null here, so the rotation falls back to the ±90 degree facing taken
        // from MDirection.
        RotateLookAtTarget();
	}

	private void Update() {
		// Fetched again each frame so a new player is followed. While it is null, nothing below
		// runs and the state and timers stay frozen.
		m_Player = PlayerController.curPlayer;
        stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);
		if (m_Player != null) {
			if (enemyAI == Enemy_AIR_AI.air_ai_idle){
				// Decrements before comparing. For example, an idle time of 1.5 s at 60 fps ends
				// after about 90 frames.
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
        // Flips facing only when it points away from the player. A player at exactly the same x
        // counts as being to the right.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && targetX >= selfX) {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && targetX < selfX) {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
        // Distance is measured in the XY plane only, so depth along z is ignored.
        float distance = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
        if (distance > m_EnemyAIData.attackLength) {
            // The sign comes from MDirection, which is read after the facing check above.
            int dir = 1;
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left) {
                dir = -1;
            }
            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * dir);
        }
        else {
            // Only switches state here; the timed attack starts on the next frame.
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
        // Leaving range goes to idle, not target, so the enemy pauses for a random time before
        // chasing again.
        if (distance > m_EnemyAIData.attackLength) {
            clearToIdle();
        }
        else {
            // The shot interval is 1/attackSpeed; attackSpeed 2 gives 0.5 s. Because entering
            // attack zeroes the timer, the first shot waits one full interval.
            if (m_AttackTemp >= 1.0f / m_EnemyAIData.attackSpeed) {
                RealAttack();
                m_AttackTemp = 0;
            }
            else {
                m_AttackTemp += Time.deltaTime;
            }
        }
	}
    /// <summary>
    /// Overridable attack step. Here it fires straight away through AttackCallBack.
    /// </summary>
    protected virtual void  RealAttack(){
        AttackCallBack();
    }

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
		// Float Random.Range includes both bounds. m_AttackTemp is left as is here and is cleared
		// on the way back to target.
		m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime,m_EnemyAIData.maxIdleTime);
	}

	public void Damage (GameObject obj, int damage, int otherAccuracy,DAMAGE_TYPE_ENUM damageType, int critical) {
		// Ignores hits once HP is gone, which also keeps Dead from being started twice.
		if (m_EnemyAIData.DataHp <= 0) {
			return;
		}
		int accuracy = GeneralFunction.GetRealAccuracy(otherAccuracy, m_EnemyAIData.DataDodge);
		if (GeneralFunction.CheckHit(accuracy)) {
            // The integer range gives 1 to 100, so critical acts as a percent. With critical 25,
            // rolls 1 to 25 crit; 100 or more always crits.
            int probability = Random.Range(1, 101);
            if (probability <= critical)
            {
                // Doubling happens before defense is applied in GetRealAttack.
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);
			m_EnemyAIData.Damage(realDamage);
			// The sound is picked by GameObject name. Any other name plays no hurt sound.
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
            // The number appears at 70% of the collider's height above the object.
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
    /// The hurt trigger is set only while the animator is in idle, walk or hurt, so attack
    /// animations are not cut off.
    /// </summary>
    protected virtual void RealHurtAnimation() {
        if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
        {
            if (!stateInfo.IsName("attack") && !stateInfo.IsName("attack1") && !stateInfo.IsName("attack2"))
            {
                m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt);
            }
        }
    }

    /// <summary>
    /// Idle faces straight left or right on MTransform. Otherwise the yaw is atan2(x, z) toward the
    /// player on the ground plane. A player directly to the +x side gives 90 degrees, and one to
    /// the −x side gives −90, matching the idle values.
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
            if (m_Player != null) {
                Vector3 thisPos = transform.position;
                thisPos.y = 0;
                Vector3 targetPos = m_Player.transform.position;
                targetPos.y = 0;
                Vector3 target = targetPos - thisPos;
                float angle = Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg;
                transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
            }
            else {
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left) {
                    m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                }
                else {
                    m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                }
            }
        }
    }

    /// <summary>
    /// Turns off animation, swaps in the death material and stops this script's Update. It then
    /// waits 0.1 s before the effects, the drop attempt and destruction.
    /// </summary>
    public IEnumerator Dead() {
        GetComponent<Animator>().enabled = false;
        GetComponentInChildren<SkinnedMeshRenderer>().material = Resources.Load<Material>("Effects/death");
        // Disabling the component stops Update but not this running coroutine, so the steps after
        // the wait still happen.
        enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Object");
        yield return new WaitForSeconds(0.1f);
        m_EnemyControll.enabled = true;
        m_EnemyControll.ShowDeathEffect();
		LevelManager.Instance.TryDropWeapon(transform.position + Vector3.up);
        Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemyDeath"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
