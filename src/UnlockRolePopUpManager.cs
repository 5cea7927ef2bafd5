/*
 * Opens the unlock-role pop-up and wires its callbacks. On success, Purchase passes 1 to
 * PurchaseManager.Purchase, runs onPurchase and then closes.
 */
using UnityEngine;
using System;

public class UnlockRolePopUpManager : global::PopUpManager {

    public static GameObject OpenUnlockRolePopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/UnlockRolePopUp"));
        prefab.name = "UnlockRolePopUpPanel";
        var ctrl = prefab.GetComponent<UnlockRolePopUpManager>();
        ctrl.onPurchase = _onPurchase;
        ctrl.onClose = _onClose;
        ctrl.Init();
        return prefab;
    }

    /// <summary>
    /// Adds nothing to the base Init; this pop-up fills no widgets of its own.
    /// </summary>
    protected override void Init()
    {
        base.Init();
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(1, () =>
        {
            onPurchase();

            Close();

        }, null);
    }
}
