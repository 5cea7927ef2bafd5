/*
 * Builds a login panel where the player picks a head and receives a random team name, then
 * registers. OpenLoginPanel instantiates the prefab and calls Init, which rolls a name and selects
 * head "1". curIndex and curName carry these choices into ConfirmToNetwork. That coroutine saves
 * them, runs FastRegister and then SetHead in order, opens the common and main menu panels, and
 * closes itself.
 */
using System.Collections;
using UnityEngine;

public class LoginManager : GameCtrlBase
{
    string curIndex = string.Empty;
    string curName = string.Empty;
    public static GameObject OpenLoginPanel(GameObject parent)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/LoginPanel"));
        obj.name = "LoginPanel";
        LoginManager uiManager = obj.GetComponent<LoginManager>();
        uiManager.Init();
        return obj;
    }

    protected override void Init()
    {
        RandomTeamName();
        SelectHead("1");//默认第一个头像
        base.Init();
    }

    //home player select his preferrd head
    public void SelectHead(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
        // Picking the head that is already selected changes nothing.
        if (!curIndex.Equals(index))
        {
            // On the first selection nothing is highlighted yet, so no old frame is restored.
            if (!curIndex.Equals(string.Empty))
            {
                this["head" + curIndex + "frame"].Set("六边形蓝光框");
                this["head" + curIndex + "frame"].target.GetComponent<UISprite>().width = 257;
                this["head" + curIndex + "frame"].target.GetComponent<UISprite>().height = 268;
                this["head" + curIndex + "frame"].target.transform.localPosition = new Vector3(0, 0, 0);
            }
            curIndex = index;
            this["head" + curIndex + "frame"].Set("六边形白框");
            this["head" + curIndex + "frame"].target.GetComponent<UISprite>().width = 215;
            this["head" + curIndex + "frame"].target.GetComponent<UISprite>().height = 225;
            this["head" + curIndex + "frame"].target.transform.localPosition = new Vector3(0, 5, 0);
        }
    }

    public void RandomTeamName()
    {
        GameAudioManager.PlayBGM("ui_click");
        // The integer Random.Range excludes its upper bound, so ids run from 1 to 919.
        int first = Random.Range(1, 920);
        int second = Random.Range(1, 920);
        // Rerolls until the two ids differ, for example 17 and 17 draws again.
        while (first == second)
        {
            second = Random.Range(1, 920);
        }
        StNameBase firstName = LocalDataService.GetStNameBaseById(first);
        StNameBase lastName = LocalDataService.GetStNameBaseById(second);
        // The first name and the last name come from two different records.
        curName = firstName.firstname + "·" + lastName.lastname;

        this["name"].Set(curName);
    }
    //login finished and goto MainMenu panel
    public void Confirm()
    {
        StartCoroutine(ConfirmToNetwork());
    }

    public IEnumerator ConfirmToNetwork()
    {
        // A label still showing this text is rejected, and the coroutine ends before anything is
        // saved.
        if (this["name"].target.GetComponent<UILabel>().text.Equals("请输入战队名"))
        {
            GameAudioManager.PlayBGM("ui_error");
            MessageBoxCtrl.ShowUp("请输入战队名", null);
            yield break;
        }
        GameAudioManager.PlayBGM("ui_click");
        // Init has already set curIndex to "1", so this parse has a value.
        UIManager.playerInfo.head = int.Parse(curIndex);
        UIManager.playerInfo.teamname = curName;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        WebService.GetDeviceMacAddress();
        // Waiting here makes SetHead run only after registration finishes.
        yield return StartCoroutine(WebService.FastRegister(curName));
        yield return StartCoroutine(WebService.SetHead(UIManager.playerInfo.head));
        UIManager.currentCommonPanel = CommonUIManager.OpenCommonPanel(UIManager.uiRoot).GetComponent<CommonUIManager>();
        UIManager.currentPanel = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
        this.Close();
        yield return new WaitForEndOfFrame();
    }
}
