/*
 * Spawns a group of bullets. build initializes every listed bullet with the owner, angle, this
 * object's speed and the damage type, then a coroutine activates them one at a time. The whole
 * object destroys itself 3 s after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletCtrl : MonoBehaviour {

    public List<BaseBullet> bullets = new List<BaseBullet>();

    public float speed = 15.0f;
    public float awakeTime = 0.05f;

    // Use this for initialization
	void Start () {
        Destroy(this.gameObject,3f);
	}

    public virtual void build(GameObject owner, float angle, DAMAGE_TYPE_ENUM  damageType)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            BaseBullet bullet = bullets[i];
            bullet.Initialize(owner, angle, speed, damageType);
        }
        StartCoroutine(AutoAwake(awakeTime));
    }

    /// <summary>
    /// 遍历集合之后激活子弹
    /// </summary>
    protected IEnumerator AutoAwake(float time)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            // The wait comes before each activation, so with awakeTime 0.05 and three bullets the
            // last one appears at about 0.15 s.
            yield return new WaitForSeconds(time);
            // A bullet may already be destroyed before its turn comes, and then it is skipped.
            if(bullets[i] != null && bullets[i].gameObject!= null)
            bullets[i].gameObject.SetActive(true);
        }
    }


}
