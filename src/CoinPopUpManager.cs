/*
 * Opens the coin pop-up under a parent and stores the purchase and close callbacks before Init, so
 * the base pop-up and Purchase can use them.
 */
using UnityEngine;

public class CoinPopUpManager : PopUpManager {
	public static GameObject OpenCoinPopUpPanel(GameObject parent, System.Action _onPurchase, System.Action _onClose)
	{
		var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/CoinPopUp"));
		prefab.name = "CoinPopUpPanel";
		var ctrl = prefab.GetComponent<CoinPopUpManager>();
		ctrl.onPurchase = _onPurchase;
		ctrl.onClose = _onClose;
		ctrl.Init();
		return prefab;
	}
	
	protected override void Init ()
	{
		base.Init ();
	}
	
	/// <summary>
	/// 购买金币
	/// </summary>
	public void Purchase()
	{
		// On the success callback the caller's onPurchase runs first, then the pop-up closes
		// itself.
		PurchaseManager.Purchase(8, () => {
			onPurchase();
			this.Close();
		}, null);
	}
}
