/*
 * Opens the gift pop-up under a parent and stores the purchase and close callbacks before Init, so
 * the base pop-up and Purchase can use them.
 */
using UnityEngine;

public class GiftPopUpManager : PopUpManager {
	public static GameObject OpenGiftPopUpPanel(GameObject parent, System.Action _onPurchase, System.Action _onClose)
	{
		var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/GiftPopUp"));
		prefab.name = "GiftPopUpPanel";
		var ctrl = prefab.GetComponent<GiftPopUpManager>();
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
	/// 购买礼包
	/// </summary>
	public void Purchase()
	{
		// On the success callback the caller's onPurchase runs first, then the pop-up closes
		// itself.
		PurchaseManager.Purchase(2, () => {
			onPurchase();
			this.Close();
		}, null);
	}
}
