/*
 * Builds and drives one equipment slot's upgrade panel, which shows an item's stats and the
 * materials, coins and success rate for its next step, then applies the result. OpenEquipmentCtrl
 * sets up an instance and runs Init, which calls UpdateUI. UpdateUI reads the role's current item
 * and the table data, then fills in the shared fields (stUpgrade, materials, action,
 * materialIsEnough, isCostDiamond) that Compose and its success and failure handlers later rely
 * on. Equipment is stored as an "id-star" string, or the literal "null" for an empty slot. After
 * any attempt, every open slot's UpdateUI runs again so each panel shows the new state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

public class EquipmentCtrl : GameCtrlBase {
	/// <summary>
	/// Parent object for the success and failure effects; it is passed in as effectParent, not the
	/// parent this panel is attached to.
	/// </summary>
	private GameObject parent;
	/// <summary>
	/// One-based slot number from 1 to 4 that picks which dyRole.equipN field this panel reads and
	/// writes.
	/// </summary>
	private int equipIndex;
	/// <summary>
	/// The role's item in this slot as of the last UpdateUI, or "null" when nothing is equipped; it
	/// tells first-time composing apart from upgrading.
	/// </summary>
	private string oldequipmentInfo;
	/// <summary>
	/// The item this panel shows and upgrades, in "id-star" form. After a successful attempt it
	/// holds the new value until that is written to the role.
	/// </summary>
	private string equipmentInfo;
	/// <summary>
	/// Ten required amounts from the matched recipe, where position i holds the count for material
	/// id i+1 and zero means that material is not needed.
	/// </summary>
	private List<int> materials = new List<int> ();
	/// <summary>
	/// The upgrade step as "position-star", where position is id % 5 with 0 read as 5, or "max"
	/// once nothing further can be done. It selects the recipe group.
	/// </summary>
	private string action = string.Empty;
	private DyRole dyRole;
	private StEquipment stEquipment;
	private StUpgrade stUpgrade;
	private StMaterial stMaterial;
	private DyMaterial dyMaterial;
	/// <summary>
	/// Number of nonzero materials, which is also the next free item slot while the material list
	/// is being filled.
	/// </summary>
	private int count;
	private bool materialIsEnough = true;
	/// <summary>
	/// Whether the player has opted to pay diamonds for a guaranteed success; CostDiamondToAddRate
	/// flips it.
	/// </summary>
	private bool isCostDiamond;
	private Action<DyRole, string> onComposeSuccess;
	private Action onComposeFailed;
	private string[] equipParts;

	/// <summary>
	/// All fields must be assigned before Init, because Init runs UpdateUI at once and UpdateUI
	/// reads dyRole, equipIndex and equipmentInfo. A zero-based index 0 gives the object name
	/// "Equip1" and slot 1.
	/// </summary>
	public static GameObject OpenEquipmentCtrl (GameObject _parent, int index, DyRole _dyRole, string _equipmentInfo, Action<DyRole, string> _onComposeSuccess, Action _onComposeFailed, GameObject effectParent) {
		GameObject equipCtrl = NGUITools.AddChild (_parent, Resources.Load<GameObject> ("UIPrefabs/Character/EquipCtrl"));
        equipCtrl.name = "Equip" + (index + 1).ToString ();

		EquipmentCtrl equipmentCtrl = equipCtrl.GetComponent<EquipmentCtrl> ();
		equipmentCtrl.parent = effectParent;
		equipmentCtrl.equipIndex = index + 1;
		equipmentCtrl.dyRole = _dyRole;
		equipmentCtrl.equipmentInfo = _equipmentInfo;
		equipmentCtrl.onComposeSuccess = _onComposeSuccess;
		equipmentCtrl.onComposeFailed = _onComposeFailed;
		equipmentCtrl.Init ();

		return equipCtrl;
	} //open equipCtrl

	/// <summary>
	/// UpdateUI runs first so stUpgrade and materials are already set if the guide starts an
	/// automatic Compose. base.Init runs after both.
	/// </summary>
	protected override void Init () {
		UpdateUI ();

		// At guide step 13 the guide's callback composes on the player's behalf, then opens a
		// second guide step that closes the character screen.
		if (UIManager.playerInfo.guidestep == 13) {
			GuideManager.OpenGuidePanel (UIManager.uiRoot, () => {
				Compose ();
				GuideManager.OpenGuidePanel (UIManager.uiRoot, () => {
					UIManager.currentPanel.GetComponent<CharacterUIManager> ().Close ();
				}); 
			});
		}

		base.Init ();
	} //init

	/// <summary>
	/// Derives everything shown from equipmentInfo and the static tables. Because it also resets
	/// the recipe, the material shortfall flag and the diamond choice, it has to run again after
	/// any change to the role or the inventory.
	/// </summary>
	public void UpdateUI () {
		switch (equipIndex) {
		case 1:
			oldequipmentInfo = dyRole.equip1;
			break;
		case 2:
			oldequipmentInfo = dyRole.equip2;
			break;
		case 3:
			oldequipmentInfo = dyRole.equip3;
			break;
		case 4:
			oldequipmentInfo = dyRole.equip4;
			break;
		} //switch equipIndex get oldequipmentInfo

		// An empty slot is shown as the first item of its line at one star. The base id depends on
		// the selected character tab and moves by 20 for each slot; for example, tab "2" and slot
		// 3 give 1 + 2*20 = 41, so "41-1".
		if (equipmentInfo.Equals ("null")) {
			switch (CharacterUIManager.curIndex) {
			case "1":
				equipmentInfo = (11 + (equipIndex - 1) * 20) + "-1";
				break;
			case "2":
				equipmentInfo = (1 + (equipIndex - 1) * 20) + "-1";
				break;
			case "3":
				equipmentInfo = (6 + (equipIndex - 1) * 20) + "-1";
				break;
			case "4":
				equipmentInfo = (16 + (equipIndex - 1) * 20) + "-1";
				break;
			}
		} //if compose <role, equip> is-mean equip is null

		equipParts = equipmentInfo.Split ('-');
		stEquipment = LocalDataService.GetStEquipmentById (int.Parse (equipParts [0]));

		this["name"].Set (stEquipment.name);
		this["icon"].Set ("equipment" + stEquipment.id);
		switch (stEquipment.quality) {
		case "D":
			this["frame"].Set (Color.white);
			break;
		case "C":
			this["frame"].Set (new Color(59f / 255f, 208f / 255f, 0f));
			break;
		case "B":
			this["frame"].Set (new Color(0f, 171f / 255f, 1f));
			break;
		case "A":
			this["frame"].Set (new Color(199f / 255f, 0f, 231f / 255f));
			break;
		case "S":
			this["frame"].Set (new Color(1f, 121f / 255f, 0f));
			break;
		} //switch stEquipment.quality

		// Stars up to the current star count get the lit color, and the rest get the dim color.
		for (int i = 1; i <= 5; i++) {
			if (i <= int.Parse (equipParts [1])) {
				this["star" + i].Set (Color.white);
			} else {
				this["star" + i].Set (new Color(53f / 255f, 16f / 255f, 0f));
			}
		} //for 1-5 star

		// The stat is a + b * star^c, taken from the three numbers in property. For example,
		// "10,2,2" at 3 stars gives 10 + 2*9 = 28, truncated to an int.
		string[] propertyParts = stEquipment.property.Split (',');
		int propertyNum = (int)(float.Parse(propertyParts [0], CultureInfo.InvariantCulture) + float.Parse(propertyParts [1], CultureInfo.InvariantCulture) * Mathf.Pow (int.Parse (equipParts [1]), float.Parse(propertyParts [2], CultureInfo.InvariantCulture)));
		this["propertyNum"].Set (propertyNum);
		if (stEquipment.propertyType.Equals ("evd"))
			this["propertyPlusNum"].Set (propertyNum + "%");
		else {
			this["propertyPlusNum"].Set (propertyNum);
		}

		StEquipment nextStEquipment;
		// Preview of the next step: at 5 stars on an item that is not last in its group of five,
		// the next item starts at 1 star, so its power term is 1 and the value is a + b. Otherwise
		// the preview is the same item with one more star.
		if (int.Parse (equipParts [1]) == 5 && int.Parse (equipParts [0]) % 5 != 0) {
			nextStEquipment = LocalDataService.GetStEquipmentById (int.Parse (equipParts [0]) + 1);
		} else {
			nextStEquipment = LocalDataService.GetStEquipmentById (int.Parse (equipParts [0]));
		}
		string[] nextPropertyParts = nextStEquipment.property.Split (',');
		int nextPropertyNum;
		if(int.Parse (equipParts [1]) == 5 && int.Parse (equipParts [0]) % 5 != 0) {
			nextPropertyNum = (int)(float.Parse(nextPropertyParts [0], CultureInfo.InvariantCulture) + float.Parse(nextPropertyParts [1], CultureInfo.InvariantCulture) * Mathf.Pow (1, float.Parse(nextPropertyParts [2], CultureInfo.InvariantCulture)));
		} else {
			nextPropertyNum = (int)(float.Parse(nextPropertyParts [0], CultureInfo.InvariantCulture) + float.Parse(nextPropertyParts [1], CultureInfo.InvariantCulture) * Mathf.Pow (int.Parse (equipParts [1]) + 1, float.Parse(nextPropertyParts [2], CultureInfo.InvariantCulture)));
		}
			
		// Each stat type fills a different argument of CalcFightPoint, so the current and next
		// fight points differ only by that stat. Both labels are later parsed back as integers by
		// Compose and OnComposeSuccess.
		switch (stEquipment.propertyType) {
		case "hp":
			this["property"].Set ("生命值:");
			this["propertyPlus"].Set ("增加血量:");
			this ["fightpoint"].Set (Tools.CalcFightPoint (0f, 0f, 0f, propertyNum, 0f, 0f, 0f, 0f, 0f));
			this["nextfightpoint"].Set (Tools.CalcFightPoint (0f, 0f, 0f, nextPropertyNum, 0f, 0f, 0f, 0f, 0f));
			break;

		case "atk":
			this["property"].Set ("攻击力:");
			this["propertyPlus"].Set ("增加伤害:");
			this ["fightpoint"].Set (Tools.CalcFightPoint (propertyNum, 1.0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f));
			this["nextfightpoint"].Set (Tools.CalcFightPoint (nextPropertyNum, 1.0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f));
			break;

		case "def":
			this["property"].Set ("防御力:");
			this ["propertyPlus"].Set ("减少伤害:");
			this ["fightpoint"].Set (Tools.CalcFightPoint (0f, 0f, propertyNum, 0f, 0f, 0f, 0f, 0f, 0f));
			this["nextfightpoint"].Set (Tools.CalcFightPoint (0f, 0f, nextPropertyNum, 0f, 0f, 0f, 0f, 0f, 0f));
			break;

		case "evd":
			this["property"].Set ("闪避率:");
			this ["propertyPlus"].Set ("闪避几率:");
			this ["fightpoint"].Set (Tools.CalcFightPoint (0f, 0f, 0f, 0f, 0f, 0f, propertyNum, 0f, 0f));
			this["nextfightpoint"].Set (Tools.CalcFightPoint (0f, 0f, 0f, 0f, 0f, 0f, nextPropertyNum, 0f, 0f));
			break;
		} //get property 

		//1-mean not change quality only change star
		if(int.Parse (equipParts [0]) % 5 != 0 && int.Parse (equipParts [1]) != 5) {
			// Examples: "43-2" gives action "3-3", "43-5" gives "4-1" (a step up in tier), "45-2"
			// gives "5-3", and "45-5" gives "max".
			action = (int.Parse (equipParts [0]) % 5) + "-" + (int.Parse (equipParts [1]) + 1);
		} else if(int.Parse (equipParts [0]) % 5 != 0 && int.Parse (equipParts [1]) == 5) {
			action = (int.Parse (equipParts [0]) % 5 + 1) + "-1";
		} else if(int.Parse (equipParts [0]) % 5 == 0 && int.Parse (equipParts [1]) != 5) {
			action = "5" + "-" + (int.Parse (equipParts [1]) + 1);
		} else if(int.Parse (equipParts [0]) % 5 == 0 && int.Parse (equipParts [1]) == 5) {
			action = "max";
		}

		// An empty slot always uses the first recipe group, whatever the shown item is.
		if (oldequipmentInfo.Equals ("null"))
			action = "1-1";
		
		if (!action.Equals ("max")) {
			this ["upgrade"].target.gameObject.SetActive (true);
			this ["max"].target.gameObject.SetActive (false);
			// The first recipe in this action group whose comma-separated actionIDs list holds the
			// matching equipment id is used.
			StUpgrade[] stUpgradeArr = LocalDataService.GetStUpgradesByAction (action);
			stUpgrade = null;
			for (int i = 0; i < stUpgradeArr.Length; i++) {
				string[] equipIds = stUpgradeArr [i].actionIDs.Split (',');
				for (int j = 0; j < equipIds.Length; j++) {
					// For a tier step ("x-1") on an owned item the recipe is listed under the
					// target id, equipParts[0]+1; otherwise under the current id. If no recipe matches,
					// stUpgrade stays null and the material reads below throw.
					if (action.Split ('-') [1].Equals ("1") && !oldequipmentInfo.Equals ("null")) {  //is-mean action like 7-1 | 13-1
						if (int.Parse (equipIds [j]) == int.Parse (equipParts [0]) + 1) {  //if the action equip index equal upgrade equip index
							stUpgrade = stUpgradeArr [i];
							break;
						}
					} else if (int.Parse (equipIds [j]) == int.Parse (equipParts [0])) {  //if the action equip index equal upgrade equip index
						stUpgrade = stUpgradeArr [i];
						break;
					}
				} //for equip
				if (stUpgrade != null)
					break;
			}

			materials = new List<int> ();
			materials.Add (stUpgrade.material1);
			materials.Add (stUpgrade.material2);
			materials.Add (stUpgrade.material3);
			materials.Add (stUpgrade.material4);
			materials.Add (stUpgrade.material5);
			materials.Add (stUpgrade.material6);
			materials.Add (stUpgrade.material7);
			materials.Add (stUpgrade.material8);
			materials.Add (stUpgrade.material9);
			materials.Add (stUpgrade.material10);

			count = 0;
			materialIsEnough = true;
			// Slots are filled in order of material id, so the first required material goes to
			// item1 whatever its id. A missing inventory record counts as zero owned.
			for (int i = 0; i < 10; i++) {
				if (materials [i] != 0) {
					count++;
					stMaterial = LocalDataService.GetStMaterialById (i + 1);
					dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
					this ["item" + count + "icon"].Set ("material" + (i + 1));
					if (dyMaterial == null) {
						// The owned count gets one color tag when it is short of the requirement
						// and another when it is enough, followed by the required amount.
						this ["item" + count + "num"].Set ("[FF1A17FF]0[-]/" + materials [i]);
					} else if (dyMaterial.num < materials [i]) {
						this ["item" + count + "num"].Set ("[FF1A17FF]" + (dyMaterial.num) + "[-]/" + materials [i]);
					} else {
						this ["item" + count + "num"].Set ("[32FF16FF]" + (dyMaterial.num) + "[-]/" + materials [i]);
					}
					this ["item" + count + "name"].Set (stMaterial.name);
					switch (stMaterial.quality) {
					case "D":
						this ["item" + count + "frame"].Set (Color.white);
						break;
					case "C":
						this ["item" + count + "frame"].Set (new Color(59f / 255f, 208f / 255f, 0f));
						break;
					case "B":
						this ["item" + count + "frame"].Set (new Color(0f, 171f / 255f, 1f));
						break;
					case "A":
						this ["item" + count + "frame"].Set (new Color(199f / 255f, 0f, 231f / 255f));
						break;
					case "S":
						this ["item" + count + "frame"].Set (new Color(1f, 121f / 255f, 0f));
						break;
					}
					if (dyMaterial == null || dyMaterial.num < materials [i])
						materialIsEnough = false;
				}
			} //for 1-10 material

			// Only counts from 1 to 3 change which item slots are visible; any other count leaves
			// them as they were.
			if (count == 1) {
				this ["item1"].target.gameObject.SetActive (true);
				this ["item2"].target.gameObject.SetActive (false);
				this ["item3"].target.gameObject.SetActive (false);
			} else if (count == 2) {
				this ["item1"].target.gameObject.SetActive (true);
				this ["item2"].target.gameObject.SetActive (true);
				this ["item3"].target.gameObject.SetActive (false);
			} else if (count == 3) {
				this ["item1"].target.gameObject.SetActive (true);
				this ["item2"].target.gameObject.SetActive (true);
				this ["item3"].target.gameObject.SetActive (true);
			}
			this ["itemGrid"].target.GetComponent<UIGrid> ().Reposition ();
			this ["itemGrid"].target.gameObject.SetActive (false);
			this ["itemGrid"].target.gameObject.SetActive (true);

			// The diamond option is reset to off and then, when the rate is below 100 and the
			// player can pay rate100price, it is switched on through CostDiamondToAddRate, which
			// also plays the click sound.
			isCostDiamond = false;
			this["confirmBg"].target.gameObject.SetActive (false);
			this ["price_coin"].Set ("x" + stUpgrade.price);
			if (stUpgrade.rate == 100) {
				this ["extra"].target.gameObject.SetActive (false);
				this ["rate"].Set ("当前成功率:" + stUpgrade.rate + "%");
			} else {
				this ["extra"].target.gameObject.SetActive (true);
				this ["price_diamond"].Set ("x" + stUpgrade.rate100price);
				// VIP players see 100% because Compose skips the random roll for them.
				this ["rate"].Set (UIManager.playerInfo.vip ? "当前成功率:100%" : "当前成功率:" + stUpgrade.rate + "%");
				if (stUpgrade.rate100price <= UIManager.playerInfo.diamond)
					CostDiamondToAddRate ();
			}
			// The button text has three cases: empty slot, tier step (action ending in "1") and
			// star step.
			if (oldequipmentInfo.Equals ("null")) {
				this ["btnlabel"].Set ("合成");
			} else if (action.Split ('-') [1].Equals ("1")) {
				this ["btnlabel"].Set ("进阶");
			} else if (!action.Equals ("max")) {
				this ["btnlabel"].Set ("强化");
			}
		} else {
			this ["max"].target.gameObject.SetActive (true);
			this ["upgrade"].target.gameObject.SetActive (false);
		}
	} //update ui 

	/// <summary>
	/// Toggles the guaranteed-success choice. The rate label shows the table rate only when the
	/// option is off and the player is not VIP.
	/// </summary>
	public void CostDiamondToAddRate () {
		GameAudioManager.PlayBGM ("ui_click");
		isCostDiamond = !isCostDiamond;
		this["confirmBg"].target.gameObject.SetActive (isCostDiamond);
		this ["rate"].Set (((!isCostDiamond) && (!UIManager.playerInfo.vip)) ? ("当前成功率:" + stUpgrade.rate + "%") : ("当前成功率:100%"));
	} //cost diamond to add rate

	/// <summary>
	/// Whether an attempt succeeds is decided in this order: missing materials, then the diamond
	/// option, then VIP, then a random roll. Only the roll can fail. Any branch that leads to a
	/// pop-up makes no change to the equipment.
	/// </summary>
	public void Compose () {
		string nextEquipmentInfo = string.Empty;
		// Examples: an empty slot keeps the starter value as it is, "43-5" becomes "44-1", and
		// "43-2" becomes "43-3".
		if (oldequipmentInfo.Equals ("null")) {
			nextEquipmentInfo = equipmentInfo;
		} else {
			if(int.Parse (equipmentInfo.Split ('-') [1]) == 5) {
				nextEquipmentInfo = (int.Parse (equipmentInfo.Split ('-') [0]) + 1) + "-1";
			} else {
				nextEquipmentInfo = equipmentInfo.Split ('-') [0] + "-" + (int.Parse (equipmentInfo.Split ('-') [1]) + 1);
			}
		} //calc next equipmentInfo

		if (!materialIsEnough) {
			// The pop-up's confirm callback adds fixed amounts to material ids 1 to 10, plus coins
			// and diamonds, saves everything and refreshes the screens. It also gets the current
			// and next fight points read back from their labels.
			MaterialPopUpManager.OpenMaterialPopUpPanel(UIManager.uiRoot, () => {
				List<int> materialIds = new List<int> () {
					1,2,3,4,5,6,7,8,9,10
				};
				List<int> materialNums = new List<int> () {
					10,50,50,50,50,50,50,50,50,50
				};

				for (int i = 0; i < materialIds.Count; i++) {
					DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId (materialIds [i]);
					dyMaterial.num += materialNums [i];
					LocalDataService.UpdateDyMaterial (dyMaterial);
				}

				UIManager.playerInfo.coin += 10000;
				UIManager.playerInfo.diamond += 100;

				LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);

				CharacterUIManager.instance.OnStoreBackToCharacter ();
				UIManager.currentCommonPanel.UpdateUI ();
			}, null, nextEquipmentInfo, materials, dyRole, int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text), int.Parse(this["nextfightpoint"].target.GetComponent<UILabel>().text), false);
		} else {
			// With diamonds chosen, both currencies must cover the cost and there is no roll. A
			// diamond shortfall is checked before a coin shortfall.
			if (isCostDiamond) {
				if (UIManager.playerInfo.coin >= stUpgrade.price && UIManager.playerInfo.diamond >= stUpgrade.rate100price) {
					equipmentInfo = nextEquipmentInfo;
					OnComposeSuccess ();
				} else if (UIManager.playerInfo.diamond < stUpgrade.rate100price) {
					// The skill camera is turned off while the currency pop-up is open and turned
					// back on from a callback.
					CharacterUIManager.instance.SwitchSkillCamera (false);
					DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () => {
						UIManager.playerInfo.diamond += 500;
						LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
						UIManager.currentCommonPanel.UpdateUI ();
					}, () => {
						CharacterUIManager.instance.SwitchSkillCamera (true);
					});
				} else if (UIManager.playerInfo.coin < stUpgrade.price) {
					CharacterUIManager.instance.SwitchSkillCamera (false);
					CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () => {
						UIManager.playerInfo.coin += 30000;
						LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
						CharacterUIManager.instance.OnStoreBackToCharacter ();
						UIManager.currentCommonPanel.UpdateUI ();
						CharacterUIManager.instance.SwitchSkillCamera (true);
					}, null);
				}
			} else if (UIManager.playerInfo.vip) { //check if playerInfo is vip
				if (UIManager.playerInfo.coin >= stUpgrade.price) {
					equipmentInfo = nextEquipmentInfo;
					OnComposeSuccess ();
				} else {
					CharacterUIManager.instance.SwitchSkillCamera (false);
					CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () => {
						UIManager.playerInfo.coin += 30000;
						LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
						CharacterUIManager.instance.OnStoreBackToCharacter ();
						UIManager.currentCommonPanel.UpdateUI ();
						CharacterUIManager.instance.SwitchSkillCamera (true);
					}, null);
				}
			} else {
				if (UIManager.playerInfo.coin >= stUpgrade.price) {
					// Range(1, 101) returns an integer from 1 to 100 inclusive, so a rate of 30
					// succeeds on 30 of the 100 values and a rate of 100 always succeeds.
					int random = UnityEngine.Random.Range (1, 101);
					if (random <= stUpgrade.rate) {
						// equipmentInfo has to be set before OnComposeSuccess, because that method
						// copies it into the role's slot.
						equipmentInfo = nextEquipmentInfo;
						OnComposeSuccess ();
					} else {
						OnComposeFailed ();
						GameAudioManager.PlayBGM ("ui_error");
						StartCoroutine (UIEffectManager.ShowUpgradeFailedEffect (parent));
					}
				} else {
					CharacterUIManager.instance.SwitchSkillCamera (false);
					CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () => {
						UIManager.playerInfo.coin += 30000;
						LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
						CharacterUIManager.instance.OnStoreBackToCharacter ();
						UIManager.currentCommonPanel.UpdateUI ();
						CharacterUIManager.instance.SwitchSkillCamera (true);
					}, null);
				}
			}
		}
	} //compose

	/// <summary>
	/// The order of steps matters here. The effects and the success pop-up read the old
	/// oldequipmentInfo and the old fight-point labels, so they must run before the closing loop
	/// calls UpdateUI, which reloads both from the updated role.
	/// </summary>
	private void OnComposeSuccess () {
		GameAudioManager.PlayBGM ("ui_compose");
		CharacterUIManager.curRole.GetComponent<Animator> ().SetTrigger ("Choose");
		// This uses the materials list from the last UpdateUI, so the recipe consumed is the one
		// that was shown.
		for (int i = 0; i < 10; i++) {
			if (materials [i] != 0) {
				dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
				dyMaterial.num -= materials [i];
				LocalDataService.UpdateDyMaterial (dyMaterial);
			}
		}

		if (equipIndex == 1) {
			dyRole.equip1 = equipmentInfo;
		} else if (equipIndex == 2) {
			dyRole.equip2 = equipmentInfo;
		} else if (equipIndex == 3) {
			dyRole.equip3 = equipmentInfo;
		} else if (equipIndex == 4) {
			dyRole.equip4 = equipmentInfo;
		}
		// Role stats are recalculated from the new equipment before the role is saved.
		dyRole = Tools.CalcRoleProperty (dyRole);
		LocalDataService.UpdateDyRole (dyRole);

		// Diamonds are charged only when the guaranteed option was on. Coins are always charged.
		if (isCostDiamond) {
			UIManager.playerInfo.diamond -= stUpgrade.rate100price;
		}
		UIManager.playerInfo.coin -= stUpgrade.price;
		LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);

		ShowConsumeEffect ();
		if (oldequipmentInfo.Equals ("null") || action.Split ('-') [1].Equals ("1")) {
			// A compose or tier step shows one effect type and a star step shows the other. Both
			// get the difference between the next and current fight points.
			UIEffectManager.ShowSuccessEffect (parent, "Compose", int.Parse(this["nextfightpoint"].target.GetComponent<UILabel>().text) - int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text));
		} else {
			UIEffectManager.ShowSuccessEffect (parent, "Upgrade", int.Parse(this["nextfightpoint"].target.GetComponent<UILabel>().text) - int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text));
		}

		// The callback gets the slot's value from before this upgrade.
		onComposeSuccess (dyRole, oldequipmentInfo);

		for (int i = 0; i < CharacterUIManager.equips.Count; i++) {
			CharacterUIManager.equips [i].GetComponent<EquipmentCtrl> ().UpdateUI ();
		}
	} //on compose success

	/// <summary>
	/// A failed roll still uses up the recipe's materials and coins, but no diamonds, and the item
	/// does not change.
	/// </summary>
	private void OnComposeFailed () {
		for (int i = 0; i < 10; i++) {
			if (materials [i] != 0) {
				dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
				dyMaterial.num -= materials [i];
				LocalDataService.UpdateDyMaterial (dyMaterial);
			}
		}

		List<Transform> itemList = this ["itemGrid"].target.GetComponent<UIGrid> ().GetChildList ();
		for (int i = 0; i < itemList.Count; i++) {
			StartCoroutine (UIEffectManager.ShowConsumeEffect (itemList [i].gameObject));
		}

		UIManager.playerInfo.coin -= stUpgrade.price;
		LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);

		onComposeFailed ();

		for (int i = 0; i < CharacterUIManager.equips.Count; i++) {
			CharacterUIManager.equips [i].GetComponent<EquipmentCtrl> ().UpdateUI ();
		}
	} //on compose fialed

	/// <summary>
	/// The icon effect depends on the previous item: composing into an empty slot, stepping up a
	/// tier from 5 stars, or adding a star.
	/// </summary>
	private void ShowConsumeEffect () {
		List<Transform> itemList = this ["itemGrid"].target.GetComponent<UIGrid> ().GetChildList ();
		for (int i = 0; i < itemList.Count; i++) {
			StartCoroutine (UIEffectManager.ShowConsumeEffect (itemList [i].gameObject));
		}

		if (oldequipmentInfo.Equals ("null")) {
			StartCoroutine (UIEffectManager.ShowComposeEffect(this ["icon"].target.gameObject, new Vector3(225f, 225f, 1f)));
		} else {
			if (int.Parse (oldequipmentInfo.Split ('-') [1]) == 5) {
				StartCoroutine (UIEffectManager.ShowUpgradeQualityEffect(this ["icon"].target.gameObject, new Vector3 (480f, 480f, 1f)));
			} else {
				StartCoroutine (UIEffectManager.ShowUpgradeStarEffect(this ["icon"].target.gameObject, new Vector3(330f, 330f, 1f)));
			}
		}

		// equipParts is recalculated from the new equipmentInfo, so the star effects play for the
		// stars the item now has.
		equipParts = equipmentInfo.Split ('-');
		for (int i = 1; i <= 5; i++) {
			if (i <= int.Parse (equipParts [1])) {
				StartCoroutine (UIEffectManager.ShowStarEffect (this ["star" + i].target.gameObject, Vector3.zero));
			}
		}
	} //show consume effect
}
