/*
 * Runs the character screen: OpenCharacterPanel builds and initializes the panel, and Init starts
 * the free-exp timer, registers the stat labels and selects the player's first character.
 * SelectCharacter loads the chosen role's static and dynamic role and gun records into the cur*
 * fields, then fills the stats with ShowPropertyInfo and the gun and equipment slots with
 * ShowEquipIcon. The right-hand area switches between a skill view with 3D poses (Show3DUI) and an
 * equipment view of EquipmentCtrl children (ShowEquipmentInfo), tracked by isSkillPanel. The same
 * upgrade-affordability test runs per slot in ShowEquipIcon and per role in
 * UpdateRoleReminderIcon. FreeExpThread adds stored exp every second and saves every role.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharacterUIManager : GameCtrlBase {
	/// <summary>
	/// 实例化
	/// </summary>
	public static CharacterUIManager instance;
	/// <summary>
	/// Instantiates the panel prefab under parent, assigns onClose and then calls Init by hand, so
	/// the close callback is already set while Init runs.
	/// </summary>
	public static GameObject OpenCharacterPanel(GameObject parent, Action _onClose) {
		GameObject characterPanel = NGUITools.AddChild(parent,Resources.Load<GameObject>("UIPrefabs/Character/CharacterPanel"));
		characterPanel.name = "CharacterPanel";
		CharacterUIManager characterUIManager = characterPanel.GetComponent<CharacterUIManager>();
		characterUIManager.onClose = _onClose;
		characterUIManager.Init();
		return characterPanel;
	}
	/// <summary>
	/// The order matters. InitFreeExp fills the lists that FreeExpThread and UpdateSaveExp index.
	/// curIndex is static and is reset to empty so that the first SelectCharacter counts as a
	/// change and skips destroying the previous curRole. SelectCharacter runs before
	/// FreeExpThread's first tick one second later, so curStRole is set by the time UpdateSaveExp
	/// reads it.
	/// </summary>
	protected override void Init () {
		instance = this;
		InitFreeExp ();
		curIndex = string.Empty;
		// When the equipment grid finishes centering on a child, DragScrollViewCallBack updates
		// the page dots and the slot frame to match.
		equipmentGridCenter = this ["equipmentGrid"].target.GetComponent<UICenterOnChild> ();
		equipmentGridCenter.onFinished = DragScrollViewCallBack;
		// The order of these eight labels must match the switch cases in ShowUIRefreshEffect:
		// index 0 is fightpoint and index 7 is evd.
		uiComponents.Add (this ["fightpoint"].target.gameObject);
		uiComponents.Add (this ["name"].target.gameObject);
		uiComponents.Add (this ["atk"].target.gameObject);
		uiComponents.Add (this ["hit"].target.gameObject);
		uiComponents.Add (this ["def"].target.gameObject);
		uiComponents.Add (this ["cri"].target.gameObject);
		uiComponents.Add (this ["hp"].target.gameObject);
		uiComponents.Add (this ["evd"].target.gameObject);
		SelectCharacter(UIManager.playerInfo.character1id.ToString());
		StartCoroutine (UpdateUI ());
		base.Init ();
	}
	/// <summary>
	/// Keeps the character grid and skill cameras hidden behind the mask for one second, then
	/// reveals them. At guide step 12 it opens the guide, whose callback jumps to equipment slot 1.
	/// </summary>
	private IEnumerator UpdateUI() {
		SwitchSkillCamera (false);
		this ["characterGrid"].target.gameObject.SetActive (false);
		yield return new WaitForSeconds (1f);
		this ["mask"].target.gameObject.SetActive (false);
		this ["characterGrid"].target.gameObject.SetActive (true);
		SwitchSkillCamera (true);
		if (UIManager.playerInfo.guidestep == 12) {
			GuideManager.OpenGuidePanel(UIManager.uiRoot,()=>{
				SelectEquipment("1");
			});
		}
	}
	/// <summary>
	/// Id of the selected character as text, "1" to "4", or empty before any selection. It forms
	/// widget keys such as "char1bg" and picks the placeholder equipment and skill poses.
	/// </summary>
	public static string curIndex = string.Empty;
	private StRole curStRole;
	private DyRole curDyRole;
	private StGun curStGun;
	private DyGun curDyGun;
	/// <summary>
	/// EquipmentCtrl objects created by ShowEquipmentInfo. Show3DUI and CloseEquipmentInfo destroy
	/// them and clear the list.
	/// </summary>
	public static List<GameObject> equips = new List<GameObject>();
	private string[] equipParts;
	private GameObject skillPose1;
	private GameObject skillPose2;
	/// <summary>
	/// Model of the displayed character. SelectCharacter destroys it before creating the next one.
	/// </summary>
	public static UIPlayerCtrl curRole = null;
	/// <summary>
	/// Does nothing when index is already selected. Otherwise it restores the old frame sprite,
	/// destroys the old model and loads a chain of records: StRole by id, DyRole by that role,
	/// StGun by DyRole.gun_id, then DyGun by the gun. The next three methods read these records.
	/// </summary>
	public void SelectCharacter(string index) {
		if (!curIndex.Equals (index)) {
            GameAudioManager.PlayBGM("ui_click");
            if (!curIndex.Equals (string.Empty)) {
				this ["char" + curIndex + "bg"].Set ("六边形蓝光框");
				Destroy (curRole.gameObject);
			}
            UpdateRoleReminderIcon();
			curIndex = index;
			this ["char" + curIndex + "bg"].Set ("六边形白框");
			// The highlight keeps x at 221 and takes y from the parent of the chosen character's
			// frame, so it lines up with that row.
			this ["selectCharacterBg"].Set (new Vector3 (221, this ["char" + curIndex + "bg"].target.transform.parent.localPosition.y, 0));
			RemoveSkillEffects ();
			curStRole = LocalDataService.GetStRoleById (int.Parse (curIndex));
			curDyRole = LocalDataService.GetDyRoleByStId (curStRole.id);
			curStGun = LocalDataService.GetStGunById (curDyRole.gun_id);
			curDyGun = LocalDataService.GetDyGunByStId (curStGun.id);
			curRole = UIPlayerCtrl.ShowUIPlayer (this["characterGrid"].target.gameObject, curDyRole, curStRole.enname + "_UI", "UI").GetComponent<UIPlayerCtrl>();
			curRole.name = curStRole.enname;
			// Each model gets its own yaw around the panel's up axis so that it faces the camera.
			// Other names are left unrotated.
			if(curRole.name.Equals("Hanano"))
				curRole.transform.Rotate(base.transform.up, -160f);
			else if(curRole.name.Equals("Kelly"))
				curRole.transform.Rotate(base.transform.up, 180f);
			else if(curRole.name.Equals("Lilith"))
				curRole.transform.Rotate(base.transform.up, -150f);
			else if(curRole.name.Equals("Nana"))
				curRole.transform.Rotate(base.transform.up, -170f);
			// Refreshes all four lock icons. It assumes DyRole st ids 1 to 4 match the widgets
			// char1lock to char4lock.
			for (int i = 0; i < 4; i++) {
				DyRole temp = LocalDataService.GetDyRoleByStId(i + 1);
				if(temp.unlock)
					this ["char" + (i + 1) + "lock"].target.gameObject.SetActive (false);
				else
					this ["char" + (i + 1) + "lock"].target.gameObject.SetActive (true);
			}
			// A locked role shows only its name and the unlock button. Its equipment slots are not
			// evaluated.
			if (curDyRole.unlock) {
				ShowEquipIcon ();
				this ["propertymiddle"].target.gameObject.SetActive (true);
				this ["equipbottom"].target.gameObject.SetActive (true);
				this ["unlock"].target.gameObject.SetActive (false);
			} else {
				this ["name"].Set (curStRole.name);
				this["propertymiddle"].target.gameObject.SetActive (false);
				this["equipbottom"].target.gameObject.SetActive (false);
				this["unlock"].target.gameObject.SetActive (true);
			}
			ShowPropertyInfo();
			// Choosing a character returns to the skill view, so the equipment branch below is
			// entered only when isSkillPanel is false at this point.
			isSkillPanel = true;
			this ["right"].target.gameObject.SetActive (true);
			Close3DUI();
			// Clearing first stops handlers from earlier selections from piling up on the tween.
			// The 3D poses stay hidden by Close3DUI until the slide-in finishes and Show3DUI runs.
			this ["right"].target.GetComponent<TweenPosition> ().onFinished.Clear ();
			if (isSkillPanel) {
				this ["right"].target.GetComponent<TweenPosition> ().AddOnFinished (new EventDelegate (() => {
					Show3DUI ();
				}));
				this ["character"].target.gameObject.SetActive (true);
				this ["equipment"].target.gameObject.SetActive (false);
				this ["exit"].target.gameObject.SetActive (false);
				this ["points"].target.gameObject.SetActive (false);
			} else {
				ShowEquipmentInfo ();
				this ["equipment"].target.gameObject.SetActive (true);
				this ["character"].target.gameObject.SetActive (false);
				this ["exit"].target.gameObject.SetActive (true);
				this ["points"].target.gameObject.SetActive (true);
			}
			// Resetting before PlayForward replays the slide from its start even if the tween has
			// already finished.
			this ["right"].target.GetComponent<TweenPosition> ().ResetToBeginning ();
			this ["right"].target.GetComponent<TweenPosition> ().PlayForward ();
		}
	}
	/// <summary>
	/// Integer arithmetic, with the multiply done before the divide, so the bars do not truncate to
	/// their base width. For example, exp 50 with 200 needed gives expBar 99 + 19050/200 = 194 and
	/// "25%". The stored-exp cap is half the level-up exp: 40 of 100 gives 89 + 14880/100 = 237.
	/// </summary>
	private void ShowPropertyInfo() {
		StartCoroutine (ShowUIRefreshEffect ());
		this ["skill1name"].Set (curStRole.skill1);
		this ["skill2name"].Set (curStRole.skill2);
		this ["skilldescription1"].Set (curStRole.skilldescription1);
		this ["skilldescription2"].Set (curStRole.skilldescription2);
		this ["lv"].Set (curDyRole.level);
		this ["expBar"].Set (99 + 381 * curDyRole.exp / Tools.CalcRoleLevelUpExp (curDyRole.level));
		this ["exp"].Set ((100 * curDyRole.exp / Tools.CalcRoleLevelUpExp (curDyRole.level)) + "%");
		this ["saveexpBar"].Set (89 + 372 * curDyRole.freeGainExp / (Tools.CalcRoleLevelUpExp (curDyRole.level) / 2));
		this ["saveexp"].Set (curDyRole.freeGainExp + "/" + (Tools.CalcRoleLevelUpExp (curDyRole.level) / 2));
		this ["free"].target.gameObject.SetActive(curDyRole.gainExpTime == 0 ? true : false);
		this ["unfree"].target.gameObject.SetActive(curDyRole.gainExpTime == 0 ? false : true);
		// The first claim is free, and later claims double from 50 up to a limit of 400.
		// gainExpTime 1 costs 50, 2 costs 100, 3 costs 200, 4 costs 400, and anything above 4 also
		// costs 400. GainSaveExp charges this value.
		gainExpPrice = curDyRole.gainExpTime == 0 ? 0 : (curDyRole.gainExpTime > 4 ? 400 : (int)(50f * Mathf.Pow (2, curDyRole.gainExpTime - 1)));
		this ["unfreePrice"].Set (gainExpPrice);
		this ["atkplus"].Set (curDyRole.atk);
		this ["defplus"].Set (curDyRole.def);
		this ["hpplus"].Set (curDyRole.hp);
		this ["skillicon1"].Set ("skill" + curStRole.id + "_1");
		this ["skillicon2"].Set ("skill" + curStRole.id + "_2");
	}
	/// <summary>
	/// The four equipment strings of the current role, each "null" or "id-stars". ShowEquipmentInfo
	/// hands them to the EquipmentCtrl pages.
	/// </summary>
	private List<string> equipInfos = new List<string>();
	private string action = string.Empty;
	private List<int> materials = new List<int>();
	/// <summary>
	/// One star-sprite array per equipment slot, indexed by slot minus 1. It is filled on the first
	/// ShowEquipIcon call and reused after that.
	/// </summary>
	private List<UISprite[]> stars = new List<UISprite[]>();
	/// <summary>
	/// Pass 0 draws the gun slot (frame1, icon1). Passes 1 to 4 draw equipment slots whose widgets
	/// are numbered pass+1. For each equipment slot it works out the next upgrade step, checks
	/// materials and coins, and turns on that slot's reminder badge.
	/// </summary>
	private void ShowEquipIcon() {
		equipInfos.Clear ();
		equipInfos.Add (curDyRole.equip1);
		equipInfos.Add (curDyRole.equip2);
		equipInfos.Add (curDyRole.equip3);
		equipInfos.Add (curDyRole.equip4);
		for (int i = 0; i < 5; i++) {
			if (i == 0) {
				if (curDyRole.gun_id != 0) {
					// Frame colour follows the quality letter from D to S. A quality outside these
					// letters leaves the frame colour unchanged.
					switch (curStGun.quality) {
					case "D":
						this ["frame" + (i + 1)].Set (Color.white);
						break;
					case "C":
						this ["frame" + (i + 1)].Set (new Color (59f/255f, 208f/255f, 0));
						break;
					case "B":
						this ["frame" + (i + 1)].Set (new Color(0, 171f/255f, 255f/255f));
						break;
					case "A":
						this ["frame" + (i + 1)].Set (new Color(199f/255f, 0, 231f/255f));
						break;
					case "S":
						this ["frame" + (i + 1)].Set (new Color(255f/255f, 121f/255f, 0));
						break;
					}
				} else {
					this ["frame" + (i + 1)].Set (new Color(1f, 0, 111f/255f));
				}
				this ["icon1"].Set (curDyRole.gun_id == 0 ? "weapon9999" : "weapon" + curDyRole.gun_id);
				this ["label1"].target.gameObject.SetActive (curDyRole.gun_id == 0 ? true : false);
				this ["gunlevel"].Set (curDyGun == null || curDyGun.level == 0 ? string.Empty : "+" + curDyGun.level);
				// Maps gun_id cyclically onto 1 to 8. Gun 25 gives 24 % 8 + 1 = 1, and gun 10
				// gives 2.
				curRole.ShowWeapon ((curDyRole.gun_id - 1) % 8 + 1);
			} else {
				if (stars.Count != 4) {
					stars.Add (this ["stars" + (i + 1)].target.GetComponentsInChildren<UISprite> ());
				}
				string equipInfo = equipInfos[i - 1];
				string tInfo = equipInfo;
				// An empty slot is evaluated as a one-star placeholder whose id depends on the
				// character and steps by 20 per slot. Character "1" uses 11, 31, 51 and 71.
				if(equipInfo.Equals("null")) {
					switch (curIndex) {
					case "1":
						equipInfo = (11 + (i - 1) * 20) + "-1";
						break;
					case "2":
						equipInfo = (1 + (i - 1) * 20) + "-1";
						break;
					case "3":
						equipInfo = (6 + (i - 1) * 20) + "-1";
						break;
					case "4":
						equipInfo = (16 + (i - 1) * 20) + "-1";
						break;
					}
				}
				bool enough = false;
				equipParts = equipInfo.Split ('-');
				// Derives the next upgrade action "step-stars" from id % 5 and the star count.
				// Examples: "12-3" gives "2-4", "12-5" gives "3-1", "15-2" gives "5-3", and "15-5"
				// gives "max". An empty slot is forced to "1-1" just below.
				if(int.Parse(equipParts[0]) % 5 != 0 && int.Parse(equipParts[1]) != 5) {
					action = (int.Parse(equipParts[0]) % 5) + "-" + (int.Parse(equipParts[1]) + 1);
				} else if(int.Parse(equipParts[0]) % 5 != 0 && int.Parse(equipParts[1]) == 5) {
					action = ((int.Parse(equipParts[0]) % 5) + 1) + "-1";
				} else if(int.Parse(equipParts[0]) % 5 == 0 && int.Parse(equipParts[1]) != 5) {
					action = "5" + "-" + (int.Parse(equipParts[1]) + 1);
				} else if(int.Parse(equipParts[0]) % 5 == 0 && int.Parse(equipParts[1]) == 5) {
					action = "max";
				}
				if(tInfo.Equals("null")) {
					action = "1-1";
				}
				if (!action.Equals ("max")) {
					StUpgrade[] stUpgrades = LocalDataService.GetStUpgradesByAction (action);
					StUpgrade stUpgrade = null;
					for (int j = 0; j < stUpgrades.Length; j++) {
						string[] actionIDs = stUpgrades [j].actionIDs.Split (',');
						for (int k = 0; k < actionIDs.Length; k++) {
							// A new star count of 1 on a filled slot means a quality step. In that
							// case the upgrade whose actionIDs lists id+1 is chosen, so "12-5"
							// looks for 13. Otherwise the slot's own id is matched, which includes
							// the placeholder id for an empty slot.
							if (action.Split ('-') [1].Equals ("1") && !tInfo.Equals("null")) {
								if (int.Parse (actionIDs [k]) == int.Parse (equipParts [0]) + 1) {
									stUpgrade = stUpgrades [j];
									break;
								}
							} else if (int.Parse (actionIDs [k]) == int.Parse (equipParts [0])) {
								stUpgrade = stUpgrades [j];
								break;
							}
						}
						if (stUpgrade != null)
							break;
					}
					// The ten required amounts line up with material st ids 1 to 10. A zero means
					// that material is not needed.
					materials.Clear ();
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
					// enough becomes true only when the loop reaches j == 9 without breaking on a
					// short or missing material, and coins also cover the price.
					for (int j = 0; j < 10; j++) {
						if (materials [j] != 0) {
							DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId (j + 1);
							if (dyMaterial == null || dyMaterial.num < materials [j])
								break;
						}
						if (j == 9 && UIManager.playerInfo.coin >= stUpgrade.price)
							enough = true;
					}
				}
				if (enough)
					this ["reminder" + (i + 1)].target.gameObject.SetActive (true);
				else
					this ["reminder" + (i + 1)].target.gameObject.SetActive (false);
				if (!equipInfos[i - 1].Equals("null")) {
					// equipParts still holds the id and stars parsed above.
					StEquipment stEquipment = LocalDataService.GetStEquipmentById(int.Parse (equipParts[0]));
					this ["icon" + (i + 1)].Set ("equipment" + equipParts[0]);
					this ["label" + (i + 1)].target.gameObject.SetActive (false);
					switch (stEquipment.quality) {
					case "D":
						this ["frame" + (i + 1)].Set (Color.white);
						break;
					case "C":
						this ["frame" + (i + 1)].Set (new Color (59f / 255f, 208f / 255f, 0));
						break;
					case "B":
						this ["frame" + (i + 1)].Set (new Color (0, 171f / 255f, 255f / 255f));
						break;
					case "A":
						this ["frame" + (i + 1)].Set (new Color (199f / 255f, 0, 231f / 255f));
						break;
					case "S":
						this ["frame" + (i + 1)].Set (new Color (255f / 255f, 121f / 255f, 0));
						break;
					}
					// Lights the first n sprites for n stars, hides the rest, then re-lays the
					// grid so the lit stars close up.
					this ["stars" + (i + 1)].target.gameObject.SetActive (true);
					for (int j = 0; j < stars[i - 1].Length; j++) {
						if (j >= int.Parse (equipParts [1])) {
							stars [i - 1] [j].gameObject.SetActive (false);
						} else {
							stars [i - 1] [j].gameObject.SetActive (true);
						}
					}
					this ["stars" + (i + 1)].target.GetComponent<UIGrid>().Reposition();
				} else {
					this ["icon" + (i + 1)].Set ("equipment9999");
					this ["frame" + (i + 1)].Set (new Color(1f, 0, 111f/255f));
					this ["label" + (i + 1)].target.gameObject.SetActive (true);
					this ["stars" + (i + 1)].target.gameObject.SetActive (false);
				}
			}
		}
	}
	/// <summary>
	/// Called by an EquipmentCtrl after a successful compose, with the updated role and the slot's
	/// previous info. It redraws everything, then picks an effect from the old info: "null" means a
	/// new compose, 5 stars means a quality upgrade, otherwise a star upgrade. The effect plays on
	/// icon curEquipIndex+1.
	/// </summary>
	private void RefreshEquipIconByComposeSuccess(DyRole newDyRole,string _oldequipmentInfo) {
		curDyRole = newDyRole;
		ShowPropertyInfo ();
		ShowEquipIcon ();
		UIManager.currentCommonPanel.UpdateUI ();
		UpdateRoleReminderIcon ();
		if (_oldequipmentInfo.Equals ("null")) {
			StartCoroutine (UIEffectManager.ShowComposeEffect (this ["icon" + (curEquipIndex + 1)].target.gameObject,new Vector3(190,190,1)));
		} else {
			if(int.Parse (_oldequipmentInfo.Split ('-')[1]) == 5) {
				StartCoroutine (UIEffectManager.ShowUpgradeQualityEffect (this ["icon" + (curEquipIndex + 1)].target.gameObject,new Vector3(405,405,1)));
			} else {
				StartCoroutine (UIEffectManager.ShowUpgradeStarEffect (this ["icon" + (curEquipIndex + 1)].target.gameObject,new Vector3(275,275,1)));
			}
		}
		// The composed slot's new star count, from the equipment info ShowEquipIcon just read.
		for (int i = 0; i < stars [curEquipIndex - 1].Length; i++) {
			if (i < int.Parse (equipInfos [curEquipIndex - 1].Split ('-') [1])) {
				StartCoroutine (UIEffectManager.ShowStarEffect (stars [curEquipIndex - 1] [i].gameObject,new Vector3(70,70,1)));
			}
		}
	}
	/// <summary>
	/// Only the shared common panel is refreshed. Slot icons and reminders are left as they were.
	/// </summary>
	private void RefreshEquipIconByComposeFailed() {
		UIManager.currentCommonPanel.UpdateUI ();
	}
	/// <summary>
	/// True while the right side shows the skill view, false in the equipment view. GainSaveExp and
	/// the weapon panel's close callback read it to decide whether to rebuild the 3D poses.
	/// </summary>
	private bool isSkillPanel = true;
	/// <summary>
	/// Rebuilds the four EquipmentCtrl pages from equipInfos, so ShowEquipIcon must already have
	/// run for the current role. Old children are destroyed and the static list is cleared before
	/// the pages are recreated.
	/// </summary>
	public void ShowEquipmentInfo() {
		isSkillPanel = false;
		this ["equipment"].target.gameObject.SetActive (true);
		this ["character"].target.gameObject.SetActive (false);
		this ["exit"].target.gameObject.SetActive (true);
		this ["points"].target.gameObject.SetActive (true);
		this ["right"].target.GetComponent<TweenPosition> ().onFinished.Clear ();
		this ["right"].target.GetComponent<TweenPosition> ().ResetToBeginning ();
		this ["right"].target.GetComponent<TweenPosition> ().PlayForward ();
		Close3DUI ();
		NGUITools.DestroyChildren(this ["equipmentGrid"].target.transform);
		equips.Clear ();
		for (int i = 0; i < 4; i++) {
			equips.Add (EquipmentCtrl.OpenEquipmentCtrl (this ["equipmentGrid"].target.gameObject,i,curDyRole,equipInfos[i],RefreshEquipIconByComposeSuccess,RefreshEquipIconByComposeFailed,base.gameObject));
		}
		this ["equipmentGrid"].target.GetComponent<UIGrid> ().Reposition ();
	}
	/// <summary>
	/// Selected equipment slot, 1 to 4, or 0 before any is chosen. Slot n uses the widgets "bg" and
	/// "kuang" numbered n+1, but "point" numbered n.
	/// </summary>
	private int curEquipIndex;
	private UICenterOnChild equipmentGridCenter;
	private bool isDrag = true;
	/// <summary>
	/// index is "1" to "4". Choosing a new slot scrolls the paged panel, with each page 523 wide.
	/// Slot 3 moves the panel to x = -1046 and shifts clipOffset to +1046, so the visible window
	/// stays in place while the content moves. Setting isDrag false makes the callback use this
	/// slot instead of the grid's centered child.
	/// </summary>
	public void SelectEquipment(string index) {
        GameAudioManager.PlayBGM("ui_click");
        if (isSkillPanel) {
			ShowEquipmentInfo ();
		}
		if (curEquipIndex != int.Parse (index)) {
			isDrag = false;
			if(curEquipIndex != 0)
				this ["bg" + (curEquipIndex + 1)].Set (Color.white);
			curEquipIndex = int.Parse (index);
			// update ui
			UIPanel uiPanel = this ["equipment"].target.GetComponent<UIPanel>();
			uiPanel.transform.localPosition = new Vector3((curEquipIndex - 1)*-523,0,0);
			uiPanel.clipOffset = new Vector2((curEquipIndex - 1)*523,-55);
			uiPanel.enabled = false;
			uiPanel.enabled = true;
			DragScrollViewCallBack();
		}
	}
	/// <summary>
	/// Reverses ShowEquipmentInfo: it destroys the pages and returns to the skill view, and
	/// Show3DUI runs once the slide-in ends. curEquipIndex is kept, so the next SelectEquipment
	/// call with the same index does not scroll.
	/// </summary>
	public void CloseEquipmentInfo() {
        GameAudioManager.PlayBGM("ui_click");
        isSkillPanel = true;
		if (equips.Count != 0) {
			for(int i = equips.Count - 1;i >= 0;i--)
				Destroy (equips[i]);
			equips.Clear ();
		}
		if (curEquipIndex != 0)
			this ["bg" + (curEquipIndex + 1)].Set (Color.white);
		this ["character"].target.gameObject.SetActive (true);
		this ["equipment"].target.gameObject.SetActive (false);
		this ["exit"].target.gameObject.SetActive (false);
		this ["points"].target.gameObject.SetActive (false);
		this ["right"].target.GetComponent<TweenPosition> ().onFinished.Clear ();
		this ["right"].target.GetComponent<TweenPosition> ().AddOnFinished (new EventDelegate (() => {
			Show3DUI ();
		}));
		this ["right"].target.GetComponent<TweenPosition> ().ResetToBeginning ();
		this ["right"].target.GetComponent<TweenPosition> ().PlayForward ();
	}
	/// <summary>
	/// Applies ShowEquipIcon's affordability rules to every unlocked role and stops at the first
	/// slot that qualifies. Its local action, equipInfos and materials hide the fields of the same
	/// names, so calling it leaves the current role's slot data alone. Role i from GetAllDyRoles is
	/// treated as character i+1.
	/// </summary>
	private void UpdateRoleReminderIcon() {
		string action = string.Empty;
		List<string> equipInfos = new List<string>();
		List<int> materials = new List<int>();
		DyRole[] allDyRoles = LocalDataService.GetAllDyRoles();
		for (int i = 0; i < allDyRoles.Length; i++) {
			if(!allDyRoles[i].unlock)
				continue;
			bool enough = false;
			equipInfos.Clear();
			equipInfos.Add (allDyRoles[i].equip1);
			equipInfos.Add (allDyRoles[i].equip2);
			equipInfos.Add (allDyRoles[i].equip3);
			equipInfos.Add (allDyRoles[i].equip4);
			for(int j = 0;j < equipInfos.Count;j++) {
				if(enough)
					break;
				string equipInfo = equipInfos[j];
				string tInfo = equipInfo;
				if(equipInfo.Equals("null")) {
					switch (i + 1) {
					case 1:
						equipInfo = (11 + j * 20) + "-1";
						break;
					case 2:
						equipInfo = (1 + j * 20) + "-1";
						break;
					case 3:
						equipInfo = (6 + j * 20) + "-1";
						break;
					case 4:
						equipInfo = (16 + j * 20) + "-1";
						break;
					}
				}
				string[] temp = equipInfo.Split ('-');
				if(int.Parse(temp[0]) % 5 != 0 && int.Parse(temp[1]) != 5) {
					action = (int.Parse(temp[0]) % 5) + "-" + (int.Parse(temp[1]) + 1);
				} else if(int.Parse(temp[0]) % 5 != 0 && int.Parse(temp[1]) == 5) {
					action = ((int.Parse(temp[0]) % 5) + 1) + "-1";
				} else if(int.Parse(temp[0]) % 5 == 0 && int.Parse(temp[1]) != 5) {
					action = "5" + "-" + (int.Parse(temp[1]) + 1);
				} else if(int.Parse(temp[0]) % 5 == 0 && int.Parse(temp[1]) == 5) {
					action = "max";
				}
				if(tInfo.Equals("null")) {
					action = "1-1";
				}
				if (!action.Equals ("max")) {
					StUpgrade[] stUpgrades = LocalDataService.GetStUpgradesByAction (action);
					StUpgrade stUpgrade = null;
					for (int k = 0; k < stUpgrades.Length; k++) {
						string[] actionIDs = stUpgrades [k].actionIDs.Split (',');
						for (int h = 0; h < actionIDs.Length; h++) {
							if (action.Split ('-') [1].Equals ("1") && !tInfo.Equals("null")) {
								if (int.Parse (actionIDs [h]) == int.Parse (temp [0]) + 1) {
									stUpgrade = stUpgrades [k];
									break;
								}
							} else if (int.Parse (actionIDs [h]) == int.Parse (temp [0])) {
								stUpgrade = stUpgrades [k];
								break;
							}
						}
						if (stUpgrade != null)
							break;
					}
					materials.Clear();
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
					for (int k = 0; k < 10; k++) {
						if (materials [k] != 0) {
							DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId (k + 1);
							if (dyMaterial == null || dyMaterial.num < materials [k])
								break;
						}
						if (k == 9 && UIManager.playerInfo.coin >= stUpgrade.price)
							enough = true;
					}
				}
			}
			// Locked heroes keep whatever state they had. The others show it only while some slot
			// can be upgraded.
			this ["char" + (i + 1) + "reminder"].target.gameObject.SetActive (enough);
		}
	}
	/// <summary>
	/// Destroys any equipment pages and the previous skill poses, then spawns the two poses for the
	/// current character. The weapon variant (gun_id - 1) % 8 ranges from 0 to 7, so gun 25 gives
	/// 0; this differs from ShowWeapon, which uses 1 to 8.
	/// </summary>
	public void Show3DUI() {
		this ["3DUI"].target.gameObject.SetActive (true);
		if (equips.Count != 0) {
			for(int i = equips.Count - 1;i >= 0;i--)
				Destroy (equips[i]);
			equips.Clear ();
		}
		if (curEquipIndex != 0)
			this ["bg" + (curEquipIndex + 1)].Set (Color.white);
		// The two poses are created and destroyed together, so checking only the first one covers
		// both.
		if (skillPose1 != null) {
			Destroy (skillPose1);
			Destroy (skillPose2);
		}
		switch (curIndex) {
		case "1":
			skillPose1 = Kelly.ShowSkill1OnUI (this ["skill1"].target.gameObject,(curDyRole.gun_id - 1) % 8);
			skillPose2 = Kelly.ShowSkill2OnUI (this ["skill2"].target.gameObject,(curDyRole.gun_id - 1) % 8);
			break;
		case "2":
			skillPose1 = Hanano.ShowSkill1OnUI(this ["skill1"].target.gameObject,(curDyRole.gun_id - 1) % 8);
			skillPose2 = Hanano.ShowSkill2OnUI(this ["skill2"].target.gameObject,(curDyRole.gun_id - 1) % 8);
			break;
		case "3":
			skillPose1 = Lilith.ShowSkill1OnUI (this ["skill1"].target.gameObject,(curDyRole.gun_id - 1) % 8);
			skillPose2 = Lilith.ShowSkill2OnUI (this ["skill2"].target.gameObject, (curDyRole.gun_id - 1) % 8);
			break;
		case "4":
			skillPose1 = Nana.ShowSkill1OnUI (this ["skill1"].target.gameObject, (curDyRole.gun_id - 1) % 8);
			skillPose2 = Nana.ShowSkill2OnUI (this ["skill2"].target.gameObject, (curDyRole.gun_id - 1) % 8);
			break;
		}
		skillPose1.GetComponent<PlayerController>().HideTrail();
		skillPose2.GetComponent<PlayerController>().HideTrail();
	}
	public void Close3DUI() {
		this ["3DUI"].target.gameObject.SetActive (false);
		this ["exit"].target.gameObject.SetActive (true);
		this ["points"].target.gameObject.SetActive (true);
	}
	/// <summary>
	/// Removes every child of the shared effect root so that effects from the previous character do
	/// not linger.
	/// </summary>
	private void RemoveSkillEffects() {
		for (int i = UIManager.effectRoot.transform.childCount - 1; i >= 0; i--) {
			Destroy (UIManager.effectRoot.transform.GetChild (i).gameObject);
		}
	}
	private List<GameObject> uiComponents = new List<GameObject>();
	/// <summary>
	/// Writes each registered label from the current records and plays its refresh effect, 0.075 s
	/// apart, which is about 0.6 s for all eight. Each value is read when its turn comes, so a
	/// change to curDyRole partway through shows up in the later labels.
	/// </summary>
	private IEnumerator ShowUIRefreshEffect() {
		for (int i = 0; i < uiComponents.Count; i++) {
			switch(i) {
			case 0:
				this ["fightpoint"].Set (curDyRole.fightpoint);
				break;
			case 1:
				this ["name"].Set (curStRole.name);
				break;
			case 2:
				this ["atk"].Set (curDyRole.atk);
				break;
			case 3:
				this ["hit"].Set (curDyRole.hit+"%");
				break;
			case 4:
				this ["def"].Set (curDyRole.def);
				break;
			case 5:
				this ["cri"].Set (curDyRole.cri+"%");
				break;
			case 6:
				this ["hp"].Set (curDyRole.hp);
				break;
			case 7:
				this ["evd"].Set (curDyRole.evd+"%");
				break;
			}
			// The effect is anchored half the label's width to the left of its position, aligned
			// left, and sized to the label's height.
			UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width/2, 0, 0), UIRefreshEffect.Alignment.Left,uiComponents[i].GetComponent<UILabel>().height);
			yield return new WaitForSeconds(1.5f*0.05f);
		}
	}
	/// <summary>
	/// Turns the skill cameras off while the popup is open and back on in both callbacks. On
	/// confirm it unlocks roles 1 and 4 together, stamps their free-exp time, sets guns 25 and 17
	/// to level 7, and redraws whichever of the two is selected.
	/// </summary>
	public void UnlockCharacter() {
		SwitchSkillCamera (false);
		UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot,()=>{
			DyRole role1 = LocalDataService.GetDyRoleByStId(1);
			role1.unlock = true;
			role1.lastGainExpTime = DateTime.Now.ToString();
			lastGainExpTimes[3] = System.Convert.ToDateTime (role1.lastGainExpTime);
			LocalDataService.UpdateDyRole(role1);
			DyGun kelly = LocalDataService.GetDyGunByStId(25);
			kelly.level = 7;
			LocalDataService.UpdateDyGun(kelly);
			this["char1lock"].target.gameObject.SetActive (false);
			DyRole role4 = LocalDataService.GetDyRoleByStId(4);
			role4.unlock = true;
			role4.lastGainExpTime = DateTime.Now.ToString();
			lastGainExpTimes[3] = System.Convert.ToDateTime (role4.lastGainExpTime);
			LocalDataService.UpdateDyRole(role4);
			DyGun nana = LocalDataService.GetDyGunByStId(17);
			nana.level = 7;
			LocalDataService.UpdateDyGun(nana);
			this["char4lock"].target.gameObject.SetActive (false);
			curDyRole = curIndex.Equals("1") ? role1 : role4;
			ShowPropertyInfo();
			ShowEquipIcon();
			this ["propertymiddle"].target.gameObject.SetActive (true);
			this ["equipbottom"].target.gameObject.SetActive (true);
			this ["unlock"].target.gameObject.SetActive (false);
			UpdateRoleReminderIcon();
			SwitchSkillCamera (true);
		},()=>{
			SwitchSkillCamera (true);
		});
	}
	/// <summary>
	/// Works out the slot to highlight. After a drag it reads the digit at character position 5 of
	/// the centered child's name, so the page names must carry the slot number there; after
	/// SelectEquipment it uses curEquipIndex. It then lights point{n}, shows only kuang{n+1},
	/// stores the slot and re-arms drag mode.
	/// </summary>
	private void DragScrollViewCallBack() {
		int _curIndex = 0;
		if (isDrag && equipmentGridCenter.centeredObject != null) {
			_curIndex = int.Parse (equipmentGridCenter.centeredObject.name.Substring (5, 1));
		} else {
			_curIndex = curEquipIndex;
		}
		for (int i = 1; i < 5; i++) {
			if (i == _curIndex)
				this [("point" + i)].Set (new Color (1f, 0.8980392f, 0.007843138f));
			else
				this [("point" + i)].Set (new Color (129f/255f, 129f/255f,129f/255f));
		}
		for (int i = 2; i <= 5; i++) {
			this ["kuang" + i].target.gameObject.SetActive (false);
		}
		this ["kuang" + (_curIndex + 1)].target.gameObject.SetActive (true);
		this ["kuang" + (_curIndex + 1)].target.gameObject.GetComponent<TweenAlpha>().PlayForward ();
		curEquipIndex = _curIndex;
		isDrag = true;
	}
	/// <summary>
	/// AllRoles, lastGainExpTimes and maxGainExp are parallel by position in GetAllDyRoles.
	/// </summary>
	private DyRole[] AllRoles;
	private List<DateTime> lastGainExpTimes = new List<DateTime>();
	private List<int> maxGainExp = new List<int>();
	/// <summary>
	/// Credits exp earned while away: one point per full minute since lastGainExpTime, up to half
	/// the level-up exp. For example, 10 stored, 125 s elapsed and a cap of 100 gives 12, with the
	/// 5 leftover seconds carried in lastGainExpCount. A role at the cap gets a count of 0. Every
	/// role is then re-stamped with the current time and saved.
	/// </summary>
	private void InitFreeExp() {
		AllRoles = LocalDataService.GetAllDyRoles ();
		foreach (DyRole role in AllRoles) {
			lastGainExpTimes.Add (System.Convert.ToDateTime (role.lastGainExpTime));
			maxGainExp.Add (Tools.CalcRoleLevelUpExp(role.level) / 2);
		}
		for (int i = 0; i < lastGainExpTimes.Count; i++) {
			if (AllRoles [i].freeGainExp + (int)(DateTime.Now.Subtract (lastGainExpTimes [i]).TotalSeconds / 60) >= maxGainExp[i]) {
				AllRoles [i].freeGainExp = maxGainExp[i];
				AllRoles [i].lastGainExpCount = 0;
			} else {
				AllRoles [i].freeGainExp += (int)(DateTime.Now.Subtract (lastGainExpTimes [i]).TotalSeconds / 60);
				AllRoles [i].lastGainExpCount = (int)(DateTime.Now.Subtract (lastGainExpTimes [i]).TotalSeconds % 60);
			}
			AllRoles [i].lastGainExpTime = DateTime.Now.ToString ();
			LocalDataService.UpdateDyRole (AllRoles [i]);
		}
		StartCoroutine (FreeExpThread ());
	}
	/// <summary>
	/// Every second it reloads all roles, advances each seconds counter and, every 60 ticks, adds
	/// one point up to the cap recomputed from the current level. It re-stamps and saves each role
	/// each second, then refreshes the stored-exp display. It runs only while the coroutine lives.
	/// </summary>
	private IEnumerator FreeExpThread() {
		while (true) {
			yield return new WaitForSeconds (1f);
			AllRoles = LocalDataService.GetAllDyRoles ();
			for (int i = 0; i < lastGainExpTimes.Count; i++) {
				AllRoles[i].lastGainExpCount ++;
				maxGainExp [i] = Tools.CalcRoleLevelUpExp (AllRoles [i].level) / 2;
				if (AllRoles [i].lastGainExpCount >= 60) {
					AllRoles [i].lastGainExpCount = 0;
					AllRoles [i].freeGainExp ++;
					if (AllRoles [i].freeGainExp >= maxGainExp [i]) {
						AllRoles [i].freeGainExp = maxGainExp [i];
					}
				}
				AllRoles [i].lastGainExpTime = DateTime.Now.ToString ();
				LocalDataService.UpdateDyRole (AllRoles [i]);
			}
			UpdateSaveExp ();
		}
	}
	/// <summary>
	/// Reloads curDyRole from storage so the display shows the value the timer just saved. This
	/// replaces the reference that the rest of the panel uses.
	/// </summary>
	private void UpdateSaveExp() {
		curDyRole = LocalDataService.GetDyRoleByStId (curStRole.id);
		this ["saveexpBar"].Set (89 + 372 * curDyRole.freeGainExp / (Tools.CalcRoleLevelUpExp (curDyRole.level) / 2));
		this ["saveexp"].Set (curDyRole.freeGainExp + "/" + (Tools.CalcRoleLevelUpExp (curDyRole.level) / 2));
	}
	private int gainExpPrice;
	/// <summary>
	/// If the price is more than the diamonds held, it opens the diamond popup, whose confirm adds
	/// 500 diamonds. Otherwise, with stored exp above 0, it applies the exp through Tools.LevelUp,
	/// empties the store, charges the price and saves. gainExpTime is raised first so that
	/// ShowPropertyInfo then shows the doubled price. With no stored exp only the click sound
	/// plays.
	/// </summary>
	public void GainSaveExp() {
		if (gainExpPrice > UIManager.playerInfo.diamond) {
			SwitchSkillCamera (false);
			DiamondPopUpManager.OpenDiamondPopUpPanel (UIManager.uiRoot, () => {
				UIManager.playerInfo.diamond += 500;
				LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
				UIManager.currentCommonPanel.UpdateUI ();
			},()=>{
				SwitchSkillCamera (true);
			});
		} else {
            GameAudioManager.PlayBGM("ui_click");
            if (curDyRole.freeGainExp > 0) {
				curDyRole.gainExpTime++;
				bool isLevelUp = Tools.LevelUp(curDyRole.exp, curDyRole.freeGainExp, curDyRole.level, curDyRole);
				curDyRole.freeGainExp = 0;
				curDyRole.lastGainExpTime = DateTime.Now.ToString ();
				LocalDataService.UpdateDyRole (curDyRole);
				UIManager.playerInfo.diamond -= gainExpPrice;
				LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
				UIManager.currentCommonPanel.UpdateUI ();
				curRole.GetComponent<Animator>().SetTrigger("Choose");
				if(isLevelUp) {
					UIEffectManager.ShowLevelUpEffect(this.gameObject,curDyRole.level);
				}
				ShowPropertyInfo ();
				ShowEquipIcon ();
				if (isSkillPanel)
					Show3DUI ();
			}
		}
	}
	/// <summary>
	/// Both skill cameras are toggled together. Popups turn them off so the 3D poses do not show
	/// over the popup.
	/// </summary>
	public void SwitchSkillCamera (bool enabled) {
		this ["skillcamera1"].target.gameObject.SetActive (enabled);
		this ["skillcamera2"].target.gameObject.SetActive (enabled);
	}
	/// <summary>
	/// Hides this panel while the weapon panel is open. On return it reloads the role and gun
	/// records, because the equipped gun may have changed, and redraws.
	/// </summary>
	public void OpenWeaponPanel() {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive (this.gameObject, false);
		GameObject weaponPanel = WeaponUIManager.OpenWeaponPanel (UIManager.uiRoot,curIndex,()=>{
			NGUITools.SetActive(this.gameObject,true);
			UIManager.ChangePanel(this.gameObject,true);
			curStRole = LocalDataService.GetStRoleById(int.Parse(curIndex));
			curDyRole = LocalDataService.GetDyRoleByStId(curStRole.id);
			curStGun = LocalDataService.GetStGunById(curDyRole.gun_id);
			curDyGun = LocalDataService.GetDyGunByStId(curStGun.id);
			ShowPropertyInfo();
			ShowEquipIcon();
			if(isSkillPanel)
				Show3DUI();
		});
		UIManager.ChangePanel (weaponPanel, true);
	}
	/// <summary>
	/// Re-checks reminders, each open equipment page and the slot icons against the current stock
	/// and coins after coming back from the store.
	/// </summary>
	public void OnStoreBackToCharacter() {
		UpdateRoleReminderIcon ();
		for (int i = 0; i < equips.Count; i++) {
			equips [i].GetComponent<EquipmentCtrl> ().UpdateUI ();
		}
		ShowEquipIcon ();
	}
}
