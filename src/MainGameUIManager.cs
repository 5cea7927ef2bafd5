/*
 * Drives the in-battle panel: OpenMainGamePanel builds it from a prefab and runs Init, which wires
 * each named operate button to handlers that pass touches on to PlayerControllerBase.curPlayer.
 * Update then runs four refreshes every frame: the head highlight, the skill cooldown, the weapon
 * timer and the off-screen enemy warnings. State is shared through
 * LevelManager.Instance.playerInfo. Diamonds, coins, stamina, audio flags and character slots are
 * read and changed there, and LocalDataService.UpdatePlayerInfo is called after the spending and
 * toggle changes. Purchase dialogs set Time.timeScale to 0 and set it back to 1 in each outcome
 * callback. When guidestep is 4, a chain of coroutines unlocks the hidden combat buttons one at a
 * time.
 */
using UnityEngine;
using System.Collections;
using System;

public class MainGameUIManager : GameCtrlBase {
  

  /// <summary>
  /// Assigned in Init, so it stays null until a panel has been opened; opening another panel points
  /// it at the newer one.
  /// </summary>
  private static MainGameUIManager _instance;

  /// <summary>
  /// Indexed by character id minus 1, so valid ids are 1 to 4; for example, id 1 picks "spy01" and
  /// id 4 picks "dryad01".
  /// </summary>
  private string[] roleSpriteNames = new string[]{ "spy01", "nurse01", "lilith_6", "dryad01" };
  private DyRole dyRole;
  /// <summary>
  /// True between SelectCharacterPressStart and SelectCharacterPressEnd; while it is set,
  /// OnSelectCharacter enlarges the head under the finger.
  /// </summary>
  private bool isPress = false;
  /// <summary>
  /// Flipped on each accepted Pause call; it decides whether that call pauses or resumes.
  /// </summary>
  private bool isPause = false;
  /// <summary>
  /// Time.time of the last whole-second tick of the battle clock; InitUI seeds it, so the first
  /// tick comes one second after the panel opens.
  /// </summary>
  private float curTime = 0;
  /// <summary>
  /// Whole seconds counted by UpdateGameTime and shown through Tools.FormatSecondsToTimeString.
  /// </summary>
  private int gameTime = 0;
  /// <summary>
  /// Remaining skill cooldown in seconds. A value of 0 or less means the skill is ready; SkillClick
  /// sets it to skillAll and UpdateSkill counts it down.
  /// </summary>
  private float curSkill = 0;
  /// <summary>
  /// Full cooldown length, also used as the divisor for the mask fill: 15 seconds left gives a fill
  /// of 15 / 30 = 0.5.
  /// </summary>
  private float skillAll = 30;
  /// <summary>
  /// Filled lazily on the first UpdateSkill call, together with timeLabel, rather than in Init.
  /// </summary>
  private UISprite skillSprite;
  private UILabel timeLabel;
  /// <summary>
  /// When true, the weapon button runs a purchase instead of switching to the pack weapon;
  /// ClearWeaponIcon(type) sets it and ClearWeaponIcon() resets it.
  /// </summary>
  private bool needBuy = false;

  public static MainGameUIManager Instance { get { return _instance; } }


  public static GameObject OpenMainGamePanel(GameObject parent) {
    // NGUITools.AddChild creates the prefab under parent; the prefab must carry a
    // MainGameUIManager, or the GetComponent call below returns null.
    GameObject res = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/MainGamePanel"));
    res.name = "MainGamePanel";
    
    // Init runs here, so Instance, the button handlers and the HUD are all set before the caller
    // receives the object.
    res.GetComponent<MainGameUIManager>().Init();

    
    return res;
  }
 
  /// <summary>
  /// 初始化
  /// </summary>
  protected override void Init() {
    // The base setup runs before the keyed this["..."] lookups made by the two init calls below.
    base.Init();

    // Set before the guide check, so anything the guide coroutines start can already reach the
    // panel through Instance.
    _instance = this;
    
    //初始操作按键
    InitOperateButtons();

    //初始化界面
    InitUI();

  

    // A guidestep of 4 starts the tutorial. All five combat buttons are hidden, and the chain from
    // ShowGuideStep5 to ShowGuideStep9 turns four of them back on; the weapon button stays hidden
    // by this chain.
    if (LevelManager.Instance.playerInfo.guidestep == 4) {
      DisableOperateButtons();
      StartCoroutine(ShowGuideStep5());
    }
  }

  /// <summary>
  /// 初始化操作按键
  /// </summary>
  public void InitOperateButtons() {
    // Buttons are matched by GameObject name, and names that match no branch get no handler. Click
    // handlers take only a position. Press handlers also take a type code, and hover and slide
    // handlers also take a weight.
    UI_Container container = (this["operate"].target.gameObject).GetComponent<UI_Container>();
    foreach (UI_GameBase item in container.items) {

      if(item.name.Equals("BtnJump")) {
        item.m_click = JumpClick;
      }else if (item.name.Equals("BtnSkill2")) {
        item.m_click = SkillClick;
      }else if (item.name.Equals("BtnDash")) {
        item.m_click = SlideClick;
      }else if (item.name.Equals("BtnAttack")) {
        item.m_press = AttackNormalPress;
        item.m_hover = AttackNormalHover;
        item.m_slide = AttackNormalSlide;
      } else if (item.name.Equals("BtnSkill1")) {
        item.m_press = AttackConPress;
      }else if (item.name.Equals("BtnJoystick")) {
        item.m_press = JoystickPress;
        item.m_hover = JoystickHover;
        item.m_slide = JoystickSlide;
      } else if (item.name.Equals("BtnWeapon")) {
        item.m_click = ChangeWeaponClick;
      }else if (item.name.Equals("BtnWudi")) {
        item.m_click = ClickWuDi;
      } else if (item.name.Equals("BtnHp")) {
        item.m_click = ClickHp;
      }
     
    }

    // The weapon icon starts blank; ChangeWeaponIcon fills it in later for the active role.
    this["changeweapon"].target.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
  }

