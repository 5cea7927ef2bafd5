/*
 * Default enemy shooter. Shoot spawns m_Bullet at m_Muzzle with no rotation and initialises its
 * EnemyBullet with the firing object, the speed and the controller's attack, accuracy and critical
 * stats. The angle is 180 when the controller faces left and 0 otherwise. Subclasses override
 * Shoot to set up other bullet components.
 */
using UnityEngine;

public class EnemyShoot : MonoBehaviour 
{
	[SerializeField]
	protected float m_Speed = 0;
	
	/// <summary>
	/// Must be assigned in the inspector, because Shoot reads its position.
	/// </summary>
	[SerializeField]
	protected Transform m_Muzzle = null;
	
	[SerializeField]
	protected GameObject m_Bullet = null;
	
	//--------------------------Function-------------------------
	
	//-----------------------------public-----------------------------
	public virtual void Shoot(EnemyControll ctrl)
	{
		GameObject tempBullet = GameObject.Instantiate(
			m_Bullet,	
			m_Muzzle.position,
			Quaternion.identity);
		
		
		// The prefab must carry an EnemyBullet component, otherwise tempCtrl is null when
		// Initialze is called.
		EnemyBullet tempCtrl = tempBullet.GetComponent<EnemyBullet>();
		float tempAngle = 0; 
		if(ctrl.MDirection == Enemy_Direction.enemy_dir_left)
		{
			tempAngle = 180;
		}
		else
		{
			tempAngle = 0;
		}
		tempCtrl.Initialze(base.gameObject,tempAngle,m_Speed,ctrl.MEnemyData.DataAttack,ctrl.MEnemyData.DataAccuracy, true, ctrl.MEnemyData.DataCritical);
	}
	//-----------------------------public-----------------------------

	
	//--------------------------Function-------------------------
}
