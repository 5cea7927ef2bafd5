/*
 * A bullet flying straight along angle while a TweenRotation spins it about x. On hitting an
 * Enemy-tagged collider it asks LevelManager to damage every enemy within 2 units of that enemy's
 * position, then ends with an effect. Walls end it only through ColliderOther, and only while
 * UIManager.IsGame is false.
 */
using UnityEngine;

public class BulletRotateXMove : BaseBullet {

	private Vector3 dir = Vector3.zero;

	public override void AfterInit(){
		float from = 0;
		float to = 360;
		// Angles above 90 reverse the spin; for example, angle 135 tweens x from 360 down to 0
		// instead of from 0 up to 360.
		if (this.angle > 90) {
			from = 360;
			to = 0;
		}
		TweenRotation tweenRotation = GetComponent<TweenRotation>();
		// Holding z at angle in both tween ends keeps the heading fixed while x spins.
		tweenRotation.from = new Vector3(from,0,angle);
		tweenRotation.to = new Vector3(to,0,angle);

		tweenRotation.PlayForward();
		rotateByDirection();
	}

	public void rotateByDirection(){
		this.transform.localRotation = Quaternion.Euler(0,0, this.angle);
		this.dir = GetVector3ByAngle(this.angle);
	}

	protected override void OnUpdate (float at){
		this.transform.position += dir * at * speed;
	}

	public override void NotColliderWithOther(Collider collider){

	}

	public override void ColliderTakeDamage(Collider collider,ITakeDamage takeDamage){
		if (collider.gameObject.tag.Equals("Enemy")) {
			// Area damage: the radius is 2 units, centred on the struck enemy rather than on the
			// bullet.
			LevelManager.Instance.HurtAllEnemyByVectorAndDis(this.gameObject,collider.gameObject.transform.position,2f,damageType
			                             ,PlayerControllerBase.curPlayer.GetAttackByDamageType(damageType),PlayerControllerBase.curPlayer.DataAccuracy ,
			                             PlayerControllerBase.curPlayer.DataCritical);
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