  private void ClickWuDi(Vector2 localPosition) {
    // Invincibility costs 20 diamonds and lasts 5 seconds. With 20 or more diamonds but no current
    // player, nothing is spent. After a successful purchase the diamonds are added but
    // invincibility is not applied, so the button has to be tapped again.
    if(LevelManager.Instance.playerInfo.diamond >= 20) {
      if(PlayerControllerBase.curPlayer != null) {
        LevelManager.Instance.playerInfo.diamond -= 20;
        // The deduction is saved before the effect is applied, so the spend is persisted at that
        // point.
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        PlayerControllerBase.curPlayer.WuDi(5f);//无敌5秒
      }
    }else {
      // Game time is frozen while the offer is shown. The decline callback, the purchase success
      // callback and the purchase failure callback each set timeScale back to 1.
      Time.timeScale = 0;
      string content = "钻石不足，是否花费20.00元购买300钻石送200钻石?";
      MessageBoxCtrl.ShowUp(content, () => {
        int itemId = 7;
        PurchaseManager.Purchase(itemId, () => {
          // Purchase item 7 adds 500 diamonds; for example, 12 diamonds become 512, and the result
          // is saved at once.
          LevelManager.Instance.playerInfo.diamond += 500;
          LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
          Time.timeScale = 1;
        }, () => {
          Time.timeScale = 1;
        });
      }, () => {
        Time.timeScale = 1;
      });
    }
  }

  private void ClickHp(Vector2 localPosition) {
    // Uses the same 20-diamond rule and purchase flow as ClickWuDi, but the paid effect is 100 HP
    // added to the current player.
    if (LevelManager.Instance.playerInfo.diamond >= 20) {
      if (PlayerControllerBase.curPlayer != null) {
        LevelManager.Instance.playerInfo.diamond -= 20;
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        PlayerControllerBase.curPlayer.AddHp(100);//加100血
      }
    } else {
      Time.timeScale = 0;
      string content = "钻石不足，是否花费20.00元购买300钻石送200钻石?";
      MessageBoxCtrl.ShowUp(content, () => {
        int itemId = 7;
        PurchaseManager.Purchase(itemId, () => {
          LevelManager.Instance.playerInfo.diamond += 500;
          LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
          Time.timeScale = 1;
        }, () => {
          Time.timeScale = 1;
        });
      }, () => {
        Time.timeScale = 1;
      });
    }
  }

