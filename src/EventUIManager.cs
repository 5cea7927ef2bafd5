/*
 * Drives the event window's four tabs: recharge rewards, daily sign-up, missions and a notice tab.
 * OpenEventUI builds the prefab and picks the starting tab, and SelectSubPanel switches tabs. Each
 * tab's Show method redraws it from UIManager.playerInfo and the local tables. The Gain methods,
 * hooked to buttons, change playerInfo or material rows, save through LocalDataService and redraw
 * their tab. The sign-up and mission tabs first wait on WebService coroutines, and they read the
 * static pkId and indexs fields only after those coroutines finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 活动界面控制器
/// </summary>
public class EventUIManager : GameCtrlBase
{
	/// <summary>
	/// Mission ids read by RefreshMission after the mission request. Being static, the list is
	/// shared by every instance.
	/// </summary>
	public static List<int> indexs = new List<int>();
	/// <summary>
	/// Sign-up status, read as two fields split on '|'. An empty value is treated as a failed
	/// request. A second field of "1" means today's reward is already claimed, so the sign-up code
	/// needs the '|' to be present.
	/// </summary>
	public static string pkId = string.Empty;
	
	/// <summary>
	/// Zero-based position in subPanels, while the tab index strings passed in are one-based.
	/// </summary>
	private int curPanelIndex;
	/// <summary>
	/// Number of milestones reached, from 0 to 4. ShowMissionPanel sets it and
	/// UpdateMissionRewardState reads it, so they must run in that order.
	/// </summary>
	private int reachedRewardCount;
	
	/// <summary>
	/// Order matters: tab "1" is reward, "2" signup, "3" mission and "4" notice. Each name is also
	/// the key of that tab's root object.
	/// </summary>
	private readonly string[] subPanels = new[]{ "reward", "signup", "mission", "notice" };
	/// <summary>
	/// Empty only before the first switch, so the first switch has no old tab to hide.
	/// </summary>
	private string curPanel = string.Empty;
	private string outIndex = string.Empty;
	
	/// <summary>
	/// The fields are set before Init because Init reads outIndex to pick the first tab.
	/// </summary>
	public static GameObject OpenEventUI(GameObject parent, string _outIndex, System.Action _onClose)
	{
		var prefab = NGUITools.AddChild(parent,
			Resources.Load<GameObject>("UIPrefabs/Event/EventPanel"));
		prefab.name = "EventPanel";
		
		var ctrl = prefab.GetComponent<EventUIManager>();
		ctrl.outIndex = _outIndex;
		ctrl.onClose = _onClose;
		ctrl.Init();
		
		return prefab;
	}

	protected override void Init()
	{
		MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.none;
		
		// With no tab requested, the window opens on "3", the mission tab.
		if (!string.IsNullOrEmpty(outIndex))
		{
			SelectSubPanel(outIndex);
		}
		else
		{
			SelectSubPanel("3");
		}
		
		base.Init();
	}

	//点击开启对应按钮
	public void SelectSubPanel(string index)
	{
		GameAudioManager.PlayBGM("ui_click");
		// index must be "1" to "4": int.Parse throws on other text, and larger numbers run past
		// subPanels. Example: "2" gives 1, the signup tab.
		curPanelIndex = int.Parse(index) - 1;
		SwitchSubPanel();
	}
	
	private void SwitchSubPanel()
	{
		if (!string.IsNullOrEmpty(curPanel))
		{
			NGUITools.SetActive(this[curPanel].target.gameObject, false);
			
			// Leaving the reward tab puts its position and offset back to zero, so it reopens at
			// that zero position.
			if (curPanel.Equals("reward"))
			{
				this["rewardPanelPos"].Set(Vector3.zero);
				this["rewardPanelOffset"].Set(Vector2.zero);
			}
		}
		
		curPanel = subPanels[curPanelIndex];
		// Shows the new tab, then rewinds and plays its scale tween so the tween replays on each
		// switch, even to the same tab.
		NGUITools.SetActive(this[curPanel].target.gameObject, true);
		
		//启动正反放大缩小
		this[curPanel].target.GetComponent<TweenScale>().ResetToBeginning();
		this[curPanel].target.GetComponent<TweenScale>().PlayForward();
		
		//高亮底图偏移
		var offset = 171f + (curPanelIndex + 1) * 218f;
		// The highlight sits at 171 + 218 * tab number, so tab "3" (index 2) puts it at 171 + 3 *
		// 218 = 825.
		this["selectbg"].Set(new Vector3(offset, -60, 0));
		
		switch (curPanel)
		{
			case "reward":
				ShowRewardPanel();
				break;
			case "signup":
				StartCoroutine(ShowSignUpPanel());
				break;
			case "mission":
				StartCoroutine(ShowMissionPanel());
				break;
			// The notice tab shows only what its prefab already holds.
			case "notice":
				break;
		}
	}
	
	/// <summary>
	/// Recharge tiers unlock at totals above 0, then at 20, 50, 100, 500 and 1000. An unlocked tier
	/// shows its claim button, or its gained mark once claimed. Tiers below their threshold are not
	/// touched here and keep whatever state their objects already have.
	/// </summary>
	private void ShowRewardPanel()
	{
		this["rechargeNum"].Set("充值金额:[FFAE00FF]"
			+ UIManager.playerInfo.recharge + "[-]元");
		
		if (UIManager.playerInfo.recharge > 0)
		{
			if (UIManager.playerInfo.isRecharge1RewardGained)
			{
				this["rewardBtn1"].target.gameObject.SetActive(false);
				this["rewardGain1"].target.gameObject.SetActive(true);
			}
			else
			{
				this["rewardBtn1"].target.gameObject.SetActive(true);
				this["rewardGain1"].target.gameObject.SetActive(false);
			}
		}
		
		if (UIManager.playerInfo.recharge >= 20)
		{
			if (UIManager.playerInfo.isRecharge2RewardGained)
			{
				this["rewardBtn2"].target.gameObject.SetActive(false);
				this["rewardGain2"].target.gameObject.SetActive(true);
			}
			else
			{
				this["rewardBtn2"].target.gameObject.SetActive(true);
				this["rewardGain2"].target.gameObject.SetActive(false);
			}
		}
		
		if (UIManager.playerInfo.recharge >= 50)
		{
			if (UIManager.playerInfo.isRecharge3RewardGained)
			{
				this["rewardBtn3"].target.gameObject.SetActive(false);
				this["rewardGain3"].target.gameObject.SetActive(true);
			}
			else
			{
				this["rewardBtn3"].target.gameObject.SetActive(true);
				this["rewardGain3"].target.gameObject.SetActive(false);
			}
		}
		
		if (UIManager.playerInfo.recharge >= 100)
		{
			if (UIManager.playerInfo.isRecharge4RewardGained)
			{
				this["rewardBtn4"].target.gameObject.SetActive(false);
				this["rewardGain4"].target.gameObject.SetActive(true);
			}
			else
			{
				this["rewardBtn4"].target.gameObject.SetActive(true);
				this["rewardGain4"].target.gameObject.SetActive(false);
			}
		}
		
		if (UIManager.playerInfo.recharge >= 500)
		{
			if (UIManager.playerInfo.isRecharge5RewardGained)
			{
				this["rewardBtn5"].target.gameObject.SetActive(false);
				this["rewardGain5"].target.gameObject.SetActive(true);
			}
			else
			{
				this["rewardBtn5"].target.gameObject.SetActive(true);
				this["rewardGain5"].target.gameObject.SetActive(false);
			}
		}
		
		if (UIManager.playerInfo.recharge >= 1000)
		{
			if (UIManager.playerInfo.isRecharge6RewardGained)
			{
				this["rewardBtn6"].target.gameObject.SetActive(false);
				this["rewardGain6"].target.gameObject.SetActive(true);
			}
			else
			{
				this["rewardBtn6"].target.gameObject.SetActive(true);
				this["rewardGain6"].target.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 领取充值奖励
	/// </summary>
	/// <param name="index"></param>
	public void GainRechargeReward(string index)
	{
		GameAudioManager.PlayBGM("ui_reward");
		
		// Each tier "1" to "6" sets its flag and adds coins, diamonds, and either keys or a
		// material stack. Any other text changes nothing but still saves and redraws. Example: "2"
		// adds 2000 coins, 20 diamonds and 50 of material 2.
		DyMaterial dyMaterial;
		
		switch (index)
		{
			case "1":
				UIManager.playerInfo.isRecharge1RewardGained = true;
				UIManager.playerInfo.coin += 1000;
				UIManager.playerInfo.diamond += 10;
				dyMaterial = LocalDataService.GetDyMaterialByStId(2);
				// A material row is created on its first grant and incremented after that. The
				// same pattern repeats in each material case below.
				if (dyMaterial == null)
				{
					dyMaterial = new DyMaterial();
					dyMaterial.num = 10;
					dyMaterial.st_id = 2;
					LocalDataService.InsertDyMaterial(dyMaterial);
				}
				else
				{
					dyMaterial.num += 10;
					LocalDataService.UpdateDyMaterial(dyMaterial);
				}
				break;
			case "2":
				UIManager.playerInfo.isRecharge2RewardGained = true;
				UIManager.playerInfo.coin += 2000;
				UIManager.playerInfo.diamond += 20;
				dyMaterial = LocalDataService.GetDyMaterialByStId(2);
				if (dyMaterial == null)
				{
					dyMaterial = new DyMaterial();
					dyMaterial.num = 50;
					dyMaterial.st_id = 2;
					LocalDataService.InsertDyMaterial(dyMaterial);
				}
				else
				{
					dyMaterial.num += 50;
					LocalDataService.UpdateDyMaterial(dyMaterial);
				}
				break;
			case "3":
				UIManager.playerInfo.isRecharge3RewardGained = true;
				UIManager.playerInfo.coin += 5000;
				UIManager.playerInfo.diamond += 50;
				dyMaterial = LocalDataService.GetDyMaterialByStId(1);
				if (dyMaterial == null)
				{
					dyMaterial = new DyMaterial();
					dyMaterial.num = 10;
					dyMaterial.st_id = 1;
					LocalDataService.InsertDyMaterial(dyMaterial);
				}
				else
				{
					dyMaterial.num += 10;
					LocalDataService.UpdateDyMaterial(dyMaterial);
				}
				break;
			case "4":
				UIManager.playerInfo.isRecharge4RewardGained = true;
				UIManager.playerInfo.coin += 10000;
				UIManager.playerInfo.diamond += 100;
				dyMaterial = LocalDataService.GetDyMaterialByStId(1);
				if (dyMaterial == null)
				{
					dyMaterial = new DyMaterial();
					dyMaterial.num = 20;
					dyMaterial.st_id = 1;
					LocalDataService.InsertDyMaterial(dyMaterial);
				}
				else
				{
					dyMaterial.num += 20;
					LocalDataService.UpdateDyMaterial(dyMaterial);
				}
				break;
			case "5":
				//钥匙
				UIManager.playerInfo.isRecharge5RewardGained = true;
				UIManager.playerInfo.coin += 50000;
				UIManager.playerInfo.diamond += 500;
				UIManager.playerInfo.key += 5;
				break;
			case "6":
				//钥匙
				UIManager.playerInfo.isRecharge6RewardGained = true;
				UIManager.playerInfo.coin += 100000;
				UIManager.playerInfo.diamond += 1000;
				UIManager.playerInfo.key += 10;
				break;
		}
		
		// One save covers the flag and currency changes of whichever case ran. The redraw then
		// swaps the claimed tier's button for its gained mark.
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		
		ShowRewardPanel();
	}
	
	/// <summary>
	/// 签到界面显示
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowSignUpPanel()
	{
		yield return StartCoroutine(WebService.GetSignUpList());
		// The sign-up flag is set as soon as the request returns, before pkId is checked.
		UIManager.playerInfo.isSignUped = true;
		
		// An empty pkId is treated as a network failure: a message is shown and the window closes.
		if (string.IsNullOrEmpty(pkId))
		{
			MessageBoxCtrl.ShowUp("网络异常", null);
			Close();
			yield break;
		}
		
		
		// The signed-up mark shows when today's reward is already claimed.
		this["signedup"].target.gameObject.SetActive(pkId.Split('|')[1].Equals("1"));
		
		// The day number counts days since DateTime.MinValue, so equal numbers mean the same
		// calendar day. After all 28 days are claimed, the count restarts at 0 on the first visit
		// of a later day.
		if (UIManager.playerInfo.lastSignUpDay != (System.DateTime.Now - System.DateTime.MinValue).Days
			&& UIManager.playerInfo.signUpDay == 28)
		{
			UIManager.playerInfo.signUpDay = 0;
		}
		
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		
		// Shows the seven days of the current week. The week starts at (signUpDay / 7) * 7, and
		// slot numbers 1 to 7 are i minus that start. Example: signUpDay 9 gives start 7, so rows
		// 8 to 14 fill slots 1 to 7, with rows 8 and 9 marked as claimed. Exactly 7 claimed days
		// already moves the view on to rows 8 to 14.
		for (int i = 1 + (UIManager.playerInfo.signUpDay / 7) * 7;
			i < 8 + (UIManager.playerInfo.signUpDay / 7) * 7; i++)
		{
			var stSignUp = LocalDataService.GetStSignUpById(i);
			
			// Table ids 997, 998 and 999 use the coin, diamond and key sprites at fixed sizes. Any
			// other id uses its material sprite at native size.
			if (stSignUp.st_id == 997)
			{
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)].Set("coin");
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.GetComponent<UISprite>().SetRect(-47f, 0, 94f, 94f);
			}
			else if (stSignUp.st_id == 998)
			{
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)].Set("diamond");
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.GetComponent<UISprite>().SetRect(-61f, 0, 121f, 105f);
			}
			else if (stSignUp.st_id == 999)
			{
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)].Set("key");
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.GetComponent<UISprite>().SetRect(-73f, 0, 145f, 145f);
			}
			else
			{
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.Set("material" + stSignUp.st_id);
				this["signupIcon" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.GetComponent<UISprite>().MakePixelPerfect();
			}
			
			this["signupInfo" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)].Set(stSignUp.name);
			
			// Rows up to signUpDay are claimed and get a yellow node and the gained mark. Later
			// rows are gray and show their button.
			if (i <= UIManager.playerInfo.signUpDay)
			{
				this["signupNode" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.Set(new Color(251.0f/255.0f, 1.0f, 0));
				this["signupGain" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.gameObject.SetActive(true);
				this["signupBtn" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.gameObject.SetActive(false);
			}
			else
			{
				this["signupNode" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.Set(Color.gray);
				this["signupGain" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.gameObject.SetActive(false);
				this["signupBtn" + (i - (UIManager.playerInfo.signUpDay / 7) * 7)]
					.target.gameObject.SetActive(true);
			}
		}
		
		// Unless today's reward is claimed, the glow marks the next slot, 1 + signUpDay % 7, so
		// signUpDay 9 gives slot 3.
		if (!pkId.Split('|')[1].Equals("1"))
		{
			this["signupEffect" +
				(1 + UIManager.playerInfo.signUpDay % 7)].target.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// 领取签到奖励
	/// </summary>
	/// <param name="index"></param>
	public void GainSignUpReward(string index)
	{
		// Runs as a coroutine because the claim waits on a network request.
		StartCoroutine(GainSignUpRewardFromNetWork(index));
	}
	
	public IEnumerator GainSignUpRewardFromNetWork(string index)
	{
		// A claim is refused in three cases: today's reward is marked claimed, the last claim has
		// today's day number, or the tapped slot is not the next one, 1 + signUpDay % 7.
		if (pkId.Split('|')[1].Equals("1") ||
			UIManager.playerInfo.lastSignUpDay == (System.DateTime.Now - System.DateTime.MinValue).Days ||
			int.Parse(index) != 1 + UIManager.playerInfo.signUpDay % 7)
		{
			yield break;
		}
		
		// Marking the claim before the request means taps made during the wait hit the first check
		// and return.
		pkId = "0|1";
		
		yield return StartCoroutine(WebService.GainSignUpReward());
		
		GameAudioManager.PlayBGM("ui_reward");
		
		// The reward row is the slot plus the week start, so signUpDay 9 and slot "3" give row 10.
		var stSignUp = LocalDataService.GetStSignUpById(int.Parse(index)
			+ (UIManager.playerInfo.signUpDay / 7) * 7);
		
		if (stSignUp.st_id == 997)
		{
			UIManager.playerInfo.coin += stSignUp.num;
		}
		else if (stSignUp.st_id == 998)
		{
			UIManager.playerInfo.diamond += stSignUp.num;
		}
		else if (stSignUp.st_id == 999)
		{
			UIManager.playerInfo.key += stSignUp.num;
		}
		else
		{
			var dyMaterial = LocalDataService.GetDyMaterialByStId(stSignUp.st_id);
			
			if (dyMaterial == null)
			{
				dyMaterial = new DyMaterial();
				dyMaterial.num = stSignUp.num;
				dyMaterial.st_id = stSignUp.st_id;
				LocalDataService.InsertDyMaterial(dyMaterial);
			}
			else
			{
				dyMaterial.num += stSignUp.num;
				LocalDataService.UpdateDyMaterial(dyMaterial);
			}
		}
		
		// The glow is hidden before signUpDay moves, so the hidden glow is the one on the slot
		// just claimed.
		this["signupEffect" +
			(1 + UIManager.playerInfo.signUpDay % 7)].target.gameObject.SetActive(false);
		
		// Counting the day and recording today's number is what blocks a second claim on the same
		// day.
		UIManager.playerInfo.signUpDay += 1;
		UIManager.playerInfo.lastSignUpDay = (System.DateTime.Now - System.DateTime.MinValue).Days;
		
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		
		// The redraw sends the sign-up request again before it shows the new state.
		StartCoroutine(ShowSignUpPanel());
	}
	
	/// <summary>
	/// 任务界面显示
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowMissionPanel()
	{
		// Missions are fetched and reset only while isRefreshMission is false, and RefreshMission
		// sets that flag.
		if (!UIManager.playerInfo.isRefreshMission)
		{
			yield return StartCoroutine(RefreshMission());
		}
		
		// Points are rebuilt from zero on each redraw by adding up the points of completed
		// missions.
		UIManager.playerInfo.missionPoint = 0;
		
		// There are eight mission slots, rows 1 to 8. A slot whose st_id is 0 closes the window
		// and stops the redraw.
		for (int i = 0; i < 8; i++)
		{
			var dyMission = LocalDataService.GetDyMissionById(i + 1);
			var stMission = LocalDataService.GetStMissionById(dyMission.st_id);
			
			if (dyMission.st_id == 0)
			{
				Close();
				yield break;
			}
			// A mission counts as complete once its progress reaches the table target. Its label
			// then shows target/target.
			if (dyMission.num >= stMission.num)
			{
				this["missionTitle" + (i + 1)].Set("已完成");
				this["missionTitle" + (i + 1)].target.GetComponent<UILabel>()
					.color = new Color(45.0f/255.0f, 218.0f/255.0f, 45.0f/255.0f);
				this["missionInfo" + (i + 1)].Set(stMission.content + "    (" +
					stMission.num + "/" + stMission.num + ")");
				UIManager.playerInfo.missionPoint += stMission.point;
			}
			else
			{
				this["missionTitle" + (i + 1)].Set("进行中");
				this["missionTitle" + (i + 1)].target.GetComponent<UILabel>()
					.color = new Color(1.0f, 174.0f/255.0f, 0);
				this["missionInfo" + (i + 1)].Set(stMission.content + "    (" +
					dyMission.num + "/" + stMission.num + ")");
			}
			
			this["missionPoint" + (i + 1)].Set(stMission.point);
		}
		
		// The bar is piecewise. Milestones sit at 20, 40, 60 and 80 points, and an exact milestone
		// snaps to fixed positions. Each band between milestones scales linearly over 20 points.
		// Example: 30 points fall in the 20 to 40 band, giving completion 373 + 244 * 10 / 20 =
		// 495, marker x -500 + 245 * 10 / 20 = -377.5, and one milestone reached. A negative total
		// matches no branch and leaves the bar as it was.
		reachedRewardCount = 0;
		
		if (UIManager.playerInfo.missionPoint >= 0
			&& UIManager.playerInfo.missionPoint < 20)
		{
			this["missionCompletion"].Set(237f * UIManager.playerInfo.missionPoint / 20f);
			this["curMissionPoint"].Set(new Vector3(-875 + 237f * UIManager.playerInfo.missionPoint / 20f, 0, 0));
			reachedRewardCount = 0;
		}
		else if (UIManager.playerInfo.missionPoint == 20)
		{
			this["missionCompletion"].Set(300f);
			this["curMissionPoint"].Set(new Vector3(-570, 0, 0));
			reachedRewardCount = 1;
		}
		else if (UIManager.playerInfo.missionPoint > 20
			&& UIManager.playerInfo.missionPoint < 40)
		{
			this["missionCompletion"].Set(373f + 
				244f * (UIManager.playerInfo.missionPoint - 20) / 20f);
			this["curMissionPoint"].Set(new Vector3(-500f + 245f *
				(UIManager.playerInfo.missionPoint - 20) / 20f, 0, 0));
			reachedRewardCount = 1;
		}
		else if (UIManager.playerInfo.missionPoint == 40)
		{
			this["missionCompletion"].Set(680f);
			this["curMissionPoint"].Set(new Vector3(-190, 0, 0));
			reachedRewardCount = 2;
		}
		else if (UIManager.playerInfo.missionPoint > 40
			&& UIManager.playerInfo.missionPoint < 60)
		{
			this["missionCompletion"].Set(752f +
				245f * (UIManager.playerInfo.missionPoint - 40) / 20f);
			this["curMissionPoint"].Set(new Vector3(-122f +
				244f * (UIManager.playerInfo.missionPoint - 40) / 20f, 0, 0));
			reachedRewardCount = 2;
		}
		else if (UIManager.playerInfo.missionPoint == 60)
		{
			this["missionCompletion"].Set(1060f);
			this["curMissionPoint"].Set(new Vector3(190, 0, 0));
			reachedRewardCount = 3;
		}
		else if (UIManager.playerInfo.missionPoint > 60
			&& UIManager.playerInfo.missionPoint < 80)
		{
			this["missionCompletion"].Set(1132f +
				245f * (UIManager.playerInfo.missionPoint - 60) / 20f);
			this["curMissionPoint"].Set(new Vector3(256f +
				247f * (UIManager.playerInfo.missionPoint - 60) / 20f, 0, 0));
			reachedRewardCount = 3;
		}
		else if (UIManager.playerInfo.missionPoint >= 80)
		{
			this["missionCompletion"].Set(1733f);
			this["curMissionPoint"].Set(new Vector3(570, 0, 0));
			reachedRewardCount = 4;
		}
		
		// Saving keeps the rebuilt missionPoint in the stored player info. The reward display
		// below depends on the reachedRewardCount set above.
		this["missionPoint"].Set(UIManager.playerInfo.missionPoint);
		
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		
		UpdateMissionRewardState();
	}
	
	private IEnumerator RefreshMission()
	{
		// After the request, each entry i of indexs gives slot i+1 its mission and clears that
		// slot's progress and gained flag. Slots beyond indexs.Count keep their old mission and
		// progress.
		yield return StartCoroutine(WebService.GetMissionList());
		
		for (int i = 0; i < indexs.Count; i++)
		{
			var stMission = LocalDataService.GetStMissionById(indexs[i]);
			var dyMission = LocalDataService.GetDyMissionById(i + 1);
			
			dyMission.st_id = stMission.id;
			dyMission.num = 0;
			dyMission.isGained = false;
			
			LocalDataService.UpdateDyMission(dyMission);
		}
		
		// Setting this flag stops ShowMissionPanel from refreshing again.
		UIManager.playerInfo.isRefreshMission = true;
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
	}
	
	private void UpdateMissionRewardState()
	{
		var rewardStates = new List<bool>();
		
		rewardStates.Add(UIManager.playerInfo.isMission1RewardGained);
		rewardStates.Add(UIManager.playerInfo.isMission2RewardGained);
		rewardStates.Add(UIManager.playerInfo.isMission3RewardGained);
		rewardStates.Add(UIManager.playerInfo.isMission4RewardGained);
		
		// Milestones 1 to 4 are drawn here. Those up to reachedRewardCount are colored and show
		// the claim button, or the gained mark once claimed. The rest are gray with both hidden.
		for (int i = 1; i <= 4; i++)
		{
			if (i <= reachedRewardCount)
			{
				this["missionRewardBg" + i].Set(new Color(251.0f/255.0f, 1.0f, 0));
				this["missionRewardNum" + i].Set(new Color(1.0f, 174.0f/255.0f, 0));
				if (rewardStates[i - 1])
				{
					this["missionRewardGain" + i].target.gameObject.SetActive(true);
					this["missionRewardBtn" + i].target.gameObject.SetActive(false);
				}
				else
				{
					this["missionRewardGain" + i].target.gameObject.SetActive(false);
					this["missionRewardBtn" + i].target.gameObject.SetActive(true);
				}
			}
			else
			{
				this["missionRewardBg" + i].Set(Color.gray);
				this["missionRewardNum" + i].Set(Color.white);
				this["missionRewardGain" + i].target.gameObject.SetActive(false);
				this["missionRewardBtn" + i].target.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 领取任务奖励
	/// </summary>
	/// <param name="index"></param>
	public void GainMissionReward(string index)
	{
		GameAudioManager.PlayBGM("ui_reward");
		
		// Milestone "1" gives 500 coins, "2" gives 10 diamonds, "3" gives 5 of material 10 and "4"
		// gives 1 of material 1. No milestone check is made here. UpdateMissionRewardState shows a
		// claim button only for a reached milestone that has not been claimed.
		DyMaterial dyMaterial = null;
		
		switch (index)
		{
			case "1":
				UIManager.playerInfo.isMission1RewardGained = true;
				UIManager.playerInfo.coin += 500;
				break;
			case "2":
				UIManager.playerInfo.isMission2RewardGained = true;
				UIManager.playerInfo.diamond += 10;
				break;
			case "3":
				UIManager.playerInfo.isMission3RewardGained = true;
				
				dyMaterial = LocalDataService.GetDyMaterialByStId(10);
				
				if (dyMaterial == null)
				{
					dyMaterial = new DyMaterial();
					dyMaterial.num = 5;
					dyMaterial.st_id = 10;
					LocalDataService.InsertDyMaterial(dyMaterial);
				}
				else
				{
					dyMaterial.num += 5;
					LocalDataService.UpdateDyMaterial(dyMaterial);
				}
				
				break;
			case "4":
				UIManager.playerInfo.isMission4RewardGained = true;
				
				dyMaterial = LocalDataService.GetDyMaterialByStId(1);
				
				if (dyMaterial == null)
				{
					dyMaterial = new DyMaterial();
					dyMaterial.num = 1;
					dyMaterial.st_id = 1;
					LocalDataService.InsertDyMaterial(dyMaterial);
				}
				else
				{
					dyMaterial.num += 1;
					LocalDataService.UpdateDyMaterial(dyMaterial);
				}
				
				break;
		}
		
		// Saving and redrawing replaces the claimed milestone's button with its gained mark.
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		
		UpdateMissionRewardState();
	}
}
