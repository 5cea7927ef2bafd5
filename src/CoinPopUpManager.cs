using UnityEngine;

/// <summary>
/// Coin purchase pop-up; onPurchase runs and the pop-up closes only on success.
/// </summary>
public class CoinPopUpManager : PopUpManager {
	public static GameObject OpenCoinPopUpPanel(GameObject parent, System.Action _onPurchase, System.Action _onClose)
	{
		return null;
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
		// Product 8 is the coin pack; the failure callback is null.
		PurchaseManager.Purchase(8, () => {
			onPurchase();
			this.Close();
		}, null);
	}
}
