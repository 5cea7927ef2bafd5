/*
 * Opens the diamond pop-up under a parent and stores the purchase callback and the optional close
 * callback before Init, so the base pop-up and Purchase can use them.
 */
using UnityEngine;

public class DiamondPopUpManager : PopUpManager {
	public static GameObject OpenDiamondPopUpPanel(GameObject parent, System.Action _onPurchase, System.Action _onClose = null)
	{
		var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/DiamondPopUp"));
		prefab.name = "DiamondPopUpPanel";
		var ctrl = prefab.GetComponent<DiamondPopUpManager>();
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
	/// 购买钻石
	/// </summary>
	public void Purchase()
	{
		// On the success callback the caller's onPurchase runs first, then the pop-up closes
		// itself.
		PurchaseManager.Purchase(7, () => {
			onPurchase();
			this.Close();
		}, null);
	}
}
