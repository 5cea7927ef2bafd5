/*
 * Shows the next new-player guide step. Each open adds one to guidestep and saves it, then shows
 * the step object with that number. Tapping that step's event button runs the onClick callback and
 * closes the panel. Scene 2 uses UIManager.playerInfo, and other scenes use
 * LevelManager.Instance.playerInfo.
 */
using UnityEngine;

/// <summary>
/// 新手引导ui
/// </summary>
public class GuideManager : GameCtrlBase
{
	private System.Action onClick;
	
	public static GameObject OpenGuidePanel(GameObject parent, System.Action _onClick)
	{
		var prefab = NGUITools.AddChild(parent,
			Resources.Load<GameObject>("UIPrefabs/Guide/Guide"));
		prefab.name = "GuidePanel";
		
		var ctrl = prefab.GetComponent<GuideManager>();
		ctrl.onClick = _onClick;
		ctrl.Init();
		
		return prefab;
	}
	
	protected override void Init()
	{
		GuideEvent();
		
		base.Init();
	}
	
	public void GuideEvent()
	{
		if (Application.loadedLevel == 2)
		{
			UIManager.playerInfo.guidestep += 1;
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
			this["step" + UIManager.playerInfo.guidestep].target.gameObject.SetActive(true);
			this["step" + UIManager.playerInfo.guidestep + "event"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
			{
				// onClick is called without a null check, so the opener must pass a callback.
				onClick();
				Close();
			}));
		}
		else
		{
			LevelManager.Instance.playerInfo.guidestep += 1;
			LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
			this["step" + LevelManager.Instance.playerInfo.guidestep].target.gameObject.SetActive(true);
			this["step" + LevelManager.Instance.playerInfo.guidestep + "event"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
			{
				onClick();
				Close();
			}));
			
			// Step 24 also closes when its head tween ends, after calling
			// MainGameUIManager.Instance.GuideStep24Event.
			if (LevelManager.Instance.playerInfo.guidestep == 24)
			{
				this["step24head"].target.GetComponent<TweenScale>().AddOnFinished(new EventDelegate(() =>
				{
					MainGameUIManager.Instance.GuideStep24Event();
					Close();
				}));
			}
		}
	}
}
