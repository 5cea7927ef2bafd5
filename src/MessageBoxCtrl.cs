/*
 * Shows one message box at a time, built from a prefab under the menu UI root, or under the "UI
 * Root" object while in a game. Every ShowUp overload first calls the one-argument version, which
 * closes any box still held in the static instance and replaces it. The overloads then store the
 * OK and close callbacks, optionally hide the close button, and re-lay out the buttons.
 */
using System;
using UnityEngine;

public class MessageBoxCtrl : GameCtrlBase
{
	public static MessageBoxCtrl instance;
	private System.Action OnOkBtn;
	private System.Action OnCloseBtn;

	public UIGrid _grid;

    public static void ShowUp(string msg)
    {
        if(instance) instance.Close();
        GameObject parent = null;
        if (UIManager.IsGame)
        {
            parent = GameObject.Find("UI Root");
        }
        else
        {
            parent = UIManager.uiRoot;
        }
        GameObject mb =  NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/MessageBox"));
        instance = mb.GetComponent<MessageBoxCtrl>();
        instance.transform.localPosition = new Vector3(0f, 0f, -2000f);
        instance ["messagelb"].Set(msg);
    }

	public static void ShowUp(string msg, System.Action OnOk)
	{
		ShowUp (msg);
		// Only the OK button remains, so `_grid.Reposition` must run afterwards to re-lay out the
		// hidden button's slot.
		instance ["CloseBtn"].target.gameObject.SetActive (false);
		instance.OnOkBtn = OnOk;
		instance._grid.Reposition ();
	}

	public static void ShowUp(string msg, System.Action OnOk, System.Action OnClose)
	{
		ShowUp (msg);
		instance.OnOkBtn = OnOk;
		instance.OnCloseBtn = OnClose;
		instance._grid.Reposition ();
	}

	public static void ShowUp(string msg , string OkBtn,System.Action OnOk)
	{
		ShowUp (msg);
		instance ["CloseBtn"].Set (false);
		instance ["OkBtnLabel"].Set (OkBtn);
		instance.OnOkBtn = OnOk;
		instance._grid.Reposition ();
	}

	void Start () {
	
	}
	
	public void OkButton()
    {
		// The click sound plays only when a callback is set, but the box closes either way.
		if (OnOkBtn != null)
        {
            GameAudioManager.PlayBGM("ui_click");
            OnOkBtn ();
		}
		Close ();
	}

	public void CloseButton()
    {
		if (OnCloseBtn != null)
        {
            GameAudioManager.PlayBGM("ui_click");
            OnCloseBtn ();
		}
		Close ();
	}

	protected override void Init()
	{
		base.Init();
	}

	public override void Close()
	{
		base.Close();
	}
}
