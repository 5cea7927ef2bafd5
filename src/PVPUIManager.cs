/*
 * Drives the PVP panel from the shared UIManager.playerInfo: four character slots, their total
 * fight points, a challenger list and rule, record and rank sub-panels. Slot ids follow one
 * encoding throughout: -1 is a locked slot, 0 is unlocked but empty, and 1 to 4 is a role id that
 * also picks a sprite from roleSpriteNames. Selecting a support character opens
 * SelectCharacterUIManager, whose callback calls UpdateUI again. Unlocking a slot asks for
 * confirmation, remembers the slot in curUnlockIndex, then writes 0 into it, saves through
 * LocalDataService and redraws the slots.
 */
using UnityEngine;

public class PVPUIManager : GameCtrlBase {
	/// <summary>
	/// Indexed by role id minus one, so it covers role ids 1 to 4; for example role id 3 shows
	/// "lilith_6".
	/// </summary>
	private string[] roleSpriteNames = new string[]{ "spy01",  "nurse01", "lilith_6", "dryad01" };
	
	/// <summary>
	/// Set by UnlockSupportUnit and read by the confirmation callback; 1, 2 and 3 stand for support
	/// slots 2, 3 and 4.
	/// </summary>
	private int curUnlockIndex;			//目前解锁的栏位
	/// <summary>
	/// 打开PVPUI
	/// </summary>
	/// <returns>The PVPUI.</returns>
	/// <param name="parent">Parent.</param>
	public static GameObject OpenPVPUI(GameObject parent, System.Action _onClose)
	{
		GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PVP/PVPPanel"));
		go.name = "PVPPanel";
		
		PVPUIManager instance = go.GetComponent<PVPUIManager>();
		instance.onClose = _onClose;
		instance.Init();
		return go;
	}
	
