/*
 * Builds and runs a shared top bar that shows stamina, coins and diamonds, all read from the
 * shared UIManager.playerInfo. OpenCommonPanel instantiates the prefab under a parent and calls
 * Init. Init records the current minute, fills the labels and starts a coroutine that adds one
 * stamina point per minute while stamina is below 99, saving through LocalDataService. InitSp
 * grants the stamina earned since lastRestoreSpTime. OpenStorePanel and OpenSettingPanel branch on
 * the name of UIManager.currentPanel, switch off that panel's 3D content, and pass a callback that
 * switches it back on when the store or settings closes.
 */
using System.Collections;
using UnityEngine;

public class CommonUIManager : GameCtrlBase
{
    private PlayerInfo playerInfo;

    private GameObject lastPanel;
    /// <summary>
    /// 开启公共面板,需要指定父物体
    /// </summary>
    public static GameObject OpenCommonPanel(GameObject parent)
    {
        GameObject commonPanel = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/CommonPanel"));
        commonPanel.name = "CommonPanel";

        // The prefab must carry a CommonUIManager component, because the result is used without a
        // null check.
        CommonUIManager commonUIManager = commonPanel.GetComponent<CommonUIManager>();
        commonUIManager.Init();

        return commonPanel;
    }

    protected override void Init()
    {
        // curMinute is static, so every instance of this panel shares it. Seeding it with the
        // current minute means no stamina is granted until the clock reaches the next minute.
        curMinute = System.DateTime.Now.Minute;
        UpdateUI();
        StartCoroutine(UpdateSp());

        base.Init();
    }

    public void UpdateUI()
    {
        // VIP players see fixed text instead of a count. Everyone else sees a label such as
        // "37/99", where 99 is the same cap used by UpdateSp and InitSp.
        this["sp"].Set(UIManager.playerInfo.vip ? "无限" : UIManager.playerInfo.sp + "/" + 99);
        this["coin"].Set(UIManager.playerInfo.coin);
        this["diamond"].Set(UIManager.playerInfo.diamond);
    }

    public static int curMinute;
    /// <summary>
    /// 更新体力
    /// </summary>
    private IEnumerator UpdateSp()
    {
        // Runs until the player becomes VIP, checking the clock once per frame after rendering.
        while (true)
        {
            yield return new WaitForEndOfFrame();

            
            if (curMinute != System.DateTime.Now.Minute)
            {
                if (UIManager.playerInfo.sp < 99)
                {
                    System.DateTime dt = System.DateTime.Now;
                    // A point is granted only when the minute has changed and a frame runs during
                    // second 0 of the new minute. Updating curMinute then stops further grants
                    // from the other frames of that same second. Example: at 10:05:00 with
                    // curMinute 4 and sp 37, sp becomes 38 and curMinute becomes 5.
                    if (dt.Second == 0)
                    {
                        curMinute = System.DateTime.Now.Minute;
                        UIManager.playerInfo.sp +=1;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        this["sp"].Set(UIManager.playerInfo.sp + "/" + 99);
                    }
                }
                
                
            }
            // Once the loop ends here, nothing in this class starts it again.
            if (UIManager.playerInfo.vip)
            {
                break;
            }
        }
        
    }

    /// <summary>
    /// 初始化体力
    /// </summary>
    public void InitSp()
    {
        // Neither the VIP case nor a missing timestamp saves or refreshes anything.
        if (UIManager.playerInfo.vip)
        {
            return;
        }
        if(string.IsNullOrEmpty(UIManager.playerInfo.lastRestoreSpTime))
        {
            return;
        }
        if (UIManager.playerInfo.sp< 99)
        {

            // Whole minutes since the stored time are added, with the seconds truncated. Example:
            // sp 95 and 630 seconds elapsed gives 95 + 10 = 105, which the next line clamps to 99.
            // Convert.ToDateTime throws FormatException on a string it cannot parse.
            UIManager.playerInfo.sp += (int)(System.DateTime.Now.Subtract(System.Convert.ToDateTime(UIManager.playerInfo.lastRestoreSpTime)).TotalSeconds / 60);
            UIManager.playerInfo.sp = UIManager.playerInfo.sp < 99 ? UIManager.playerInfo.sp : 99;
        }

        // Saves and refreshes the label even when stamina was already at the cap.
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        this["sp"].Set(UIManager.playerInfo.sp + "/" + 99);
    }

