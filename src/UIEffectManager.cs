/*
 * Plays short visual effects by instantiating prefabs from Resources under a given parent and
 * removing them after a fixed time. The IEnumerator methods do nothing until a caller runs them
 * with StartCoroutine; each then waits 1 or 1.25 seconds and destroys its instance. The other
 * static methods hand off to effect classes that destroy themselves. UILevelUpEffect is one of
 * these: it spells a level out as digit sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class UIEffectManager : MonoBehaviour
{
    /// <summary>
    /// A zero size keeps the prefab's scale. Any other size is applied to the transform of the
    /// first MeshCollider found in the instance, if there is one.
    /// </summary>
    public static IEnumerator ShowComposeEffect(GameObject parent,Vector3 size)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Compose"));

        if (size != Vector3.zero)
        {
            var collider = go.GetComponentInChildren<MeshCollider>();
            if (collider != null)
            {
                collider.transform.localScale = size;
            }
        }

        yield return new WaitForSeconds(1);
        Destroy(go);
    }

    public static IEnumerator ShowUpgradeStarEffect(GameObject parent, Vector3 size)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Upgrade_Star"));

        if (size != Vector3.zero)
        {
            var collider = go.GetComponentInChildren<MeshCollider>();
            if (collider != null)
            {
                collider.transform.localScale = size;
            }
        }

        yield return new WaitForSeconds(1);
        Destroy(go);
    }

    public static IEnumerator ShowUpgradeQualityEffect(GameObject parent, Vector3 size)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Upgrade_Quality"));

        if (size != Vector3.zero)
        {
            var collider = go.GetComponentInChildren<MeshCollider>();
            if (collider != null)
            {
               collider.transform.localScale = size;
            }
        }

        yield return new WaitForSeconds(1);
        Destroy(go);
    }

    public static IEnumerator ShowConsumeEffect(GameObject parent)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Consume"));

        yield return new WaitForSeconds(1.25f);
        Destroy(go);
    }

    public static IEnumerator ShowStarEffect(GameObject parent, Vector3 size)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Star"));

        if (size != Vector3.zero)
        {
            var collider = go.GetComponentInChildren<MeshCollider>();
            if (collider != null)
            {
                collider.transform.localScale = size;
            }
        }

        yield return new WaitForSeconds(1.25f);
        Destroy(go);
    }

    //----------------UI---------------
    public static void ShowLevelUpEffect(GameObject parent, int level)
    {
        UILevelUpEffect.ShowUILevelUpEffect(parent, level);
    }

    public static void ShowSuccessEffect(GameObject parent, string effectName, int fightpoint)
    {
        UIUpgradeEffect.ShowUIUpgradeEffect(parent, effectName, fightpoint);
    }

    /// <summary>
    /// Placed at z -1000 under the parent, the same depth UIUpgradeEffect uses for its popup.
    /// </summary>
    public static IEnumerator ShowUpgradeFailedEffect(GameObject parent)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_UpgradeFailed"));
        go.transform.localPosition = new Vector3(0, 0, -1000);

        yield return new WaitForSeconds(1.25f);
        Destroy(go);
    }

    public static void ShowPurchaseSuccessEffect(GameObject parent, UIPurchaseEffect.ItemType itemType, int id)
    {
        UIPurchaseEffect.ShowUIPurchaseEffect(parent,itemType,id);
    }
}

public class UILevelUpEffect : GameCtrlBase
{
    private int level;

    /// <summary>
    /// level is stored before Init because Init draws it immediately.
    /// </summary>
    public static GameObject ShowUILevelUpEffect(GameObject parent, int _level)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_LevelUp"));
        go.name = "UILevelUpEffect";

        var obj = go.GetComponent<UILevelUpEffect>();
        obj.level = _level;
        obj.Init();
        return go;
    }

    protected override void Init()
    {
        UpdateUI();

        // The delayed Destroy removes the effect 1.25 seconds after it appears, with no caller
        // involvement.
        Destroy(base.gameObject, 1.25f);
        base.Init();
    }

    private void UpdateUI()
    {
        // Each digit of level selects a sprite named "3hit_" plus that digit. Grid children beyond
        // the digit count are hidden, and digits beyond the child count are not drawn. Example:
        // level 12 sets 3hit_1 and 3hit_2 and hides the remaining children.
        var len = level.ToString().Length;
        for (var i = 0; i < this["levelGrid"].target.transform.childCount; i++)
        {            
            if (i < len)
            {
                this["levelGrid"].target.transform.GetChild(i).GetComponent<UISprite>().spriteName =
                     "3hit_" + level.ToString().Substring(i, 1);
            }
            else
            {
                this["levelGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        // Repositioning after hiding children closes up the visible digits.
        this["levelGrid"].target.GetComponent<UIGrid>().Reposition();
    }
}
