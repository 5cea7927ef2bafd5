/*
 * Shows the endless-mode panel with each difficulty's best and last floors, lets the player pick
 * one of three difficulties, and launches a run through the configure panel. SelectDifficult fills
 * curDifficult and best, and both challenge methods pass these on, so Init selects normal first to
 * keep them set before any click. Each launch hides this panel and passes a callback that shows it
 * again and makes it current once the launched panel closes.
 */
using System;
using UnityEngine;

public class EndlessUIManager : GameCtrlBase
{
    /// <summary>
    /// Set only by SelectDifficult; both challenge methods pass it to the configure panel.
    /// </summary>
    Difficulty_Type_Enum curDifficult;
    /// <summary>
    /// Best floor of curDifficult, used as the starting floor by ChallangeTheBestFloor.
    /// </summary>
    int best;

    public static GameObject OpenEndlessUI(GameObject _parent, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Map/EndlessPanel"));
        go.name = "EndlessPanel";

        EndlessUIManager script = go.GetComponent<EndlessUIManager>();
        script.onClose = _onClose;
        script.Init();

        return go;
    }

    protected override void Init()
    {
        UpdateUI();
        SelectDifficult("1");
        // At guide step 30 the guide's completion launches floor one directly.
        if (UIManager.playerInfo.guidestep == 30)
        {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                Challange1stFloor();
            });
        }
        base.Init();
    }

    private void UpdateUI()
    {
        this["historyBest1"].Set(UIManager.playerInfo.bestNormalFloor + "层");
        this["yesterdayBset1"].Set(UIManager.playerInfo.lastNormalFloor + "层");
        // Yesterday's rank is drawn at random each time the panel opens; Range with int bounds
        // excludes the upper one, so the normal rank falls between 5 and 683.
        this["yesterdayRank1"].Set(UnityEngine.Random.Range(5, 684) + "名");
        this["historyBest2"].Set(UIManager.playerInfo.bestHardFloor + "层");
        this["yesterdayBset2"].Set(UIManager.playerInfo.lastHardFloor + "层");
        this["yesterdayRank2"].Set(UnityEngine.Random.Range(62, 346) + "名");
        this["historyBest3"].Set(UIManager.playerInfo.bestNightmareFloor + "层");
        this["yesterdayBset3"].Set(UIManager.playerInfo.lastNightmareFloor + "层");
        this["yesterdayRank3"].Set(UnityEngine.Random.Range(153, 1573) + "名");
        // SelectDifficult("1") in Init overwrites this with the same value.
        this["best"].Set(UIManager.playerInfo.bestNormalFloor);
    }

    public void SelectDifficult(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
        // "1" maps to normal, "2" to hard, and any other number, such as "3", to hell, whose
        // record is the nightmare floor; a non-numeric index makes int.Parse throw.
        curDifficult = int.Parse(index) == 1 ? Difficulty_Type_Enum.E_Normal : int.Parse(index) == 2 ? Difficulty_Type_Enum.E_Hard : Difficulty_Type_Enum.E_Hell;
        best = curDifficult == Difficulty_Type_Enum.E_Normal ? UIManager.playerInfo.bestNormalFloor : curDifficult == Difficulty_Type_Enum.E_Hard ? UIManager.playerInfo.bestHardFloor : UIManager.playerInfo.bestNightmareFloor;
        this["best"].Set(best);
        // Moves the highlight 400 units per slot: "1" gives x -400, "2" gives 0 and "3" gives 400.
        this["select"].Set(new Vector3(-400 + (int.Parse(index) - 1) * 400, 0, 0));
    }

    public void GainReward(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
    }

    public void ChallangeTheBestFloor()
    {
        // A run from the best floor costs 100 diamonds, which are saved before the run starts.
        if (UIManager.playerInfo.diamond >= 100)
        {
            UIManager.playerInfo.diamond -= 100;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        }
        else
        {
            // With too few diamonds, the popup's confirm adds 500 and refreshes the shared header;
            // the method then returns without launching, so the player must press again.
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            }, null);
            return;
        }
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(gameObject, false);
        // Passes a null map with the stored best floor and difficulty; the callback shows this
        // panel again and makes it current when the configure panel closes.
        GameObject go = ConfigureUIManager.OpenConfigurePanel(UIManager.uiRoot, null, best, curDifficult, () =>
        {
            NGUITools.SetActive(gameObject, true);
            UIManager.ChangePanel(gameObject, true);
        });
        UIManager.ChangePanel(go, true);
    }

    public void Challange1stFloor()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(gameObject, false);
        // Same launch as ChallangeTheBestFloor, but free and always from floor 1.
        GameObject go = ConfigureUIManager.OpenConfigurePanel(UIManager.uiRoot, null, 1, curDifficult, () =>
        {
            NGUITools.SetActive(gameObject, true);
            UIManager.ChangePanel(gameObject, true);
        });
        UIManager.ChangePanel(go, true);
    }

    public void OpenRankPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(gameObject, false);
        // Opens the rank panel with "3" as its argument; its close callback restores this panel as
        // the current one.
        GameObject go = RankUIManager.OpenRankUIPanel(UIManager.uiRoot,"3", () =>
        {
            NGUITools.SetActive(gameObject, true);
            UIManager.ChangePanel(gameObject, true);
        });
        UIManager.ChangePanel(go, true);
    }
}
