/*
 * Moves a bullet in a straight line set by angle about z. An Enemy-tagged contact damages that
 * target once and ends the bullet with an effect; Walls end it only while UIManager.IsGame is
 * false.
 */
using UnityEngine;

public class BulletSimpleMove : BaseBullet {

	private Vector3 dir = Vector3.zero;

	public override void AfterInit(){
		rotateByDirection();
	}

	public void rotateByDirection(){
		this.transform.rotation = Quaternion.Euler(0, 0, this.angle);
		// Turns the bullet and fixes its travel direction once; dir is not recomputed afterwards.
		this.dir = GetVector3ByAngle(this.angle);
	}

	protected override void OnUpdate (float at){
		// Moves speed units per second along dir, with at as the frame time.
		this.transform.position += dir * at * speed;
	}

	public override void NotColliderWithOther(Collider collider){

	}

	public override void ColliderTakeDamage(Collider collider,ITakeDamage takeDamage){
		// Only Enemy-tagged colliders take damage; Wall here does nothing.
		if (collider.gameObject.tag.Equals("Enemy")) {
			takeDamage.Damage(base.gameObject, PlayerControllerBase.curPlayer.GetAttackByDamageType(this.damageType), PlayerControllerBase.curPlayer.DataAccuracy ,
			                  this.damageType, PlayerControllerBase.curPlayer.DataCritical);
			showExplosionAndDestory();
		} else if (collider.gameObject.tag.Equals("Wall")) {
		}
	}

	public override void ColliderOther(Collider collider){
		// Walls end the bullet only while UIManager.IsGame is false.
		if (collider.gameObject.tag.Equals("Wall") && !UIManager.IsGame) {
			showExplosionAndDestory();
		}
	}

	/// <summary>
	/// Spawns the effect at the bullet's position, if one is set, then destroys the bullet.
	/// </summary>
	public override void showExplosionAndDestory(){
		if (this.destoryObject != null) {
			GameObject effect = UnityEngine.Object.Instantiate<GameObject>(this.destoryObject, base.transform.position, Quaternion.identity);
			if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null) {
				effect.transform.parent = UIManager.effectRoot.transform;
			}
		}
		Destroy(base.gameObject);
	}

}