	/// <summary>
	/// The UI is filled before base.Init runs.
	/// </summary>
	protected override void Init ()
	{
		UpdateUI();
		
		base.Init ();
	}
	/// <summary>
	/// 更新UI
	/// </summary>
	private void UpdateUI()
	{
		// The first slot is indexed without checking for -1 or 0, so character1id must always hold
		// a role id from 1 to 4.
		this["char1head"].Set(roleSpriteNames[UIManager.playerInfo.character1id - 1]);
		//显示第一个人物等级
		this["char1level"].Set(LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level);
		// Slots 2 to 4 show an empty head and level for both -1 and 0, and look up the sprite and
		// level only when a real role id is stored.
		this["char2head"].Set(UIManager.playerInfo.character2id == -1 || UIManager.playerInfo.character2id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character2id - 1]);
		this["char2level"].Set(UIManager.playerInfo.character2id == -1 || UIManager.playerInfo.character2id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level.ToString());
		// The button stays usable for an empty but unlocked slot (0), so the player can fill it;
		// only -1 turns it off.
		this["char2button"].Set(UIManager.playerInfo.character2id != -1);
		// The lock icon is shown only for a locked slot, the reverse of the button state above.
		this["char2lock"].target.gameObject.SetActive(UIManager.playerInfo.character2id == -1);
		this["char3head"].Set(UIManager.playerInfo.character3id == -1 || UIManager.playerInfo.character3id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character3id - 1]);
		this["char3level"].Set(UIManager.playerInfo.character3id == -1 || UIManager.playerInfo.character3id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level.ToString());
		this["char3button"].Set(UIManager.playerInfo.character3id != -1);
		this["char3lock"].target.gameObject.SetActive(UIManager.playerInfo.character3id == -1);
		this["char4head"].Set(UIManager.playerInfo.character4id == -1 || UIManager.playerInfo.character4id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character4id - 1]);
		this["char4level"].Set(UIManager.playerInfo.character4id == -1 || UIManager.playerInfo.character4id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level.ToString());
		this["char4button"].Set(UIManager.playerInfo.character4id != -1);
		this["char4lock"].target.gameObject.SetActive(UIManager.playerInfo.character4id == -1);
		// Fight points and the challenger list are rebuilt on every refresh, including after the
		// selection panel closes.
		ShowFightPoint();
		ShowChallengerList();
	}
	
	/// <summary>
	/// 计算显示战斗力
	/// </summary>
	private void ShowFightPoint()
	{
		// Counts every slot that is not locked, empty ones included; for example ids 3, -1, 0, 2
		// give a count of 3.
		int unlockedCount = 0;
		if(UIManager.playerInfo.character1id != -1)
			unlockedCount ++;
		if(UIManager.playerInfo.character2id != -1)
			unlockedCount ++;
		if(UIManager.playerInfo.character3id != -1)
			unlockedCount ++;
		if(UIManager.playerInfo.character4id != -1)
			unlockedCount ++;
		// The "unlockAll" control is only hidden once all four slots are unlocked; it is never
		// shown again here.
		if(unlockedCount == 4)
			this["unlockAll"].target.gameObject.SetActive(false);
		// Only slots holding a role add their fightpoint, so with ids 3, -1, 0, 2 the total is the
		// fight points of role 3 plus role 2.
		int point = 0;
		if(UIManager.playerInfo.character1id != -1 && UIManager.playerInfo.character1id != 0)
			point += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).fightpoint;
		if(UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0)
			point += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).fightpoint;
		if(UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0)
			point += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).fightpoint;
		if(UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0)
			point += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).fightpoint;
		this["fightpoint"].Set(point);
	}
	
	/// <summary>
	/// 显示挑战者列表
	/// </summary>
	private void ShowChallengerList()
	{
		// Old entries are destroyed first, so repeated refreshes do not stack extra rows.
		NGUITools.DestroyChildren(this["challengerGrid"].target.transform);
		for(int i = 0; i < 4; i ++)
		{
			// Rows are numbered 1 to 4, giving names Challenger1 to Challenger4.
			ChallengerCtrl.ShowChallenger(this["challengerGrid"].target.gameObject, i + 1);
		}
		// The grid is repositioned after the new children are added, so they get laid out.
		this["challengerGrid"].target.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// 显示选择角色面板
	/// </summary>
	public void ShowSelectCharacterPanel(string index)
	{
		GameAudioManager.PlayBGM("ui_click");
		// The string argument is parsed as the slot number 1 to 3 passed to the selection panel;
		// its callback redraws the whole panel with the new choice.
		SelectCharacterUIManager.OpenSelectCharacterPanel(UIManager.uiRoot, int.Parse(index), () => {
			UpdateUI();
		});
	}
	
	/// <summary>
	/// 解锁附加栏位
	/// </summary>
	public void UnlockSupportUnit(string lockIndex)
	{
		GameAudioManager.PlayBGM("ui_error");
		// Takes the fifth character of the argument as the slot number, so an argument such as
		// "lock2" yields 2; an argument shorter than five characters throws.
		curUnlockIndex = int.Parse(lockIndex.Substring(4, 1));
		// The slot is written only if the player confirms; cancelling leaves curUnlockIndex set
		// but unused.
		MessageBoxCtrl.ShowUp("是否解锁该支援栏位？", OnUnlockSupportUnit, null);
	}
	
	private void OnUnlockSupportUnit()
	{
		// Any value other than 1, 2 or 3 changes nothing, but the data is still saved and the
		// slots redrawn.
		switch(curUnlockIndex)
		{
		case 1:
			UIManager.playerInfo.character2id = 0;
			break;
		case 2:
			UIManager.playerInfo.character3id = 0;
			break;
		case 3:
			UIManager.playerInfo.character4id = 0;
			break;
		}
		// Saved before redrawing, so the stored player info matches what is shown.
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		// Repeats the slot drawing of UpdateUI, then fight points, but does not rebuild the
		// challenger list.
		this["char1head"].Set(roleSpriteNames[UIManager.playerInfo.character1id - 1]);
		//显示第一个人物等级
		this["char1level"].Set(LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level);
		this["char2head"].Set(UIManager.playerInfo.character2id == -1 || UIManager.playerInfo.character2id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character2id - 1]);
		this["char2level"].Set(UIManager.playerInfo.character2id == -1 || UIManager.playerInfo.character2id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level.ToString());
		this["char2button"].Set(UIManager.playerInfo.character2id != -1);
		this["char2lock"].target.gameObject.SetActive(UIManager.playerInfo.character2id == -1);
		this["char3head"].Set(UIManager.playerInfo.character3id == -1 || UIManager.playerInfo.character3id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character3id - 1]);
		this["char3level"].Set(UIManager.playerInfo.character3id == -1 || UIManager.playerInfo.character3id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level.ToString());
		this["char3button"].Set(UIManager.playerInfo.character3id != -1);
		this["char3lock"].target.gameObject.SetActive(UIManager.playerInfo.character3id == -1);
		this["char4head"].Set(UIManager.playerInfo.character4id == -1 || UIManager.playerInfo.character4id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character4id - 1]);
		this["char4level"].Set(UIManager.playerInfo.character4id == -1 || UIManager.playerInfo.character4id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level.ToString());
		this["char4button"].Set(UIManager.playerInfo.character4id != -1);
		this["char4lock"].target.gameObject.SetActive(UIManager.playerInfo.character4id == -1);
		ShowFightPoint();
	}
	
	/// <summary>
	/// 打开规则面板
	/// </summary>
	public void ShowRulePanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		NGUITools.SetActive(this["rule"].target.gameObject, true);
		NGUITools.SetActive(this["mask"].target.gameObject, true);
		// The tween is reset before playing so the scale-in runs from its start each time the
		// panel opens.
		this["rule"].target.GetComponent<TweenScale>().ResetToBeginning();
		this["rule"].target.GetComponent<TweenScale>().PlayForward();
	}
	
	public void CloseRulePanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		NGUITools.SetActive(this["rule"].target.gameObject, false);
		NGUITools.SetActive(this["mask"].target.gameObject, false);
	}
	
	/// <summary>
	/// 打开记录面板
	/// </summary>
	public void ShowRecordPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		NGUITools.SetActive(this["record"].target.gameObject, true);
		// The mask is shared by the rule and record panels; closing either one hides it.
		NGUITools.SetActive(this["mask"].target.gameObject, true);
		this["record"].target.GetComponent<TweenScale>().ResetToBeginning();
		this["record"].target.GetComponent<TweenScale>().PlayForward();
		// The list is rebuilt on every open, creating four new rows named Record1 to Record4.
		ShowRecordList();
	}
	
	/// <summary>
	/// 显示记录列表
	/// </summary>
	private void ShowRecordList()
	{
		NGUITools.DestroyChildren(this["recordGrid"].target.transform);
		for(int i = 0; i < 4; i ++)
		{
			PVPRecordCtrl.ShowPVPRecord(this["recordGrid"].target.gameObject, i + 1);
		}
		// Here the grid component is enabled rather than Reposition being called as in the
		// challenger list.
		this["recordGrid"].target.GetComponent<UIGrid>().enabled = true;
	}
	
	public void CloseRecordPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		NGUITools.SetActive(this["record"].target.gameObject, false);
		NGUITools.SetActive(this["mask"].target.gameObject, false);
	}
	
	/// <summary>
	/// 打开排行榜面板
	/// </summary>
	public void ShowRankPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		// This panel is hidden while the rank panel is open and is restored by the rank panel's
		// close callback.
		NGUITools.SetActive(base.gameObject, false);
		// On close, the callback reactivates this panel and makes it the current panel again
		// through UIManager.ChangePanel.
		GameObject go = RankUIManager.OpenRankUIPanel(UIManager.uiRoot, string.Empty, () => {
			NGUITools.SetActive(base.gameObject, true);
			UIManager.ChangePanel(base.gameObject, true);
		});
		
		// The rank panel becomes the current panel as soon as it opens.
		UIManager.ChangePanel(go, true);
	}
}
