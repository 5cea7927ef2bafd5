/*
 * Bridges in-app payment to the Android activity. Purchase stores the success and cancel callbacks
 * in static fields and calls the activity's Pay method, and OnPurchaseConfirm or OnPurchaseCancel
 * later run them. Start keeps this object across scene loads and reads a shop flag from the
 * activity. Quitting in build index 2 or 3 saves the player's restore time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PurchaseManager : MonoBehaviour
{
	public static PurchaseManager instance;//主要用于解决获取不到MonoBehaviour的问题

	public static int purchaseId;
	public static System.Action onPurchase;
	public static System.Action onCancel;
	public static int sdk;
	public static int shopControl;
	void Start()
	{
		instance = this;
		DontDestroyOnLoad(this);

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				shopControl = jo.Call<int>("ShopControl");
			}
		}
	}
	void OnApplicationQuit()
	{
		var scene = SceneManager.GetActiveScene();
		//当前场景是0代表开始场景 1代表待机场景 2代表游戏场景
		if (scene.buildIndex == 2)
		{
			UIManager.playerInfo.lastRestoreSpTime = System.DateTime.Now.ToString();
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		}
		else if (SceneManager.GetActiveScene().buildIndex == 3)
		{
			LevelManager.Instance.playerInfo.lastRestoreSpTime = System.DateTime.Now.ToString();
			// Any guide progress short of step 8 is saved as step 4, so a step of 6 is lowered to
			// 4 while a step of 2 is raised to 4.
			if (LevelManager.Instance.playerInfo.guidestep < 8)
			{
				LevelManager.Instance.playerInfo.guidestep = 4;
			}
			LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
		}
	}

	public static void GetSDKState()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				sdk = jo.Call<int>("GetSDKState");
			}
		}
	}

	/// <summary>
	///分别列出计费点，在计费点里填写的 程序名称，编号，单价
	/// </summary>
	public static void Purchase(int _purchaseId, System.Action _onPurchase, System.Action _onCancel = null)
	{
		// Only one pending purchase is kept; a new call overwrites the callbacks of any earlier
		// one.
		purchaseId = _purchaseId;
		onPurchase = _onPurchase;
		onCancel = _onCancel;

		string id = string.Empty;
		string desc = string.Empty;
		// Ids outside 1 to 10 leave both strings empty, and ids 4 and 5 send an empty code with
		// only a price label.
		switch (purchaseId)
		{
			case 1:
				id = "2151";
				desc = "20元";
				break;
			case 2:
				id = "2152";
				desc = "10元";
				break;
			case 3:
				id = "2153";
				desc = "20元";
				break;
			case 4:
				id = string.Empty;
				desc = "1元";
				break;
			case 5:
				id = string.Empty;
				desc = "5元";
				break;
			case 6:
				id = "2154";
				desc = "10元";
				break;
			case 7:
				id = "2155";
				desc = "20元";
				break;
			case 8:
				id = "2156";
				desc = "20元";
				break;
			case 9:
				id = "2157";
				desc = "20元";
				break;
			case 10:
				id = "2158";
				desc = "20元";
				break;
		}

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("Pay", purchaseId, id, desc);
			}
		}


	}

	public void OnPurchaseConfirm()
	{
		// Callbacks are not cleared after running, so a repeated confirm invokes the same one
		// again.
		if (onPurchase != null)
		{
			onPurchase();
		}
	}

	public void OnPurchaseCancel()
	{
		if (onCancel != null)
		{
			onCancel();
		}
	}
}
