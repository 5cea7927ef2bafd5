/*
 * Opens the VIP pop-up with its callbacks. Purchase passes 3 to PurchaseManager.Purchase and, on
 * success, runs onPurchase and then closes.
 */
using UnityEngine;
using System;

public class VIPPopUpManager : global::PopUpManager {

    public static GameObject OpenVIPPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/VIPPopUp"));
        prefab.name = "VIPPopUpPanel";
        var ctrl = prefab.GetComponent<VIPPopUpManager>();
        ctrl.onPurchase = _onPurchase;
        ctrl.onClose = _onClose;
        ctrl.Init();
        return prefab;
    }

    protected override void Init()
    {
        base.Init();
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(3, () =>
        {
            onPurchase();

            Close();

        }, null);
    }
}