  /// <summary>
  /// 切换武器点击
  /// </summary>
  private void ChangeWeaponClick(Vector2 localPosition) {
    // Every input handler starts with the same two guards, GameState S_Normal and CanInput;
    // failing either one drops the input silently, and that includes the inputs the guide
    // coroutines simulate.
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    if(PlayerControllerBase.curPlayer != null) {

      // Normally this equips the pack weapon. After ClearWeaponIcon(type) has set needBuy, it
      // starts purchase item 8 instead, with game time frozen until a callback runs; needBuy is
      // not reset here.
      if (!needBuy) {
        PlayerControllerBase.curPlayer.UsePackWeapon();
      } else {
        //购买
        Time.timeScale = 0;
        int itemId = 8;
        PurchaseManager.Purchase(itemId, () => {

          // A successful purchase adds 30000 coins and saves playerInfo before the gun record is
          // checked.
          LevelManager.Instance.playerInfo.coin += 30000;
          LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);

          WeaponData wd = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(LevelManager.Instance.MPlayerType);

          // The gun one static id above the current pack weapon is looked up. For example, a pack
          // WeaponId of 6 checks static id 7, and if no record exists a new one is inserted with
          // only stgun_id set.
          DyGun iGun = LocalDataService.GetDyGunByStId(wd.WeaponId + 1);
          if (iGun == null) {
            iGun = new DyGun();
            iGun.stgun_id = wd.WeaponId + 1;
            LocalDataService.InsertDyGun(iGun);
          }

          Time.timeScale = 1;
        }, () => {
          Time.timeScale = 1;
        });
      }

    }
      
  }

  /// <summary>
  /// 跳跃点击
  /// </summary>
  private void JumpClick(Vector2 localPosition) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    if(PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputJump();
    }
  }

  /// <summary>
  /// 发动技能点击
  /// </summary>
  private void SkillClick(Vector2 localPosition) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    // A tap only counts once the cooldown has run out, and the 30-second cooldown restarts only
    // when InputSkill returns true, so a refused skill costs no cooldown.
    if(curSkill <= 0) {
      if(PlayerControllerBase.curPlayer != null && PlayerControllerBase.curPlayer.InputSkill()) {
        curSkill = skillAll;
      }
    }
    
  }

  /// <summary>
  /// 滑铲点击
  /// </summary>
  private void SlideClick(Vector2 localPosition) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    if(PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputSlide();
    }
  }

  /// <summary>
  /// 普通攻击点击
  /// </summary>
  private void AttackNormalPress(Vector2 localPosition, int type) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    // Type 0 or 2 starts or continues the normal attack, and any other type cancels it; the guide
    // sends 1 to release.
    if (type == 0 || type == 2) {
      if(PlayerControllerBase.curPlayer != null) {
        PlayerControllerBase.curPlayer.InputNormalAttack();
      }
    } else {
      if(PlayerControllerBase.curPlayer != null) {
        PlayerControllerBase.curPlayer.InputNormalAttackCancel();
      }
    }
  }

  /// <summary>
  /// 普通攻击滑动
  /// </summary>
  private void AttackNormalSlide(Vector2 localPosition, float weight) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    // Each slide event issues InputNormalAttack again, and the weight argument is ignored.
    if(PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputNormalAttack();
    }
  }

  /// <summary>
  /// 普通攻击滑动
  /// </summary>
  private void AttackNormalHover(Vector2 localPosition, float weight) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    // A hover event re-issues the attack in the same way as a slide; neither of these paths sends
    // a cancel.
    if(PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputNormalAttack();
    }

  }

  /// <summary>
  /// 特殊攻击点击
  /// </summary>
  private void AttackConPress(Vector2 localPosition, int type) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    // Only types 0 and 2 trigger the special attack. Other types do nothing, since there is no
    // matching cancel call, so ShowGuideStep8's type-1 call has no effect.
    if ((type == 0 || type == 2) && PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputConAttack();
    }
  }

  /// <summary>
  /// 摇杆点击
  /// </summary>
  private void JoystickPress(Vector2 position, int type) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }

    // For types 0 and 2 the position is passed on unchanged as the joystick vector. Any other type
    // sends Vector2.zero, so the position passed with a release is discarded.
    if (type == 0 || type == 2) {
      if(PlayerControllerBase.curPlayer != null) {
        PlayerControllerBase.curPlayer.InputJoystick(position);
      }
    } else {
      if(PlayerControllerBase.curPlayer != null) {
        PlayerControllerBase.curPlayer.InputJoystick(Vector2.zero);
      }
    }
  }

  /// <summary>
  /// 摇杆滑动
  /// </summary>
  private void JoystickHover(Vector2 position, float weight) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }
    // A hover passes the position straight through as the joystick vector, and the weight is
    // ignored.
    if(PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputJoystick(position);
    }
  }

  /// <summary>
  /// 摇杆移动
  /// </summary>
  private void JoystickSlide(Vector2 position, float weight) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal) {
      return;
    }

    if (!LevelManager.Instance.CanInput) {
      return;
    }
    // A slide behaves the same as a hover, updating the joystick vector on every movement event.
    if(PlayerControllerBase.curPlayer != null) {
      PlayerControllerBase.curPlayer.InputJoystick(position);
    }
  }

  /// <summary>
  /// 初始化战斗界面
  /// </summary>
  private void InitUI() {
    // Sets the baseline for the first one-second tick of the battle clock.
    curTime = Time.time;

    // The order here matters: ShowCharacterHead sets dyRole, then ShowSkillAndAttackUI reloads it
    // for slot 1, and UpdateHp needs curPlayer to already exist.
    ShowCharacterHead();
    ShowSkillAndAttackUI();

    UpdateHp();
    UpdateEnergy();

    // Runs for as long as this behaviour runs coroutines, since its loop never exits.
    StartCoroutine(UpdateGameTime());
  }

  /// <summary>
  /// 显示玩家头像
  /// </summary>
  private void ShowCharacterHead() {
    // Slot ids -1 and 0 both mean empty. An empty slot 1 is left as it is in the prefab, while
    // empty slots 2 to 4 have their head objects hidden.
    if (LevelManager.Instance.playerInfo.character1id != -1 && LevelManager.Instance.playerInfo.character1id != 0) {
      this["head1icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character1id - 1]);

      // The level and name come from the dynamic and static role records keyed by the same id.
      dyRole = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id);
      this["level1"].Set(dyRole.level);
      this["name"].Set(LocalDataService.GetStRoleById(LevelManager.Instance.playerInfo.character1id).name);
    }

    if (LevelManager.Instance.playerInfo.character2id != -1 && LevelManager.Instance.playerInfo.character2id != 0) {
      this["head2icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character2id - 1]);
    } else {
      this["head2"].target.gameObject.SetActive(false);
    }
    if (LevelManager.Instance.playerInfo.character3id != -1 && LevelManager.Instance.playerInfo.character3id != 0) {
      this["head3icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character3id - 1]);
    } else {
      this["head3"].target.gameObject.SetActive(false);
    }
    if (LevelManager.Instance.playerInfo.character4id != -1 && LevelManager.Instance.playerInfo.character4id != 0) {
      this["head4icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character4id - 1]);
    } else {
      this["head4"].target.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// 显示技能和攻击图标
  /// </summary>
  private void ShowSkillAndAttackUI() {
    // Assumes slot 1 holds a role with a DyRole record. Sprite names are built from its st_id; for
    // example, st_id 3 gives "skill3_1", "skill3_2" and "attack_" followed by the static role's
    // enname.
    dyRole = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id);

    this["skill1"].Set("skill" + dyRole.st_id + "_1");
    this["skill2"].Set("skill" + dyRole.st_id + "_2");

    this["attack"].Set("attack_" + LocalDataService.GetStRoleById(dyRole.st_id).enname);

    // Sizes the attack sprite to its native dimensions, since its sprite changes with the role.
    this["attack"].target.GetComponent<UISprite>().MakePixelPerfect();
  }

  /// <summary>
  /// 更新血条
  /// </summary>
  public void UpdateHp() {
    // The bar refreshes only in the normal or paused state; in any other state the call does
    // nothing.
    if (LevelManager.Instance.GameState !=  Game_State_Enum.S_Normal && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
      return;
    }

    // Negative HP is shown as 0. The bar's x position is 221 + 427 × (1 − cur / max). For max 1000
    // and cur 250 that gives 221 + 320.25 = 541.25; full HP gives 221 and zero HP gives 648. The
    // float cast keeps the ratio from being integer-divided.
    int curhp = PlayerControllerBase.curPlayer.DataHp > 0 ? PlayerControllerBase.curPlayer.DataHp : 0;

    this["curhp"].Set(curhp);
    this["maxhp"].Set("/" + PlayerControllerBase.curPlayer.DataMaxHp);

    this["hp"].Set(new Vector2(221 + 427 * (1 - (float)curhp / PlayerControllerBase.curPlayer.DataMaxHp), 0));

  }

  /// <summary>
  /// Shows or hides the boss bar, but only in the normal or paused state.
  /// </summary>
  public void SwitchBossHp(bool state) {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
      return;
    }

    this["boss"].target.gameObject.SetActive(state);
  }

  public void UpdateBossHp() {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
      return;
    }

    int curhp = LevelManager.Instance.BossData.DataHp > 0 ? LevelManager.Instance.BossData.DataHp : 0;

    // The percentage is rounded to a whole number: 333 of 1000 gives 33.3, which rounds to 33 and
    // is shown as "33%".
    this["bosshprate"].Set(Mathf.Round((float)curhp / LevelManager.Instance.BossData.DataMaxHp * 100) + "%");

    // Uses the same offset formula as the player bar: 221 at full HP and 648 at zero.
    this["bosshp"].Set(new Vector2(221 + 427 * (1 - (float)curhp / LevelManager.Instance.BossData.DataMaxHp), 0));
    
    // The boss bar hides itself once HP reaches zero.
    if(curhp <= 0) {
      SwitchBossHp(false);
    }
  }



  /// <summary>
  /// 更新能量
  /// </summary>
  public void UpdateEnergy() {
    // Always places the energy bar at the same fixed position; no energy value is read.
    this["energy"].Set(new Vector2(220, 0));
  }

  /// <summary>
  /// 更新战斗时间
  /// </summary>
  IEnumerator UpdateGameTime() {
    while (true) {
  
      // Checked at the end of every frame. Time.time does not advance while timeScale is 0, so the
      // clock stops during purchase dialogs. Resetting curTime to the current time drops any
      // overshoot, so a hitch of several seconds still adds only 1.
      if (Time.time - curTime >= 1) {
        curTime = Time.time;
        gameTime++;
        this["time"].Set(Tools.FormatSecondsToTimeString(gameTime));
      }

      yield return new WaitForEndOfFrame();
    }
  }

  /// <summary>
  /// 人物头像点击
  /// </summary>
  public void SelectCharacterPressStart() {
    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
      return;
    }

    // Only the press start checks the game state; the release in SelectCharacterPressEnd does not.
    isPress = true;
  }

  /// <summary>
  /// 人物头像点击
  /// </summary>
  public void SelectCharacterPressEnd() {
    // The collider name of UICamera's last hit is treated as a head key; names that match no case
    // still reach ChangePeople's refresh of slot 1.
    if (isPress && UICamera.lastHit.collider != null) {
      ChangePeople(UICamera.lastHit.collider.name);
    }
    isPress = false;
  }

  /// <summary>
  /// 换人
  /// </summary>
  /// <param name="playerType"></param>
  public void ChangePeople(Player_Type_Enum playerType) {
    // Finds which of slots 2 to 4 holds the given role. If none does, headStr stays empty, the
    // switch takes its default branch, and only the slot-1 UI is refreshed.
    string headStr = string.Empty;
    if (((int)playerType) == LevelManager.Instance.playerInfo.character2id) {
      headStr = "head2";
    } else if (((int)playerType) == LevelManager.Instance.playerInfo.character3id) {
      headStr = "head3";
    } else if (((int)playerType) == LevelManager.Instance.playerInfo.character4id) {
      headStr = "head4";
    }
    ChangePeople(headStr);
  }

  /// <summary>
  /// 换人
  /// </summary>
  public void ChangePeople(string head) {
    // temp keeps the outgoing slot-1 id for the swap. The swap happens only when
    // LevelManager.ChangePeople returns true; for example, with slot1 = 1 and slot2 = 3, picking
    // head2 leaves slot1 = 3 and slot2 = 1, and head2 then shows "spy01".
    int temp = 0;
    temp = LevelManager.Instance.playerInfo.character1id;

    switch (head) {
      case "head2":
        if (LevelManager.Instance.ChangePeople((Player_Type_Enum)LevelManager.Instance.playerInfo.character2id)) {
          LevelManager.Instance.playerInfo.character1id = LevelManager.Instance.playerInfo.character2id;
          LevelManager.Instance.playerInfo.character2id = temp;
          this["head2icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character2id - 1]);
        }
        break;
      case "head3":
        if (LevelManager.Instance.ChangePeople((Player_Type_Enum)LevelManager.Instance.playerInfo.character3id)) {
          LevelManager.Instance.playerInfo.character1id = LevelManager.Instance.playerInfo.character3id;
          LevelManager.Instance.playerInfo.character3id = temp;
          this["head3icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character3id - 1]);
        }
        break;
      case "head4":
        if (LevelManager.Instance.ChangePeople((Player_Type_Enum)LevelManager.Instance.playerInfo.character4id)) {
          LevelManager.Instance.playerInfo.character1id = LevelManager.Instance.playerInfo.character4id;
          LevelManager.Instance.playerInfo.character4id = temp;
          this["head4icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character4id - 1]);
        }
        break;
      default:
        break;
    }

    // The header refresh runs after every call, whether or not a swap happened; it requires slot 1
    // to hold an id from 1 to 4.
    this["head1icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character1id - 1]);

    dyRole = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id);
    this["level1"].Set(dyRole.level);
    this["name"].Set(LocalDataService.GetStRoleById(LevelManager.Instance.playerInfo.character1id).name);

    // The weapon index wraps into the range 0 to 7: a gun_id of 10 gives 9 % 8 = 1. The swapped
    // slot ids are not saved here.
    PlayerControllerBase.curPlayer.ChangeWeapon((dyRole.gun_id - 1) % 8);

    ShowSkillAndAttackUI();

    // Runs after the role change, so the bar shows the new role's HP.
    UpdateHp();

  }

  /// <summary>
  /// 选择人物相关操作
  /// </summary>
  private void OnSelectCharacter() {
    // Called every frame. While a press rests over head2, head3 or head4, that head is scaled to
    // 1.2 with alpha 0.75 and the other two are set to scale 1 with alpha 0.5. In every other case
    // all three are set to the resting look, and head1 is never changed. The collider name doubles
    // as the this[...] key.
    if (isPress) {
      if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.name.StartsWith("head") && !UICamera.lastHit.collider.name.Equals("head1")) {
        this[UICamera.lastHit.collider.name].target.transform.localScale = Vector3.one * 1.2f;
        this[UICamera.lastHit.collider.name].target.GetComponent<UIPanel>().alpha = 0.75f;

        switch (UICamera.lastHit.collider.name) {
          case "head2":
            this["head3"].target.transform.localScale = Vector3.one;
            this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
            this["head4"].target.transform.localScale = Vector3.one;
            this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
            break;
          case "head3":
            this["head2"].target.transform.localScale = Vector3.one;
            this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
            this["head4"].target.transform.localScale = Vector3.one;
            this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
            break;
          case "head4":
            this["head2"].target.transform.localScale = Vector3.one;
            this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
            this["head3"].target.transform.localScale = Vector3.one;
            this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
            break;

        }
      } else {
        this["head2"].target.transform.localScale = Vector3.one;
        this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
        this["head3"].target.transform.localScale = Vector3.one;
        this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
        this["head4"].target.transform.localScale = Vector3.one;
        this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
      }
    } else {
      this["head2"].target.transform.localScale = Vector3.one;
      this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
      this["head3"].target.transform.localScale = Vector3.one;
      this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
      this["head4"].target.transform.localScale = Vector3.one;
      this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
    }
  }

  /// <summary>
  /// 更新
  /// </summary>
  void Update() {
    OnSelectCharacter();
    UpdateSkill();
    ShowWeaponLeftTime();
    ShowWarning();
  }

  /// <summary>
  /// 更新技能冷却
  /// </summary>
  private void UpdateSkill() {
    // The sprite and label are cached on the first frame, and the null checks are not repeated
    // after that.
    if (skillSprite == null) {
      skillSprite = this["mask"].target.gameObject.GetComponent<UISprite>();
    }

    if(timeLabel == null) {
      timeLabel = this["timelabel"].target.gameObject.GetComponent<UILabel>();
    }

    // The cooldown counts down by deltaTime, and the mask fill goes from 1 toward 0. The label
    // truncates the value, so 12.7 is shown as "12". Once the cooldown reaches 0 or below, only
    // the label is cleared.
    if (curSkill > 0) {
      curSkill -= Time.deltaTime;
      skillSprite.fillAmount = curSkill / skillAll;
      timeLabel.text = ((int)curSkill).ToString();
    } else {
      timeLabel.text = string.Empty;
    }
  }

  /// <summary>
  /// 暂停
  /// </summary>
  public void Pause() {
    // The click sound plays even when the state check below rejects the call.
    GameAudioManager.PlayBGM("ui_click");

    if (LevelManager.Instance.GameState != Game_State_Enum.S_Normal && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
      return;
    }

    // Passing an empty name toggles nothing; it only saves playerInfo and reapplies the audio
    // lock, the music volume and the toggle positions.
    SwitchMusicOrSound(string.Empty);

    isPause = !isPause;
    this["pause"].target.gameObject.SetActive(isPause);
    // The scale tween is rewound every time; it is played forward only on the pause path.
    this["pause"].target.GetComponent<TweenScale>().ResetToBeginning();

    if (isPause) {
      this["pause"].target.GetComponent<TweenScale>().PlayForward();

      LevelManager.Instance.PauseGame();

      // Each pause also calls the current Android activity's "Pause" method through the Unity
      // player class.
      using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
        using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
          jo.Call("Pause");
        }
      }
    } else {
      // The resume path hides the panel without playing the tween.
      LevelManager.Instance.ResumeGame();
    }
  }

  /// <summary>
  /// 返回菜单
  /// </summary>
  public void BackToMenu() {
    GameAudioManager.PlayBGM("ui_click");
    // Time.timeScale is global and persists across scenes, so it is reset to 1 before loading in
    // case a pause or a purchase dialog left it at 0.
    Time.timeScale = 1;
    Loading.NextScene = "UI";
    Loading.EnterLoadingScene();
  }

  /// <summary>
  /// 重新开始
  /// </summary>
  public void Restart() {
    GameAudioManager.PlayBGM("ui_click");

    // VIP status is read from UIManager.playerInfo, but the 9 stamina is deducted from
    // LevelManager's copy in both cases, so a VIP is charged too.
    if(!UIManager.playerInfo.vip && LevelManager.Instance.playerInfo.sp < 9) {
      MessageBoxCtrl.ShowUp("体力不足!");
      return;
    }

    LevelManager.Instance.playerInfo.sp -= 9;
    LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);

    Time.timeScale = 1;
    Loading.NextScene = "Shooting2D";
    Loading.EnterLoadingScene();

  }

  #region 音乐音效开启关闭
    /// <summary>
    /// 开关背景音乐
    /// </summary>
    public void SwitchMusicOrSound(string name) {
    GameAudioManager.PlayBGM("ui_click");

    // "Music" or "Sound" toggles the matching flag, and any other name only reapplies the current
    // settings; playerInfo is saved on every call.
    switch (name) {
            case "Music":
                LevelManager.Instance.playerInfo.music = !LevelManager.Instance.playerInfo.music;
                break;
            case "Sound":
                LevelManager.Instance.playerInfo.sound = !LevelManager.Instance.playerInfo.sound;
                break;
            default: break;
        }
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
    // The sound lock is the inverse of the sound flag. Music is applied through UpdateBGMVolume,
    // which reads state not visible in this code.
    GameAudioManager.SoundLock = !LevelManager.Instance.playerInfo.sound;
    GameAudioManager.UpdateBGMVolume();

    // Each toggle knob sits at x = 115 when on and x = −3 when off.
    this["music"].Set(LevelManager.Instance.playerInfo.music ? new Vector3(115, 0, 0) : new Vector3(-3, 0, 0));
    this["sound"].Set(LevelManager.Instance.playerInfo.sound ? new Vector3(115, 0, 0) : new Vector3(-3, 0, 0));
    }

    #endregion

    /// <summary>
    /// 改变武器按钮
    /// </summary>
    /// <param name="type"></param>
    public void ChangeWeaponIcon(Player_Type_Enum type) {
    // Ignored unless the type is the active role. Each of the four listed types has its own icon,
    // and any other type blanks the icon.
    if (LevelManager.Instance.MPlayerType == type) {
    string weaponIconName = string.Empty;
      if (type == Player_Type_Enum.player_type_Kelly) {
      weaponIconName = "weapon31";
      } else if (type == Player_Type_Enum.player_type_Lilith) {
      weaponIconName = "weapon7";
      } else if (type == Player_Type_Enum.player_type_Nana) {
      weaponIconName = "weapon23";
      } else if (type == Player_Type_Enum.player_type_Hanano) {
      weaponIconName = "weapon15";
      }

      if (this["changeweapon"].target != null) {
        this["changeweapon"].target.gameObject.GetComponent<UISprite>().spriteName = weaponIconName;
      }
    }
  }

  /// <summary>
  /// 换武器时清空
  /// </summary>
  /// <param name="type"></param>
  public void ClearWeaponIcon(Player_Type_Enum type) {
    // Marks the active role's weapon as needing purchase and shows the buy marker; the icon itself
    // is left untouched.
    if(LevelManager.Instance.MPlayerType == type) {
      needBuy = true;
      this["buy"].target.gameObject.SetActive(needBuy);
    }
  }

  /// <summary>
  /// 换武器时清空
  /// </summary>
  public void ClearWeaponIcon() {
    // Blanks the icon and resets needBuy, so the weapon button switches weapons again.
    this["changeweapon"].target.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
    needBuy = false;
    this["buy"].target.gameObject.SetActive(needBuy);
  }


  /// <summary>
  /// 显示武器剩余时间
  /// </summary>
  public void ShowWeaponLeftTime() {

    // Skipped in custom mode on level 1 while guidestep is 20 or below, so the indicators keep
    // whatever state they had.
    if(LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs && LevelManager.Instance.MCurrentLevel == 1 && LevelManager.Instance.playerInfo.guidestep <= 20) {
      return;
    }

    WeaponData wd = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(LevelManager.Instance.MPlayerType);

    // For weapons that need checking, NowWhere 1 shows the equipped marker, the effect and
    // PackTime; any other value shows the buy marker and UseTime. Seconds are truncated and
    // padded, so 7.9 becomes "00:07" and 42.3 becomes "00:42".
    if (wd.NeedCheck) {
      this["equipTime"].target.gameObject.SetActive(true);

      if(wd.NowWhere == 1) {
        this["equip"].target.gameObject.SetActive(true);
        this["buy"].target.gameObject.SetActive(false);
        this["effect"].target.gameObject.SetActive(true);
        this["equipTime"].Set(wd.PackTime >= 10 ? ("00:" + (int)wd.PackTime) : ("00:0" + (int)wd.PackTime));

      } else {
        this["equip"].target.gameObject.SetActive(false);
        this["buy"].target.gameObject.SetActive(true);
        this["effect"].target.gameObject.SetActive(false);
        this["equipTime"].Set(wd.UseTime >= 10 ? ("00:" + (int)wd.UseTime) : ("00:0" + (int)wd.UseTime));
      }

    } else {

      // For weapons that don't need checking, all four indicators are hidden every frame.
      this["equip"].target.gameObject.SetActive(false);
      this["buy"].target.gameObject.SetActive(false);
      this["equipTime"].target.gameObject.SetActive(false);
      this["effect"].target.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// 更新左上角关卡显示
  /// </summary>
  /// <param name="level"></param>
  /// <param name="type"></param>
  public void UpdateLevelLabel(int level, PLAY_MODE_ENUM type) {
    // Endless mode shows a wave label; every other mode shows a level label.
    if(type == PLAY_MODE_ENUM.play_mode_endless) {
      this["levellabel"].target.gameObject.GetComponent<UILabel>().text = "第" + level + "波";
    } else {
      this["levellabel"].target.gameObject.GetComponent<UILabel>().text = "第" + level + "关";
    }
  }

  /// <summary>
  /// 显示波数信息
  /// </summary>
  public void ShowRoundInfo() {
    // Every round except the last shows the round banner with sprite "com_" plus the round number
    // and starts its tweens; each TweenPosition child must also carry a TweenColor.
    if (LevelManager.Instance.currentBoCount != LevelManager.Instance.allBoCount) {
      this["round"].target.gameObject.SetActive(true);
      this["round"].target.transform.FindChild("RoundNum").GetComponent<UISprite>().spriteName = "com_" + LevelManager.Instance.currentBoCount;

      TweenPosition[] tws = this["round"].target.GetComponentsInChildren<TweenPosition>();
      foreach (TweenPosition item in tws) {
        item.PlayForward();
        item.GetComponent<TweenColor>().PlayForward();
      }
    } else {
      // The last round shows the final banner instead. On level 2 of custom mode at guidestep 23
      // in the normal state, it also opens guide step 24.
      this["final"].target.gameObject.SetActive(true);

      if(LevelManager.Instance.playerInfo.guidestep == 23 && LevelManager.Instance.GameState == Game_State_Enum.S_Normal
      && LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs && LevelManager.Instance.MCurrentLevel == 2) {
        ShowGuideStep24();
      }

    }
  }

  /// <summary>
  /// Begins a two-second delay before the banner is hidden.
  /// </summary>
  public void OnRoundAnimationFinished() {
    StartCoroutine(OnRoundAnimationFinishedYield());
  }

  /// <summary>
  /// 波信息动画结束
  /// </summary>
  public IEnumerator OnRoundAnimationFinishedYield() {
    // WaitForSeconds uses scaled time, so a pause started during these two seconds holds the
    // banner on screen longer.
    yield return new WaitForSeconds(2);

    // The round banner is checked first, so when both banners are active only that one is reset
    // and hidden.
    if (this["round"].target.gameObject.activeSelf) {

      TweenPosition[] tws = this["round"].target.GetComponentsInChildren<TweenPosition>();
      foreach (TweenPosition item in tws) {
        item.ResetToBeginning();
        item.GetComponent<TweenColor>().ResetToBeginning();
        // The round sprites have their alpha set back to 1 so the next showing starts opaque; the
        // final banner's children get no alpha reset.
        item.GetComponent<UISprite>().alpha = 1;
      }

      this["round"].target.gameObject.SetActive(false);

    }else if (this["final"].target.gameObject.activeSelf) {
      
      TweenPosition[] tws = this["final"].target.GetComponentsInChildren<TweenPosition>();
      foreach (TweenPosition item in tws) {
        item.ResetToBeginning();
        item.GetComponent<TweenColor>().ResetToBeginning();
      }

      this["final"].target.gameObject.SetActive(false);
    }
  }


  /// <summary>
  /// 设置Boss名字
  /// </summary>
  /// <param name="name"></param>
  public void ChangeBossName(string name) {
    this["namelabel"].target.gameObject.GetComponent<UILabel>().text = name;
  }

  /// <summary>
  /// 显示BUFF图标
  /// </summary>
  public void ShowBuffIcon() {

    int activeBuffCount = 0;

    // Walks buff enum values 0..9 and gives the next free slot b(activeBuffCount+1) the icon; only
    // an active buff keeps it, by moving activeBuffCount on, so the active buffs fill
    // b1..b(activeBuffCount) in enum order.
    for (int i = 0; i < 10; i++) {
      
      Buff_Type_Enum type = (Buff_Type_Enum)i;

      // A value above 0 counts as an active buff; the lookup is indexed by buff type.
      float data = LevelManager.Instance.MWeaponBackpack[type];

      // Children named "b1" to "b10" must exist under the buffs object. An inactive buff's icon is
      // written into the slot and then overwritten by the next buff.
      UISprite spirte = this["buffs"].target.gameObject.transform.Find("b" + (activeBuffCount + 1)).gameObject.GetComponent<UISprite>();

      string spriteName = string.Empty;
      // Each buff type has its own fixed sprite, and unlisted values give an empty name.
      if(type == Buff_Type_Enum.E_Accuracy) {
        spriteName = "buff4";
      }else if(type == Buff_Type_Enum.E_ChrisLee) {
        spriteName = "buff2";
      }else if (type == Buff_Type_Enum.E_Coin) {
        spriteName = "buff3";
      }else if(type == Buff_Type_Enum.E_Crazy) {
        spriteName = "buff8";
      }else if(type == Buff_Type_Enum.E_Dodge) {
        spriteName = "buff1";
      }else if(type == Buff_Type_Enum.E_Exp) {
        spriteName = "buff10";
      }else if (type == Buff_Type_Enum.E_HP) {
        spriteName = "buff5";
      }else if(type == Buff_Type_Enum.E_LuckStar) {
        spriteName = "buff7";
      }else if (type == Buff_Type_Enum.E_Oppose) {
        spriteName = "buff6";
      }else if(type == Buff_Type_Enum.E_Vulnerability) {
        spriteName = "buff9";
      }
      spirte.spriteName = spriteName;

      
      
      if(data > 0) {
        activeBuffCount++;
      }
    }

    // Slots b1..b(activeBuffCount) are shown, the rest hidden: with activeBuffCount=3, b1, b2 and
    // b3 are visible.
    for (int i = 0; i <= 9; i++) {
      UISprite spirte = this["buffs"].target.gameObject.transform.Find("b" + (i + 1)).gameObject.GetComponent<UISprite>();
      if (i < activeBuffCount) {
        spirte.gameObject.SetActive(true);
      } else {
        spirte.gameObject.SetActive(false);
      }
    }

  }

  /// <summary>
  /// 显示警告
  /// </summary>
  public void ShowWarning() {
    bool showLeftWarning = false;
    bool showRightWarning = false;

    // Checked every frame against every enemy. With the camera at x = 10, an enemy at x = 3 gives
    // 7, which is at least 6.5, so the left arrow lights; an enemy at x = 17 gives −7 and lights
    // the right arrow, and both can be on at once.
    foreach (EnemyAIData item in LevelManager.Instance.enemys) {
      if (Camera.main.transform.position.x - item.transform.position.x >= 6.5f) {
        showLeftWarning = true;
      }
      if (Camera.main.transform.position.x - item.transform.position.x <= -6.5f) {
        showRightWarning = true;
      }
    }

    this["leftWarning"].target.gameObject.SetActive(showLeftWarning);
    this["rightWarning"].target.gameObject.SetActive(showRightWarning);

  }

  /// <summary>
  /// 禁用操作按钮
  /// </summary>
  private void DisableOperateButtons() {
    // Hides all five combat buttons; the guide steps later reveal attackBtn, spattackBtn, dashBtn
    // and skillBtn in that order.
    this["attackBtn"].target.gameObject.SetActive(false);
    this["spattackBtn"].target.gameObject.SetActive(false);
    this["dashBtn"].target.gameObject.SetActive(false);
    this["skillBtn"].target.gameObject.SetActive(false);
    this["weaponBtn"].target.gameObject.SetActive(false);
  }

  /// <summary>
  /// 显示摇杆引导
  /// </summary>
  public IEnumerator ShowGuideStep5() {
    // WaitForSeconds uses scaled time. The guide panel opens under "UI Root", and its callback
    // resumes the game and simulates pushing the joystick right with type 0.
    yield return new WaitForSeconds(0.5f);
    LevelManager.Instance.PauseGame();
    GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () => {
      LevelManager.Instance.ResumeGame();
      JoystickPress(new Vector2(1, 0), 0);
      StartCoroutine(ShowGuideStep6());

    });
  }

  /// <summary>
  /// 显示普通攻击引导
  /// </summary>
  public IEnumerator ShowGuideStep6() {
    yield return new WaitForSeconds(0.5f);

    // Type 1 makes JoystickPress send Vector2.zero, so the passed position is ignored and the
    // joystick is released.
    JoystickPress(new Vector2(-546, -376), 1);
    yield return new WaitForSeconds(0.25f);
    this["attackBtn"].target.gameObject.SetActive(true);

    LevelManager.Instance.PauseGame();
    GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () => {
      LevelManager.Instance.ResumeGame();
      // Simulates starting a normal attack after the guide is closed; ShowGuideStep7 cancels it
      // 1.5 seconds later with type 1.
      AttackNormalPress(new Vector2(1710, 155.9f), 0);
      StartCoroutine(ShowGuideStep7());
    });
  }

  /// <summary>
  /// 显示特殊攻击引导
  /// </summary>
  public IEnumerator ShowGuideStep7() {
    yield return new WaitForSeconds(1.5f);
    AttackNormalPress(new Vector2(0, 0), 1);
    this["spattackBtn"].target.gameObject.SetActive(true);

    LevelManager.Instance.PauseGame();
    GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () => {
      LevelManager.Instance.ResumeGame();
      // Starts the special attack. Step 8's later call with type 1 is ignored by AttackConPress.
      AttackConPress(new Vector2(523, -376), 0);

      StartCoroutine(ShowGuideStep8());
    });
  }

  /// <summary>
  /// 显示闪现引导
  /// </summary>
  public IEnumerator ShowGuideStep8() {
    yield return new WaitForSeconds(2.5f);
    AttackConPress(new Vector2(523, -376), 1);
    this["dashBtn"].target.gameObject.SetActive(true);

    LevelManager.Instance.PauseGame();
    GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () => {
      LevelManager.Instance.ResumeGame();
      // The simulated slide goes through the same state and CanInput guards as a real tap.
      SlideClick(new Vector2(854, -193));
      StartCoroutine(ShowGuideStep9());
    });
  }

  /// <summary>
  /// 玩家技能引导
  /// </summary>
  public IEnumerator ShowGuideStep9() {

    yield return new WaitForSeconds(1.5f);

    LevelManager.Instance.PauseGame();
    this["skillBtn"].target.gameObject.SetActive(true);
    GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () => {
      LevelManager.Instance.ResumeGame();
      // If InputSkill accepts it, the full 30-second cooldown starts. The chain ends here, and
      // guidestep is not changed in this code.
      SkillClick(new Vector2(854, -193));
    });
  }

  public void ShowGuideStep24() {
    LevelManager.Instance.PauseGame();
    GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), GuideStep24Event);
  }

  /// <summary>
  /// The guide callback resumes the game first, then swaps to the role in slot 2.
  /// </summary>
  public void GuideStep24Event() {
    LevelManager.Instance.ResumeGame();
    ChangePeople("head2");
  }

}
