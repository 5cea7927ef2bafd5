/*
 * A laser held at the current player's shootPos every frame and turned about z to angle. Every
 * ITakeDamage collider it touches is damaged once per AfterInit, tracked in hitObjects. The first
 * contact of any kind triggers a single effect burst: a 5-unit ray from shootPos along dir spawns
 * destoryObject at every Enemy-layer hit point. AfterInit clears both the hit list and the burst
 * flag, so each initialisation starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletLaserHolderMove : BaseBullet {
	private bool isShowEffect;
	private Vector3 dir = Vector3.zero;
	/// <summary>
	/// GameObjects already damaged since the last AfterInit; isHaveHit searches it.
	/// </summary>
	private List<GameObject> hitObjects = new List<GameObject>();

	public override void AfterInit(){
		// Clearing these here lets a later AfterInit damage the same targets again and show a new
		// burst.
		this.isShowEffect = false;
		this.hitObjects.Clear();
		rotateByDirection();
		// Snaps to the muzzle immediately; skipped when no player is current.
		if (PlayerControllerBase.curPlayer != null)
			this.transform.position = PlayerControllerBase.curPlayer.shootPos.position;
	}

	public void rotateByDirection(){
		this.transform.rotation = Quaternion.Euler(0, 0, this.angle);
		this.dir = GetVector3ByAngle(this.angle);
	}

	protected override void OnUpdate (float at){
		// Re-pinning every frame keeps the laser on the muzzle while the player moves; the beam
		// does not travel on its own.
		if (PlayerControllerBase.curPlayer != null)
			this.transform.position = PlayerControllerBase.curPlayer.shootPos.position;
	}

	public override void NotColliderWithOther(Collider collider){

	}

	/// <summary>
	/// 该物体是否已经被击中过
	/// </summary>
	/// <returns><c>true</c>, if the object was already hit, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	private bool isHaveHit(GameObject obj) {
		// Linear search by reference, so the cost grows with the number of targets already hit.
		bool result = false;
		for (int i = 0; i < hitObjects.Count; i++) {
			if (hitObjects[i] == obj) {
				result = true;
				break;
			}
		}
		return result;
	}

	public override void ColliderTakeDamage(Collider collider,ITakeDamage takeDamage){
		if (takeDamage != null) {
			if (!isHaveHit(collider.gameObject)){
				// Damage uses the current player's attack for this damageType, plus its accuracy
				// and critical values.
				takeDamage.Damage(base.gameObject, PlayerControllerBase.curPlayer.GetAttackByDamageType(this.damageType), PlayerControllerBase.curPlayer.DataAccuracy ,
				                  this.damageType, PlayerControllerBase.curPlayer.DataCritical);
				hitObjects.Add(collider.gameObject);
			}
			// Runs on the first contact even when the target was already hit, and never again
			// until AfterInit.
			if (!this.isShowEffect) {
				this.isShowEffect = true;
				Ray ray = new Ray(PlayerControllerBase.curPlayer.shootPos.position, this.dir);
				int layer = LayerMask.NameToLayer("Enemy");
				// Shifting 1 by the layer index gives a one-bit mask, so the raycast sees only the
				// Enemy layer.
				LayerMask eLayerMask = 1 << layer;
				// RaycastAll returns every Enemy collider within 5 units along dir, so one effect
				// is spawned per hit point.
				RaycastHit[] hits = Physics.RaycastAll(ray, 5f, eLayerMask.value);
				for (int i = 0; i < hits.Length; i++) {
					RaycastHit raycastHit = hits[i];
					GameObject effect = UnityEngine.Object.Instantiate<GameObject>(destoryObject, raycastHit.point, Quaternion.identity);
					if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null) {
						effect.transform.parent = UIManager.effectRoot.transform;
					}
				}
			}
		}
	}

	/// <summary>
	/// Shares isShowEffect with ColliderTakeDamage, so whichever kind of contact comes first spawns
	/// the only burst.
	/// </summary>
	public override void ColliderOther(Collider collider){
		if (!this.isShowEffect) {
			this.isShowEffect = true;
			Ray ray = new Ray(PlayerControllerBase.curPlayer.shootPos.position, this.dir);
			int layer = LayerMask.NameToLayer("Enemy");
			LayerMask eLayerMask = 1 << layer;
			RaycastHit[] hits = Physics.RaycastAll(ray, 5f, eLayerMask.value);
			for (int i = 0; i < hits.Length; i++) {
				RaycastHit raycastHit = hits[i];
				GameObject effect = UnityEngine.Object.Instantiate<GameObject>(destoryObject, raycastHit.point, Quaternion.identity);
				if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null) {
					effect.transform.parent = UIManager.effectRoot.transform;
				}
			}
		}
	}
}
