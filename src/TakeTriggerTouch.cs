/*
 * Routes each trigger entry: colliders whose GameObject has an ITakeDamage component go to
 * ColliderTakeDamage, all others to ColliderOther. The base hooks are empty for subclasses to
 * fill.
 */
using UnityEngine;

public class TakeTriggerTouch : MonoBehaviour {
	public GameObject destoryEffect;

	public virtual void OnTriggerEnter(Collider collider){
		// The lookup is by component on the entering collider's own GameObject, not its parents.
		ITakeDamage takeDamage = (ITakeDamage)collider.gameObject.GetComponent(typeof(ITakeDamage));
		if (takeDamage != null){
			ColliderTakeDamage(collider,takeDamage);
		}else{
			ColliderOther(collider);
		}
	}

	public virtual void ColliderTakeDamage(Collider collider,ITakeDamage takeDamage){

	}

	public virtual void ColliderOther(Collider collider){
		
	}

	public virtual void showExplosionAndDestory(){

	}
}
