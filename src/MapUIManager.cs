/*
 * Runs the campaign map screen: ten scrollable chapter pages of ten levels each, a details area
 * for the selected level, and a start button. On open it either runs a guide step or picks one
 * random offer popup, and a confirmed offer grants its rewards through LocalDataService.
 * ShowMapList fills the static curDyMap, curMapIndex and lastMap before the first SelectLevel,
 * which needs lastMap. MapCtrl pages read curMapIndex, isDrag and curStMap when a level is
 * clicked. Pages change through PageTurn from the arrows or through the centering callback after a
 * drag, and isDrag blocks arrows and level clicks while a drag runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapUIManager : GameCtrlBase
{
    #region Fields
    /// <summary>
    /// Drop codes of the selected level, rebuilt on every SelectLevel.
    /// </summary>
    List<string> materialIds = new List<string>();
    StMaterial stMaterial;

    List<GameObject> maps = new List<GameObject>();
    /// <summary>
    /// Zero-based index of the shown chapter page, from 0 to 9.
    /// </summary>
    public static int curMapIndex;
    /// <summary>
    /// Page shown before the last turn; the animation uses it to pick the direction and to
    /// re-enable that page's collider.
    /// </summary>
    public static int lastMapIndex;
    /// <summary>
    /// Static row of the selected level, which StartGame passes on.
    /// </summary>
    public static StMap curStMap;
    /// <summary>
    /// Player row of the selected level, or null if the level is not reached. Before the first
    /// selection it holds the last reached level, which MapCtrl pages read to lock levels.
    /// </summary>
    public static DyMap curDyMap;
    /// <summary>
    /// Page holding the highlighted level, so the next selection can clear that highlight.
    /// </summary>
    public static MapCtrl lastMap;
    StEnemy stEnemy;

    UIScrollView scrollView;
    UICenterOnChild centerOnChild;
    GameObject center;
    /// <summary>
    /// Detail labels in the order ShowUIRefreshEffect fills them; index i must match case i there.
    /// </summary>
    List<GameObject> uiComponents = new List<GameObject>();
    /// <summary>
    /// True from drag start until centering finishes.
    /// </summary>
    public static bool isDrag;
    #endregion

    #region Open & Init
    public static GameObject OpenMapUI(GameObject _parent, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Map/MapPanel"));
        go.name = "MapPanel";

        MapUIManager script = go.GetComponent<MapUIManager>();
        script.onClose = _onClose;
        script.Init();

        return go;
    }

    protected override void Init()
    {
        ShowMapList();
        // Guide steps 2 and 19 end by starting the selected level, and steps 10 and 24 by closing
        // the map; any other step shows one offer instead.
        if (UIManager.playerInfo.guidestep == 2)
        {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                StartGame();
            });
        }
        else if (UIManager.playerInfo.guidestep == 10)
        {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                Close();
            });
        }
        else if (UIManager.playerInfo.guidestep == 19)
        {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                StartGame();
            });
        }
        else if (UIManager.playerInfo.guidestep == 24)
        {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                Close();
            });
        }
        else
        {
            // Pool of offer kinds: 1 (coins) and 2 (diamonds) are always in it, and each other
            // kind only while its reward is still missing.
            List<int> temp = new List<int>();
            temp.Add(1);
            temp.Add(2);
            if (LocalDataService.GetDyGunByStId(8) == null || LocalDataService.GetDyGunByStId(16) == null || LocalDataService.GetDyGunByStId(24) == null || LocalDataService.GetDyGunByStId(32) == null)
            {
                temp.Add(3);
            }
            if (!UIManager.playerInfo.gift)
            {
                temp.Add(4);
            }
            if (!UIManager.playerInfo.vip)
            {
                temp.Add(5);
            }
            if (!LocalDataService.GetDyRoleByStId(1).unlock || !LocalDataService.GetDyRoleByStId(4).unlock)
            {
                temp.Add(6);
            }
            // Range with int bounds excludes the upper one, so each pooled kind has an equal
            // chance; with only 1 and 2 pooled, index is 0 or 1.
            int index = UnityEngine.Random.Range(0, temp.Count);
            switch (temp[index])
            {
                case 1:
                    // Each offer hides the 3D enemy preview while its popup shows, and both the
                    // confirm and cancel callbacks show it again.
                    SwitchEnemy(false);
                    CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
                    {
                        UIManager.playerInfo.coin += 30000;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        SwitchEnemy(true);
                    }, () =>
                    {
                        SwitchEnemy(true);
                    });
                    break;
                case 2:
                    SwitchEnemy(false);
                    DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
                    {
                        UIManager.playerInfo.diamond += 500;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        SwitchEnemy(true);
                    }, () =>
                    {
                        SwitchEnemy(true);
                    });
                    break;
                case 3:
                    SwitchEnemy(false);
                    WeaponPopUpManager.OpenWeaponPopUpPanel(UIManager.uiRoot, () =>
                    {
                        // Each of the four guns is raised to level 9, or inserted at that level if
                        // the player lacks it.
                        DyGun gun1 = LocalDataService.GetDyGunByStId(8);
                        if (gun1 == null)
                        {
                            gun1 = new DyGun();
                            gun1.stgun_id = 8;
                            gun1.level = 9;
                            LocalDataService.InsertDyGun(gun1);
                        }
                        else
                        {
                            gun1.level = 9;
                            LocalDataService.UpdateDyGun(gun1);
                        }
                        DyGun gun2 = LocalDataService.GetDyGunByStId(16);
                        if (gun2 == null)
                        {
                            gun2 = new DyGun();
                            gun2.stgun_id = 16;
                            gun2.level = 9;
                            LocalDataService.InsertDyGun(gun2);
                        }
                        else
                        {
                            gun2.level = 9;
                            LocalDataService.UpdateDyGun(gun2);
                        }
                        DyGun gun3 = LocalDataService.GetDyGunByStId(24);
                        if (gun3 == null)
                        {
                            gun3 = new DyGun();
                            gun3.stgun_id = 24;
                            gun3.level = 9;
                            LocalDataService.InsertDyGun(gun3);
                        }
                        else
                        {
                            gun3.level = 9;
                            LocalDataService.UpdateDyGun(gun3);
                        }
                        DyGun gun4 = LocalDataService.GetDyGunByStId(32);
                        if (gun4 == null)
                        {
                            gun4 = new DyGun();
                            gun4.stgun_id = 32;
                            gun4.level = 9;
                            LocalDataService.InsertDyGun(gun4);
                        }
                        else
                        {
                            gun4.level = 9;
                            LocalDataService.UpdateDyGun(gun4);
                        }
                        SwitchEnemy(true);
                    }, () =>
                    {
                        SwitchEnemy(true);
                    });
                    break;
                case 4:
                    SwitchEnemy(false);
                    GiftPopUpManager.OpenGiftPopUpPanel(UIManager.uiRoot, () =>
                    {
                        // Setting gift keeps offer 4 out of later pools. The guns below are added
                        // at level 0 only when missing, and owned guns keep their level.
                        UIManager.playerInfo.gift = true;
                        UIManager.playerInfo.coin += 5000;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        DyMaterial material = LocalDataService.GetDyMaterialByStId(9);
                        material.num += 30;
                        LocalDataService.UpdateDyMaterial(material);
                        DyGun gun1 = LocalDataService.GetDyGunByStId(5);
                        if (gun1 == null)
                        {
                            gun1 = new DyGun();
                            gun1.stgun_id = 5;
                            gun1.level = 0;
                            LocalDataService.InsertDyGun(gun1);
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
                        SwitchEnemy(true);
                    }, () =>
                    {
                        SwitchEnemy(true);
                    });
                    break;
                case 5:
                    SwitchEnemy(false);
                    VIPPopUpManager.OpenVIPPopUpPanel(UIManager.uiRoot, () =>
                    {
                        UIManager.playerInfo.vip = true;
                        // VIP makes every head in this list available and resets the count of each
                        // "head" purchase row.
                        UIManager.playerInfo.availableHeads = "1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16";
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        DyPurchase[] purchases = LocalDataService.GetDyPurchasesByType("head");
                        for (int i = 0; i < purchases.Length; i++)
                        {
                            purchases[i].count = 0;
                            LocalDataService.UpdateDyPurchase(purchases[i]);
                        }
                        SwitchEnemy(true);
                    }, () =>
                    {
                        SwitchEnemy(true);
                    });
                    break;
                case 6:
                    SwitchEnemy(false);
                    UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, () =>
                    {
                        // Unlocks roles 1 and 4, stamps their experience timer with the current
                        // time, and sets guns 25 and 17 to level 7.
                        DyRole role = LocalDataService.GetDyRoleByStId(1);
                        role.unlock = true;
                        role.lastGainExpTime = DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(role);
                        DyGun gun = LocalDataService.GetDyGunByStId(25);
                        gun.level = 7;
                        LocalDataService.UpdateDyGun(gun);
                        DyRole role4 = LocalDataService.GetDyRoleByStId(4);
                        role4.unlock = true;
                        role4.lastGainExpTime = DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(role4);
                        DyGun gun6 = LocalDataService.GetDyGunByStId(17);
                        gun6.level = 7;
                        LocalDataService.UpdateDyGun(gun6);
                        SwitchEnemy(true);
                    }, () =>
                    {
                        SwitchEnemy(true);
                    });
                    break;
            }
        }
        // Base Init runs after whichever popup or guide was opened.
        base.Init();
    }

    private void Update()
    {
        // Space closes the map.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Close();
        }
    }

    private void ShowMapList()
    {
        scrollView = this["mapPanel"].target.GetComponent<UIScrollView>();
        // onDragStarted raises isDrag, and onFinished clears it after the grid centres a page.
        scrollView.onDragStarted = DragScrollViewStarted;
        centerOnChild = this["mapGrid"].target.GetComponent<UICenterOnChild>();
        centerOnChild.onFinished = DragScrollViewCallBack;

        curDyMap = LocalDataService.GetLastDyMap();
        // Ten levels per page: level 23 gives page index (23 - 1) / 10 = 2.
        curMapIndex = (curDyMap.id - 1) / 10;
        for (int i = 0; i < 10; i++)
        {
            // Pages are named "Map1" to "Map10"; DragScrollViewCallBack parses the number back out
            // of that name.
            maps.Add(MapCtrl.OpenMapCtrl(this["mapGrid"].target.gameObject, i + 1, SelectLevel));
            if (curMapIndex == i)
            {
                // lastMap must point at the page holding the current level before SelectLevel
                // below turns that level's highlight on.
                lastMap = maps[i].GetComponent<MapCtrl>();
            }
        }
        this["mapGrid"].target.GetComponent<UIGrid>().Reposition();

        uiComponents.Add(this["bossname"].target.gameObject);
        uiComponents.Add(this["bossfightpoint"].target.gameObject);
        uiComponents.Add(this["exp"].target.gameObject);
        uiComponents.Add(this["coin"].target.gameObject);
        uiComponents.Add(this["target"].target.gameObject);
        uiComponents.Add(this["star1"].target.gameObject);
        uiComponents.Add(this["star2"].target.gameObject);
        uiComponents.Add(this["star3"].target.gameObject);

        // Selecting the last reached level fills the details area on open.
        SelectLevel(curDyMap.id.ToString());
        // The panel moves 1180 left per page while its clip offset moves right by the same amount,
        // which keeps the clip window over page curMapIndex: page 2 puts the panel at x -2360 with
        // offset 2360.
        this["mapPanel"].target.transform.localPosition = new Vector3(-1180 * curMapIndex, -540, 0);
        this["mapPanel"].Set(new Vector2(1180 * curMapIndex, 0));
    }
    #endregion

    #region Public Functions
    public void SelectLevel(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
        curStMap = LocalDataService.GetStMapById(int.Parse(index));
        curDyMap = LocalDataService.GetDyMapById(curStMap.id);
        stEnemy = LocalDataService.GetStEnemyById(curStMap.boss);
        lastMap.OnSelectLevel(true);

        StartCoroutine(ShowUIRefreshEffect());

        // A null player row means the level is not reached, so the start button is disabled and
        // its label reads locked instead of start game.
        this["startgame"].Set(curDyMap != null);
        this["startgameLabel"].Set(curDyMap != null ? "开始游戏" : "未解锁");

        // Removes the previous boss preview before adding the new one.
        NGUITools.DestroyChildren(this["enemy"].target.transform);
        GameObject bossEnemy = NGUITools.AddChild(this["enemy"].target.gameObject, Resources.Load<GameObject>("Prefabs/Enemy/UIEnemy" + curStMap.boss));
        // pos and scale are comma-separated x,y,z strings, and each part is parsed with
        // float.Parse.
        bossEnemy.transform.localPosition = new Vector3(float.Parse(stEnemy.pos.Split(',')[0]), float.Parse(stEnemy.pos.Split(',')[1]), float.Parse(stEnemy.pos.Split(',')[2]));
        bossEnemy.transform.localScale = new Vector3(float.Parse(stEnemy.scale.Split(',')[0]), float.Parse(stEnemy.scale.Split(',')[1]), float.Parse(stEnemy.scale.Split(',')[2]));

        materialIds.Clear();
        materialIds.Add(curStMap.drop1);
        materialIds.Add(curStMap.drop2);
        materialIds.Add(curStMap.drop3);
        materialIds.Add(curStMap.drop4);
        for (int i = 0; i < materialIds.Count; i++)
        {
            // The text "null" marks an empty drop slot, which is hidden; for any other code, the
            // material id is the part before the first '-'.
            if (!materialIds[i].Equals("null"))
            {
                NGUITools.SetActive(this["drop" + (i + 1)].target.gameObject, true);
                stMaterial = LocalDataService.GetStMaterialById(int.Parse(materialIds[i].Split('-')[0]));
                // Qualities D to S set the frame colour; any other value leaves the frame's
                // previous colour.
                switch (stMaterial.quality)
                {
                    case "D":
                        this["drop" + (i + 1) + "frame"].Set(Color.white);
                        break;
                    case "C":
                        this["drop" + (i + 1) + "frame"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                        break;
                    case "B":
                        this["drop" + (i + 1) + "frame"].Set(new Color(0 / 255f, 171 / 255f, 255 / 255f));
                        break;
                    case "A":
                        this["drop" + (i + 1) + "frame"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                        break;
                    case "S":
                        this["drop" + (i + 1) + "frame"].Set(new Color(255 / 255f, 121 / 255f, 0 / 255f));
                        break;
                }
                this["drop" + (i + 1) + "icon"].Set("material" + stMaterial.id);
            }
            else
            {
                NGUITools.SetActive(this["drop" + (i + 1)].target.gameObject, false);
            }
            // Repositioning on each pass keeps hidden slots from leaving gaps.
            this["dropGrid"].target.GetComponent<UIGrid>().Reposition();
        }
    }

    public void PageTurn(string direction)
    {
        // Ignored while dragging or at either end: "1" on page 9 or "-1" on page 0.
        if ((direction.Equals("1") && curMapIndex == 9) || (direction.Equals("-1") && curMapIndex == 0) || isDrag)
        {
            return;
        }
        GameAudioManager.PlayBGM("ui_click");
        lastMapIndex = curMapIndex;
        // direction is added as a number, so "1" turns right and "-1" turns left.
        curMapIndex += int.Parse(direction);
        StartCoroutine(PageTurningAnimation());
    }
    #endregion

    #region Private Functions
    IEnumerator PageTurningAnimation()
    {
        // The mask and the disabled page colliders block clicks during the animation.
        NGUITools.SetActive(this["mapMask"].target.gameObject, true);
        maps[lastMapIndex].GetComponent<BoxCollider>().enabled = false;
        maps[curMapIndex].GetComponent<BoxCollider>().enabled = false;
        float rate = 80;
        while (true)
        {
            if (curMapIndex > lastMapIndex)
            {
                // Panel position and clip offset move 80 units per frame in opposite directions,
                // as in ShowMapList.
                this["mapPanel"].target.transform.localPosition = new Vector3(this["mapPanel"].target.transform.localPosition.x - rate, -540, 0);
                this["mapPanel"].Set(new Vector2(this["mapPanel"].target.GetComponent<UIPanel>().clipOffset.x + rate, 0));
                // 1180 is not a multiple of 80, so the loop stops past the target (15 steps cover
                // 1200, 20 beyond it), and the lines after the loop correct this.
                if (this["mapPanel"].target.transform.localPosition.x <= -1180 * curMapIndex)
                {
                    break;
                }
            }
            else
            {
                this["mapPanel"].target.transform.localPosition = new Vector3(this["mapPanel"].target.transform.localPosition.x + rate, -540, 0);
                this["mapPanel"].Set(new Vector2(this["mapPanel"].target.GetComponent<UIPanel>().clipOffset.x - rate, 0));
                if (this["mapPanel"].target.transform.localPosition.x >= -1180 * curMapIndex)
                {
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact page position after any overshoot.
        this["mapPanel"].target.transform.localPosition = new Vector3(-1180 * curMapIndex, -540, 0);
        this["mapPanel"].Set(new Vector2(1180 * curMapIndex, 0));
        NGUITools.SetActive(this["mapMask"].target.gameObject, false);
        maps[lastMapIndex].GetComponent<BoxCollider>().enabled = true;
        maps[curMapIndex].GetComponent<BoxCollider>().enabled = true;

        // The chapter label shows the one-based page number; the left arrow hides on the first
        // page and the right arrow on the last.
        this["chapter"].Set(string.Format("第{0}章", curMapIndex + 1));
        if (curMapIndex == 0)
        {
            this["left"].target.gameObject.SetActive(false);
        }
        else if (curMapIndex == 9)
        {
            this["right"].target.gameObject.SetActive(false);
        }
        else
        {
            this["left"].target.gameObject.SetActive(true);
            this["right"].target.gameObject.SetActive(true);
        }
    }

    void DragScrollViewStarted()
    {
        isDrag = true;
    }

    void DragScrollViewCallBack()
    {
        center = this["mapGrid"].target.GetComponent<UICenterOnChild>().centeredObject;
        lastMapIndex = curMapIndex;
        // Skipping the three-letter prefix, page name "Map4" gives 4 - 1 = 3.
        curMapIndex = int.Parse(center.name.Substring(3, center.name.Length - 3)) - 1;
        this["chapter"].Set(string.Format("第{0}章", curMapIndex + 1));
        // Clearing isDrag here lets arrow turns and level clicks work again.
        isDrag = false;
        if (curMapIndex == 0)
        {
            this["left"].target.gameObject.SetActive(false);
        }
        else if (curMapIndex == 9)
        {
            this["right"].target.gameObject.SetActive(false);
        }
        else
        {
            this["left"].target.gameObject.SetActive(true);
            this["right"].target.gameObject.SetActive(true);
        }
    }

    IEnumerator ShowUIRefreshEffect()
    {
        // Fills the eight detail labels one by one and plays a refresh effect on each, 0.075
        // seconds apart.
        for (int i = 0; i < uiComponents.Count; i++)
        {
            switch (i)
            {
                case 0:
                    this["bossname"].Set(stEnemy.name);
                    break;
                case 1:
                    // Boss stats grow with the square of the level number, then scale by the
                    // enemy's ratios: level 10 gives attack 70, defence 50 and health 580 before
                    // the ratios and the 1.5, 1.3 and 1.8 factors.
                    this["bossfightpoint"].Set(Tools.CalcFightPoint((20 + 0.5f * Mathf.Pow(curStMap.id, 2)) * stEnemy.atkratio * 1.5f, 1, (40 + 0.1f * Mathf.Pow(curStMap.id, 2)) * stEnemy.defratio * 1.3f, (80 + 5 * Mathf.Pow(curStMap.id, 2)) * stEnemy.hpratio * 1.8f, 0, 0, 0, 0, 0));
                    break;
                case 2:
                    this["exp"].Set(curStMap.exp);
                    break;
                case 3:
                    this["coin"].Set(curStMap.coin);
                    break;
                case 4:
                    // The target text asks the player to survive the level's wave count in rounds;
                    // the three star texts read health above a percent, time under a number of
                    // seconds, and combo above a count.
                    this["target"].Set("坚持" + curStMap.wave + "个回合");
                    break;
                case 5:
                    this["star1"].Set("血量高于" + curStMap.star1 + "%");
                    break;
                case 6:
                    this["star2"].Set("时间少于" + curStMap.star2 + "秒");
                    break;
                case 7:
                    this["star3"].Set("连击数高于" + curStMap.star3);
                    break;
            }
            // The effect is placed half the label's width to the left, with the label's height
            // passed along.
            UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Middle, uiComponents[i].GetComponent<UILabel>().height);
            yield return new WaitForSeconds(0.075f);
        }
    }

    public void StartGame()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(gameObject, false);
        // Campaign runs pass the selected level, floor 0 and normal difficulty; the callback shows
        // this panel again and makes it current when the configure panel closes.
        GameObject go = ConfigureUIManager.OpenConfigurePanel(UIManager.uiRoot, curStMap, 0, Difficulty_Type_Enum.E_Normal, () =>
        {
            NGUITools.SetActive(gameObject, true);
            UIManager.ChangePanel(gameObject, true);
        });
        UIManager.ChangePanel(go, true);
    }

    public void SwitchEnemy(bool enabled)
    {
        // Shows or hides the "3dui" object.
        this["3dui"].target.gameObject.SetActive(enabled);
    }
    #endregion
}
