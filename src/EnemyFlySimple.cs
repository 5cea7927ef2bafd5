/*
 * Moves a flying enemy in a straight line toward m_VecTo at MSpeedX units per second and destroys
 * it on arrival. Along the way it sets the attack trigger every 1/attackSpeed seconds while the
 * player is within attackLength. Damage doubles on a critical roll, shows the number and plays
 * hurt, but leaves HP unchanged.
 */
using UnityEngine;

public class EnemyFlySimple : MonoBehaviour, ITakeDamage {
	protected float m_AttackTemp;
	protected EnemyControll m_EnemyControll;
	protected EnemyAIData m_EnemyAIData;
	private PlayerController m_Player;
    private AnimatorStateInfo stateInfo;

	private Vector3 m_VecFrom;
	private Vector3 m_VecTo = Vector3.zero;

	private void Awake() {
		m_EnemyControll = GetComponent<EnemyControll>();
		m_EnemyAIData = GetComponent<EnemyAIData>();
	}

	private void Update() {
		float speed = m_EnemyAIData.MSpeedX;
		transform.position = Vector3.MoveTowards(transform.position, m_VecTo, Time.deltaTime * speed);
		// MoveTowards lands exactly on the target once it is within one step, so this exact
		// comparison is reached.
		if (transform.position.Equals(m_VecTo)) {
			Destroy(gameObject);
			return;
		}
		if (PlayerController.curPlayer != null) {
			m_Player = PlayerController.curPlayer;
			float distance = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
			if (distance <= m_EnemyAIData.attackLength){
                if (m_AttackTemp >= 1.0f / m_EnemyAIData.attackSpeed) {
                    m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Attack);
                    m_AttackTemp = 0;
                } else {
					m_AttackTemp += Time.deltaTime;
				}
			}
		}
	}

	public void Damage(GameObject obj, int damage, int accuracy, DAMAGE_TYPE_ENUM damageType, int critical) {
        // A roll of 1 to 100 makes critical a percent chance. Dodge and defense are not applied.
        int probability = Random.Range(1, 101);
        if (probability <= critical) {
            damage *= 2;
            damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
        }
        FontCreate.Instance.ShowNumber(damage, damageType, gameObject, new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));
        m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt);
    }

	public void AttackCallBack() {

	}
}
