using UnityEngine;

/// <summary>
/// Diamond purchase pop-up; onPurchase runs and the pop-up closes only on success.
/// </summary>
public class DiamondPopUpManager : PopUpManager {
	public static GameObject OpenDiamondPopUpPanel(GameObject parent, System.Action _onPurchase, System.Action _onClose = null)
	{
		return null;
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
		// Product 7 is the diamond pack; the failure callback is null.
		PurchaseManager.Purchase(7, () => {
			onPurchase();
			this.Close();
		}, null);
	}
}
