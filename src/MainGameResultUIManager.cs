/*
 * Builds and runs the end-of-round result panel. Init registers the instance, fills the panel,
 * then calls GameFinish on the Android activity. Filling the panel depends on game state and mode:
 * a won stage scores stars and reads map drops, a finished endless run computes coin and exp from
 * floor and difficulty and rolls drops, and any other ended game shows the defeat screen. On both
 * success paths ShowDrop fills settlementData, ShowCharacterList adds hero entries, and
 * LevelSettlement writes coins, materials and progress to local data. Afterwards either guide step
 * 10 opens or one randomly chosen reward popup appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Widgets are reached through the base class indexer by key, as in this["title1"]. Each lookup
/// gives an object with Set and target, and the panel prefab must contain every key used here.
/// </summary>
public class MainGameResultUIManager : GameCtrlBase
{
    /// <summary>
    /// Stays null until a panel is opened and is replaced by each newly opened panel.
    /// </summary>
    private static MainGameResultUIManager _instance;

    /// <summary>
    /// Assigned only on a stage win. SaveProgress reads it in stage mode, so it relies on
    /// ShowLevelInfo having run first.
    /// </summary>
    private StMap stMap;
    /// <summary>
    /// Assigned only when an endless run ends. It supplies the drop id, rate and count strings
    /// copied into the three endless lists.
    /// </summary>
    private StEndless stEndless;
    
    /// <summary>
    /// Number of stage targets met, from 0 to 3. It tints that many stars and is stored as the
    /// map's star count.
    /// </summary>
    private int starCount;
    [HideInInspector]
    public int playerCount;
    /// <summary>
    /// Lowest level among the heroes taken into the round, as worked out by ShowCharacterList. It
    /// stays 0 until a first slot sets it.
    /// </summary>
    [HideInInspector]
    public int minLevel;

    /// <summary>
    /// The stage's four drop strings, in slot order. Each is either "null", meaning a random
    /// material, or "id-num".
    /// </summary>
    private List<string> mapDropList = new List<string>();
    /// <summary>
    /// Material ids of the four endless drop slots. Index i in this list and in the two lists below
    /// describes the same slot.
    /// </summary>
    private List<int> endlessDropList = new List<int>();
    /// <summary>
    /// Per-slot "a,b" strings. ShowDrop turns them into a percent chance that grows with the floor.
    /// </summary>
    private List<string> endlessRateList = new List<string>();
    /// <summary>
    /// Per-slot "a,b" strings that ShowDrop turns into a drop count that grows with the floor.
    /// </summary>
    private List<string> endlessNumList = new List<string>();

    /// <summary>
    /// Key for the endless table lookup: "normal", "hard" or "nightmare".
    /// </summary>
    private string difficult = string.Empty;

    #region 属性
    public static MainGameResultUIManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Shared result of the round: ShowLevelInfo sets coin and exp, ShowDrop sets the paired idList
    /// and numList, and LevelSettlement adds them to the player's data.
    /// </summary>
    public SettlementData settlementData = new SettlementData();
    #endregion

    #region Public Methods

    //加载预设,并调用初始化
    public static GameObject OpenMainGameResultPanel(GameObject parent)
    {
        // NGUITools.AddChild clones the prefab under parent. The prefab must carry this component,
        // or the GetComponent call below gives null and Init fails.
        GameObject robj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/MainGameResultPanel"));
        robj.name = "MainGameResultPanel";
        // Init runs at once, so the whole settlement, including saving rewards, happens as soon as
        // the panel is opened.
        robj.GetComponent<MainGameResultUIManager>().Init();

        return robj;
    }

    //初始化
    protected override void Init()
    {
        // Set before UpdateUI so that code reached from it can already find this panel through
        // Instance.
        _instance = this;

        //先刷新面板
        UpdateUI();

        //再进行android回调
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // On Android this gets the current activity from UnityPlayer and calls its Java method
            // GameFinish. The using blocks dispose the Java references afterwards.
            using (
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("GameFinish");
            }
        }

        // The base class setup runs only after the panel has been filled and the Android call
        // made.
        base.Init();
    }

    /// <summary>
    /// 闯关成功后更新画面显示
    /// </summary>
    private void UpdateUI()
    {
        //标记游戏结束
        UIManager.IsGame = false;

        //隐藏游戏界面
        if (MainGameUIManager.Instance != null)
        {
            // The in-game UI is closed only if it exists, so the panel also works without it.
            MainGameUIManager.Instance.Close();
        }

        //结算动画
        ShowLevelInfo();

        //指引栏1-10
        if (LevelManager.Instance.playerInfo.guidestep == 9)
        {
            // A player at guide step 9 gets the step 10 guide instead of a reward popup.
            ShowGuideStep10();
        }
        else
        {
            //随机概率
            List<int> chance = new List<int>();
            // Options 1 (coins) and 2 (diamonds) are always offered, and options 3 to 6 only while
            // their reward is not yet owned. All entries have equal weight. For example, with all
            // four guns present, gift and vip set and both roles unlocked, the list is [1,2] and
            // each has a 50% chance; with everything missing the list has six entries at 1/6 each.
            chance.Add(1);
            chance.Add(2);
            // Option 3 stays offered while any one of guns 8, 16, 24 or 32 is missing.
            if (LocalDataService.GetDyGunByStId(8) == null || LocalDataService.GetDyGunByStId(16) == null ||
                LocalDataService.GetDyGunByStId(24) == null || LocalDataService.GetDyGunByStId(32) == null)
            {
                chance.Add(3);
            }
            if (!LevelManager.Instance.playerInfo.gift)
            {
                chance.Add(4);
            }
            if (!LevelManager.Instance.playerInfo.vip)
            {
                chance.Add(5);
            }
            // Role records 1 and 4 are read without a null check, so both must exist in local
            // data.
            if (!LocalDataService.GetDyRoleByStId(1).unlock || !LocalDataService.GetDyRoleByStId(4).unlock)
            {
                chance.Add(6);
            }

            //进行概率随机
            int ran = UnityEngine.Random.Range(0, chance.Count);
            switch (chance[ran])
            {
                case 1:
                    GameObject parent = GameObject.Find("UI Root");
                    // Each reward is written only inside the callback handed to the popup, so
                    // nothing is granted unless the popup invokes it. The second argument is null
                    // for every option.
                    CoinPopUpManager.OpenCoinPopUpPanel(parent, () =>
                    {
                        LevelManager.Instance.playerInfo.coin += 30000;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                    }, null);
                    break;
                case 2:
                    GameObject parent1 = GameObject.Find("UI Root");
                    DiamondPopUpManager.OpenDiamondPopUpPanel(parent1, () =>
                    {
                        LevelManager.Instance.playerInfo.diamond += 500;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                    }, null);
                    break;
                case 3:
                    GameObject parent2 = GameObject.Find("UI Root");
                    WeaponPopUpManager.OpenWeaponPopUpPanel(parent2, () =>
                    {
                        // Each of the four guns is created at level 9 if missing. An existing
                        // record is set to level 9 whatever its current level.
                        DyGun dyGun = LocalDataService.GetDyGunByStId(8);
                        if (dyGun == null)
                        {
                            dyGun = new DyGun();
                            dyGun.stgun_id = 8;
                            dyGun.level = 9;
                            LocalDataService.InsertDyGun(dyGun);
                        }
                        else
                        {
                            dyGun.level = 9;
                            LocalDataService.UpdateDyGun(dyGun);
                        }

                        DyGun dyGun1 = LocalDataService.GetDyGunByStId(16);
                        if (dyGun1 == null)
                        {
                            dyGun1 = new DyGun();
                            dyGun1.stgun_id = 16;
                            dyGun1.level = 9;
                            LocalDataService.InsertDyGun(dyGun1);
                        }
                        else
                        {
                            dyGun1.level = 9;
                            LocalDataService.UpdateDyGun(dyGun1);
                        }

                        DyGun dyGun2 = LocalDataService.GetDyGunByStId(24);
                        if (dyGun2 == null)
                        {
                            dyGun2 = new DyGun();
                            dyGun2.stgun_id = 24;
                            dyGun2.level = 9;
                            LocalDataService.InsertDyGun(dyGun2);
                        }
                        else
                        {
                            dyGun2.level = 9;
                            LocalDataService.UpdateDyGun(dyGun2);
                        }

                        DyGun dyGun3 = LocalDataService.GetDyGunByStId(32);
                        if (dyGun3 == null)
                        {
                            dyGun3 = new DyGun();
                            dyGun3.stgun_id = 32;
                            dyGun3.level = 9;
                            LocalDataService.InsertDyGun(dyGun3);
                        }
                        else
                        {
                            dyGun3.level = 9;
                            LocalDataService.UpdateDyGun(dyGun3);
                        }
                    }, null);
                    break;
                case 4:
                    GameObject parent3 = GameObject.Find("UI Root");
                    GiftPopUpManager.OpenGiftPopUpPanel(parent3, () =>
                    {
                        // Setting gift removes option 4 from later draws, because the chance list
                        // checks this flag.
                        LevelManager.Instance.playerInfo.gift = true;
                        LevelManager.Instance.playerInfo.coin += 5000;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);

                        // Material record 9 is read without a null check and must already exist.
                        DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(9);
                        dyMaterial.num += 30;
                        LocalDataService.UpdateDyMaterial(dyMaterial);

                        // Guns 5, 13, 21 and 29 are inserted at level 0 only when missing.
                        // Existing records are left untouched, unlike option 3.
                        DyGun dyGun = LocalDataService.GetDyGunByStId(5);
                        if (dyGun == null)
                        {
                            dyGun = new DyGun();
                            dyGun.stgun_id = 5;
                            dyGun.level = 0;
                            LocalDataService.InsertDyGun(dyGun);
                        }

                        DyGun dyGun1 = LocalDataService.GetDyGunByStId(13);
                        if (dyGun1 == null)
                        {
                            dyGun1 = new DyGun();
                            dyGun1.stgun_id = 13;
                            dyGun1.level = 0;
                            LocalDataService.InsertDyGun(dyGun1);
                        }

                        DyGun dyGun2 = LocalDataService.GetDyGunByStId(21);
                        if (dyGun2 == null)
                        {
                            dyGun2 = new DyGun();
                            dyGun2.stgun_id = 21;
                            dyGun2.level = 0;
                            LocalDataService.InsertDyGun(dyGun2);
                        }

                        DyGun dyGun3 = LocalDataService.GetDyGunByStId(29);
                        if (dyGun3 == null)
                        {
                            dyGun3 = new DyGun();
                            dyGun3.stgun_id = 29;
                            dyGun3.level = 0;
                            LocalDataService.InsertDyGun(dyGun3);
                        }
                    }, null);
                    break;
                case 5:
                    GameObject parent4 = GameObject.Find("UI Root");
                    VIPPopUpManager.OpenVIPPopUpPanel(parent4, () =>
                    {
                        // Setting vip removes option 5 from later draws. It also doubles stage
                        // drops and lets Restart skip the stamina check.
                        LevelManager.Instance.playerInfo.vip = true;
                        LevelManager.Instance.playerInfo.availableHeads = "1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16";
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);

                        // Every purchase record of type "head" has its count reset to 0 and saved
                        // one by one.
                        DyPurchase[] dyPurchases = LocalDataService.GetDyPurchasesByType("head");
                        for (int i = 0; i < dyPurchases.Length; i++)
                        {
                            dyPurchases[i].count = 0;
                            LocalDataService.UpdateDyPurchase(dyPurchases[i]);
                        }
                    }, null);
                    break;
                case 6:
                    GameObject parent5 = GameObject.Find("UI Root");
                    UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(parent5, () =>
                    {
                        // Both roles are unlocked and stamped with the current local time as a
                        // string. Guns 25 and 17 are then set to level 7, so those four records
                        // must already exist.
                        DyRole goldEyeRole = LocalDataService.GetDyRoleByStId(1);
                        goldEyeRole.unlock = true;
                        goldEyeRole.lastGainExpTime = DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(goldEyeRole);

                        DyGun dy25 = LocalDataService.GetDyGunByStId(25);
                        dy25.level = 7;
                        LocalDataService.UpdateDyGun(dy25);

                        DyRole kaOrSheRole = LocalDataService.GetDyRoleByStId(4);
                        kaOrSheRole.unlock = true;
                        kaOrSheRole.lastGainExpTime = DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(kaOrSheRole);

                        DyGun dy17 = LocalDataService.GetDyGunByStId(17);
                        dy17.level = 7;
                        LocalDataService.UpdateDyGun(dy17);
                    }, null);
                    break;
            }
        }
    }

    //展示过关界面
    private void ShowLevelInfo()
    {
        //显示按钮
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Win)
        {
            // The back and restart buttons are hidden only on a win.
            SwitchBottomButton(false);
            // Only a stage-mode win fills the panel. A win state in another mode leaves it as the
            // prefab made it.
            if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
            {
                GameAudioManager.PlayBGM("ui_vectory");
                //系列名
                this["title1"].Set("VICTORY");
                this["title1"].target.GetComponent<UILabel>().color = new Color(0.02745098f, 0.8f, 0.9490196f);
                this["title2"].Set("成功过关");
                this["title2"].target.GetComponent<UILabel>().color = new Color(0.9882353f, 0.6901961f, 0.18039216f);
                //展示通关信息
                stMap = LocalDataService.GetStMapById(LevelManager.Instance.MCurrentLevel);

                // The order is kept so that ShowDrop fills item slots in stage order.
                mapDropList.Add(stMap.drop1);
                mapDropList.Add(stMap.drop2);
                mapDropList.Add(stMap.drop3);
                mapDropList.Add(stMap.drop4);

                settlementData.coin = stMap.coin;
                settlementData.exp = stMap.exp;

                this["normallevelinfo"].target.gameObject.SetActive(true);
                this["levelinfo"].Set("恭喜您成功通过关卡");
                this["target1"].Set("血量高于" + stMap.star1 + "%");
                this["target2"].Set("时间少于" + stMap.star2 + "秒");
                this["target3"].Set("连击数高于" + stMap.star3);

                // The result data supplies the remaining HP, play time and highest combo for the
                // three star tests.
                SettleData sd = LevelManager.Instance.GetResultData();

                // The float cast keeps the percentage fractional. For example, 600 HP of a 1000
                // maximum gives 60, which meets a star1 of 60.
                if ((float)sd.Hp/PlayerControllerBase.curPlayer.DataMaxHp*100f >= stMap.star1)
                {
                    starCount++;
                }

                // The time star needs PlayTime at or under star2. With star2 120, a time of 120
                // passes and 121 fails.
                if (sd.PlayTime <= stMap.star2)
                {
                    starCount++;
                }

                if (sd.ComboMax >= stMap.star3)
                {
                    starCount++;
                }
                
                // The same three tests are repeated for display: a met target turns green and
                // shows its icon, and an unmet one turns gray with its icon hidden.
                this["target1"].target.GetComponent<UILabel>().color = !((float)sd.Hp/ PlayerControllerBase.curPlayer.DataMaxHp*100f >= stMap.star1) ? Color.gray : Color.green;
                this["target1icon"].target.gameObject.SetActive(((float)sd.Hp / PlayerControllerBase.curPlayer.DataMaxHp * 100f >= stMap.star1));
                this["target2"].target.GetComponent<UILabel>().color = !(sd.PlayTime <= stMap.star2)
                    ? Color.gray
                    : Color.green;
                this["target2icon"].target.gameObject.SetActive(sd.PlayTime <= stMap.star2);
                this["target3"].target.GetComponent<UILabel>().color = sd.ComboMax < stMap.star3
                    ? Color.gray
                    : Color.green;
                this["target3icon"].target.gameObject.SetActive(sd.ComboMax >= stMap.star3);
                
                // The first starCount children are tinted and the rest keep their prefab colour.
                // For example, starCount 2 tints children 0 and 1.
                for (int i = 0; i < this["starGrid"].target.transform.childCount; i++)
                {
                    if (i <= (starCount - 1))
                    {
                        this["starGrid"].target.transform.GetChild(i).GetComponent<UISprite>().color = new Color(1, 0.8235294f, 0.57254905f); 
                    }
                }
                
                this["level"].Set(LevelManager.Instance.MCurrentLevel);

                this["coin"].target.gameObject.SetActive(true);
                // Picked-up coins are shown beside the base reward, as in "500 + 120", only when
                // there are some. LevelSettlement adds both amounts.
                if (LevelManager.Instance.MWeaponBackpack.Coin>0)
                {
                    this["coinNum"].Set(settlementData.coin + " + " + LevelManager.Instance.MWeaponBackpack.Coin);
                }
                else
                {
                    this["coinNum"].Set(settlementData.coin + "");
                }
                // ShowDrop must run before LevelSettlement, because it fills the lists that
                // LevelSettlement applies.
                ShowDrop();
                ShowCharacterList();
                LevelSettlement();
            }
        }
        else if (LevelManager.Instance.GameState == Game_State_Enum.S_Over)
        {
            // In endless mode the game-over state counts as a completed run and is rewarded. Any
            // other mode ends in defeat.
            if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_endless)
            {
                GameAudioManager.PlayBGM("ui_vectory");
                //系列名
                this["title1"].Set("VICTORY");
                this["title1"].target.GetComponent<UILabel>().color = new Color(0.02745098f, 0.8f, 0.9490196f);
                this["title2"].Set("成功过关");
                this["title2"].target.GetComponent<UILabel>().color = new Color(0.9882353f, 0.6901961f, 0.18039216f);

                // Any difficulty other than Normal or Hard maps to "nightmare".
                difficult = LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Normal
                    ? "normal"
                    : (LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Hard ? "hard" : "nightmare");

                switch (LevelManager.Instance.MDiff)
                {
                    case Difficulty_Type_Enum.E_Normal:
                        // With L as the current level, Normal gives coin = 160 + 1.6·L² and exp =
                        // 0.7·L² − 5·L + 80, both truncated. Hard multiplies both by 1.5 and Hell
                        // by 3. At L = 10: Normal 320 coin and 100 exp, Hard 480 and 150, Hell 960
                        // and 300. Any other difficulty leaves both at 0.
                        settlementData.coin = (int)(160 + 1.6f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2));
                        settlementData.exp = (int)(0.7f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2) - 5 * LevelManager.Instance.MCurrentLevel + 80);
                        break;
                    case Difficulty_Type_Enum.E_Hard:
                        settlementData.coin = (int)((160 + 1.6f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2)) * 1.5f);
                        settlementData.exp = (int)((0.7f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2) - 5 * LevelManager.Instance.MCurrentLevel + 80) * 1.5f);
                        break;
                    case Difficulty_Type_Enum.E_Hell:
                        settlementData.coin = (int)((160 + 1.6f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2)) * 3);
                        settlementData.exp = (int)((0.7f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2) - 5 * LevelManager.Instance.MCurrentLevel + 80) * 3);
                        break;
                    default:
                        break;
                }
                
                stEndless = LocalDataService.GetStEndlessByDifficult(difficult);

                // The four lists are filled in slot order so that index i matches across id, rate
                // and count.
                endlessDropList.Add(stEndless.drop1);
                endlessDropList.Add(stEndless.drop2);
                endlessDropList.Add(stEndless.drop3);
                endlessDropList.Add(stEndless.drop4);

                endlessRateList.Add(stEndless.drop1rate);
                endlessRateList.Add(stEndless.drop2rate);
                endlessRateList.Add(stEndless.drop3rate);
                endlessRateList.Add(stEndless.drop4rate);

                endlessNumList.Add(stEndless.drop1num);
                endlessNumList.Add(stEndless.drop2num);
                endlessNumList.Add(stEndless.drop3num);
                endlessNumList.Add(stEndless.drop4num);

                this["levelinfo"].Set("恭喜您成功攻克层数");
                // The floor shown is one below the current level, so it counts completed floors.
                // ShowDrop uses the same offset for its rates.
                this["level"].Set(LevelManager.Instance.MCurrentLevel - 1);

                this["coin"].target.gameObject.SetActive(true);
                if (LevelManager.Instance.MWeaponBackpack.Coin>0)
                {
                    this["coinNum"].Set(settlementData.coin + " + "+LevelManager.Instance.MWeaponBackpack.Coin);
                }
                else
                {
                    this["coinNum"].Set(settlementData.coin + "");
                }
                
                ShowDrop();
                ShowCharacterList();
                LevelSettlement();
            }
            else
            {
                // The defeat path grants nothing: it shows no drops and does not call
                // LevelSettlement.
                GameAudioManager.PlayBGM("ui_defeat");
                //系列名
                this["title1"].Set("DEFEAT");
                this["title1"].target.GetComponent<UILabel>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f);
                this["title2"].Set("闯关失败");
                this["title2"].target.GetComponent<UILabel>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f);

                // All item slots are hidden and the recommendation block replaces the item info.
                for (int i = 0; i < this["itemGrid"].target.transform.childCount; i++)
                {
                    this["itemGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
                }

                this["iteminfo"].target.gameObject.SetActive(false);
                this["recommentinfo"].target.gameObject.SetActive(true);

                // Losing level 1 while the guide is at step 10 or below sends the guide back to
                // step 4.
                if (LevelManager.Instance.MCurrentLevel == 1 && LevelManager.Instance.playerInfo.guidestep <= 10)
                {
                    LevelManager.Instance.playerInfo.guidestep = 4;
                }
            }

            // Player info is saved on every game-over path. On the endless path this comes after
            // LevelSettlement's own save.
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        }
    }

    /// <summary>
    /// 展示掉落物品
    /// </summary>
    private void ShowDrop()
    {
        // Index of the next free itemGrid slot. It advances only when a drop is actually shown, so
        // skipped endless slots leave no gaps.
        int dropCount = 0;

        // New lists make sure settlementData holds only this round's drops.
        settlementData.idList = new List<int>();
        settlementData.numList = new List<int>();
        if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
        {
            for (int i = 0; i < mapDropList.Count; i++)
            {
                int stId = 0;
                int stNum = 0;
                if (mapDropList[i].Equals("null"))
                {
                    // During the guide on level 1, the second drop slot gives a fixed 20 of
                    // material 7 instead of a random one.
                    if (i == 1 && LevelManager.Instance.MCurrentLevel == 1 && LevelManager.Instance.playerInfo.guidestep <= 10)
                    {
                        stId = 7;
                        stNum = 20;
                    }
                    else
                    {
                        // Range(1, 101) returns 1..100 inclusive. Rolls of 1–55 give material 7,
                        // 56–80 material 8, 81–90 material 9 and 91–100 material 10.
                        int ranInt = UnityEngine.Random.Range(1, 101);
                        if (ranInt >= 1 && ranInt <= 55)
                        {
                            stId = 7;
                            stNum = 20;
                        }
                        else if (ranInt >= 56 && ranInt <= 80)
                        {
                            stId = 8;
                            stNum = 25;
                        }
                        else if (ranInt >= 81 && ranInt <= 90)
                        {
                            stId = 9;
                            stNum = 20;
                        }
                        else
                        {
                            stId = 10;
                            stNum = 15;
                        }
                    }
                }
                else
                {
                    // For example, "3-12" gives material 3 with a count of 12. Int32.Parse throws
                    // if the string is not in id-num form.
                    stId = Int32.Parse(mapDropList[i].Split('-')[0]);
                    stNum = Int32.Parse(mapDropList[i].Split('-')[1]);
                }

                StMaterial st = LocalDataService.GetStMaterialById(stId);
                // The label shows the base count before any multiplier. VIP players see an extra
                // line noting the doubling.
                this["itemGrid"].target.transform.GetChild(dropCount).GetChild(0).GetComponent<UILabel>().text = !UIManager.playerInfo.vip ? (st.name + " x" + stNum) : (st.name + " x" + stNum+"\n(vip x 2)");
                this["itemGrid"].target.transform.GetChild(dropCount).GetChild(1).GetComponent<UISprite>().spriteName = "material" + st.id;
                dropCount++;

                settlementData.idList.Add(st.id);
                // The stored count is multiplied after display: Hard ×2, any difficulty other than
                // Normal or Hard ×4, then VIP ×2. For example, a base 20 on Hell for a VIP player
                // stores 160.
                if (LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Hard)
                {
                    stNum = stNum * 2;
                }
                else if (LevelManager.Instance.MDiff != Difficulty_Type_Enum.E_Normal)
                {
                    stNum = stNum * 4;
                }

                if (UIManager.playerInfo.vip)
                {
                    stNum = stNum * 2;
                }
                settlementData.numList.Add(stNum);
            }
        }
        else
        {
            for (int i = 0; i < endlessDropList.Count; i++)
            {
                // Material 1 can drop only from 20 completed floors on, meaning a current level of
                // 21 or higher.
                if (endlessDropList[i] == 1)
                {
                    if (LevelManager.Instance.MCurrentLevel - 1 < 20)
                    {
                        continue;
                    }
                }

                StMaterial st = LocalDataService.GetStMaterialById(endlessDropList[i]);
                // With rate "a,b" and F completed floors, the drop happens when a roll of 1–100 is
                // at most (int)(a·F + b). For example, "0.5,10" at F = 20 gives a 20% chance; a
                // result of 100 or more always drops.
                string[] rate = endlessRateList[i].Split(',');
                if (UnityEngine.Random.Range(1, 101) > (int)(float.Parse(rate[0]) * (LevelManager.Instance.MCurrentLevel - 1) + Int32.Parse(rate[1])))
                {
                    continue;
                }
                string[] ranstr = endlessNumList[i].Split(',');
                // The count uses the same a·F + b form from the count string, truncated. Material
                // 1 always gives 5.
                int stNum = (endlessDropList[i] != 1 ? ((int)(float.Parse(ranstr[0]) * (LevelManager.Instance.MCurrentLevel - 1) + Int32.Parse(ranstr[1]))) : 5);
                // itemGrid needs a child for every shown drop, so at least four slots.
                this["itemGrid"].target.transform.GetChild(dropCount).GetChild(0).GetComponent<UILabel>().text = !UIManager.playerInfo.vip ? (st.name + " x" + stNum) : (st.name + " x" + stNum + "\n(vip x 2)");
                this["itemGrid"].target.transform.GetChild(dropCount).GetChild(1).GetComponent<UISprite>().spriteName = "material" + st.id;
                dropCount++;

                settlementData.idList.Add(st.id);
                settlementData.numList.Add(stNum);
            }
        }

        // Slots past the last shown drop are hidden, so the grid shows only this round's items.
        for (int i = 0; i < this["itemGrid"].target.transform.childCount; i++)
        {
            if (i>=dropCount)
            {
                this["itemGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 过关后英雄界面加载
    /// </summary>
    private void ShowCharacterList()
    {
        // A slot id of 0 or -1 marks an empty hero slot. Each filled slot adds a result entry
        // under characterGrid.
        if (LevelManager.Instance.playerInfo.character1id != 0 && LevelManager.Instance.playerInfo.character1id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject, LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id));
            // Slot 1 sets the starting minimum. The later slots lower it only when their hero's
            // level is smaller; for example, levels 5 and 3 give 3.
            minLevel = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id).level;
        }

        if (LevelManager.Instance.playerInfo.character2id != 0 && LevelManager.Instance.playerInfo.character2id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject, LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character2id));
            minLevel = (minLevel > LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character2id).level)
                ? LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character2id).level : minLevel;
        }

        if (LevelManager.Instance.playerInfo.character3id != 0 && LevelManager.Instance.playerInfo.character3id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject, LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character3id));
            minLevel = (minLevel > LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character3id).level)
                ? LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character3id).level : minLevel;
        }

        if (LevelManager.Instance.playerInfo.character4id != 0 && LevelManager.Instance.playerInfo.character4id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject, LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character4id));
            minLevel = (minLevel > LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character4id).level)
                ? LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character4id).level : minLevel;
        }

        // Reposition lays out the entries added above inside the grid.
        this["characterGrid"].target.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 闯关成功后结算
    /// </summary>
    private void LevelSettlement()
    {
        // Both the base reward and the coins picked up during play are added.
        LevelManager.Instance.playerInfo.coin += settlementData.coin;
        LevelManager.Instance.playerInfo.coin += LevelManager.Instance.MWeaponBackpack.Coin;

        // idList and numList are paired by index. A material with no record gets a new row, and an
        // existing one has the count added.
        for (int i = 0; i < settlementData.idList.Count; i++)
        {
            DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(settlementData.idList[i]);
            if (dyMaterial == null)
            {
                dyMaterial = new DyMaterial();
                dyMaterial.num = settlementData.numList[i];
                dyMaterial.st_id = settlementData.idList[i];
                LocalDataService.InsertDyMaterial(dyMaterial);
            }
            else
            {
                dyMaterial.num += settlementData.numList[i];
                LocalDataService.UpdateDyMaterial(dyMaterial);
            }
        }

        // SaveProgress runs first, so the endless floor fields it sets are included in this same
        // player save.
        SaveProgress();
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
    }

    //保存进度
    private void SaveProgress()
    {
        if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
        {
            // Only a better star count is stored, so replaying with fewer stars keeps the earlier
            // best.
            DyMap dyMap = LocalDataService.GetDyMapById(stMap.id);
            if (dyMap == null)
            {
                dyMap = new DyMap();
                dyMap.id = stMap.id;
                dyMap.star = starCount;
                LocalDataService.InsertDyMap(dyMap);
            }
            else if (dyMap.star < starCount)
            {
                dyMap.star = starCount;
                LocalDataService.UpdateDyMap(dyMap);
            }
            // Clearing any stage below id 100 inserts the next stage with 0 stars to unlock it,
            // unless it is already reached (a replay): the insert leaves the id to the database.
            if (stMap.id < 100 && LocalDataService.GetDyMapById(stMap.id + 1) == null)
            {
                DyMap nextDyMap = new DyMap();
                nextDyMap.id = stMap.id + 1;
                nextDyMap.star = 0;
                LocalDataService.InsertDyMap(nextDyMap);
            }
        }
        else
        {
            // Endless mode always records the current level as the last floor, and replaces the
            // best floor only when the current level is higher.
            switch (LevelManager.Instance.MDiff)
            {
                case Difficulty_Type_Enum.E_Normal:
                    LevelManager.Instance.playerInfo.lastNormalFloor = LevelManager.Instance.MCurrentLevel;
                    if (LevelManager.Instance.playerInfo.bestNormalFloor<LevelManager.Instance.MCurrentLevel)
                    {
                        LevelManager.Instance.playerInfo.bestNormalFloor = LevelManager.Instance.MCurrentLevel;
                    }
                    break;
                case Difficulty_Type_Enum.E_Hard:
                    LevelManager.Instance.playerInfo.lastHardFloor = LevelManager.Instance.MCurrentLevel;
                    if (LevelManager.Instance.playerInfo.bestHardFloor<LevelManager.Instance.MCurrentLevel)
                    {
                        LevelManager.Instance.playerInfo.bestHardFloor = LevelManager.Instance.MCurrentLevel;
                    }
                    break;
                case Difficulty_Type_Enum.E_Hell:
                    LevelManager.Instance.playerInfo.lastNightmareFloor = LevelManager.Instance.MCurrentLevel;
                    if (LevelManager.Instance.playerInfo.bestNightmareFloor < LevelManager.Instance.MCurrentLevel)
                    {
                        LevelManager.Instance.playerInfo.bestNightmareFloor = LevelManager.Instance.MCurrentLevel;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 切换底部按钮
    /// </summary>
    public void SwitchBottomButton(bool state)
    {
        // Sets the shown state of the back and restart buttons together.
        this["back"].Set(state);
        this["restart"].Set(state);
    }

    //回到主界面
    public void BackToMenu()
    {
        // The menu opens on the map or endless screen to match the mode just played. Time scale is
        // reset to 1 before the scene change.
        GameAudioManager.PlayBGM("ui_click");
        if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
        {
            MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.map;
        }
        else if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_endless)
        {
            MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.endless;
        }
        Time.timeScale = 1;
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    //重新闯关
    public void Restart()
    {
        GameAudioManager.PlayBGM("ui_click");
        // Players without VIP need at least 9 stamina to retry. VIP players skip the check but
        // still have 9 deducted.
        if (!UIManager.playerInfo.vip && LevelManager.Instance.playerInfo.sp < 9)
        {
            MessageBoxCtrl.ShowUp("体力不足!", null);
            return;
        }

        LevelManager.Instance.playerInfo.sp -= 9;
        // The stamina cost is saved before the game scene loads again.
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        Time.timeScale = 1;
        Loading.NextScene = "Shooting2D";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// 转到技能界面
    /// </summary>
    public void GoToCharacterPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        // Opens the main menu on the character screen.
        MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.character;
        Time.timeScale = 1;
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// 转到武器界面
    /// </summary>
    public void GoToWeaponPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        // Opens the main menu on the weapon screen.
        MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.weapon;
        Time.timeScale = 1;
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    public void ShowGuideStep10()
    {
        // Closing the step 10 guide returns to the menu through BackToMenu.
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () =>
        {
            BackToMenu();
        }
        );
    }
    #endregion

    /// <summary>
    /// Plain holder for the round's rewards. idList and numList stay null until ShowDrop creates
    /// them, and both must be the same length.
    /// </summary>
    public class SettlementData
    {
        public SettlementData()
        {

        }

        public int coin { get; set; }
        public int exp { get; set; }
        public List<int> idList { get; set; }
        public List<int> numList { get; set; }
    }
}
