/*
 * One chapter page of ten levels: it marks each level as reached or locked, shows the stars
 * earned, and forwards level clicks to the callback the map panel gives it. It reads
 * MapUIManager's static curDyMap, curMapIndex, curStMap and lastMap, so curDyMap must be set
 * before OpenMapCtrl runs.
 */
using System;
using UnityEngine;

public class MapCtrl : GameCtrlBase
{
    int index;
    Action<string> selectLevel;
    DyMap dyMap;
    UISprite[] stars;

    public static GameObject OpenMapCtrl(GameObject _parent, int _index, Action<string> _selectLevel)
    {
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Map/Map" + _index));
        go.name = "Map" + _index;

        MapCtrl script = go.GetComponent<MapCtrl>();
        script.index = _index;
        script.selectLevel = _selectLevel;
        script.Init();

        return go;
    }

    protected override void Init()
    {
        UpdateLevelsState();
        base.Init();
    }

    private void UpdateLevelsState()
    {
        for (int i = 0; i < 10; i++)
        {
            stars = this["stars" + (i + 1)].target.GetComponentsInChildren<UISprite>();
            // The level number is (index - 1) * 10 + i + 1, so slot 0 on page 2 is level 11;
            // levels up to curDyMap.id count as reached.
            if ((index - 1) * 10 + i + 1 <= MapUIManager.curDyMap.id)
            {
                this["normal" + (i + 1)].target.gameObject.SetActive(true);
                dyMap = LocalDataService.GetDyMapById((index - 1) * 10 + i + 1);
                // Hides the first 3 - star sprites, so two stars hides only stars[0]; the grid
                // reposition below then closes the gap.
                for (int j = 0; j < 3 - dyMap.star; j++)
                {
                    NGUITools.SetActive(stars[j].gameObject, false);
                }
                this["stars" + (i + 1)].target.GetComponent<UIGrid>().Reposition();
            }
            else
            {
                this["unlock" + (i + 1)].target.gameObject.SetActive(true);
                for (int j = 0; j < 3; j++)
                {
                    NGUITools.SetActive(stars[j].gameObject, false);
                }
            }
        }
    }

    public void SelectLevel(GameObject level)
    {
        if (!MapUIManager.isDrag)
        {
            MapUIManager.lastMap.OnSelectLevel(false);
            MapUIManager.lastMap = gameObject.GetComponent<MapCtrl>();
            // Takes the text after the first five characters of the level object's name and adds
            // ten per displayed page: suffix 3 on page index 2 gives "23". The old highlight is
            // cleared first because OnSelectLevel reads curStMap, which the callback replaces.
            selectLevel((int.Parse(level.name.Substring(5, level.name.Length - 5)) + MapUIManager.curMapIndex * 10).ToString());
        }
    }

    public void OnSelectLevel(bool active)
    {
        // The slot comes from curStMap: level 23 gives (22 % 10) + 1 = 3, which toggles
        // "selected3".
        this["selected" + ((MapUIManager.curStMap.id - 1) % 10 + 1)].target.gameObject.SetActive(active);
    }
}
