/*
 * Same as BulletCtrl, but the object is destroyed 2 s after Start; build passes straight to the
 * base.
 */
using UnityEngine;

public class BulletPlayerCtrl : BulletCtrl {

	// Use this for initialization
    void Start()
    {

        Destroy(this.gameObject, 2.00f);
	}

    public override void build(GameObject owner, float angle, DAMAGE_TYPE_ENUM damageType)
    {
        base.build(owner, angle, damageType);
    }
}
