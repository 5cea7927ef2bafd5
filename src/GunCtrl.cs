/*
 * Builds and drives one weapon entry in the weapon UI. The static factory creates the prefab under
 * a parent, stores the gun data and selection callback, then calls Init, which fills in the
 * entry's name, icon, quality colors and upgrade reminder. SelectGun and EquipGun use static slots
 * on WeaponUIManager, so only one entry at a time shows the select or equipped mark. Each of them
 * clears the previous holder before taking the slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GunCtrl : GameCtrlBase
{
    StGun stGun;
    Action<StGun> selectGun;

    /// <summary>
    /// The prefab must carry a GunCtrl component. Its fields are set before Init because UpdateUI
    /// reads stGun at once.
    /// </summary>
    public static GameObject ShowGunIcon(GameObject parent, StGun _stGun, Action<StGun> _selectGun)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Weapon/Gun"));
        obj.name = "Gun";

        GunCtrl script = obj.GetComponent<GunCtrl>();
        script.stGun = _stGun;
        script.selectGun = _selectGun;
        script.Init();
        return obj;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    public void UpdateUI()
    {
        this["name"].Set(stGun.name);
        this["icon"].Set("weapon" + stGun.id);
        // Each of C, B, A and S sets all four color slots to one shared color. Any other quality
        // string leaves the slots as they were.
        switch (stGun.quality)
        {
            case "C":
                this["color1"].Set(new Color(0.2313726f, 0.8156863f, 0f));
                this["color2"].Set(new Color(0.2313726f, 0.8156863f, 0f));
                this["color3"].Set(new Color(0.2313726f, 0.8156863f, 0f));
                this["color4"].Set(new Color(0.2313726f, 0.8156863f, 0f));
                break;
            case "B":
                this["color1"].Set(new Color(0f, 0.6705883f, 1f));
                this["color2"].Set(new Color(0f, 0.6705883f, 1f));
                this["color3"].Set(new Color(0f, 0.6705883f, 1f));
                this["color4"].Set(new Color(0f, 0.6705883f, 1f));
                break;
            case "A":
                this["color1"].Set(new Color(0.7803922f, 0f, 0.9058824f));
                this["color2"].Set(new Color(0.7803922f, 0f, 0.9058824f));
                this["color3"].Set(new Color(0.7803922f, 0f, 0.9058824f));
                this["color4"].Set(new Color(0.7803922f, 0f, 0.9058824f));
                break;
            case "S":
                this["color1"].Set(new Color(1f, 0.4745098f, 0f));
                this["color2"].Set(new Color(1f, 0.4745098f, 0f));
                this["color3"].Set(new Color(1f, 0.4745098f, 0f));
                this["color4"].Set(new Color(1f, 0.4745098f, 0f));
                break;
        }

        // 显示库存或者升级提示
        string action = string.Empty;
        StUpgrade stUpgrade = null;
        List<int> materials = new List<int>();
        DyGun dyGun = LocalDataService.GetDyGunByStId(stGun.id);
        // 没有号召武器
        if (dyGun == null)
        {
            // With no owned gun, the "0-0" upgrade rows are searched for one whose comma-separated
            // actionIDs contains this gun's id. For example, "3,7,12" matches id 7. int.Parse
            // throws on a non-numeric entry, and if no row matches, stUpgrade stays null and the
            // reminder is hidden.
            action = "0-0";
            StUpgrade[] stUpgrades = LocalDataService.GetStUpgradesByAction(action);

            for (int i = 0; i < stUpgrades.Length; i++)
            {
                string[] ids = stUpgrades[i].actionIDs.Split(',');

                foreach (var id in ids)
                {
                    if (int.Parse(id) == stGun.id)
                    {
                        stUpgrade = stUpgrades[i];
                        break;
                    }
                }
                // The inner break only leaves the foreach, so this check stops the outer loop at
                // the first match.
                if (stUpgrade != null)
                {
                    break;
                }
            }
        }
        else if (dyGun.level < 9)
        {
            // For an owned gun at level L below 9, the next step is "0-(L+1)", so level 3 gives
            // "0-4". Only the first returned row is used, and an empty result would throw.
            action = "0-" + (dyGun.level + 1);
            StUpgrade[] stUpgrades = LocalDataService.GetStUpgradesByAction(action);
            stUpgrade = stUpgrades[0];
        }
        // 已经升级到第九级
        else
        {
            stUpgrade = null;
        }
        // 判断是否有库存明细
        if (stUpgrade != null)
        {
            materials = new List<int> { 
                stUpgrade.material1, stUpgrade.material2, stUpgrade.material3, stUpgrade.material4,stUpgrade.material5, 
                stUpgrade.material6, stUpgrade.material7, stUpgrade.material8,stUpgrade.material9,stUpgrade.material10, 
            };

            // Slot i needs material id i+1, and a zero amount skips the slot. A shortage hides the
            // reminder and breaks before the i == 9 check. The reminder can show only when all ten
            // slots pass, and then only if coin covers price: coin 500 against price 600 hides it.
            for (int i = 0; i < 10; i++)
            {
                if (materials[i] != 0)
                {
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                    if (dyMaterial == null || dyMaterial.num < materials[i])
                    {
                        this["reminder"].target.gameObject.SetActive(false);
                        break;
                    }
                }
                if (i == 9)
                {
                    this["reminder"].target.gameObject.SetActive(UIManager.playerInfo.coin >= stUpgrade.price);
                }
            }
        }
        else
        {
            this["reminder"].target.gameObject.SetActive(false);
        }


    }

    public void SelectGun()
    {
        // The previously selected entry is unmarked before this one is registered. selectGun is
        // invoked without a null check, so it must be set.
        if (WeaponUIManager.lastGun != null)
        {
            WeaponUIManager.lastGun.UnSelectGun();
        }
        WeaponUIManager.lastGun = GetComponent<GunCtrl>();
        this["select"].target.gameObject.SetActive(true);
        selectGun(stGun);
    }

    /// <summary>
    /// Called by another entry when that entry takes the selection slot.
    /// </summary>
    public void UnSelectGun()
    {
        this["select"].target.gameObject.SetActive(false);
    }

    public void EquipGun()
    {
        // Same single-holder pattern as selection. The tween is reset to its beginning so that
        // every equip replays the scale animation from the start.
        if (WeaponUIManager.equipedGun != null)
        {
            WeaponUIManager.equipedGun.UnEquipGun();
        }
        WeaponUIManager.equipedGun = GetComponent<GunCtrl>();
        this["equiped"].target.gameObject.SetActive(true);
        this["equiped"].target.GetComponent<TweenScale>().ResetToBeginning();
        this["equiped"].target.GetComponent<TweenScale>().PlayForward();
        this["equipedParticle"].target.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Called by another entry when that entry becomes the equipped gun.
    /// </summary>
    public void UnEquipGun()
    {
        this["equiped"].target.gameObject.SetActive(false);
    }
}
