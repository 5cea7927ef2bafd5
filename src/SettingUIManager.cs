/*
 * Toggles music and sound, saves each change to playerInfo, applies it to GameAudioManager and
 * slides the knob; closing plays the panel's slide tween in reverse.
 */
using UnityEngine;

public class SettingUIManager : GameCtrlBase 
{

	public static GameObject ShowSettingPanel(GameObject parent , System.Action _onClose)
	{
		GameObject go = NGUITools.AddChild(parent , Resources.Load<GameObject>("UIPrefabs/MainMenu/SettingPanel")) ; 
		go.name = "SettingPanel" ; 
		SettingUIManager ctrl = go.GetComponent<SettingUIManager>() ; 
		ctrl.onClose = _onClose ; 
		ctrl.Init() ; 
		return go ; 
	}

	protected override void Init ()
	{
		// An empty name matches no case, so Init only applies the saved settings and places the
		// knobs, without flipping either one.
		SwitchMusicOrSound(string.Empty) ; 
		base.Init ();
	}

	public void SwitchMusicOrSound(string name)
	{
		GameAudioManager.PlayBGM("ui_click");
		switch (name)
		{
			case "Music":
				UIManager.playerInfo.music = !UIManager.playerInfo.music;
				break;
			case "Sound":
				UIManager.playerInfo.sound = !UIManager.playerInfo.sound;
				break;
		}
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		GameAudioManager.UpdateBGMVolume () ; 
		GameAudioManager.SoundLock = !UIManager.playerInfo.sound ; 
		// The knob sits at x 136 when a setting is on and at 18.5 when it is off.
		this["music"].Set(UIManager.playerInfo.music ? new Vector3(136,0,0) : new Vector3(18.5f ,0,0)) ; 
		this["sound"].Set(UIManager.playerInfo.sound ? new Vector3(136,0,0) : new Vector3(18.5f ,0,0)) ; 
	}

	public void CloseSettingPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		this["root"].target.GetComponent<TweenPosition>().PlayReverse();
		// Close runs only after the reverse tween finishes.
		this["root"].target.GetComponent<TweenPosition>().AddOnFinished(()=>
		{
			Close();
		});
	}

	public void ExitGame()
	{
		GameAudioManager.PlayBGM("ui_click");
		// Calls Quit on the current Android activity through Unity's Java bridge, and the using
		// blocks dispose both Java references. AndroidJavaClass works only on Android.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("Quit");
			}
		}
	}
}
