using UnityEngine;

/// <summary>
/// Gift pack pop-up; onPurchase runs and the pop-up closes only on success.
/// </summary>
public class GiftPopUpManager : PopUpManager {
	public static GameObject OpenGiftPopUpPanel(GameObject parent, System.Action _onPurchase, System.Action _onClose)
	{
		return null;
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
		// Product 2 is the gift pack; the failure callback is null.
		PurchaseManager.Purchase(2, () => {
			onPurchase();
			this.Close();
		}, null);
	}
}
