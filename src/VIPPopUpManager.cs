using UnityEngine;
using System;

/// <summary>
/// Popup offering VIP status. It buys product 3 and then runs onPurchase and closes.
/// </summary>
public class VIPPopUpManager : global::PopUpManager {

    public static GameObject OpenVIPPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        return null;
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
