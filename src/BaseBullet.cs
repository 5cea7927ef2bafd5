/*
 * Base bullet component. Initialize stores the owner, angle, speed and damage type, loads an
 * explosion prefab from Resources, then calls AfterInit. Update passes deltaTime to OnUpdate.
 * OnTriggerEnter puts each collision into one of four cases, in this order: layer not in
 * layerMask, the owner itself, an object with ITakeDamage, anything else. Each case calls one
 * virtual hook, and subclasses fill in the hooks.
 */
using System;
using UnityEngine;

public class BaseBullet : MonoBehaviour
{
    protected GameObject destoryObject;
    protected DAMAGE_TYPE_ENUM damageType;
    protected float speed = 0.0f;
    public LayerMask layerMask;
    protected GameObject owner = null;
    protected float angle = 0.0f;

    public virtual void Initialize(GameObject owner, float angle, float speed, DAMAGE_TYPE_ENUM damageType)
    {
        this.angle = angle;
        this.owner = owner;
        this.speed = speed;
        this.damageType = damageType;

        String resName = String.Empty;
        // In UI display mode with an effect root, the name comes from the grandparent when the
        // current player is named "Nana" and from the parent otherwise; outside that mode it comes
        // from the root object.
        if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
        {
            if (PlayerControllerBase.curPlayer.name.Equals("Nana"))
            {
                resName = transform.parent.parent.name;
            }
            else
            {
                resName = transform.parent.name;
            }
        }
        else
        {
            resName = transform.root.name;
        }
        // resName must contain "(", e.g. "Fire(Clone)" gives "Fire" and the path "Prefabs/<player
        // object name>/bullets/FireExplosion"; with no "(", LastIndexOf returns -1 and Substring
        // throws.
        String path = "Prefabs" + "/" + PlayerControllerBase.curPlayer.gameObject.name + "/bullets/" + resName.Substring(0, resName.LastIndexOf("(")) + "Explosion";
        // Resources.Load returns null when nothing exists at the path, so destoryObject can be
        // null.
        destoryObject = Resources.Load(path) as GameObject;
        AfterInit();
    }

    public virtual void AfterInit()
    {

    }

    void Update()
    {
        OnUpdate(Time.deltaTime);
    }

    protected virtual void OnUpdate(float at)
    {
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Turns the layer index into a bit so it can be tested against the mask, e.g. layer 8
        // becomes 256.
        int otherLayer = 1 << collider.gameObject.layer;
        bool isObject = (layerMask.value & otherLayer) != 0;
        if (!isObject)
        {
            NotColliderWithOther(collider);
            return;
        }

        // The owner is checked only after the layer test, so an owner on a layer outside the mask
        // goes to NotColliderWithOther.
        bool isOwner = collider.gameObject == owner;
        if (isOwner)
        {
            ColliderOwner();
            return;
        }

        ITakeDamage takeDamage = collider.gameObject.GetComponent(typeof(ITakeDamage)) as ITakeDamage;
        if (takeDamage != null)
        {
            ColliderTakeDamage(collider, takeDamage);
            return;
        }

        ColliderOther(collider);
    }

    /// <summary>
    /// 没有碰到其他物体
    /// </summary>
    public virtual void NotColliderWithOther(Collider collider)
    {

    }

    /// <summary>
    /// 碰到自己
    /// </summary>
    public virtual void ColliderOwner()
    {
    }

    // 根据传入的角度获取对应的矢量
    protected Vector3 GetVector3ByAngle(float angle)
    {
        // Degrees to radians, then a unit vector in the XY plane, e.g. 90 gives about (0, 1, 0).
        float radian = angle * Mathf.PI / 180;
        return new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0);
    }

    public virtual void ColliderTakeDamage(Collider collider, ITakeDamage takeDamage)
    {

    }

    /// <summary>
    /// 碰撞到其他物体
    /// </summary>
    public virtual void ColliderOther(Collider collider)
    {

    }

    public virtual void showExplosionAndDestory()
    {

    }

}
