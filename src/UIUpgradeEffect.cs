/*
 * Shows an upgrade-success popup at z -1000, with a background sprite chosen by name and a number
 * drawn as digit sprites, then destroys it after 1.25 seconds.
 */
using UnityEngine;

public class UIUpgradeEffect : GameCtrlBase
{
    private int fightpoint;
    private string effectName;

    public static GameObject ShowUIUpgradeEffect(GameObject parent,string _effectName, int _fightpoint)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_EquipmentSuccess"));
        go.name = "UIUpgradeEffect";
        go.transform.localPosition = new Vector3(0,0,-1000);

        var obj = go.GetComponent<UIUpgradeEffect>();
        obj.effectName = _effectName;
        obj.fightpoint = _fightpoint;
        obj.Init();
        return go;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    private void UpdateUI()
    {
        // The sprite path is built from effectName, so an effectName of X loads
        // Effects/Effect_XSuccess. MakePixelPerfect then sizes it to the sprite.
        this["bg"].Set(Resources.Load<Sprite>("Effects/Effect_" + effectName + "Success"));
        this["bg"].target.GetComponent<UI2DSprite>().MakePixelPerfect();


        // Uses the same digit scheme as the level-up effect, with prefix "cri_": 305 gives cri_3,
        // cri_0 and cri_5 and hides the remaining children.
        var len = fightpoint.ToString().Length;
        for (var i = 0; i < this["fightpointGrid"].target.transform.childCount; i++)
        {            
            if (i < len)
            {
                this["fightpointGrid"].target.transform.GetChild(i).GetComponent<UISprite>().spriteName =
                     "cri_" + fightpoint.ToString().Substring(i, 1);
            }
            else
            {
                this["fightpointGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        this["fightpointGrid"].target.GetComponent<UIGrid>().Reposition();
          

        Destroy(base.gameObject, 1.25f);
    }

    /// <summary>
    /// Disabling the object, for example by deactivating its parent, destroys it at once instead of
    /// waiting for the timer.
    /// </summary>
    void OnDisable()
    {
        Destroy(base.gameObject);
    }
}
