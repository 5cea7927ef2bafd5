/*
 * Drives a store window with three tabs (material, money and head) plus a hot-sell strip that is
 * redrawn after every tab switch and every purchase. OpenStoreUI instantiates the prefab and calls
 * Init, which picks the starting tab. SelectSubPanel turns a one-based tab string into
 * curPanelIndex, and SwitchSubPanel hides the old tab, shows the new one and redraws it. Each Buy
 * method reads a purchase record by id, then either deducts diamonds or goes through
 * PurchaseManager, saves through LocalDataService and redraws the affected grids. curPanel is
 * shared state: ChangeSubPanel and the slide coroutine both move whichever panel it names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class StoreUIManager : GameCtrlBase
{
    /// <summary>
    /// Key of the tab currently shown. It is empty until the first switch, which tells
    /// SwitchSubPanel there is nothing to hide yet.
    /// </summary>
    private string curPanel = string.Empty;
    /// <summary>
    /// One-based tab index handed in by OpenStoreUI; null or empty selects the first tab.
    /// </summary>
    private string outIndex = string.Empty;

    /// <summary>
    /// Zero-based index into subPanels, set only by SelectSubPanel.
    /// </summary>
    private int curPanelIndex;
    /// <summary>
    /// Tab keys in tab order. A key's position here sets both its tab number ("1" is material) and
    /// the highlight x in SwitchSubPanel.
    /// </summary>
    private string[] subPanels = new[] {"material", "money", "head"};

    /// <summary>
    /// outIndex and the inherited onClose are assigned before Init, because Init reads outIndex to
    /// choose the tab.
    /// </summary>
    public static GameObject OpenStoreUI(GameObject parent, string _index, Action _onClose)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Store/StorePanel"));
        go.name = "StorePanel";

        var storepanel = go.GetComponent<StoreUIManager>();
        storepanel.outIndex = _index;
        storepanel.onClose = _onClose;
        storepanel.Init();
        return go;
    }

    /// <summary>
    /// SelectSubPanel runs before base.Init, so the chosen tab is already showing when the base
    /// setup runs.
    /// </summary>
    protected override void Init()
    {
        if (!string.IsNullOrEmpty(outIndex))
        {
            SelectSubPanel(outIndex);
        }
        else
        {
            SelectSubPanel("1");
        }

        base.Init();
    }

    /// <summary>
    /// index must parse to an integer from "1" to "3". A non-numeric string makes Int32.Parse
    /// throw, and any other number falls outside subPanels. Example: "2" gives curPanelIndex 1, the
    /// money tab.
    /// </summary>
    public void SelectSubPanel(string index)
    {
        curPanelIndex = Int32.Parse(index) - 1;
        SwitchSubPanel();
    }

    private void SwitchSubPanel()
    {
        GameAudioManager.PlayBGM("ui_click");

        // Skipped on the first call because curPanel starts empty.
        if (!string.IsNullOrEmpty(curPanel))
        {
            NGUITools.SetActive(this[curPanel].target.gameObject, false);

            // The two scrolling tabs are put back on their first page (x -650, clip offset zero),
            // so reopening one never starts mid-scroll.
            if (curPanel.Equals("material") || curPanel.Equals("head"))
            {
                var p = this[curPanel].target.GetComponent<UIPanel>();
                p.transform.localPosition = new Vector3(-650, 44, 0);
                p.clipOffset = Vector2.zero;
            }
        }

        curPanel = subPanels[curPanelIndex];

        NGUITools.SetActive(this[curPanel].target.gameObject, true);

        this["leftarrow"].target.gameObject.SetActive(false);
        this["rightarrow"].target.gameObject.SetActive(false);

        // The highlight moves 232 units per tab: x -740 for material, -508 for money and -276 for
        // head.
        this["selectbg"].Set(new Vector3(-740 + curPanelIndex * 232, 340, 0));

        switch (curPanel)
        {
            case "material":
                ShowMaterialPanel();
                
                break;
            case "money":
                ShowMoneyPanel();
                break;
            case "head":
                ShowHeadPanel();
                break;
        }
        // The hot-sell slots are redrawn after every switch, whichever tab is shown.
        ShowHotSellPanel();
    }

    /// <summary>
    /// A direction of "-1" returns the current panel to its first page; any other value jumps to
    /// the last page. Content x and clip offset move by the same amount in opposite directions, so
    /// the clipped window stays in place while the content shifts. Material goes to x -1250 with
    /// offset 600 (-650 - 600), and any other tab goes to -1550 with offset 900.
    /// </summary>
    public void ChangeSubPanel(string direction)
    {
        var p = this[curPanel].target.GetComponent<UIPanel>();
        p.transform.localPosition = direction.Equals("-1") ? new Vector3(-650, 44, 0) : (curPanel.Equals("material") ? new Vector3(-1250, 44, 0) : new Vector3(-1550, 44, 0));
        p.clipOffset = direction.Equals("-1") ? Vector2.zero : (curPanel.Equals("material") ? new Vector2(600, 0) : new Vector2(900, 0));
    }


    /// <summary>
    /// Paints one grid cell per material purchase record, in the order GetDyPurchasesByType returns
    /// them. The grid needs at least that many children or GetChild fails. A cell with no children
    /// is never updated, because all the work runs inside the child loop.
    /// </summary>
    private void ShowMaterialPanel()
    {
        var materials = LocalDataService.GetDyPurchasesByType("material");
        var list = new List<DyPurchase>(materials);
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < this["materialGrid"].target.transform.GetChild(i).childCount; j++)
            {
                // count is the remaining stock. At zero the "lefttime" label turns red, the
                // sell-out marker shows and the cell's button is disabled. Otherwise the label
                // turns green, the marker hides and the button is re-enabled.
                if (list[i].count == 0)
                {
                    if (this["materialGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        // The limit is 1 for a record with st_id 1 and 3 for any other, so 2 left
                        // of a limit of 3 reads "2/3".
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = "0/" + (list[i].st_id == 1 ? 1 : 3);
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.red;
                    }

                    this["material" + (i + 1) + "sellout"].target.gameObject.SetActive(true);
                    this["materialGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    if (this["materialGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = list[i].count + "/" + (list[i].st_id == 1 ? 1 : 3);
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.green;
                    }
                    this["material" + (i + 1) + "sellout"].target.gameObject.SetActive(false);
                    this["materialGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = true;
                }
            }
        }

        UIManager.currentCommonPanel.UpdateUI();
    }

    /// <summary>
    /// The purchase id is the object name after its first eight characters, so an object named
    /// material3 gives id 3.
    /// </summary>
    public void BuyMaterial(GameObject material)
    {
        GameAudioManager.PlayBGM("ui_compose");

        var stid = int.Parse(material.name.Substring(8, material.name.Length - 8));
        var info = LocalDataService.GetDyPurchaseById(stid);

        // Without enough diamonds nothing is bought. The popup's callback adds 500 diamonds, saves
        // and refreshes the common panel, and the player has to tap buy again.
        if (UIManager.playerInfo.diamond < info.price)
        {
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            });

            return;
        }

        UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.material, info.st_id);

        // Owned stock is kept per st_id. The first purchase inserts a new record, and later
        // purchases add info.num to the existing one.
        var dymaterial = LocalDataService.GetDyMaterialByStId(info.st_id);
        if (dymaterial == null)
        {
            dymaterial = new DyMaterial();
            dymaterial.num = info.num;
            dymaterial.st_id = info.st_id;
            LocalDataService.InsertDyMaterial(dymaterial);
        }
        else
        {
            dymaterial.num += info.num;
            LocalDataService.UpdateDyMaterial(dymaterial);
        }

        // Stock and diamonds are each saved right after they change.
        info.count -= 1;
        LocalDataService.UpdateDyPurchase(info);

        UIManager.playerInfo.diamond -= info.price;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        // Both grids are redrawn because the hot-sell strip shows material records 1 and 8 as
        // well.
        ShowMaterialPanel();
        ShowHotSellPanel();
    }

    //money

    private void ShowMoneyPanel()
    {
        // The money tab has no per-item state to draw; it only refreshes the common panel.
        UIManager.currentCommonPanel.UpdateUI();
    }

    public void BuyMoney(GameObject money)
    {
        GameAudioManager.PlayBGM("ui_compose");

        // The digit is the single character after the first five name characters, so money6 gives
        // 6. The purchase record is that digit plus 8, here 14. Digits 5, 7 and 8 are paid in
        // diamonds, 1 to 4 and 6 go through PurchaseManager, and any other digit buys nothing.
        var index = int.Parse(money.name.Substring(5, 1));
        var info = LocalDataService.GetDyPurchaseById(index + 8);

        switch (index)
        {
            case 5:
            case 7:
            case 8:
                if (UIManager.playerInfo.diamond < info.price)
                {
                    DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
                    {
                        UIManager.playerInfo.diamond += 500;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                    });

                    return;
                }
                LocalDataService.UpdateDyPurchase(info);
                UIManager.playerInfo.diamond -= info.price;

                // Digit 5 credits coin, and digits 7 and 8 credit sp, each by info.num.
                switch (index)
                {
                    case 5:
                        UIManager.playerInfo.coin += info.num;
                        break;
                    case 7:
                    case 8:
                        UIManager.playerInfo.sp += info.num;
                        break;
                }
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();

                UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.money, info.st_id);
                break;

            default:
                switch (index)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        // Digits 1 to 4 map to PurchaseManager products 4 to 7. The callback
                        // credits info.num diamonds, saves, refreshes and shows the effect.
                        PurchaseManager.Purchase(index + 3, () =>
                        {
                            UIManager.playerInfo.diamond += info.num;
                            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                            UIManager.currentCommonPanel.UpdateUI();
                            UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.money,
                                info.st_id);
                        });

                        break;
                    case 6:
                        // Digit 6 maps to product 8 and credits coin instead of diamonds.
                        PurchaseManager.Purchase(8, () =>
                        {
                            UIManager.playerInfo.coin += info.num;
                            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                            UIManager.currentCommonPanel.UpdateUI();
                            UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.money,
                                info.st_id);
                        });


                        break;
                }

                break;
        }

        // These redraws run as soon as Purchase returns, not inside its callback.
        ShowMoneyPanel();
        ShowHotSellPanel();
    }

    //head
    private void ShowHeadPanel()
    {
        // Head cells follow the material pattern, except that a count of zero means owned: the
        // price hides, the owned marker shows and the button is disabled.
        var heads = LocalDataService.GetDyPurchasesByType("head");
        for (var i = 0; i < heads.Length; i++)
        {
            for (var j = 0; j < this["headGrid"].target.transform.GetChild(i).childCount; j++)
            {
                if (heads[i].count == 0)
                {

                    this["head" + (i + 1) + "price"].target.gameObject.SetActive(false);
                    this["head" + (i + 1) + "owned"].target.gameObject.SetActive(true);
                    this["headGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = false;

                }
                else
                {
                    this["head" + (i + 1) + "price"].target.gameObject.SetActive(true);
                    this["head" + (i + 1) + "owned"].target.gameObject.SetActive(false);
                    this["headGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = true;
                }
            }
        }

        UIManager.currentCommonPanel.UpdateUI();
    }

    public void BuyHead(GameObject head)
    {
        GameAudioManager.PlayBGM("ui_compose");

        // Head purchase ids are offset by 16, so head1 reads record 17.
        var stid = int.Parse(head.name.Substring(4, head.name.Length - 4));
        var info = LocalDataService.GetDyPurchaseById(stid + 16);

        if (UIManager.playerInfo.diamond < info.price)
        {
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            });

            return;
        }

        UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.head, info.st_id);

        info.count -= 1;
        LocalDataService.UpdateDyPurchase(info);

        UIManager.playerInfo.diamond -= info.price;
        // availableHeads is a comma-joined string, and each purchase appends "," plus the st_id.
        UIManager.playerInfo.availableHeads += "," + info.st_id;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        ShowHeadPanel();
        ShowHotSellPanel();
    }


    /// <summary>
    /// Fills fixed slots of hotsellGrid from fixed records. Children 0 and 1 show records 1 and 8
    /// with the stock display, and child 5 shows record 17 with the owned display. Record 17 is the
    /// one BuyHead uses for head1, so both views change together.
    /// </summary>
    private void ShowHotSellPanel()
    {
        var list = new List<DyPurchase> {LocalDataService.GetDyPurchaseById(1), LocalDataService.GetDyPurchaseById(8)};

        for (var i = 0; i < list.Count; i++)
        {
            for (var j = 0; j < this["hotsellGrid"].target.transform.GetChild(i).childCount; j++)
            {
                if (list[i].count == 0)
                {
                    if (this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = "0/" + (list[i].st_id == 1 ? 1 : 3);
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.red;
                    }

                    this["hotsell" + (i + 1) + "sellout"].target.gameObject.SetActive(true);
                    this["hotsellGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    if (this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = list[i].count + "/" + (list[i].st_id == 1 ? 1 : 3);
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.green;
                    }
                    this["hotsell" + (i + 1) + "sellout"].target.gameObject.SetActive(false);
                    this["hotsellGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = true;
                }
            }
        }

        list.Clear();
        list.Add(LocalDataService.GetDyPurchaseById(17));
        // The head slot is child i + 5, but its price and owned markers take their number from i +
        // 1, giving hotsell1price and hotsell1owned.
        for (var i = 0; i < list.Count; i++)
        {
            for (var j = 0; j < this["hotsellGrid"].target.transform.GetChild(i+5).childCount; j++)
            {
                if (list[i].count == 0)
                {
                    this["hotsell" + (i + 1) + "price"].target.gameObject.SetActive(false);
                    this["hotsell" + (i + 1) + "owned"].target.gameObject.SetActive(true);
                    this["hotsellGrid"].target.transform.GetChild(i+5).GetComponent<UIButton>().enabled = false;

                }
                else
                {
                    this["hotsell" + (i + 1) + "price"].target.gameObject.SetActive(true);
                    this["hotsell" + (i + 1) + "owned"].target.gameObject.SetActive(false);
                    this["hotsellGrid"].target.transform.GetChild(i+5).GetComponent<UIButton>().enabled = true;
                }
            }
        }

    }

    //slide page
    public void SlideGoodsPage(string direction)
    {
        GameAudioManager.PlayBGM("ui_click");

        StartCoroutine(SlideGoodsPageAnimation(direction));
    }

    /// <summary>
    /// Moves the current panel 30 units per frame until it reaches or passes the edge, then snaps
    /// it to the exact edge. The mask is active only while the slide runs.
    /// </summary>
    private IEnumerator SlideGoodsPageAnimation(string direction)
    {

        NGUITools.SetActive(this["mask"].target.gameObject, true);

        var rate = 30f;
        var maxPosEdge = 0f;
        var maxClipEdge = 0f;

        // Only material and head get edges. A forward slide on material runs from -650 to -950,
        // which takes 10 frames at 30 units each; on head it runs to -1550 in 30 frames. The clip
        // edges, 300 and 900, equal those distances.
        switch (curPanel)
        {
            case "material":
                maxPosEdge = -950;
                maxClipEdge = 300;
                break;
            case "head":
                maxPosEdge = -1550;
                maxClipEdge = 900;
                break;
            default:
                break;
        }

        while (true)
        {
            if (direction.Equals("1"))
            {
                // 还没有到达最左边，需要向左移动
                this[curPanel].target.transform.localPosition = new Vector3(this[curPanel].target.transform.localPosition.x - rate, 44, 0);
                // The clip offset takes the same step in the opposite direction, so the visible
                // window stays fixed on screen while the content moves.
                this[curPanel+"Panel"].Set(new Vector2(this[curPanel].target.GetComponent<UIPanel>().clipOffset.x + rate, 0));

                if (this[curPanel].target.transform.localPosition.x <= maxPosEdge)
                {
                    break;
                }
            }
            else
            {
                this[curPanel].target.transform.localPosition = new Vector3(this[curPanel].target.transform.localPosition.x + rate, 44, 0);
                this[curPanel + "Panel"].Set(new Vector2(this[curPanel].target.GetComponent<UIPanel>().clipOffset.x - rate, 0));

                // A backward slide stops at the first-page x of -650.
                if (this[curPanel].target.transform.localPosition.x >= -650)
                {
                    break;
                }
            }

            // The edge check comes before this yield, so the loop ends on the frame that reaches
            // the edge.
            yield return new WaitForEndOfFrame();
        }

        // The snap removes any overshoot when the distance is not a multiple of 30.
        this[curPanel].target.transform.localPosition = new Vector3(direction.Equals("1") ? maxPosEdge : -650, 44, 0);
        this[curPanel + "Panel"].Set(new Vector2(direction.Equals("1") ? maxClipEdge : 0, 0));


        NGUITools.SetActive(this["mask"].target.gameObject, false);
    }


}
