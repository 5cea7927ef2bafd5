/*
 * Adds the logo prefab and wires the enter button. The button sets NextScene to "UI" and opens the
 * loading scene to load it.
 */
using UnityEngine;

/// <summary>
/// Logo界面控制器
/// </summary>
public class Logo : GameCtrlBase
{
	void Start()
	{
		//logo
		var prefab = Resources.Load<GameObject>("UIPrefabs/Logo/Logo");
		
		NGUITools.AddChild(GameObject.Find("MainMenuUIParent"), prefab);
		
		//进入游戏
		GameObject.Find("Btn_EnterGame").GetComponent<UIButton>().onClick.Add(
		new EventDelegate(() =>
		{
			EnterGame();
		}));
	}
	
	public void EnterGame()
	{
		GameAudioManager.PlayBGM("ui_choose");
		
		Loading.NextScene = "UI";
		Loading.EnterLoadingScene();
	}
}
