/*
 * A straight-moving bullet turned about the y axis by angle, unlike the bullets that turn about z.
 * Each child TweenPosition gets a random vertical target. Enemy-tagged contacts take damage and
 * end the bullet with an effect. Wall contacts end it only through ColliderOther, and only while
 * UIManager.IsGame is false.
 */
using UnityEngine;

public class BulletRandomPointSimpleMove : BaseBullet {

	private Vector3 dir = Vector3.zero;

	public override void AfterInit(){
		rotateByDirection();
		TweenPosition[] tweens = GetComponentsInChildren<TweenPosition>();
		foreach (TweenPosition tw in tweens) {
			// Each child gets its own target y between -0.8 and 0.8, so sibling tweens waver
			// differently.
			tw.to = new Vector3(0,Random.Range(-0.8f,0.8f),0);
		}
	}

	public void rotateByDirection(){
		this.transform.rotation = Quaternion.Euler(0, this.angle, 0);
		this.dir = GetVector3ByAngle(this.angle);
	}

	protected override void OnUpdate (float at){
		// Displacement per frame is dir times at times speed; for example, speed 10 and at 0.02
		// move it 0.2 units.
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
	/// Spawns the effect at the bullet's current position, if one is set, then destroys the bullet.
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
