/*
 * Builds one row of a ranking list from a RankData record, with rank, name, head, score and one
 * slot per listed hero.
 */
using UnityEngine;
using System;

public class RankItemCtrl : GameCtrlBase {

    private RankData rankData;
    private string[] roleSpriteNames = { "spy01", "nurse01", "lilith_6", "dryad01" };

    public static GameObject ShowRankItemCtrl (GameObject parent, RankData _rankData)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Rank/RankItemCtrl"));
        obj.name = "RankItem";
        RankItemCtrl r = obj.GetComponent<RankItemCtrl>();
        r.rankData = _rankData;
        r.Init();
        return obj;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    void UpdateUI ()
    {
        // rankNum is text and must parse as an integer; only rank 1 turns on the no1 badge.
        if (int.Parse(rankData.rankNum) == 1)
        {
            this["no1"].target.gameObject.SetActive(true);
        }
        this["head"].Set("head" + rankData.userHead);
        this["name"].Set(rankData.userName);
        this["rank"].Set(rankData.rankNum);
        this["value"].Set(rankData.maxWave);

        int count = 0;
        // heroIds and heroLvs are parallel comma lists. Ids below 1 are skipped and shown slots
        // are numbered from 1, so ids "3,0,1" with levels "12,0,8" fill char1 with lilith_6 at 12
        // and char2 with spy01 at 8.
        String[] heroIds = rankData.heroIds.Split(',');
        String[] heroLvs = rankData.heroLvs.Split(',');

        for (int i = 0; i < heroIds.Length; i++)
        {
            if (int.Parse(heroIds[i]) < 1)
                continue;

            count++;
            this["char" + count].target.gameObject.SetActive(true);
            this["char" + count + "head"].Set(roleSpriteNames[int.Parse(heroIds[i])-1]);
            this["char" + count + "level"].Set(heroLvs[i]);
        }

        this["charGrid"].target.GetComponent<UIGrid>().Reposition();
    }
}
