/*
 * Opens the weapon pop-up and shows a role head. Purchase passes 9 to PurchaseManager.Purchase,
 * the same code the material pop-up uses, and on success runs onPurchase and closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponPopUpManager : global::PopUpManager {

    private string[] roleSpriteNames = { "spy01", "nurse01", "lilith_6", "dryad01" };
    private int index = 8;
    private List<int> roleWeaponIndex = new List<int> { 31, 15, 7, 23 };

    public static GameObject OpenWeaponPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/WeaponPopUp"));
        prefab.name = "WeaponPopUpPanel";
        var ctrl = prefab.GetComponent<WeaponPopUpManager>();
        ctrl.onPurchase = _onPurchase;
        ctrl.onClose = _onClose;
        ctrl.Init();
        return prefab;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    void UpdateUI()
    {
        // Always uses the first entry, whatever role is involved.
        this["head"].Set(roleSpriteNames[0]);
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(9, () =>
        {
            onPurchase();

            Close();

        }, null);
    }
}