    public void OpenStorePanel()
    {
		// A shopControl of 0 disables the store entirely, before the click sound plays.
		if (PurchaseManager.shopControl == 0) {
			return;
		}
        GameAudioManager.PlayBGM("ui_click");
        // The panel is stored in a field because the close callbacks run later, after currentPanel
        // has become the store.
        lastPanel = UIManager.currentPanel;
        if (UIManager.currentPanel.name.Equals("MainMenuPanel"))
        {
            UIManager.currentPanel.GetComponent<MainMenuUIManager>().Switch3DButton(false); 
            // Each branch hides the current panel's 3D content, opens the store with the same "2"
            // argument, and gives it a callback that restores that content and switches back to
            // lastPanel.
            GameObject storeUI = StoreUIManager.OpenStoreUI(UIManager.uiRoot, "2", delegate ()
            {
                lastPanel.GetComponent<MainMenuUIManager>().Switch3DButton(true);
                UIManager.ChangePanel(lastPanel, true);
            });
            UIManager.ChangePanel(storeUI, true);
        }

        else if (UIManager.currentPanel.name.Equals("CharacterPanel"))
        {
            UIManager.currentPanel.GetComponent<CharacterUIManager>().SwitchSkillCamera(false);
            GameObject storeUI = StoreUIManager.OpenStoreUI(UIManager.uiRoot,"2",delegate() {
                
                lastPanel.GetComponent<CharacterUIManager>().SwitchSkillCamera(true);
                lastPanel.GetComponent<CharacterUIManager>().OnStoreBackToCharacter();

                UIManager.ChangePanel(lastPanel, true);
            });
            UIManager.ChangePanel(storeUI, true);
        }
        else if (UIManager.currentPanel.name.Equals("WeaponPanel"))
        {
            UIManager.currentPanel.GetComponent<WeaponUIManager>().SwitchWeapon(false);
            GameObject storeUI = StoreUIManager.OpenStoreUI(UIManager.uiRoot, "2", delegate() {
                lastPanel.GetComponent<WeaponUIManager>().SwitchWeapon(true);
                lastPanel.GetComponent<WeaponUIManager>().OnStoreBackToWeapon();
                UIManager.ChangePanel(lastPanel, true);
            });
            UIManager.ChangePanel(storeUI, true);
        }
        
        else if (UIManager.currentPanel.name.Equals("MapPanel"))
        {
            UIManager.currentPanel.GetComponent<MapUIManager>().SwitchEnemy(false);
            GameObject storeUI = StoreUIManager.OpenStoreUI(UIManager.uiRoot, "2", delegate() {
                lastPanel.GetComponent<MapUIManager>().SwitchEnemy(true);
                UIManager.ChangePanel(lastPanel, true);
            });
            UIManager.ChangePanel(storeUI, true);
        }
        
        else if(UIManager.currentPanel.name.Equals("StorePanel"))
        {
            // Opening the store from the store itself does nothing beyond the click sound.
            return;
        }
        else
        {
            // Any other panel has no 3D content to toggle, so its callback only switches back.
            GameObject storeUI = StoreUIManager.OpenStoreUI(UIManager.uiRoot, "2", delegate() {
                UIManager.ChangePanel(lastPanel, true);
            });

            UIManager.ChangePanel(storeUI, true);
        }

    }
    public void OpenSettingPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        // The settings panel does not go through UIManager.ChangePanel here. Each callback looks
        // up UIManager.currentPanel again when settings close and re-enables content on whatever
        // panel is current then.
        if (UIManager.currentPanel.name.Equals("MainMenuPanel"))
        {
            UIManager.currentPanel.GetComponent<MainMenuUIManager>().Switch3DButton(false);
            SettingUIManager.ShowSettingPanel(UIManager.uiRoot, delegate () {
                UIManager.currentPanel.GetComponent<MainMenuUIManager>().Switch3DButton(true);
            });
            
        }

        else if (UIManager.currentPanel.name.Equals("CharacterPanel"))
        {
            UIManager.currentPanel.GetComponent<CharacterUIManager>().SwitchSkillCamera(false);
            SettingUIManager.ShowSettingPanel(UIManager.uiRoot, delegate () {
                UIManager.currentPanel.GetComponent<CharacterUIManager>().SwitchSkillCamera(true);
            });
            
        }
        else if (UIManager.currentPanel.name.Equals("WeaponPanel"))
        {
            UIManager.currentPanel.GetComponent<WeaponUIManager>().SwitchWeapon(false);
            SettingUIManager.ShowSettingPanel(UIManager.uiRoot, delegate () {
                UIManager.currentPanel.GetComponent<WeaponUIManager>().SwitchWeapon(true);
            });
            
        }
        else if (UIManager.currentPanel.name.Equals("MapPanel"))
        {
            UIManager.currentPanel.GetComponent<MapUIManager>().SwitchEnemy(false);
            SettingUIManager.ShowSettingPanel(UIManager.uiRoot, delegate () {
                UIManager.currentPanel.GetComponent<MapUIManager>().SwitchEnemy(true);
            });
            
        }
        else
        {
            // Panels not named above pass no close callback.
            SettingUIManager.ShowSettingPanel(UIManager.uiRoot, null);
        }
    }
}
