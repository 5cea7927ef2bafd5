/*
 * Lets the player pick a head from those listed in availableHeads, with the chosen frame
 * highlighted. On confirm it saves the choice locally, waits for WebService.SetHead, runs
 * onConfirm and closes. Init hides unavailable heads, then preselects the current one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectHeadUIManager : GameCtrlBase 
{
	private int curHeadIndex ; 
	
	private System.Action onConfirm ; 

	public static GameObject OpenSelectHeadUI(GameObject _parent , System.Action _onConfirm , System.Action _onClose )
	{
		GameObject go = NGUITools.AddChild(_parent , Resources.Load<GameObject>("UIPrefabs/MainMenu/SelectHeadPanel")) ;
		go.name = "SelectHeadPanel" ; 
		SelectHeadUIManager ctrl = go.GetComponent<SelectHeadUIManager>() ; 
		ctrl.onConfirm = _onConfirm ; 
		ctrl.onClose = _onClose ; 
		ctrl.Init();
		return go ; 
	}

	protected override void Init ()
	{
		ShowHeadList() ; 
		SelectHead(UIManager.playerInfo.head.ToString());
		base.Init ();
	}

	private void ShowHeadList()
	{
		// availableHeads is a comma-separated list of grid child names; other children are hidden
		// before the grid is repositioned.
		string[] headArray = UIManager.playerInfo.availableHeads.Split(',') ; 
		List<string > headList = new List<string>(headArray) ; 
		for(int i = 0 ; i < this["headGrid"].target.transform.childCount ; i ++)
		{
			if(!headList.Contains(this["headGrid"].target.transform.GetChild(i).name))
				this["headGrid"].target.transform.GetChild(i).gameObject.SetActive(false) ; 
		}
		this["headGrid"].target.GetComponent<UIGrid>().Reposition() ; 
		this["headGrid"].target.GetComponent<UIGrid>().enabled = true ; 
	}

	public void SelectHead(string index)
	{
		GameAudioManager.PlayBGM("ui_click");
		// curHeadIndex 0 means nothing is selected yet, so no old frame is reset, and clicking the
		// selected head again changes nothing. The old frame returns to the blue sprite at
		// 145x151, and the new one gets the white sprite at 128x134.
		if(curHeadIndex != int.Parse(index))
		{
			if(curHeadIndex != 0)
			{
				this["frame"+curHeadIndex].Set("六边形蓝光框");
				this["frame"+curHeadIndex].target.GetComponent<UISprite>().width = 145 ; 
				this["frame"+curHeadIndex].target.GetComponent<UISprite>().height = 151 ; 
			}
			curHeadIndex =  int.Parse(index) ; 
			this["frame"+curHeadIndex].Set("六边形白框") ; 
			this["frame"+curHeadIndex].target.GetComponent<UISprite>().width = 128 ; 
			this["frame"+curHeadIndex].target.GetComponent<UISprite>().height = 134 ; 
		}
	}

	public void Confirm()
	{
		StartCoroutine(ConfirmToNetWork()) ; 
	}

	public IEnumerator ConfirmToNetWork()
	{
		GameAudioManager.PlayBGM("ui_click");
		// The head is saved locally before the server call. onConfirm must be set, because it is
		// invoked without a null check.
		UIManager.playerInfo.head = curHeadIndex;
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);  
		yield return StartCoroutine(WebService.SetHead(curHeadIndex));
		onConfirm() ; 
		Close() ;
		yield return new WaitForEndOfFrame() ; 
	}
}
