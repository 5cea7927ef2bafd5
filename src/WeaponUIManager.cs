/*
 * Drives the weapon panel: a role picker, a scrolling list of that role's guns, a rotating 3D
 * model, stat labels, and the materials and prices needed to compose an unowned gun (insert a new
 * DyGun record) or upgrade an owned one. OpenWeaponPanel instantiates the prefab and calls Init,
 * which picks a role. SelectCharacter rebuilds the gun list, and its icons call back into
 * SelectGun. SelectGun resets the per-gun state, then ShowMaterial finds the matching upgrade row
 * and checks stock before ShowWeaponInfo reads that row to fill prices and buttons. Compose and
 * Upgrade spend materials, coins and optionally diamonds through LocalDataService, then reselect
 * the same gun to redraw.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Widgets are reached by name through the base class indexer, as in this["name"], and are read
/// through target or written through Set.
/// </summary>
public class WeaponUIManager : GameCtrlBase {
	/// <summary>
	/// Role index requested by OpenWeaponPanel. Init reads it once and falls back to role "1" when
	/// it is empty.
	/// </summary>
	private string outIndex = string.Empty;
	/// <summary>
	/// Role index currently shown. It is kept as a string because it is spliced into widget names
	/// such as "char2bg". It stays empty until the first SelectCharacter, which is why that method
	/// skips restoring a previous frame on its first call.
	/// </summary>
	private string curIndex = string.Empty;
	/// <summary>
	/// St objects are static table rows and Dy objects are the player's saved records. curDyGun
	/// stays null when the player does not own curStGun, and that null switches the panel between
	/// compose mode and upgrade mode.
	/// </summary>
	private StGun curStGun;
	private DyGun curDyGun;
	private StRole curStRole;
	private DyRole curDyRole;
	/// <summary>
	/// Icons created by ShowGunList, in the order returned by GetStGunsByRoleId. The tutorial at
	/// guide step 26 selects index 1.
	/// </summary>
	private List<GameObject> gunList = new List<GameObject>();
	/// <summary>
	/// Static, so GunCtrl icons can share it. ShowGunList sets it to the equipped gun, or, when
	/// nothing is equipped, to a gun whose id % 8 == 1. Compose and upgrade effects are placed on
	/// it.
	/// </summary>
	public static GunCtrl lastGun;
	/// <summary>
	/// Assigned only when an icon's id matches the role's gun_id.
	/// </summary>
	public static GunCtrl equipedGun;
	/// <summary>
	/// Written by ShowMaterial. ShowWeaponInfo reads it to decide the button pulse, and Compose and
	/// Upgrade read it to open the material popup when it is false. ShowMaterial must therefore run
	/// first.
	/// </summary>
	private bool materialIsEnough = true;
	/// <summary>
	/// Upgrade table row for the gun's next step, found by ShowMaterial. Its lookup loop stops as
	/// soon as this is non-null, so it has to be null before that search; SelectGun clears it.
	/// </summary>
	private StUpgrade stUpgrade;
	/// <summary>
	/// Ten required counts. Index i is material id i + 1, and a zero means that material is not
	/// needed.
	/// </summary>
	private List<int> materials = new List<int> ();
	private StMaterial stMaterial;
	private DyMaterial dyMaterial;
	/// <summary>
	/// Upgrade-table key: "0-0" for composing, and "0-N" for raising an owned gun to level N.
	/// </summary>
	private string action = string.Empty;
	/// <summary>
	/// Set just before a success coroutine reselects the same gun, so that SelectGun's same-id
	/// guard lets the redraw through. SelectGun clears both flags.
	/// </summary>
	private bool isCompose;
	private bool isUpgrade;
	/// <summary>
	/// Toggled by CostDiamondToAddRate. When true, an upgrade also costs ratePrice_Diamond and
	/// skips the random roll.
	/// </summary>
	private bool isCostDiamond;
	/// <summary>
	/// Coin cost of the pending compose or upgrade, set by ShowWeaponInfo.
	/// </summary>
	private int ratePrice_Coin;
	private int ratePrice_Diamond;
	/// <summary>
	/// Labels animated by ShowUIRefreshEffect. The order in which Init adds them must match that
	/// method's switch cases 0 to 5.
	/// </summary>
	private List<GameObject> uiComponents = new List<GameObject>();
	/// <summary>
	/// Each stat string is split into base, coefficient and exponent. The shown value is base +
	/// coefficient * level^exponent.
	/// </summary>
	private string[] atk;
	private string[] hit;
	private string[] cri;
	/// <summary>
	/// Numeric grade passed to Tools.CalcFightPoint: C=1, B=2, A=3, and any other grade 4.
	/// </summary>
	private float quality;
	/// <summary>
	/// Per-role multiplier for the fight point, chosen by roleId in ShowWeaponInfo.
	/// </summary>
	private float atkratio;
	/// <summary>
	/// Easing curve for the ping-pong rotation tween that SelectGun puts on the model.
	/// </summary>
	[HideInInspector] public AnimationCurve curve;

	/// <summary>
	/// Instantiates the panel prefab under parent, stores the requested role index and the close
	/// callback, then runs Init. outIndex must be set before Init, because Init reads it to pick
	/// the first role.
	/// </summary>
	public static GameObject OpenWeaponPanel(GameObject parent, string _index, Action _onClose) {
		GameObject _panel = NGUITools.AddChild (parent, Resources.Load<GameObject> ("UIPrefabs/Weapon/WeaponPanel"));
		_panel.name = "WeaponPanel";
		WeaponUIManager _manager = _panel.GetComponent<WeaponUIManager> ();
		_manager.outIndex = _index;
		_manager.onClose = _onClose;
		_manager.Init ();
		return _panel;
	}

	protected override void Init() {
		// Order matters: ShowUIRefreshEffect uses the list index to choose what to write (0 fight
		// point, 1 name, 2 attack, 3 attack speed, 4 crit, 5 hit).
		this.uiComponents.Add (this ["fightpoint"].target.gameObject);
		this.uiComponents.Add (this ["name"].target.gameObject);
		this.uiComponents.Add (this ["atk"].target.gameObject);
		this.uiComponents.Add (this ["atkspeed"].target.gameObject);
		this.uiComponents.Add (this ["cri"].target.gameObject);
		this.uiComponents.Add (this ["hit"].target.gameObject);
		if (!string.IsNullOrEmpty (this.outIndex)) {
			this.SelectCharacter (this.outIndex);
		} else {
			this.SelectCharacter ("1");
		}
		base.Init ();
	}

	/// <summary>
	/// Does nothing when index is already selected. Otherwise it restores the old role's frame
	/// sprite, loads the role's St and Dy records, starts the gun-list rebuild and moves the
	/// selection highlight to the new role's row height. index must parse as an int, or int.Parse
	/// throws.
	/// </summary>
	public void SelectCharacter(string index) {
		if (!this.curIndex.Equals (index)) {
			if (!this.curIndex.Equals (string.Empty)) {
				this ["char" + this.curIndex + "bg"].Set ("六边形蓝光框");
			}
			this.curIndex = index;
			// Reads every role from storage, so it does not depend on curDyRole being updated
			// first.
			this.UpdateRoleReminderIcon ();
			this.curStRole = LocalDataService.GetStRoleById (int.Parse (this.curIndex));
			this.curDyRole = LocalDataService.GetDyRoleByStId (this.curStRole.id);
			// curDyRole is set on the line above because the coroutine reads it synchronously
			// while building icons. Grid layout follows 0.1 s later.
			this.StartCoroutine (this.ShowGunList (int.Parse (index)));
			this ["char" + this.curIndex + "bg"].Set ("六边形白框");
			// Only the y of the chosen row's parent is taken; x stays at 221.
			this ["selectCharacterBg"].Set (new Vector3 (221f, this ["char" + this.curIndex + "bg"].target.transform.parent.localPosition.y, 0f));
			// Refreshes the lock icons of role ids 1 to 4 from their saved unlock flags.
			for (int i = 0; i < 4; i++) {
				DyRole _dyRole = LocalDataService.GetDyRoleByStId (i + 1);
				if (_dyRole.unlock) {
					this ["char" + (i + 1) + "lock"].target.gameObject.SetActive (false);
				} else {
					this ["char" + (i + 1) + "lock"].target.gameObject.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the icon grid for roleId and marks the selected and equipped icons. After a short
	/// wait it lays out the grid, scrolls to the page holding the equipped gun, and starts any
	/// pending tutorial sequence.
	/// </summary>
	private IEnumerator ShowGunList(int roleId) {
		NGUITools.DestroyChildren (this ["gunsGrid"].target.transform);
		gunList.Clear ();
		GameObject _gun = null;
		StGun[] stGuns = LocalDataService.GetStGunsByRoleId (roleId);
		for (int i = 0; i < stGuns.Length; i++) {
			_gun = GunCtrl.ShowGunIcon (this ["gunsGrid"].target.gameObject, stGuns [i], SelectGun);
			// With nothing equipped (gun_id 0), the default highlight is a gun whose id % 8 == 1,
			// for example id 1, 9 or 17. Otherwise it is the equipped gun.
			if ((this.curDyRole.gun_id == 0 && stGuns[i].id % 8 == 1) || this.curDyRole.gun_id == stGuns[i].id) {
				WeaponUIManager.lastGun = _gun.GetComponent<GunCtrl> ();
			}
			if (this.curDyRole.gun_id == stGuns[i].id) {
				WeaponUIManager.equipedGun = _gun.GetComponent<GunCtrl> ();
			}
			gunList.Add (_gun);
		}
		// Requires the loop to have assigned lastGun from this role's guns.
		WeaponUIManager.lastGun.SelectGun ();
		if (WeaponUIManager.equipedGun != null) {
			WeaponUIManager.equipedGun.EquipGun ();
		}
		// The grid is enabled and repositioned only after this wait, once the new icons exist.
		yield return new WaitForSeconds (0.1f);
		this ["gunsGrid"].target.GetComponent<UIGrid> ().enabled = true;
		this ["gunsGrid"].target.GetComponent<UIGrid> ().Reposition ();
		// Picks the scroll page from gun_id % 8. A gun_id of 0 (nothing equipped) or a remainder
		// of 1 to 6 keeps the left page, and remainders 0 and 7 use the right page. For example,
		// gun_id 10 gives 2 (left), while gun_id 15 gives 7 and gun_id 16 gives 0 (both right).
		// The values match JumpToLeftSide and JumpToRightSide.
		if (this.curDyRole.gun_id == 0 || (this.curDyRole.gun_id % 8 != 0 && this.curDyRole.gun_id % 8 < 7)) {
			this ["gunsParentPos"].Set (Vector3.zero);
			this ["gunsParentOffset"].Set (new Vector2 (445f, -305f));
		} else {
			this ["gunsParentPos"].Set (new Vector3 (-440f, 0f, 0f));
			this ["gunsParentOffset"].Set (new Vector2 (885f, -305f));
		}
		// Tutorial step 16: each guide panel's callback performs the next action. Closing the
		// first guide runs Upgrade and opens a second guide, whose callback closes this panel.
		if (UIManager.playerInfo.guidestep == 16) {
			GuideManager.OpenGuidePanel (UIManager.uiRoot, delegate {
				Upgrade ();
				GuideManager.OpenGuidePanel (UIManager.uiRoot, delegate {
					Close ();
				});
			});
		}
		// Tutorial step 26 chains three actions: select the second icon, Compose, then EquipGun.
		// It needs at least two guns in gunList.
		if (UIManager.playerInfo.guidestep == 26) {
			GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate {
				gunList[1].GetComponent<GunCtrl>().SelectGun();
				GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate {
					Compose();
					GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate {
						EquipGun();
					});
				});
			});
		}
	}

	/// <summary>
	/// Ignored when the same gun is clicked again, unless a compose or upgrade just finished.
	/// Otherwise it loads the owned record (null if not owned), replaces the 3D model with
	/// Prefabs/Weapons/Weapon{id}, resets the per-gun state and redraws.
	/// </summary>
	public void SelectGun(StGun stGun) {
		if (this.curStGun == null || this.curStGun.id != stGun.id || this.isCompose || this.isUpgrade) {
			GameAudioManager.PlayBGM ("ui_click");
			this.curStGun = stGun;
			this.curDyGun = LocalDataService.GetDyGunByStId (this.curStGun.id);
			NGUITools.DestroyChildren (this ["weaponBox"].target.transform);
			GameObject _wp = NGUITools.AddChild (this ["weaponBox"].target.gameObject, Resources.Load<GameObject> ("Prefabs/Weapons/Weapon" + stGun.id));
			// Ping-pongs the model between 30 and -70 degrees about Y over 3 seconds, eased by
			// curve.
			UIManager.AddTweenRotAnimation(_wp, new Vector3(0f, 30f, 0f), new Vector3(0f, -70f, 0f), 3f, UITweener.Style.PingPong, this.curve);
			// stUpgrade must be null before ShowMaterial, whose search loop stops once it is set.
			// The flags are cleared so the next Compose or Upgrade starts without the diamond
			// guarantee.
			this.stUpgrade = null;
			this.action = string.Empty;
			this.isCompose = false;
			this.isUpgrade = false;
			this.isCostDiamond = false;
			// ShowMaterial sets stUpgrade and materialIsEnough, and ShowWeaponInfo reads both, so
			// this order must be kept.
			this.ShowMaterial ();
			this.ShowWeaponInfo ();
		}
	}

	/// <summary>
	/// Fills the stat labels and decides which buttons are visible: compose mode when the gun is
	/// unowned, upgrade mode below level 9, and max mode at level 9. It also derives ratePrice_Coin
	/// and ratePrice_Diamond from the labels it writes.
	/// </summary>
	private void ShowWeaponInfo() {
		this.atk = this.curStGun.atk.Split (',');
		this.hit = this.curStGun.hit.Split (',');
		this.cri = this.curStGun.cri.Split (',');
		this.quality = this.curStGun.quality.Equals ("C") ? 1f : (this.curStGun.quality.Equals ("B") ? 2f : (this.curStGun.quality.Equals ("A") ? 3f : 4f));
		this.atkratio = this.curStGun.roleId == 1 ? 1.3f : (this.curStGun.roleId == 2 ? 1.9f : (this.curStGun.roleId == 3 ? 1.2f : 3.1f));
		// Runs alongside the rest of this method and reads the atk, hit, cri, quality and atkratio
		// fields just set above.
		this.StartCoroutine (this.ShowUIRefreshEffect ());
		// Unowned gun: shows the level-0 base values and the compose price. stUpgrade must be the
		// "0-0" row found by ShowMaterial.
		if (this.curDyGun == null) {
			this ["atkplus"].Set (this.atk [0]);
			this ["atkplus2"].Set (this.atk [0]);
			// Hit and crit are stored as fractions and shown as percents, so 0.85 becomes 85%.
			this ["hitplus"].Set (float.Parse (this.hit [0], CultureInfo.InvariantCulture) * 100f + "%");
			this ["criplus"].Set (float.Parse (this.cri [0], CultureInfo.InvariantCulture) * 100f + "%");
			this ["upgrades"].target.gameObject.SetActive (true);
			this ["max"].target.gameObject.SetActive (false);
			this ["needbuy"].target.gameObject.SetActive (false);
			this ["compose"].target.gameObject.SetActive (true);
			if (this.materialIsEnough) {
				this ["compose"].target.GetComponent<TweenScale> ().enabled = true;
			} else {
				this ["compose"].target.GetComponent<TweenScale> ().enabled = false;
			}
			this ["upgrade"].target.gameObject.SetActive (false);
			this ["equip"].target.gameObject.SetActive (false);
			this ["equiped"].target.gameObject.SetActive (false);
			this ["buy"].target.gameObject.SetActive (false);
			this ["noowed"].target.gameObject.SetActive (false);
			this ["composePrice"].Set (this.stUpgrade.price);
			this.ratePrice_Coin = this.stUpgrade.price;
			// Composing has no random roll, so the rate label is fixed at 100%.
			this ["rate"].Set ("当前成功率:100%");
			this ["extra"].target.gameObject.SetActive (false);
			this ["level"].Set (string.Empty);
		} else {
			// Level formula example: atk "100,20,1.5" at level 4 gives 4^1.5 = 8, so 100 + 20 * 8
			// = 260.
			this ["atkplus"].Set (float.Parse (this.atk [0], CultureInfo.InvariantCulture) + float.Parse (this.atk [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.atk [2], CultureInfo.InvariantCulture)));
			this ["atkplus2"].Set (float.Parse (this.atk [0], CultureInfo.InvariantCulture) + float.Parse (this.atk [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.atk [2], CultureInfo.InvariantCulture)));
			this ["hitplus"].Set ((float.Parse (this.hit [0], CultureInfo.InvariantCulture) + float.Parse (this.hit [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.hit [2], CultureInfo.InvariantCulture))) * 100f + "%");
			this ["criplus"].Set ((float.Parse (this.cri [0], CultureInfo.InvariantCulture) + float.Parse (this.cri [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.cri [2], CultureInfo.InvariantCulture))) * 100f + "%");
			this ["compose"].target.gameObject.SetActive (false);
			// Level 9 is the cap, so the upgrade button is hidden there.
			this ["upgrade"].target.gameObject.SetActive (this.curDyGun.level == 9 ? false : true);
			if (this.materialIsEnough) {
				this ["upgrade"].target.GetComponent<TweenScale> ().enabled = true;
			} else {
				this ["upgrade"].target.GetComponent<TweenScale> ().enabled = false;
			}
			this ["buy"].target.gameObject.SetActive (false);
			this ["noowed"].target.gameObject.SetActive (false);
			// The equip button shows only when this gun is not the role's current gun.
			this ["equip"].target.gameObject.SetActive (this.curDyRole.gun_id == this.curStGun.id ? false : true);
			this ["equiped"].target.gameObject.SetActive (false);
			if (this.curDyGun.level < 9) {
				this ["upgrades"].target.gameObject.SetActive (true);
				this ["max"].target.gameObject.SetActive (false);
				this ["needbuy"].target.gameObject.SetActive (false);
				// The price grows by a factor of 1.2 per position within a block of eight ids,
				// where position = id % 8 and a remainder of 0 is treated as 8. With a price of
				// 1000, id 11 gives 1000 * 1.2^2 = 1440, and id 16 gives 1000 * 1.2^7, about 3583
				// after truncation.
				this ["upgradePrice"].Set (this.curStGun.id % 8 != 0 ? (int)(this.stUpgrade.price * Mathf.Pow (1.2f, this.curStGun.id % 8 - 1)) : (int)(this.stUpgrade.price * Mathf.Pow (1.2f, 7))); 
				// The coin cost is read back from the label just written, so it matches the
				// displayed integer.
				this.ratePrice_Coin = int.Parse (this ["upgradePrice"].target.GetComponent<UILabel> ().text);
				// A rate of 100 needs no diamond option, so the extra panel is hidden.
				if (this.stUpgrade.rate == 100) {
					this ["extra"].target.gameObject.SetActive (false);
					this ["rate"].Set ("当前成功率:" + this.stUpgrade.rate + "%");
				} else {
					this ["extra"].target.gameObject.SetActive (true);
					// confirmBg starts hidden; CostDiamondToAddRate shows it together with the
					// guarantee.
					this ["confirmBg"].target.gameObject.SetActive (false);
					// Diamond price for a guaranteed upgrade, scaled by the same 1.2 rule as the
					// coin price.
					this ["rate100Price"].Set (this.curStGun.id % 8 != 0 ? (int)(this.stUpgrade.rate100price * Mathf.Pow (1.2f, this.curStGun.id % 8 - 1)) : (int)(this.stUpgrade.rate100price * Mathf.Pow (1.2f, 7))); 
					this.ratePrice_Diamond = int.Parse(this ["rate100Price"].target.GetComponent<UILabel> ().text);
					// CostDiamondToAddRate flips isCostDiamond rather than setting it. It turns
					// the guarantee on here only because SelectGun and OnStoreBackToWeapon reset the
					// flag to false first.
					if (this.ratePrice_Diamond <= UIManager.playerInfo.diamond) {
						this.CostDiamondToAddRate ();
					}
				}
			} else {
				// Max level: the cost area and the diamond option are hidden, and the max marker
				// is shown instead.
				this ["upgrades"].target.gameObject.SetActive (false);
				this ["max"].target.gameObject.SetActive (true);
				this ["needbuy"].target.gameObject.SetActive (false);
				this ["extra"].target.gameObject.SetActive (false);
				this ["rate"].Set ("当前成功率:" + "");
			}
			// Level 0 shows no level text.
			this ["level"].Set (this.curDyGun.level != 0 ? "强化等级:+" + this.curDyGun.level : string.Empty);
		}
		this ["atkspeedplus"].Set (this.curStGun.atkspeed);
		// Repositions the grid after ShowMaterial has toggled slot visibility.
		this ["materialGrid"].target.GetComponent<UIGrid> ().Reposition ();
	}

	/// <summary>
	/// Writes the six labels one at a time, 0.075 s apart, and plays the refresh effect on each
	/// right after its text changes. Each effect is placed at minus half the label width and sized
	/// by the label height. The fight point uses the level formula for owned guns and the level-0
	/// base values otherwise.
	/// </summary>
	private IEnumerator ShowUIRefreshEffect() {
		for (int i = 0; i < this.uiComponents.Count; i++) {
			switch (i) {
			case 0:
				this ["fightpoint"].Set (this.curDyGun != null ? Tools.CalcFightPoint (float.Parse (this.atk [0], CultureInfo.InvariantCulture) + float.Parse (this.atk [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.atk [2], CultureInfo.InvariantCulture)), this.atkratio, 0, 0, float.Parse (this.cri [0], CultureInfo.InvariantCulture) + float.Parse (this.cri [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.cri [2], CultureInfo.InvariantCulture)), float.Parse (this.hit [0], CultureInfo.InvariantCulture) + float.Parse (this.hit [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.hit [2], CultureInfo.InvariantCulture)), 0, this.quality, this.curDyGun.level) : Tools.CalcFightPoint (float.Parse (this.atk [0], CultureInfo.InvariantCulture), this.atkratio, 0, 0, float.Parse (this.cri [0], CultureInfo.InvariantCulture), float.Parse (this.hit [0], CultureInfo.InvariantCulture), 0, this.quality, 0));
				UIRefreshEffect.ShowUIRefreshEffect (this.uiComponents [i], new Vector3 (-this.uiComponents[i].GetComponent<UILabel> ().width / 2, 0f, 0f), UIRefreshEffect.Alignment.Middle, this.uiComponents[i].GetComponent<UILabel> ().height);
				break;
			case 1:
				this ["name"].Set (this.curStGun.name);
				UIRefreshEffect.ShowUIRefreshEffect (this.uiComponents [i], new Vector3 (-this.uiComponents[i].GetComponent<UILabel> ().width / 2, 0f, 0f), UIRefreshEffect.Alignment.Middle, this.uiComponents[i].GetComponent<UILabel> ().height);
				break;
			case 2:
				this ["atk"].Set (this.curDyGun != null ? (float.Parse (this.atk [0], CultureInfo.InvariantCulture) + float.Parse (this.atk [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.atk [2], CultureInfo.InvariantCulture))).ToString () : this.atk[0]);
				UIRefreshEffect.ShowUIRefreshEffect (this.uiComponents [i], new Vector3 (-this.uiComponents[i].GetComponent<UILabel> ().width / 2, 0f, 0f), UIRefreshEffect.Alignment.Left, this.uiComponents[i].GetComponent<UILabel> ().height);
				break;
			case 3:
				this ["atkspeed"].Set (this.curStGun.atkspeed);
				UIRefreshEffect.ShowUIRefreshEffect (this.uiComponents [i], new Vector3 (-this.uiComponents[i].GetComponent<UILabel> ().width / 2, 0f, 0f), UIRefreshEffect.Alignment.Left, this.uiComponents[i].GetComponent<UILabel> ().height);
				break;
			case 4:
				this ["cri"].Set (this.curDyGun != null ? (float.Parse (this.cri [0], CultureInfo.InvariantCulture) + float.Parse (this.cri [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.cri [2], CultureInfo.InvariantCulture))) * 100f + "%" : float.Parse (this.cri [0], CultureInfo.InvariantCulture) * 100f + "%");
				UIRefreshEffect.ShowUIRefreshEffect (this.uiComponents [i], new Vector3 (-this.uiComponents[i].GetComponent<UILabel> ().width / 2, 0f, 0f), UIRefreshEffect.Alignment.Left, this.uiComponents[i].GetComponent<UILabel> ().height);
				break;
			case 5:
				this ["hit"].Set (this.curDyGun != null ? (float.Parse (this.hit [0], CultureInfo.InvariantCulture) + float.Parse (this.hit [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level, float.Parse (this.hit [2], CultureInfo.InvariantCulture))) * 100f + "%" : float.Parse (this.hit [0], CultureInfo.InvariantCulture) * 100f + "%");
				UIRefreshEffect.ShowUIRefreshEffect (this.uiComponents [i], new Vector3 (-this.uiComponents[i].GetComponent<UILabel> ().width / 2, 0f, 0f), UIRefreshEffect.Alignment.Left, this.uiComponents[i].GetComponent<UILabel> ().height);
				break;
			}
			yield return new WaitForSeconds (0.075f);
		}
	}

	/// <summary>
	/// Finds the upgrade row for the gun's next step, fills up to three material slots with
	/// owned/required counts and quality frames, and sets materialIsEnough. An owned gun at level 9
	/// has no next step, so all slots are hidden.
	/// </summary>
	private void ShowMaterial() {
		StUpgrade[] stUpgrades = null;
		if (this.curDyGun == null) {
			this.action = "0-0";
			stUpgrades = LocalDataService.GetStUpgradesByAction (this.action);
			// A row applies when the gun's id appears in its comma-separated actionIDs, and the
			// first such row wins. For example, actionIDs "3,11,19" matches guns 3, 11 and 19.
			for (int i = 0; i < stUpgrades.Length; i++) {
				string[] _actionIDs = stUpgrades[i].actionIDs.Split(',');
				foreach (string _actionID in _actionIDs) {
					if (int.Parse(_actionID) == this.curStGun.id) {
						this.stUpgrade = stUpgrades[i];
						break;
					}
				}
				if (this.stUpgrade != null) {
					break;
				}
			}
		} else {
			if (this.curDyGun.level < 9) {
				this.action = "0-" + (this.curDyGun.level + 1);
				stUpgrades = LocalDataService.GetStUpgradesByAction (this.action);
				for (int i = 0; i < stUpgrades.Length; i++) {
					string[] _actionIDs = stUpgrades[i].actionIDs.Split(',');
					foreach (string _actionID in _actionIDs) {
						if (int.Parse(_actionID) == this.curStGun.id) {
							this.stUpgrade = stUpgrades[i];
							break;
						}
					}
					if (this.stUpgrade != null) {
						break;
					}
				}
			} else {
				this.stUpgrade = null;
			}
		}
		if (this.stUpgrade != null) {
			// A fresh list is built each time; the index stays tied to the material id.
			this.materials = new List<int> ();
			this.materials.Add(this.stUpgrade.material1);
			this.materials.Add(this.stUpgrade.material2);
			this.materials.Add(this.stUpgrade.material3);
			this.materials.Add(this.stUpgrade.material4);
			this.materials.Add(this.stUpgrade.material5);
			this.materials.Add(this.stUpgrade.material6);
			this.materials.Add(this.stUpgrade.material7);
			this.materials.Add(this.stUpgrade.material8);
			this.materials.Add(this.stUpgrade.material9);
			this.materials.Add(this.stUpgrade.material10);
			int _indexNum = 0;
			// Starts at true and is cleared by any shortfall found below.
			this.materialIsEnough = true;
			// _indexNum packs the needed materials into consecutive slots. With counts only at
			// indexes 1 and 3, slot 1 shows material 2 and slot 2 shows material 4.
			for (int i = 0; i < 10; i++) {
				if (this.materials [i] != 0) {
					_indexNum++;
					this.stMaterial = LocalDataService.GetStMaterialById (i + 1);
					this.dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
					this ["material" + _indexNum + "Icon"].Set ("material" + (i + 1));
					// Removes the glow added by an earlier pass (its instance name ends in
					// "(Clone)") so that repeated refreshes do not stack effects.
					Transform _effect = this ["material" + _indexNum].target.transform.FindChild ("Effect_Upgrade_Quality(Clone)");
					if (_effect != null) {
						GameObject.Destroy (_effect.gameObject);
					}
					// A missing saved record counts as owning zero. The text reads owned/required;
					// the first color tag marks a shortfall and the second a sufficient count.
					if (this.dyMaterial == null) {
						this ["material" + _indexNum + "Num"].Set ("[FF1A17FF]0[-]" + "/" + this.materials [i]);
					} else {
						if (this.dyMaterial.num < this.materials [i]) {
							this ["material" + _indexNum + "Num"].Set ("[FF1A17FF]" + this.dyMaterial.num + "[-]" + "/" + this.materials [i]);		
						} else {
							this ["material" + _indexNum + "Num"].Set ("[32FF16FF]" + this.dyMaterial.num + "[-]" + "/" + this.materials [i]);
						}
					}
					this ["material" + _indexNum + "Name"].Set (this.stMaterial.name);
					// Tints the frame by material grade D, C, B, A or S. Any other grade leaves
					// the previous tint.
					switch (this.stMaterial.quality) {
					case "D":
						this ["material" + _indexNum + "frame"].Set (Color.white);
						break;
					case "C":
						this ["material" + _indexNum + "frame"].Set (new Color (59f / 255f, 208f / 255f, 0f));
						break;
					case "B":
						this ["material" + _indexNum + "frame"].Set (new Color (0f, 171f / 255f, 1f));
						break;
					case "A":
						this ["material" + _indexNum + "frame"].Set (new Color (199f / 255f, 0f, 231f / 255f));
						break;
					case "S":
						this ["material" + _indexNum + "frame"].Set (new Color (1f, 121f / 255f, 0f));
						break;
					}
					if (this.dyMaterial == null || this.dyMaterial.num < this.materials[i]) {
						this.materialIsEnough = false;
					}
				}
			}
			// The glow is added to every filled slot, but only when all needed materials are in
			// stock.
			if (this.materialIsEnough) {
				for (int i = 0; i < _indexNum; i++) {
					GameObject _eff = NGUITools.AddChild(this ["material" + (i + 1)].target.gameObject, Resources.Load<GameObject> ("Effects/Effect_Upgrade_Quality"));
					_eff.transform.GetChild (0).localPosition = new Vector3 (15f, 13.5f, 0f);
					_eff.transform.GetChild (0).transform.localScale = new Vector3 (380f, 380f, 1f);
				}
			}
			// Shows exactly _indexNum of the three slots.
			if (_indexNum == 1) {
				this ["material1"].target.gameObject.SetActive (true);
				this ["material2"].target.gameObject.SetActive (false);
				this ["material3"].target.gameObject.SetActive (false);
			} else if (_indexNum == 2) {
				this ["material1"].target.gameObject.SetActive (true);
				this ["material2"].target.gameObject.SetActive (true);
				this ["material3"].target.gameObject.SetActive (false);
			} else if (_indexNum == 3) {
				this ["material1"].target.gameObject.SetActive (true);
				this ["material2"].target.gameObject.SetActive (true);
				this ["material3"].target.gameObject.SetActive (true);
			}
			this ["materialGrid"].target.GetComponent<UIGrid> ().Reposition ();
		} else {
			this ["material1"].target.gameObject.SetActive (false);
			this ["material2"].target.gameObject.SetActive (false);
			this ["material3"].target.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Makes curStGun the role's gun, recomputes the role's stats through Tools.CalcRoleProperty
	/// and saves. If the gun is already equipped, only the icon step runs. Finally it tells the
	/// lastGun icon to show itself as equipped.
	/// </summary>
	public void EquipGun() {
		GameAudioManager.PlayBGM ("ui_click");
		if (this.curDyRole.gun_id != this.curStGun.id) {
			this.curDyRole.gun_id = this.curStGun.id;
			this.curDyRole = Tools.CalcRoleProperty (this.curDyRole);
			LocalDataService.UpdateDyRole (this.curDyRole);
			this ["equip"].target.gameObject.SetActive (false);
			this ["equiped"].target.gameObject.SetActive (true);
		}
		WeaponUIManager.lastGun.EquipGun ();
	}

	/// <summary>
	/// Toggles the paid 100% guarantee and its confirm marker. The rate label reads 100% while the
	/// guarantee is on or the player is VIP, and stUpgrade.rate otherwise.
	/// </summary>
	public void CostDiamondToAddRate() {
		GameAudioManager.PlayBGM ("ui_click");
		this.isCostDiamond = !this.isCostDiamond;
		this ["confirmBg"].target.gameObject.SetActive (this.isCostDiamond);
		this ["rate"].Set (this.isCostDiamond || UIManager.playerInfo.vip ? "当前成功率:100%" : "当前成功率:" + this.stUpgrade.rate + "%");
	}

	/// <summary>
	/// For every unlocked role, walks its guns and shows the role's reminder icon as soon as one
	/// gun's next compose or upgrade has every material in stock and coin &gt;= the row's base
	/// price. Later guns of that role are then skipped. Icons of locked roles are left untouched.
	/// It uses locals only, so it does not disturb stUpgrade or materials.
	/// </summary>
	private void UpdateRoleReminderIcon() {
		string _action = string.Empty;
		StUpgrade _stUpgrade = null;
		List<int> _materials = new List<int> ();
		DyRole[] dyRoles = LocalDataService.GetAllDyRoles ();
		for (int i = 0; i < dyRoles.Length; i++) {
			if (dyRoles [i].unlock) {
				bool _reminderShown = false;
				StGun[] stGuns = LocalDataService.GetStGunsByRoleId (dyRoles [i].id);
				for (int j = 0; j < stGuns.Length; j++) {
					if (!_reminderShown) {
						DyGun curDyGun = LocalDataService.GetDyGunByStId (stGuns [j].id);
						StUpgrade[] stUpgrades = null;
						// Cleared for each gun, because the row search below stops once it is
						// non-null.
						_stUpgrade = null;
						if (curDyGun == null) {
							_action = "0-0";
							stUpgrades = LocalDataService.GetStUpgradesByAction (_action);
							for (int k = 0; k < stUpgrades.Length; k++) {
								string[] _actionIDs = stUpgrades[k].actionIDs.Split(',');
								foreach (string _actionID in _actionIDs) {
									if (int.Parse(_actionID) == stGuns[j].id) {
										_stUpgrade = stUpgrades[k];
										break;
									}
								}
								if (_stUpgrade != null) {
									break;
								}
							}
						} else {
							if (curDyGun.level < 9) {
								_action = "0-" + (curDyGun.level + 1);
								stUpgrades = LocalDataService.GetStUpgradesByAction (_action);
								for (int l = 0; l < stUpgrades.Length; l++) {
									string[] _actionIDs = stUpgrades[l].actionIDs.Split(',');
									foreach (string _actionID in _actionIDs) {
										if (int.Parse(_actionID) == stGuns[j].id) {
											_stUpgrade = stUpgrades[l];
											break;
										}
									}
									if (_stUpgrade != null) {
										break;
									}
								}
							} else {
								_stUpgrade = null;
							}
						}
						if (_stUpgrade != null) {
							_materials = new List<int> ();
							_materials.Add(_stUpgrade.material1);
							_materials.Add(_stUpgrade.material2);
							_materials.Add(_stUpgrade.material3);
							_materials.Add(_stUpgrade.material4);
							_materials.Add(_stUpgrade.material5);
							_materials.Add(_stUpgrade.material6);
							_materials.Add(_stUpgrade.material7);
							_materials.Add(_stUpgrade.material8);
							_materials.Add(_stUpgrade.material9);
							_materials.Add(_stUpgrade.material10);
							// The loop either breaks on the first short material, hiding the icon,
							// or reaches m == 9 with all needs met and then compares coins. For
							// example, if only index 0 is needed and in stock, indexes 1 to 8 are
							// zero and the coin check runs at m == 9.
							for (int m = 0; m < 10; m++) {
								if (_materials[m] != 0) {
									DyMaterial _dyMaterial = LocalDataService.GetDyMaterialByStId(m + 1);
									if (_dyMaterial == null || _dyMaterial.num < _materials[m]) {
										this ["char" + (i + 1) + "reminder"].target.gameObject.SetActive(false);
										break;
									}
								}
								if (m == 9) {
									if (UIManager.playerInfo.coin >= _stUpgrade.price) {
										_reminderShown = true;
										this ["char" + (i + 1) + "reminder"].target.gameObject.SetActive (true);
									} else {
										this ["char" + (i + 1) + "reminder"].target.gameObject.SetActive (false);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles the compose button. A locked role opens the unlock popup, missing materials open the
	/// material popup, a coin shortfall opens the coin popup, and otherwise OnComposeSuccess runs.
	/// Each popup first hides the 3D model with SwitchWeapon(false), and its close callback shows
	/// it again.
	/// </summary>
	public void Compose() {
		if (!this.curDyRole.unlock) {
			this.SwitchWeapon (false);
			// Confirm callback: unlocks role records 1 and 4, sets gun records 25 and 17 to level
			// 7, clears both lock icons, and sets curDyRole to role 1's record when curIndex is
			// "1" and to role 4's otherwise.
			UnlockRolePopUpManager.OpenUnlockRolePopUpPanel (UIManager.uiRoot, delegate {
				DyRole _dyRole = LocalDataService.GetDyRoleByStId(1);
				_dyRole.unlock = true;
				_dyRole.lastGainExpTime = DateTime.Now.ToString();
				LocalDataService.UpdateDyRole(_dyRole);
				DyGun _dyGun = LocalDataService.GetDyGunByStId(25);
				_dyGun.level = 7;
				LocalDataService.UpdateDyGun(_dyGun);
				this ["char1lock"].target.gameObject.SetActive(false);
				DyRole _dyRole_20004 = LocalDataService.GetDyRoleByStId(4);
				_dyRole_20004.unlock = true;
				_dyRole_20004.lastGainExpTime = DateTime.Now.ToString();
				LocalDataService.UpdateDyRole(_dyRole_20004);
				DyGun _dyGun_20017 = LocalDataService.GetDyGunByStId(17);
				_dyGun_20017.level = 7;
				LocalDataService.UpdateDyGun(_dyGun_20017);
				this ["char4lock"].target.gameObject.SetActive(false);
				this.curDyRole = this.curIndex.Equals("1") ? _dyRole : _dyRole_20004;
				this.UpdateRoleReminderIcon();
				this.SwitchWeapon(true);
			}, delegate {
				this.SwitchWeapon(true);
			});
		} else {
			if (!this.materialIsEnough) {
				this.SwitchWeapon (false);
				// Confirm callback: adds fixed amounts to all ten materials plus 10000 coins and
				// 100 diamonds, then redraws the material slots and reminders. The popup also
				// receives the action key "{id}-0", the material list, the role, 0 and the current
				// fight point.
				MaterialPopUpManager.OpenMaterialPopUpPanel (UIManager.uiRoot, delegate {
					List<int> allMaterialIds = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
					List<int> allMaterialNums = new List<int> { 10, 50, 50, 50, 50, 50, 50, 50, 50, 50 };
					for (int i = 0; i < allMaterialIds.Count; i++) {
						DyMaterial _dyMaterial = LocalDataService.GetDyMaterialByStId (allMaterialIds [i]);
						_dyMaterial.num += allMaterialNums [i];
						LocalDataService.UpdateDyMaterial (_dyMaterial);
					}
					UIManager.playerInfo.coin += 10000;
					UIManager.playerInfo.diamond += 100;
					LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
					this.ShowMaterial ();
					this.UpdateRoleReminderIcon ();
					UIManager.currentCommonPanel.UpdateUI ();
				}, delegate {
					this.SwitchWeapon(true);
				}, this.curStGun.id + "-0", this.materials, this.curDyRole, 0, int.Parse(this ["fightpoint"].target.GetComponent<UILabel>().text), true);
			} else {
				// ratePrice_Coin here is the "0-0" row's price, set by ShowWeaponInfo.
				if (UIManager.playerInfo.coin >= this.ratePrice_Coin) {
					this.StartCoroutine(this.OnComposeSuccess());
				} else {
					this.SwitchWeapon(false);
					CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, delegate {
						UIManager.playerInfo.coin += 30000;
						LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
						UIManager.currentCommonPanel.UpdateUI();
						this.UpdateRoleReminderIcon();
					}, delegate {
						this.SwitchWeapon(true);
					});
				}
			}
		}
	}

	/// <summary>
	/// Spends the listed materials and ratePrice_Coin, saves a new DyGun at level 0, plays effects,
	/// and refreshes icons and reminders. It then shows the mask for one second, sets isCompose and
	/// reselects the gun, so SelectGun finds the new record and switches the panel to upgrade mode.
	/// </summary>
	private IEnumerator OnComposeSuccess() {
		GameAudioManager.PlayBGM ("ui_compose");
		for (int i = 0; i < 10; i++) {
			if (this.materials [i] != 0) {
				this.dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
				this.dyMaterial.num -= this.materials [i];
				LocalDataService.UpdateDyMaterial (this.dyMaterial);
			}
		}
		UIManager.playerInfo.coin -= this.ratePrice_Coin;
		LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
		UIManager.currentCommonPanel.UpdateUI ();
		// Level 0 means owned but not yet upgraded; ShowWeaponInfo shows no level text for it.
		DyGun _dyGun = new DyGun ();
		_dyGun.stgun_id = this.curStGun.id;
		_dyGun.level = 0;
		LocalDataService.InsertDyGun (_dyGun);	
		this.ShowComposeEffect ();
		UIEffectManager.ShowSuccessEffect (this.gameObject, "Compose", int.Parse(this ["fightpoint"].target.GetComponent<UILabel> ().text));
		this.UpdateRoleReminderIcon ();
		foreach (GameObject gun in this.gunList) {
			gun.GetComponent<GunCtrl>().UpdateUI();
		}
		NGUITools.SetActive (this ["mask"].target.gameObject, true);
		yield return new WaitForSeconds (1f);
		NGUITools.SetActive (this ["mask"].target.gameObject, false);
		this.isCompose = true;
		this.SelectGun (this.curStGun);
	}

	/// <summary>
	/// Uses the same slot numbering as ShowMaterial, so each consume effect lands on the icon of
	/// the material it stands for. The compose effect plays on the lastGun icon.
	/// </summary>
	private void ShowComposeEffect() {
		int _indexNum = 0;
		for (int i = 0; i < 10; i++) {
			if (this.materials [i] != 0) {
				_indexNum++;
				this.StartCoroutine(UIEffectManager.ShowConsumeEffect(this ["material" + _indexNum + "Icon"].target.gameObject));
			}
		}
		this.StartCoroutine (UIEffectManager.ShowComposeEffect (WeaponUIManager.lastGun.gameObject, new Vector3(262f, 228f, 1f)));
	}

	/// <summary>
	/// Same gatekeeping as Compose, then picks a payment path. With the diamond guarantee, both
	/// currencies must cover the cost. VIP players always succeed for coins alone. Everyone else
	/// rolls against stUpgrade.rate.
	/// </summary>
	public void Upgrade() {
		if (!this.curDyRole.unlock) {
			this.SwitchWeapon (false);
			UnlockRolePopUpManager.OpenUnlockRolePopUpPanel (UIManager.uiRoot, delegate {
				DyRole _dyRole = LocalDataService.GetDyRoleByStId(1);
				_dyRole.unlock = true;
				_dyRole.lastGainExpTime = DateTime.Now.ToString();
				LocalDataService.UpdateDyRole(_dyRole);
				DyGun _dyGun = LocalDataService.GetDyGunByStId(25);
				_dyGun.level = 7;
				LocalDataService.UpdateDyGun(_dyGun);
				this ["char1lock"].target.gameObject.SetActive(false);
				DyRole _dyRole_20004 = LocalDataService.GetDyRoleByStId(4);
				_dyRole_20004.unlock = true;
				_dyRole_20004.lastGainExpTime = DateTime.Now.ToString();
				LocalDataService.UpdateDyRole(_dyRole_20004);
				DyGun _dyGun_20017 = LocalDataService.GetDyGunByStId(17);
				_dyGun_20017.level = 7;
				LocalDataService.UpdateDyGun(_dyGun_20017);
				this ["char4lock"].target.gameObject.SetActive(false);
				this.curDyRole = this.curIndex.Equals("1") ? _dyRole : _dyRole_20004;
				this.UpdateRoleReminderIcon();
				this.SwitchWeapon(true);
			}, delegate {
				this.SwitchWeapon(true);
			});
		} else {
			if (!this.materialIsEnough) {
				this.SwitchWeapon (false);
				// The popup also receives the action key "{id}-{next level}" and two fight points:
				// the current label value, and the value for level + 1 computed with the same
				// formula.
				MaterialPopUpManager.OpenMaterialPopUpPanel (UIManager.uiRoot, delegate {
					List<int> allMaterialIds = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
					List<int> allMaterialNums = new List<int> { 10, 50, 50, 50, 50, 50, 50, 50, 50, 50 };
					for (int i = 0; i < allMaterialIds.Count; i++) {
						DyMaterial _dyMaterial = LocalDataService.GetDyMaterialByStId (allMaterialIds [i]);
						_dyMaterial.num += allMaterialNums [i];
						LocalDataService.UpdateDyMaterial (_dyMaterial);
					}
					UIManager.playerInfo.coin += 10000;
					UIManager.playerInfo.diamond += 100;
					LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
					this.ShowMaterial ();
					this.UpdateRoleReminderIcon ();
					UIManager.currentCommonPanel.UpdateUI ();
				}, delegate {
					this.SwitchWeapon(true);
				}, this.curStGun.id + "-" + (this.curDyGun.level + 1), this.materials, this.curDyRole, int.Parse(this ["fightpoint"].target.GetComponent<UILabel>().text), Tools.CalcFightPoint(float.Parse (this.atk [0], CultureInfo.InvariantCulture) + float.Parse (this.atk [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level + 1, float.Parse (this.atk [2], CultureInfo.InvariantCulture)), this.atkratio, 0f, 0f, float.Parse (this.cri [0], CultureInfo.InvariantCulture) + float.Parse (this.cri [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level + 1, float.Parse (this.cri [2], CultureInfo.InvariantCulture)), float.Parse (this.hit [0], CultureInfo.InvariantCulture) + float.Parse (this.hit [1], CultureInfo.InvariantCulture) * Mathf.Pow (this.curDyGun.level + 1, float.Parse (this.hit [2], CultureInfo.InvariantCulture)), 0, this.quality, this.curDyGun.level + 1), true);
			} else {
				if (this.isCostDiamond) {
					// Both currencies are checked together. On failure, the diamond popup takes
					// priority over the coin popup.
					if (UIManager.playerInfo.coin >= this.ratePrice_Coin && UIManager.playerInfo.diamond >= this.ratePrice_Diamond) {
						this.StartCoroutine (this.OnUpgradeSuccess ());
					} else {
						if (UIManager.playerInfo.diamond < this.ratePrice_Diamond) {
							this.SwitchWeapon (false);
							DiamondPopUpManager.OpenDiamondPopUpPanel (UIManager.uiRoot, delegate {
								UIManager.playerInfo.diamond += 500;
								LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
								UIManager.currentCommonPanel.UpdateUI ();
							}, delegate {
								this.SwitchWeapon(true);
							});
						} else {
							// Reached only when diamonds suffice, so coins are below
							// ratePrice_Coin here.
							if (UIManager.playerInfo.coin <= this.ratePrice_Coin) {
								this.SwitchWeapon(false);
								CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, delegate {
									UIManager.playerInfo.coin += 30000;
									LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
									UIManager.currentCommonPanel.UpdateUI();
									this.UpdateRoleReminderIcon();
								}, delegate {
									this.SwitchWeapon(true);
								});
							}
						}
					}
				} else {
					// VIP skips the roll, matching the 100% that CostDiamondToAddRate shows for
					// VIP players.
					if (UIManager.playerInfo.vip) {
						if (UIManager.playerInfo.coin >= this.ratePrice_Coin) {
							this.StartCoroutine (this.OnUpgradeSuccess ());
						} else {
							this.SwitchWeapon(false);
							CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, delegate {
								UIManager.playerInfo.coin += 30000;
								LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
								UIManager.currentCommonPanel.UpdateUI();
								this.UpdateRoleReminderIcon();
							}, delegate {
								this.SwitchWeapon(true);
							});
						}
					} else {
						if (UIManager.playerInfo.coin >= this.ratePrice_Coin) {
							// Random.Range with int bounds excludes the maximum, so the roll is 1
							// to 100. With a rate of 70, rolls 1 to 70 succeed, a 70% chance.
							int _temp = UnityEngine.Random.Range (1, 101);
							if (_temp <= this.stUpgrade.rate) {
								this.StartCoroutine (this.OnUpgradeSuccess ());
							} else {
								this.OnFailed ();
								GameAudioManager.PlayBGM ("ui_error");
								this.StartCoroutine (UIEffectManager.ShowUpgradeFailedEffect (this.gameObject));
							}
						} else {
							this.SwitchWeapon (false);
							CoinPopUpManager.OpenCoinPopUpPanel (UIManager.uiRoot, delegate {
								UIManager.playerInfo.coin += 30000;
								LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
								UIManager.currentCommonPanel.UpdateUI ();
								this.UpdateRoleReminderIcon ();
							}, delegate {
								this.SwitchWeapon(true);
							});
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Spends the materials and coins, and diamonds only when the guarantee was on. It raises and
	/// saves the gun level, and recomputes the role's stats if this gun is equipped. It then plays
	/// effects, holds the mask for a second, and reselects the gun with isUpgrade set so the panel
	/// shows the new level's costs.
	/// </summary>
	private IEnumerator OnUpgradeSuccess() {
		GameAudioManager.PlayBGM ("ui_compose");
		for (int i = 0; i < 10; i++) {
			if (this.materials [i] != 0) {
				this.dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
				this.dyMaterial.num -= this.materials [i];
				LocalDataService.UpdateDyMaterial (this.dyMaterial);
			}
		}
		if (this.isCostDiamond) {
			UIManager.playerInfo.diamond -= this.ratePrice_Diamond;
		}
		UIManager.playerInfo.coin -= this.ratePrice_Coin;
		LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
		UIManager.currentCommonPanel.UpdateUI ();
		this.curDyGun.level += 1;
		LocalDataService.UpdateDyGun (this.curDyGun);
		// Only the equipped gun feeds the role's stats, so upgrading any other gun leaves the role
		// record alone.
		if (this.curDyRole.gun_id == this.curStGun.id) {
			this.curDyRole = Tools.CalcRoleProperty (this.curDyRole);
			LocalDataService.UpdateDyRole (this.curDyRole);
		}
		this.ShowUpgradeEffect ();
		UIEffectManager.ShowSuccessEffect (this.gameObject, "Upgrade", int.Parse(this ["fightpoint"].target.GetComponent<UILabel> ().text));
		this.UpdateRoleReminderIcon ();
		foreach (GameObject gun in this.gunList) {
			gun.GetComponent<GunCtrl>().UpdateUI();
		}
		NGUITools.SetActive (this ["mask"].target.gameObject, true);
		yield return new WaitForSeconds (1f);
		NGUITools.SetActive (this ["mask"].target.gameObject, false);
		this.isUpgrade = true;
		this.SelectGun (this.curStGun);
	}

	/// <summary>
	/// Same slot numbering as ShowMaterial for the consume effects. The star effect plays on the
	/// lastGun icon.
	/// </summary>
	private void ShowUpgradeEffect() {
		int _indexNum = 0;
		for (int i = 0; i < 10; i++) {
			if (this.materials [i] != 0) {
				_indexNum++;
				this.StartCoroutine(UIEffectManager.ShowConsumeEffect(this ["material" + _indexNum + "Icon"].target.gameObject));
			}
		}
		this.StartCoroutine(UIEffectManager.ShowUpgradeStarEffect(WeaponUIManager.lastGun.gameObject, new Vector3(350f, 310f, 1f)));
	}

	/// <summary>
	/// A failed roll still consumes the materials and ratePrice_Coin, but the gun level is
	/// unchanged. No diamonds are taken, since this path runs only without the guarantee.
	/// </summary>
	private void OnFailed() {
		for (int i = 0; i < 10; i++) {
			if (this.materials [i] != 0) {
				this.dyMaterial = LocalDataService.GetDyMaterialByStId (i + 1);
				this.dyMaterial.num -= this.materials [i];
				LocalDataService.UpdateDyMaterial (this.dyMaterial);
			}
		}
		UIManager.playerInfo.coin -= this.ratePrice_Coin;
		LocalDataService.UpdatePlayerInfo (UIManager.playerInfo);
		UIManager.currentCommonPanel.UpdateUI ();
		int _indexNum = 0;
		for (int i = 0; i < 10; i++) {
			if (this.materials [i] != 0) {
				_indexNum++;
				this.StartCoroutine(UIEffectManager.ShowConsumeEffect(this ["material" + _indexNum + "Icon"].target.gameObject));
			}
		}
	}

	/// <summary>
	/// Same scroll values that ShowGunList uses for the left page.
	/// </summary>
	public void JumpToLeftSide() {
		GameAudioManager.PlayBGM ("ui_click");
		this ["gunsParentPos"].Set (Vector3.zero);
		this ["gunsParentOffset"].Set (new Vector2 (445f, -305f));
	}

	/// <summary>
	/// Same scroll values that ShowGunList uses for the right page.
	/// </summary>
	public void JumpToRightSide() {
		GameAudioManager.PlayBGM ("ui_click");
		this ["gunsParentPos"].Set (new Vector3 (-440f, 0f, 0f));
		this ["gunsParentOffset"].Set (new Vector2 (885f, -305f));
	}

	/// <summary>
	/// Hides or shows the 3D model container. Popups hide it while they are open, and their close
	/// callbacks restore it.
	/// </summary>
	public void SwitchWeapon(bool enabled) {
		this ["weaponBox"].target.gameObject.SetActive (enabled);
	}

	/// <summary>
	/// Refresh after returning from a store. Reminders and material stock are updated first,
	/// because ShowWeaponInfo reads materialIsEnough.
	/// </summary>
	public void OnStoreBackToWeapon() {
		this.UpdateRoleReminderIcon ();
		this.ShowMaterial ();
		this.isCostDiamond = false;
		this.ShowWeaponInfo ();
	}
}
