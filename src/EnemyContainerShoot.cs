/*
 * A shooter variant that spawns m_Bullet at the muzzle and sets it up through
 * EnemyBulletCtrl.build instead of EnemyBullet. It passes the firing object, the angle, the speed
 * and the controller's stats.
 */
using UnityEngine;

public class EnemyContainerShoot : EnemyShoot 
{
	//-----------------------------public-----------------------------
	public override void Shoot(EnemyControll ctrl)
	{
		GameObject tempBullet = GameObject.Instantiate(
			m_Bullet,	
			m_Muzzle.position,
			Quaternion.identity);
		
		
		// The bullet prefab must carry an EnemyBulletCtrl, otherwise tempCtrl is null.
		EnemyBulletCtrl tempCtrl = tempBullet.GetComponent<EnemyBulletCtrl>();
		float tempAngle = 0; 
		// Facing left fires at 180 degrees, and facing right fires at 0.
		if(ctrl.MDirection == Enemy_Direction.enemy_dir_left)
		{
			tempAngle = 180;
		}
		else
		{
			tempAngle = 0;
		}
		tempCtrl.build(base.gameObject,tempAngle,m_Speed,ctrl.MEnemyData.DataAttack,ctrl.MEnemyData.DataAccuracy,ctrl.MEnemyData.DataCritical);
	}
	//-----------------------------public-----------------------------
}
