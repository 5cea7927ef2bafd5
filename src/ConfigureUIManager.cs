/*
 * Sets up the run before play starts: it shows the team slots, the buffs those slots and any
 * purchases grant, and either a stage or an endless floor with its difficulty. OpenConfigurePanel
 * fills the run fields and calls Init, which draws everything through UpdateUI. UpdateUI in turn
 * refreshes the head count and rebuilds the buffs dictionary through UpdateBuffIcon. Buying buffs,
 * unlocking slots and choosing characters each save playerInfo and redraw the affected widgets.
 * StartGame reports the team to WebService, copies the run parameters and buffs into
 * UIManager.gameData, spends stamina and loads the battle scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfigureUIManager : GameCtrlBase 
{
	/// <summary>
	/// Sprite names indexed by role id minus one: id 1 shows the first name and id 4 the last. Slot
	/// values -1 and 0 never index this array.
	/// </summary>
	private string[] roleSpriteNames = new string[]{"spy01" ,"nurse01" ,"lilith_6" ,"dryad01"} ; 

	/// <summary>
	/// Stage data when the panel sets up a stage run; null means an endless run, described by floor
	/// and difficult instead.
	/// </summary>
	private StMap stMap ;

	private StRole stRole ; 

	private DyRole dyRole ; 

	private int floor ; 

	private Difficulty_Type_Enum difficult ; 

	/// <summary>
	/// Maps buff id to buff value for the coming run. UpdateBuffIcon rebuilds it from scratch, and
	/// StartGameAndUpdatePlayerInfo hands it to the game data.
	/// </summary>
	private Dictionary<int ,float> buffs = new Dictionary<int, float>() ; 

	private StMaterial stMaterial ; 

	/// <summary>
	/// Written by UnlockSupportUnit and read later, inside the confirm callback, by
	/// OnUnlockSupportUnit.
	/// </summary>
	private int curUnlockIndex ; 

	private int curCharacterNum ; 

	/// <summary>
	/// Count of unlocked slots from the last ShowCharacterNum call; UnlockSupportUnit uses it to
	/// set the price.
	/// </summary>
	private int totleCharacterNum ; 

	/// <summary>
	/// The run fields are filled before Init is called, because the first UpdateUI already reads
	/// stMap, floor and difficult.
	/// </summary>
	public static GameObject OpenConfigurePanel(GameObject parent ,StMap _stMap , int _floor , Difficulty_Type_Enum _difficult , System.Action _onClose )
	{
		GameObject go = NGUITools.AddChild(parent , Resources.Load<GameObject>("UIPrefabs/Map/ConfigurePanel")) ; 
		go.name = "ConfigurePanel" ; 
		ConfigureUIManager ctrl = go.GetComponent<ConfigureUIManager>() ; 
		ctrl.stMap = _stMap ; 
		ctrl.floor = _floor ; 
		ctrl.difficult = _difficult ; 
		ctrl.onClose = _onClose ;
		ctrl.Init() ; 
		return go ; 
	}

	protected override void Init ()
	{
		UpdateUI() ; 
		// At guide step 3 the guide panel starts the run as soon as it closes. At step 20 it
		// instead resets the slot 2 prompt and opens character selection for index 1.
		if(UIManager.playerInfo.guidestep == 3)
		{
			GuideManager.OpenGuidePanel(UIManager.uiRoot , ()=>
			{
				StartGame();
			});
		}
		if(UIManager.playerInfo.guidestep == 20)
		{
			GuideManager.OpenGuidePanel(UIManager.uiRoot , ()=>
			{
				this["char2label"].Set("请选择");
                ShowSelectCharacterPanel("1");
		    })	;		
		}
        base.Init ();
	}

	private void UpdateUI()
	{
		// Slot 1 is read without the -1/0 checks the other slots get, so it must always hold a
		// role id.
		this["char1head"].Set(roleSpriteNames[UIManager.playerInfo.character1id-1]);
		this["char1level"].Set(LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level);

        // Slot codes: -1 is locked (lock shown, button off), 0 is unlocked but empty (prompt
        // shown, no head or level), and a positive value is a role id.
        this["char2head"].Set(UIManager.playerInfo.character2id == -1 || UIManager.playerInfo.character2id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character2id-1]);
		this["char2level"].Set(UIManager.playerInfo.character2id == -1 || UIManager.playerInfo.character2id == 0 ? string.Empty : LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level.ToString());
		this["char2button"].Set(UIManager.playerInfo.character2id==-1?false:true) ; 
	 	this["char2lock"].target.gameObject.SetActive(UIManager.playerInfo.character2id==-1?true:false) ; 
	 	this["char2label"].target.gameObject.SetActive(UIManager.playerInfo.character2id==0?true:false) ; 
        // At guide step 20 the slot 2 prompt shows the free-unlock text; Init's guide callback
        // switches it back to the select prompt.
        this["char2label"].Set(UIManager.playerInfo.guidestep == 20 ? "免费解锁" : "请选择");

        this["char3head"].Set(UIManager.playerInfo.character3id == -1 || UIManager.playerInfo.character3id == 0 ? string.Empty : roleSpriteNames[UIManager.playerInfo.character3id-1]);
		this["char3level"].Set(UIManager.playerInfo.character3id == -1 || UIManager.playerInfo.character3id == 0 ?  string.Empty:LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level.ToString());
		this["char3button"].Set(UIManager.playerInfo.character3id==-1?false:true) ; 
	 	this["char3lock"].target.gameObject.SetActive(UIManager.playerInfo.character3id==-1?true:false) ; 
	 	this["char3label"].target.gameObject.SetActive(UIManager.playerInfo.character3id==0?true:false) ; 

		this["char4head"].Set(UIManager.playerInfo.character4id == -1 || UIManager.playerInfo.character4id == 0 ?string.Empty : roleSpriteNames[UIManager.playerInfo.character4id-1]);
		this["char4level"].Set(UIManager.playerInfo.character4id == -1 || UIManager.playerInfo.character4id == 0 ? string.Empty: LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level.ToString());
		this["char4button"].Set(UIManager.playerInfo.character4id==-1?false:true) ; 
	 	this["char4lock"].target.gameObject.SetActive(UIManager.playerInfo.character4id==-1?true:false) ; 
	 	this["char4label"].target.gameObject.SetActive(UIManager.playerInfo.character4id==0?true:false) ; 

		ShowCharacterNum() ; 

		// A stage run always shows the normal label in green; only an endless run shows its floor
		// and the chosen difficulty.
		if( stMap != null )
		{
			this["levelinfo"].Set("当前关卡") ; 
			this["levelinfoLabel"].Set("关卡"+stMap.id) ; 
			this["diffcultLabel"].Set("普通");
			this["difficultcolor"].Set(Color.green);

		}else{
			this["levelinfo"].Set("挑战层数") ; 
			this["levelinfoLabel"].Set("层数"+floor) ; 
			this["diffcultLabel"].Set(difficult == Difficulty_Type_Enum.E_Normal ? "普通" : (difficult == Difficulty_Type_Enum.E_Hard? "困难" : "地狱"  )) ;
			switch (difficult)
			{
				case Difficulty_Type_Enum.E_Normal:
					this["difficultcolor"].Set(Color.green);
					break;
				case Difficulty_Type_Enum.E_Hard:
					this["difficultcolor"].Set(Color.white);
					break;
				case Difficulty_Type_Enum.E_Hell:
					this["difficultcolor"].Set(Color.red);
					break;
			}
		}
		UpdateBuffIcon() ; 
	}

	/// <summary>
	/// The total counts slots that are not -1, and the current count also excludes empty (0) slots:
	/// ids 1, 3, 0, -1 display "2/3".
	/// </summary>
	private void ShowCharacterNum()
	{
		//显示人数
		totleCharacterNum = 0 ; 
		curCharacterNum = 0 ; 
		if(UIManager.playerInfo.character1id != -1 )
			totleCharacterNum ++ ; 
		if(UIManager.playerInfo.character2id != -1 )
			totleCharacterNum ++ ; 
		if(UIManager.playerInfo.character3id != -1 )
			totleCharacterNum ++ ; 
		if(UIManager.playerInfo.character4id != -1 )
			totleCharacterNum ++ ;
 
		if(UIManager.playerInfo.character1id != -1 && UIManager.playerInfo.character1id != 0)
			curCharacterNum ++ ; 		
		if(UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0)
			curCharacterNum ++ ; 
		if(UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0)
			curCharacterNum ++ ; 
		if(UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0)
			curCharacterNum ++ ;
 
		this["characterNum"].Set(curCharacterNum+"/"+totleCharacterNum) ; 
		this["unlockAll"].target.gameObject.SetActive(false) ; 
	}

	public void ShowBuffTooltip(string name)
	{
		// Any name other than "difficult" carries the buff id after a four-character prefix, so
		// "buff7" parses to 7. The difficulty text lists monster strength and drop multipliers of
		// 1, 2 and 4.
		if(!name.Equals("difficult"))
		{
			int id = int.Parse(name.Substring(4 , name.Length - 4)) ; 
			StBuff stBuff = LocalDataService.GetStBuffById(id) ; 
			UITooltip.Show(stBuff.description) ; 
		}else{
			UITooltip.Show("普通：怪物强度 x1 , 掉落数量 x1\n困难：怪物强度 x2 , 掉落数量 x2\n地狱：怪物强度 x4 , 掉落数量 x4") ; 
		}
	}

	public void BuyBuff(string index)
	{
		// Each buff costs 10 diamonds. With fewer, nothing is bought; the diamond pop-up opens
		// instead, and its callback credits 500, saves and refreshes the common panel.
		if(UIManager.playerInfo.diamond < 10)
		{
			DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot,()=>
			{
				UIManager.playerInfo.diamond += 500 ; 
				LocalDataService.UpdatePlayerInfo(UIManager.playerInfo) ; 
				UIManager.currentCommonPanel.UpdateUI() ; 
			},null);
			return ; 
		} else {
			switch (index)
			{
				case "7":
					// A buff that is already owned returns here, before the 10 diamonds are taken.
					if (UIManager.playerInfo.buff7)
					{
						GameAudioManager.PlayBGM("ui_error");
						MessageBoxCtrl.ShowUp("已经购买过该BUFF！",null);
						return;
					}
					GameAudioManager.PlayBGM("ui_compose");
					UIManager.playerInfo.buff7 = true;
					break;
				case "8":
					if (UIManager.playerInfo.buff8)
					{
						GameAudioManager.PlayBGM("ui_error");
						MessageBoxCtrl.ShowUp("已经购买过该BUFF！",null);
						return;
					}
					GameAudioManager.PlayBGM("ui_compose");
					UIManager.playerInfo.buff8 = true;
					break;
				case "9":
					if (UIManager.playerInfo.buff9)
					{
						GameAudioManager.PlayBGM("ui_error");
						MessageBoxCtrl.ShowUp("已经购买过该BUFF！", null);
						return;
					}
					GameAudioManager.PlayBGM("ui_compose");
					UIManager.playerInfo.buff9 = true;
					break;
				case "10":
					if (UIManager.playerInfo.buff10)
					{
						GameAudioManager.PlayBGM("ui_error");
						MessageBoxCtrl.ShowUp("已经购买过该BUFF！", null);
						return;
					}
					GameAudioManager.PlayBGM("ui_compose");
					UIManager.playerInfo.buff10 = true;
					break;
			}
			// Deduct, save, then redraw the buff icons and the current common panel.
			UIManager.playerInfo.diamond -= 10 ;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo); 
			UpdateBuffIcon() ; 
			UIManager.currentCommonPanel.UpdateUI() ; 
		}
	}

	/// <summary>
	/// Each filled slot adds its role's supportbuff with value 20, except supportbuff 3, which
	/// gives 40, and 4, which gives 10. Dictionary.Add throws on a repeated key, so filled roles
	/// need distinct supportbuff ids that also differ from 2, 6 and any bought buff from 7 to 10.
	/// </summary>
	private void UpdateBuffIcon()
	{
		buffs.Clear();
		int supportCount = 0 ; 
		if(UIManager.playerInfo.character1id != 0 && UIManager.playerInfo.character1id != -1)
		{
			stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character1id) ; 
			buffs.Add(stRole.supportbuff , stRole.supportbuff == 1 ? 20 : stRole.supportbuff == 3 ?40 :stRole.supportbuff == 4 ? 10 : 20  );
			supportCount++ ; 
		}
		if(UIManager.playerInfo.character2id != 0 && UIManager.playerInfo.character2id != -1)
		{
			stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character2id) ; 
			buffs.Add(stRole.supportbuff ,  stRole.supportbuff == 1 ? 20 : stRole.supportbuff == 3 ?40 :stRole.supportbuff == 4 ? 10 : 20  );
			supportCount++ ; 
		}
		if(UIManager.playerInfo.character3id != 0 && UIManager.playerInfo.character3id != -1)
		{
			stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character3id) ; 
			buffs.Add(stRole.supportbuff , stRole.supportbuff == 1 ? 20 : stRole.supportbuff == 3 ?40 :stRole.supportbuff == 4 ? 10 : 20  );
			supportCount++ ; 
		}
		if(UIManager.playerInfo.character4id != 0 && UIManager.playerInfo.character4id != -1)
		{
			stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character4id) ; 
			buffs.Add(stRole.supportbuff, stRole.supportbuff == 1 ? 20 : stRole.supportbuff == 3 ?40 :stRole.supportbuff == 4 ? 10 : 20  );
			supportCount++ ; 
		}
		// Three filled slots add buff 2 at 20; a full team of four also adds buff 6 at 10.
		if(supportCount == 4)
		{
			buffs.Add(2 , 20) ; 
			buffs.Add(6 , 10) ; 
		}
		else if(supportCount == 3)
		{
			buffs.Add(2 , 20) ; 
		}

		// Bought buffs are worth 7 at 30, 8 and 9 at 10, and 10 at 50. They last one run, because
		// starting clears the flags.
		if(UIManager.playerInfo.buff7)
		{
			buffs.Add(7 , 30) ; 
		}
		if(UIManager.playerInfo.buff8)
		{
			buffs.Add(8 , 10) ; 
		}
		if(UIManager.playerInfo.buff9)
		{
			buffs.Add(9 , 10) ; 
		}
		if(UIManager.playerInfo.buff10)
		{
			buffs.Add(10 , 50) ; 
		}

		//更新UI示意
		for(int i = 1 ; i < 11 ; i ++)
		{
			// Each icon needs at least two UISprite children. Active buffs turn white, and bought
			// buffs 7 to 10 tint the second sprite light blue (81, 236, 255); inactive ones turn
			// both sprites grey (128/255).
			UISprite[] spritesArray = this["buff"+i+"color"].target.GetComponentsInChildren<UISprite>() ; 
			if(buffs.ContainsKey(i))
			{
				spritesArray[0].color = Color.white ; 
				if(i >= 7 && i <= 10)
				{
					spritesArray[1].color = new Color(81.0f/255 , 236.0f/255 , 1) ; 
				}else{
					spritesArray[1].color = Color.white ; 
				}
			}else{
				spritesArray[0].color = new Color(128.0f/255 , 128.0f/255 , 128.0f/255) ; 
				spritesArray[1].color = new Color(128.0f/255 , 128.0f/255 , 128.0f/255) ; 
			}
		}
	}

	public void ShowSelectCharacterPanel(string index)
	{
		GameAudioManager.PlayBGM("ui_click");
		// The selection panel gets the slot index and calls UpdateUI back, so heads, counts and
		// buffs refresh after a choice.
		SelectCharacterUIManager.OpenSelectCharacterPanel(UIManager.uiRoot , int.Parse(index) , UpdateUI) ; 
    }

	public void UnlockSupportUnit(string lockIndex)
	{
		GameAudioManager.PlayBGM("ui_error");
		// The fifth character of the name picks the slot: "1" unlocks slot 2, "2" slot 3 and "3"
		// slot 4 (see OnUnlockSupportUnit).
		curUnlockIndex = int.Parse(lockIndex.Substring(4 , 1)) ; 
		// The price is 200 diamonds when exactly two slots are unlocked and 500 otherwise; with
		// slots 1 and 2 open, the third slot costs 200.
		int price = totleCharacterNum != 2 ? 500 : 200;
		MessageBoxCtrl.ShowUp("是否花费" + price + "钻石解锁该支援栏位？", () =>
		{
			// Diamonds are checked only after the player confirms. OnUnlockSupportUnit saves the
			// deduction, and a shortfall opens the diamond pop-up instead.
			if (UIManager.playerInfo.diamond >= price)
			{
				UIManager.playerInfo.diamond -= price;
				OnUnlockSupportUnit();
			}else{
				DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot,()=>
				{
					UIManager.playerInfo.diamond += 500 ; 
					LocalDataService.UpdatePlayerInfo(UIManager.playerInfo) ; 	
					UIManager.currentCommonPanel.UpdateUI() ; 
				}, null) ; 
			}
		}, null);

	}

	/// <summary>
	/// Setting the slot from -1 to 0 makes it unlocked but empty. Any other index changes no slot
	/// but still saves and redraws.
	/// </summary>
	private void OnUnlockSupportUnit()
	{
		switch (curUnlockIndex)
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

		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		UpdateUI();
	}

	public void OpenChooseDifficult()
	{
		// The difficulty panel slides in on its tween with the mask behind it;
		// CloseChooseDifficult reverses both.
		this["difficultpanel"].target.GetComponent<TweenPosition>().PlayForward() ; 
		this["mask"].target.gameObject.SetActive(true) ; 
	}

	public void CloseChooseDifficult()
	{
		this["difficultpanel"].target.GetComponent<TweenPosition>().PlayReverse() ; 
		this["mask"].target.gameObject.SetActive(false) ; 
	}

	public void SelectDifficult(string difficultType)
	{
		// An unknown type leaves difficult unchanged, and the label below is refreshed either way.
		switch (difficultType)
		{
			case "normal":
				difficult = Difficulty_Type_Enum.E_Normal ; 
				this["difficultcolor"].Set(Color.green);
				break ; 
			case "hard":
				difficult = Difficulty_Type_Enum.E_Hard;
				this["difficultcolor"].Set(Color.white);
				break ; 
			case "nightmare":
				difficult = Difficulty_Type_Enum.E_Hell ;
				this["difficultcolor"].Set(Color.red);
				break ; 
		}
		this["diffcultLabel"].Set(difficult == Difficulty_Type_Enum.E_Normal ? "普通" : (difficult == Difficulty_Type_Enum.E_Hard? "困难" : "地狱"  )) ;
	}

	public void StartGame()
	{
		GameAudioManager.PlayBGM("ui_start");
		// The coroutine runs on this component, so destroying the panel before it finishes also
		// stops the run start.
		StartCoroutine(StartGameAndUpdatePlayerInfo());
	}

	public IEnumerator StartGameAndUpdatePlayerInfo()
	{
		GameAudioManager.PlayBGM("ui_click");
		// A run costs 9 sp. Vip players skip this check, but the 9 are still subtracted below.
		if(!UIManager.playerInfo.vip && UIManager.playerInfo.sp < 9)
		{
			MessageBoxCtrl.ShowUp("体力不足!" , null ) ; 
			yield break ; 
		}
		// Levels of the four slots joined by commas, with 0 for locked or empty slots 2 to 4:
		// levels 5 and 3, slot 3 locked and slot 4 empty give "5,3,0,0".
		string heroLvs = string.Empty ;
		if(UIManager.playerInfo.character1id != 0 && UIManager.playerInfo.character1id != -1)
		{
			heroLvs = LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level + ",";
		} 
		if(UIManager.playerInfo.character2id != 0 && UIManager.playerInfo.character2id != -1)
		{
			heroLvs = heroLvs + LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level +"," ; 
		}else{
			heroLvs = heroLvs + "0," ; 
		}
		if(UIManager.playerInfo.character3id != 0 && UIManager.playerInfo.character3id != -1)
		{
			heroLvs = heroLvs + LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level +"," ; 
		}else{
			heroLvs = heroLvs + "0,";
		}
		if(UIManager.playerInfo.character4id != 0 && UIManager.playerInfo.character4id != -1)
		{
			heroLvs = heroLvs + LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level ; 
		}else{
			heroLvs = heroLvs + "0" ; 
		}
		// Raw slot ids with -1 and 0 included, for example "1,3,-1,0".
		string heroIds = UIManager.playerInfo.character1id + "," + UIManager.playerInfo.character2id + "," + UIManager.playerInfo.character3id + "," + UIManager.playerInfo.character4id ;
		// Stages send mode 1 with totalFightPoint and endless runs send mode 2 with floor. The
		// yield waits for the request before any game data is set.
		yield return StartCoroutine(WebService.UpdatePlayerInfo(stMap != null ? 1 : 2, stMap != null ? UIManager.playerInfo.totalFightPoint : floor, heroIds, heroLvs)) ;


		if(stMap != null)
		{
			UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_customs;
			UIManager.gameData.Difficulty = difficult ; 
			UIManager.gameData.CurrentLevel = stMap.id ; 
			UIManager.gameData.BossId = stMap.boss;
			UIManager.gameData.Wave = stMap.wave;
			UIManager.gameData.EnemyList = stMap.enemyIDs.Split(',');
		}else{
			// Map data stops at 100, so higher floors reuse map 100's waves and enemies while
			// CurrentLevel keeps the real floor: floor 150 reads map 100.
			int floorMap = floor < 100 ? floor : 100 ; 
			StMap stMapEndless = LocalDataService.GetStMapById(floorMap) ; 
			UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_endless ; 
			UIManager.gameData.Difficulty = difficult ; 
			UIManager.gameData.CurrentLevel = floor ;
            UIManager.gameData.BossId = 0;
            UIManager.gameData.Wave = stMapEndless.wave;
			UIManager.gameData.EnemyList = stMapEndless.endlessEnemyIDs.Split(','); 
		}

		// After this, the game data and this panel share one dictionary instance.
		UIManager.gameData.Buffs.Clear() ; 
		UIManager.gameData.Buffs = buffs ; 

		// Bought buffs are spent on this run, and the sp restore timer restarts from now.
		UIManager.playerInfo.sp -= 9 ;
        UIManager.playerInfo.buff7 = false;
        UIManager.playerInfo.buff8 = false;
        UIManager.playerInfo.buff9 = false;
        UIManager.playerInfo.buff10 = false;
        UIManager.playerInfo.lastRestoreSpTime = System.DateTime.Now.ToString();
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo) ;

		this["sp"].target.gameObject.SetActive(true) ; 
		this["mask"].target.gameObject.SetActive(true) ; 

		UIManager.currentCommonPanel.UpdateUI() ; 
		// The one-second wait lets the sp display and the mask show before the loading scene opens
		// Shooting2D.
		yield return new WaitForSeconds(1) ; 
		Loading.NextScene = "Shooting2D" ; 
		Loading.EnterLoadingScene() ; 

	}
}
