/*
 * Runs a ranking panel with three tabs: the index strings "1" to "3" select pvp, fightpoint and
 * endless in subPanels. Each tab switch clears the rows, stops any pending load and resets the
 * scroll position before it builds the new list. The pvp list is built at once from the current
 * rankData. The other two lists first wait on a WebService request, then read the static rankData,
 * add one RankItemCtrl row per entry and fill in the player's own row.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class RankUIManager : GameCtrlBase {

    /// <summary>
    /// Static and shared by all panel instances; the coroutine lists read it right after their
    /// request finishes.
    /// </summary>
    public static List<RankData> rankData = new List<RankData>();

    /// <summary>
    /// 0 means no tab is highlighted yet, so the first SelectSubPanel greys nothing.
    /// </summary>
    private int curPanelIndex = 0;
    private string outIndex = string.Empty;
    private string[] subPanels = { "pvp", "fightpoint", "endless" };
    private string curPanel = string.Empty;
    private RankData myRankData;
    private Coroutine listCoroutine;

    public static GameObject OpenRankUIPanel (GameObject parent, string _index, Action _onClose)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Rank/RankPanel"));
        obj.name = "RankPanel";
        RankUIManager r = obj.GetComponent<RankUIManager>();
        r.outIndex = _index;
        r.onClose = _onClose;
        r.Init();
        return obj;
    }

    protected override void Init()
    {
        // With no index from the caller, the panel opens on tab 2, the fightpoint list.
        if (!string.IsNullOrEmpty(outIndex))
        {
            SelectSubPanel(outIndex);
        }
        else
        {
            SelectSubPanel("2");
        }

        base.Init();
    }

    public void SelectSubPanel(string index)
    {
        if (curPanelIndex != 0)
            this["tag" + curPanelIndex + "bg"].Set(Color.gray);

        // The index must parse as 1, 2 or 3, because SwitchSubPanel uses it minus one to index
        // subPanels.
        curPanelIndex = int.Parse(index);
        this["tag" + curPanelIndex + "bg"].Set(new Color(1f, 0.68235296f, 0f));

        SwitchSubPanel();
    }

    void SwitchSubPanel ()
    {
        GameAudioManager.PlayBGM("ui_click");

        NGUITools.DestroyChildren(this["rankGrid"].target.transform);
        if (listCoroutine != null)
            StopCoroutine(listCoroutine);
        // Cleared so that a player match from the previous tab is not shown on the new one.
        myRankData = null;

        UIPanel panel = this["rankPanel"].target.GetComponent<UIPanel>();
        panel.transform.localPosition = Vector3.zero;
        panel.clipOffset = Vector2.zero;
        curPanel = subPanels[curPanelIndex - 1];
        switch (curPanel)
        {
            case "pvp":
                ShowPVPList();
                break;
            case "fightpoint":
                listCoroutine = StartCoroutine(ShowFightPointList());
                break;
            case "endless":
                listCoroutine = StartCoroutine(ShowEndlessList());
                break;
        }

        // For pvp the rows already exist; for the coroutine tabs the grid is still empty here and
        // is repositioned again after the rows are added.
        this["rankGrid"].target.GetComponent<UIGrid>().Reposition();
        this["rankGrid"].target.GetComponent<UIGrid>().enabled = true;
    }

    void ShowMyData()
    {
        this["myhead"].Set("head"+UIManager.playerInfo.head);
        this["myname"].Set(UIManager.playerInfo.teamname);
        // myRankData is only set when the current user appears in the loaded list. If they don't,
        // it stays null and "-" is shown.
        this["myrank"].Set(myRankData == null ? "-" : myRankData.rankNum);
        this["myrankdelta"].Set("-");
        this["mydata"].Set(myRankData == null ? "-" : myRankData.maxWave);
        this["btn_gain"].Set(false);
        this["diamond"].Set("x200");
    }

    void ShowPVPList ()
    {
        this["tag3label"].Set("PVP排名");

        // Shows at most the first 10 entries of rankData. The "my" fields are fixed values here.
        for (int i = 0; i < 10 && i < rankData.Count; i++)
        {
            RankItemCtrl.ShowRankItemCtrl(this["rankGrid"].target.gameObject, rankData[i]);
        }
        // ShowPVPList never calls ShowMyData, so myhead and myname keep what an earlier tab set.
        this["myrank"].Set(1);
        this["myrankdelta"].Set(4);
        this["mydata"].Set(1);
        this["btn_gain"].Set(true);
        this["diamond"].Set("x50");
    }

    IEnumerator ShowFightPointList ()
    {
        // Waits for the server list of type 1 before building rows from rankData. A tab switch
        // during the wait stops this coroutine, so lists never mix in the grid.
        yield return StartCoroutine(WebService.GetRankList(1));

        this["tag3label"].Set("战斗力");

        for (int i = 0; i < rankData.Count; i++)
        {
            RankItemCtrl.ShowRankItemCtrl(this["rankGrid"].target.gameObject, rankData[i]);
            // If the player appears more than once, the last match wins.
            if (rankData[i].userId.Equals(UIManager.playerInfo.userid))
            {
                myRankData = rankData[i];
            }
        }
        this["rankGrid"].target.GetComponent<UIGrid>().Reposition();
        ShowMyData();
    }

    IEnumerator ShowEndlessList()
    {
        // Same steps as the fightpoint list, but it requests list type 2 and sets a different
        // label for the value column.
        yield return StartCoroutine(WebService.GetRankList(2));

        this["tag3label"].Set("最高层数");

        for (int i = 0; i < rankData.Count; i++)
        {
            RankItemCtrl.ShowRankItemCtrl(this["rankGrid"].target.gameObject, rankData[i]);
            if (rankData[i].userId.Equals(UIManager.playerInfo.userid))
            {
                myRankData = rankData[i];
            }
        }
        this["rankGrid"].target.GetComponent<UIGrid>().Reposition();
        ShowMyData();
    }
}
