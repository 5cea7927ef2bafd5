using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuUIManager : GameCtrlBase
{
	public enum StartUpType
	{
		none = 0,
		signup,
		map,
		endless,
		character,
		weapon,
	}

	public static MainMenuUIManager.StartUpType startUpType;

	GameObject curRole;

	string curIndex = string.Empty;

	bool isFirst = true;

	public static GameObject OpenMainMenuPanel(GameObject parent)
	{
		GameObject panelGo = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/MainMenuPanel"));
		panelGo.name = "MainMenuPanel";
		MainMenuUIManager ctrl = panelGo.GetComponent<MainMenuUIManager>();
		ctrl.Init();
		return panelGo;
    }

    protected override void Init()
    {
#if UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("MainMenu");
        }
#endif
        this["store"].target.gameObject.SetActive(PurchaseManager.shopControl != 0);
        SelectRole(UIManager.playerInfo.character1id.ToString());

        switch (startUpType)
		{
			case StartUpType.signup:
				OpenEventUI(string.Empty);
				break;
			case StartUpType.map:
                OpenMapUI();
				break;
			case StartUpType.endless:
				OpenEndlessUI();
				break;
			case StartUpType.character:
				OpenCharacterPanel();
				break;
			case StartUpType.weapon:
				OpenWeaponPanel();
				break;
			case StartUpType.none:
				UpdateReminderState();
				break;
		}
		startUpType = StartUpType.none;
        RefreshGiftButton();
        base.Init();
    }

    public void SelectRole(string index)
    {
        if (isFirst)
        {
            isFirst = false;
        }
        else
        {
            GameAudioManager.PlayBGM("ui_choose");
        }
        if (UIManager.playerInfo.guidestep == 0)
        {
            this["Btn_Endless"].target.gameObject.SetActive(false);
            this["endlessLock"].target.gameObject.SetActive(false);
        }
        if (!curIndex.Equals(index))
		{
			if (!curIndex.Equals(string.Empty))
			{
				this["char" + curIndex + "bg"].Set("六边形蓝光框");
			}
			curIndex = index;
			this["char" + curIndex + "bg"].Set("六边形白框");
		}
		bool endlessTip = true;
		int fight = 0;
		for (int i = 0; i < 4; i++)
		{
			DyRole dyrole = LocalDataService.GetDyRoleByStId(i + 1);
			if (dyrole.unlock == true)
			{
				this["char" + (i + 1) + "lock"].target.gameObject.SetActive(false);
				fight = fight + dyrole.fightpoint;
			}
			else
			{
				this["char" + (i + 1) + "lock"].target.gameObject.SetActive(true);
			}
			if (dyrole.level >= 10)
			{
				endlessTip = false;
			}
		}
		UIManager.playerInfo.totalFightPoint = fight;
		this["fightpoint"].Set(fight);
		this["name"].Set(UIManager.playerInfo.teamname);
		this["head"].Set("head" + UIManager.playerInfo.head);
        this["endlessLock"].target.gameObject.SetActive(endlessTip && UIManager.playerInfo.guidestep != 0);

		// UPDATE ROLE
		NGUITools.DestroyChildren(this["RolePosition"].target.transform);
		StRole strole = LocalDataService.GetStRoleById(int.Parse(index));
		DyRole role = LocalDataService.GetDyRoleByStId(int.Parse(index));
		curRole = UIPlayerCtrl.ShowUIPlayer(this["RolePosition"].target.gameObject, role, strole.enname + "_UI", "3DUI");
		NGUITools.AddChild(this["RolePosition"].target.gameObject, Resources.Load<GameObject>("Effects/Effect_ChangeRole"));
        GameAudioManager.PlayBGM("ui_changerole");
        curRole.name = strole.enname;
		if (curRole.name.Equals("Hanano"))
		{
			curRole.transform.localScale = new Vector3(500f, 500f, 500f);
			curRole.transform.Rotate(transform.up, -160f);
		}
		else if (curRole.name.Equals("Kelly"))
		{
			curRole.transform.localScale = new Vector3(550f, 550f, 550f);
			curRole.transform.Rotate(transform.up, 180f);
		}
		else if (curRole.name.Equals("Lilith"))
		{
			curRole.transform.localScale = new Vector3(550f, 550f, 550f);
			curRole.transform.Rotate(transform.up, -130f);
		}
		else if (curRole.name.Equals("Nana"))
		{
			curRole.transform.localScale = new Vector3(500f, 500f, 500f);
			curRole.transform.Rotate(transform.up, -170f);
		}
		curRole.transform.localPosition = new Vector3(0, -255f, 0);

		if (role.unlock == true)
		{
			this["unlock"].target.gameObject.SetActive(false);
		}
		else
		{
			this["unlock"].target.gameObject.SetActive(true);
			return;
		}
		if (!curIndex.Equals(UIManager.playerInfo.character1id.ToString()))
		{
			UIManager.playerInfo.character1id = int.Parse(curIndex);
			UIManager.playerInfo.character2id = UIManager.playerInfo.character2id == -1 ? -1 : 0;
			UIManager.playerInfo.character3id = UIManager.playerInfo.character3id == -1 ? -1 : 0;
			UIManager.playerInfo.character4id = UIManager.playerInfo.character4id == -1 ? -1 : 0;
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		}
	}

	private void UpdateReminderState()
	{
		UpdateEquipmentReminderState();
		UpdateWeaponReminderState();
		StartCoroutine(UpdateRankReminderState());
		StartCoroutine(UpdateEventReminderState());
        DyRole[] rolesArray = LocalDataService.GetAllDyRoles();

		if (UIManager.playerInfo.guidestep == 0)
		{
            this["Btn_Endless"].target.gameObject.SetActive(false);
            Switch3DButton(false);
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
            {
                SelectRole("3");
                GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
                {
                    OpenMapUI();
                });
            });
        }
		else if (UIManager.playerInfo.guidestep == 11)
		{
            Switch3DButton(false);
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
            {
                OpenCharacterPanel();
            });
        }
		else if (UIManager.playerInfo.guidestep == 15)
		{
            Switch3DButton(false);
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
            {
                OpenWeaponPanel();
            });
        }
		else if (UIManager.playerInfo.guidestep == 18)
		{
            Switch3DButton(false);
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
            {
                OpenMapUI();
            });
        }
		else if (UIManager.playerInfo.guidestep == 25)
		{
            Switch3DButton(false);
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
            {
                OpenWeaponPanel();
            });
        }
		else if (UIManager.playerInfo.guidestep == 29)
		{
			if (rolesArray[0].level >= 10 || rolesArray[1].level >= 10 || rolesArray[2].level >= 10 || rolesArray[3].unlock)
			{
                Switch3DButton(false);
                GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate ()
                {
                    OpenEndlessUI();
                });
            }
        }
	}

	IEnumerator UpdateRankReminderState()
	{
		bool isRemind = false;
        RankData tempRankData = null;
        yield return StartCoroutine(WebService.GetRankList(1));
        if (RankUIManager.rankData.Count == 0)
            yield break;
        for (int a = 0;a < RankUIManager.rankData.Count;a++)
        {
            if (RankUIManager.rankData[a].userId.Equals(UIManager.playerInfo.userid))
            {
                tempRankData = RankUIManager.rankData[a];
            }
        }
        if (tempRankData == null)
            yield break;
        if (UIManager.playerInfo.fightPointRank > int.Parse(tempRankData.rankNum))
            isRemind = true;
        UIManager.playerInfo.fightPointRank = int.Parse(tempRankData.rankNum);
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        if (isRemind)
        {
            this["rankReminder"].target.gameObject.SetActive(true);
            yield break;
        }
        yield return StartCoroutine(WebService.GetRankList(2));
        tempRankData = null;
        for (int b = 0; b < RankUIManager.rankData.Count; b++)
        {
            if (RankUIManager.rankData[b].userId.Equals(UIManager.playerInfo.userid))
            {
                tempRankData = RankUIManager.rankData[b];
            }
        }
        if (tempRankData == null)
            yield break;
        if (UIManager.playerInfo.endlessRank > int.Parse(tempRankData.rankNum))
            isRemind = true;
        UIManager.playerInfo.endlessRank = int.Parse(tempRankData.rankNum);
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        if (isRemind)
        {
            this["rankReminder"].target.gameObject.SetActive(true);
            yield break;
        }
    }

	IEnumerator UpdateEventReminderState()
	{
		bool isRemind = false;
        int missionPoint = 0;
        for (int i = 0; i < 8; i++)
        {
            DyMission dym = LocalDataService.GetDyMissionById(i + 1);
            StMission stm = LocalDataService.GetStMissionById(dym.st_id);
            if (dym.st_id == 0) break;
            if (dym.num >= stm.num)
                missionPoint = missionPoint + stm.point;
        }
        if (missionPoint >= 20 && missionPoint < 40 && !UIManager.playerInfo.isMission1RewardGained)
            isRemind = true;
        else if (missionPoint >= 40 && missionPoint < 60 && (!UIManager.playerInfo.isMission1RewardGained || !UIManager.playerInfo.isMission2RewardGained))
            isRemind = true;
        else if (missionPoint >= 60 && missionPoint < 80 && (!UIManager.playerInfo.isMission1RewardGained || !UIManager.playerInfo.isMission2RewardGained || !UIManager.playerInfo.isMission3RewardGained))
            isRemind = true;
        else if (missionPoint >= 80 && (!UIManager.playerInfo.isMission1RewardGained || !UIManager.playerInfo.isMission2RewardGained || !UIManager.playerInfo.isMission3RewardGained || !UIManager.playerInfo.isMission4RewardGained))
            isRemind = true;
        if (isRemind)
        {
            this["missionReminder"].target.gameObject.SetActive(true);
            yield break;
        }
        yield return StartCoroutine(WebService.GetSignUpList());
        if (string.IsNullOrEmpty(EventUIManager.pkId))
            yield break;
        if (EventUIManager.pkId.Split('|')[1].Equals("0"))
            isRemind = true;
        if (isRemind)
        {
            this["signupReminder"].target.gameObject.SetActive(true);
            yield break;
        }
    }

    private void UpdateEquipmentReminderState()
	{
		bool isRemind = false;
		List<string> rolesEquipsList = new List<string>();
		string tempAction = string.Empty;
		string[] actionArray = new string[] { };
        List<int> materialsList = new List<int>();

        DyRole[] rolesArray = LocalDataService.GetAllDyRoles();
		for (int i = 0; i < rolesArray.Length; i++)
		{
			if (isRemind)
				break;
			if (rolesArray[i].unlock == false)
				continue;
			rolesEquipsList.Clear();
			rolesEquipsList.Add(rolesArray[i].equip1);
			rolesEquipsList.Add(rolesArray[i].equip2);
			rolesEquipsList.Add(rolesArray[i].equip3);
			rolesEquipsList.Add(rolesArray[i].equip4);
			for (int j = 0; j < rolesEquipsList.Count; j++)
			{
                if (isRemind)
                    break;
                string tempCheckAction = rolesEquipsList[j];
				if (rolesEquipsList[j].Equals("null"))
				{
					switch (i + 1)
					{
						case 1:
							rolesEquipsList[j] = (11 + j * 20) + "-1";
                            break;
                        case 2:
                            rolesEquipsList[j] = (1 + j * 20) + "-1";
                            break;
                        case 3:
                            rolesEquipsList[j] = (6 + j * 20) + "-1";
                            break;
                        case 4:
                            rolesEquipsList[j] = (16 + j * 20) + "-1";
                            break;
                    }
				}
                actionArray = rolesEquipsList[j].Split('-');
                if (int.Parse(actionArray[0]) % 5 != 0 && int.Parse(actionArray[1]) != 5)
                    tempAction = (int.Parse(actionArray[0]) % 5) + "-" + (int.Parse(actionArray[1]) + 1);
                else if (int.Parse(actionArray[0]) % 5 != 0 && int.Parse(actionArray[1]) == 5)
                    tempAction = (int.Parse(actionArray[0]) % 5 + 1) + "-1";
                else if (int.Parse(actionArray[0]) % 5 == 0 && int.Parse(actionArray[1]) != 5)
                    tempAction = "5-" + (int.Parse(actionArray[1]) + 1);
                else if (int.Parse(actionArray[0]) % 5 == 0 && int.Parse(actionArray[1]) == 5)
                    tempAction = "max";
                if (tempCheckAction.Equals("null"))
					tempAction = "1-1";
				if (tempAction.Equals("max"))
					continue;
				StUpgrade[] stUpgradesArray = LocalDataService.GetStUpgradesByAction(tempAction);
				StUpgrade stUpgrade = null;

				for (int a = 0; a < stUpgradesArray.Length; a++)
				{
					actionArray = stUpgradesArray[a].actionIDs.Split(',');
					for (int b = 0; b < actionArray.Length; b++)
					{
						if (tempAction.Split('-')[1].Equals("1") && !tempCheckAction.Equals("null"))
						{
							if (int.Parse(actionArray[b]) == int.Parse(rolesEquipsList[j].Split('-')[0]) + 1)
							{
								stUpgrade = stUpgradesArray[a];
								break;
							}
						}
						else
						{
							if (int.Parse(actionArray[b]) == int.Parse(rolesEquipsList[j].Split('-')[0]))
							{
								stUpgrade = stUpgradesArray[a];
								break;
							}
						}
					}
					if (stUpgrade != null)
						break;
				}
				materialsList.Clear();
				materialsList.Add(stUpgrade.material1);
				materialsList.Add(stUpgrade.material2);
				materialsList.Add(stUpgrade.material3);
				materialsList.Add(stUpgrade.material4);
				materialsList.Add(stUpgrade.material5);
				materialsList.Add(stUpgrade.material6);
				materialsList.Add(stUpgrade.material7);
				materialsList.Add(stUpgrade.material8);
				materialsList.Add(stUpgrade.material9);
				materialsList.Add(stUpgrade.material10);
				for (int k = 0; k < 10; k++)
				{
					if (materialsList[k] != 0)
					{
						DyMaterial material = LocalDataService.GetDyMaterialByStId(k + 1);
						if (material == null || material.num < materialsList[k])
						{
							break;
						}
					}
                    if (k == 9 && UIManager.playerInfo.coin >= stUpgrade.price)
                    {
                        isRemind = true;
                        break;
                    }
				}
			}
		}
		if (isRemind)
			this["characterReminder"].target.gameObject.SetActive(true);
	}

	private void UpdateWeaponReminderState()
	{
		bool isRemind = false;
		string tempAction = string.Empty;
		StUpgrade stUpgrade = null;
		List<int> materialsList = new List<int>();

		StGun[] gunsArray = LocalDataService.GetAllStGuns();
		for (int i = 0; i < gunsArray.Length; i++)
		{
			if (isRemind)
				break;
			DyGun getDyGun = LocalDataService.GetDyGunByStId(gunsArray[i].id);
            StUpgrade[] stUpgradesArray = null;
            stUpgrade = null;
            if (getDyGun == null)
			{
				tempAction = "0-0";
                stUpgradesArray = LocalDataService.GetStUpgradesByAction(tempAction);

                for (int a = 0; a < stUpgradesArray.Length; a++)
                {
                    string[] actionArray = stUpgradesArray[a].actionIDs.Split(',');
                    for (int b = 0; b < actionArray.Length; b++)
                    {
                        if (int.Parse(actionArray[b]) == gunsArray[i].id)
                        {
                            stUpgrade = stUpgradesArray[a];
                            break;
                        }
                    }
                    if (stUpgrade != null)
                        break;
                }
            }
            else
            {
                if (getDyGun.level >= 9)
                {
                    stUpgrade = null;
                    continue;
                }
                tempAction = "0-" + (getDyGun.level + 1);
                stUpgradesArray = LocalDataService.GetStUpgradesByAction(tempAction);

                for (int a = 0; a < stUpgradesArray.Length; a++)
                {
                    string[] actionArray = stUpgradesArray[a].actionIDs.Split(',');
                    for (int b = 0; b < actionArray.Length; b++)
                    {
                        if (int.Parse(actionArray[b]) == gunsArray[i].id)
                        {
                            stUpgrade = stUpgradesArray[a];
                            break;
                        }
                    }
                    if (stUpgrade != null)
                        break;
                }
            }
			if (stUpgrade != null)
			{
				materialsList = new List<int>();
				materialsList.Add(stUpgrade.material1);
				materialsList.Add(stUpgrade.material2);
				materialsList.Add(stUpgrade.material3);
				materialsList.Add(stUpgrade.material4);
				materialsList.Add(stUpgrade.material5);
				materialsList.Add(stUpgrade.material6);
				materialsList.Add(stUpgrade.material7);
				materialsList.Add(stUpgrade.material8);
				materialsList.Add(stUpgrade.material9);
				materialsList.Add(stUpgrade.material10);
				for (int k = 0; k < 10; k++)
				{
					if (materialsList[k] != 0)
					{
						DyMaterial material = LocalDataService.GetDyMaterialByStId(k + 1);
						if (material == null || material.num < materialsList[k])
						{
							break;
						}
					}
					if (k == 9 && UIManager.playerInfo.coin >= stUpgrade.price)
						isRemind = true;
				}
			}
		}
		if (isRemind)
			this["weaponReminder"].target.gameObject.SetActive(true);
	}

	public void UnlockCharacter()
	{
        Switch3DButton(false);
        UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, delegate ()
		{
			DyRole dyrole = LocalDataService.GetDyRoleByStId(1);
			dyrole.unlock = true;
			dyrole.lastGainExpTime = DateTime.Now.ToString();
			LocalDataService.UpdateDyRole(dyrole);

			DyGun dygun = LocalDataService.GetDyGunByStId(25);
			dygun.level = 7;
			LocalDataService.UpdateDyGun(dygun);

			DyRole dyrole4 = LocalDataService.GetDyRoleByStId(4);
			dyrole4.unlock = true;
			dyrole4.lastGainExpTime = DateTime.Now.ToString();
			LocalDataService.UpdateDyRole(dyrole4);
			
			DyGun dygun4 = LocalDataService.GetDyGunByStId(17);
			dygun4.level = 7;
			LocalDataService.UpdateDyGun(dygun4);

			this["char" + curIndex + "lock"].target.gameObject.SetActive(false);
			this["unlock"].target.gameObject.SetActive(false);

			if (!curIndex.Equals(UIManager.playerInfo.character1id.ToString()))
			{
				UIManager.playerInfo.character1id = int.Parse(curIndex);
				UIManager.playerInfo.character2id = UIManager.playerInfo.character2id == -1 ? -1 : 0;
				UIManager.playerInfo.character3id = UIManager.playerInfo.character3id == -1 ? -1 : 0;
				UIManager.playerInfo.character4id = UIManager.playerInfo.character4id == -1 ? -1 : 0;
				LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
			}
			UpdateEquipmentReminderState();
			UpdateWeaponReminderState();
            Switch3DButton(true);
        }, delegate ()
        {
            Switch3DButton(true);
        });
	}

	private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
            int layer = LayerMask.NameToLayer("3DUI");
            LayerMask mask = 1 << layer;
            if (Physics.Raycast(ray, out hit, 100f, mask.value))
            {
                if (hit.collider.name.Equals("Btn_PVP"))
                {
                    OpenPVPUI();
                }
                else if (hit.collider.name.Equals("Btn_Map"))
                {
                    OpenMapUI();
                }
                else if (hit.collider.name.Equals("Btn_Character"))
                {
                    OpenCharacterPanel();
                }
                else if (hit.collider.name.Equals("Btn_Weapon"))
                {
                    OpenWeaponPanel();
                }
                else if (hit.collider.name.Equals("Btn_Endless"))
                {
                    OpenEndlessUI();
                }
            }
        }
    }

	private static System.Action onCharacterPanelClose;
	public void OpenCharacterPanel()
	{
        GameAudioManager.PlayBGM("ui_click");
        GameObject parentPanel = UIManager.uiRoot;
		if (onCharacterPanelClose == null)
		{
			onCharacterPanelClose = delegate ()
			{
				GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(curPanel);
			};
		}
		GameObject go = CharacterUIManager.OpenCharacterPanel(parentPanel, onCharacterPanelClose);

		UIManager.ChangePanel(go);
		this.Close();
	}

    private static System.Action onWeaponPanelClose;
    public void OpenWeaponPanel()
	{
        GameAudioManager.PlayBGM("ui_click");
        GameObject parentPanel = UIManager.uiRoot;
		if (onWeaponPanelClose == null)
		{
			onWeaponPanelClose = delegate ()
			{
				GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(curPanel);
			};
		}
		GameObject go = WeaponUIManager.OpenWeaponPanel(parentPanel, UIManager.playerInfo.character1id.ToString(), onWeaponPanelClose);

		UIManager.ChangePanel(go);
		this.Close();
	}

    private static System.Action onRankPanelClose;
    public void OpenRankUIPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        GameObject parentPanel = UIManager.uiRoot;
        if (onRankPanelClose == null)
        {
            onRankPanelClose = delegate ()
            {
                GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
                UIManager.ChangePanel(curPanel);
            };
        }
        GameObject go = RankUIManager.OpenRankUIPanel(parentPanel, string.Empty, onRankPanelClose);

        UIManager.ChangePanel(go);
        this.Close();
    }

    private static System.Action onEventPanelClose;
    public void OpenEventUI(string name)
	{
		string tempState;
		if (name.Equals(string.Empty))
		{
			if (UIManager.playerInfo.isSignUped)
				tempState = "3";
			else
				tempState = "2";
		}
		else
		{
			if (name.Equals("Btn_Signup"))
				tempState = "2";
			else
				tempState = "3";
		}
        GameAudioManager.PlayBGM("ui_click");
        GameObject parentPanel = UIManager.uiRoot;
		if (onEventPanelClose == null)
		{
			onEventPanelClose = delegate ()
			{
				GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(curPanel);
			};
		}
		GameObject go = EventUIManager.OpenEventUI(parentPanel, tempState, onEventPanelClose);

		UIManager.ChangePanel(go, false);
		this.Close();
	}

	public void OpenPVPUI()
	{
        GameAudioManager.PlayBGM("ui_click");
        Switch3DButton(false);
        MessageBoxCtrl.ShowUp("暂未开放，敬请期待！", delegate ()
        {
            Switch3DButton(true);
        });
	}

	private static System.Action onStorePanelClose;
	public void OpenStoreUI()
	{
        GameAudioManager.PlayBGM("ui_click");
        GameObject parentPanel = UIManager.uiRoot;
		if (onStorePanelClose == null)
		{
			onStorePanelClose = delegate ()
			{
				GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(curPanel);
			};
		}
		GameObject go = StoreUIManager.OpenStoreUI(parentPanel, "1", onStorePanelClose);

		UIManager.ChangePanel(go);
		this.Close();
	}

	private static System.Action onMapPanelClose;
	public void OpenMapUI()
	{
        GameAudioManager.PlayBGM("ui_map");
        GameObject parentPanel = UIManager.uiRoot;
		if (onMapPanelClose == null)
		{
			onMapPanelClose = delegate ()
			{
				GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(curPanel);
			};
		}
		GameObject go = MapUIManager.OpenMapUI(parentPanel, onMapPanelClose);

		UIManager.ChangePanel(go);
		this.Close();
	}

	private static System.Action onEndlessPanelClose;
	public void OpenEndlessUI()
	{
		DyRole[] rolesArray = LocalDataService.GetAllDyRoles();
		if (rolesArray[0].level >= 10 || rolesArray[1].level >= 10 || rolesArray[2].level >= 10 || rolesArray[3].unlock)
		{
            GameAudioManager.PlayBGM("ui_map");
            GameObject parentPanel = UIManager.uiRoot;
            if (onEndlessPanelClose == null)
            {
                onEndlessPanelClose = delegate ()
                {
                    GameObject curPanel = OpenMainMenuPanel(UIManager.uiRoot);
                    UIManager.ChangePanel(curPanel);
                };
            }
            GameObject go = EndlessUIManager.OpenEndlessUI(parentPanel, onEndlessPanelClose);

            UIManager.ChangePanel(go);
            this.Close();
        }
        else
        {
            MessageBoxCtrl.ShowUp("任意角色等级到达10级解锁!", null);
        }
	}

    public void OpenSelectHeadUI()
    {
        GameAudioManager.PlayBGM("ui_click");
        Switch3DButton(false);
        SelectHeadUIManager.OpenSelectHeadUI(UIManager.uiRoot, delegate ()
        {
            this["head"].Set("head" + UIManager.playerInfo.head);
            Switch3DButton(true);
        }, delegate ()
        {
            Switch3DButton(true);
        });
    }

	public void OpenGiftPanel()
	{
        Switch3DButton(false);
        GiftPopUpManager.OpenGiftPopUpPanel(UIManager.uiRoot, delegate ()
		{
			UIManager.playerInfo.gift = true;
			UIManager.playerInfo.coin = UIManager.playerInfo.coin + 5000;
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
			UIManager.currentCommonPanel.UpdateUI();

			DyMaterial material = LocalDataService.GetDyMaterialByStId(9);
			material.num = material.num + 30;
			LocalDataService.UpdateDyMaterial(material);

			DyGun gun = LocalDataService.GetDyGunByStId(5);
			if (gun == null)
			{
				gun = new DyGun();
				gun.stgun_id = 5;
				gun.level = 0;
				LocalDataService.InsertDyGun(gun);
			}

			DyGun gun2 = LocalDataService.GetDyGunByStId(13);
			if (gun2 == null)
			{
				gun2 = new DyGun();
				gun2.stgun_id = 13;
				gun2.level = 0;
				LocalDataService.InsertDyGun(gun2);
			}

			DyGun gun3 = LocalDataService.GetDyGunByStId(21);
			if (gun3 == null)
			{
				gun3 = new DyGun();
				gun3.stgun_id = 21;
				gun3.level = 0;
				LocalDataService.InsertDyGun(gun3);
			}

			DyGun gun4 = LocalDataService.GetDyGunByStId(29);
			if (gun4 == null)
			{
				gun4 = new DyGun();
				gun4.stgun_id = 29;
				gun4.level = 0;
				LocalDataService.InsertDyGun(gun4);
			}

			UpdateEquipmentReminderState();
			UpdateWeaponReminderState();
			RefreshGiftButton();
            UIManager.currentCommonPanel.UpdateUI();
            Switch3DButton(true);
        }, delegate ()
        {
            Switch3DButton(true);
        });
	}

    public void OpenVIPPanel()
    {
        Switch3DButton(false);
        VIPPopUpManager.OpenVIPPopUpPanel(UIManager.uiRoot, delegate ()
        {
            UIManager.playerInfo.vip = true;
            UIManager.playerInfo.availableHeads = "1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16";
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

            DyPurchase[] dypsArray = LocalDataService.GetDyPurchasesByType("head");
            for (int i = 0; i < dypsArray.Length; i++)
            {
                dypsArray[i].count = 0;
                LocalDataService.UpdateDyPurchase(dypsArray[i]);
            }
            RefreshGiftButton();
            Switch3DButton(true);
        }, delegate ()
        {
            Switch3DButton(true);
        });
    }

    public void RefreshGiftButton()
	{
		this["Btn_Gift"].target.gameObject.SetActive(!UIManager.playerInfo.gift);
        this["Btn_VIP"].target.gameObject.SetActive(!UIManager.playerInfo.vip);
    }

    public void Switch3DButton(bool enabled)
    {
        this["Btn_PVP"].Set(enabled);
        this["Btn_Character"].Set(enabled);
        this["Btn_Weapon"].Set(enabled);
        this["Btn_Endless"].Set(enabled);
        this["Btn_Map"].Set(enabled);
    }
}
