/*
 * Drives the main menu scene. On start it loads the saved player info, runs the daily reset, and
 * opens either the login panel when head is 0 or the common and main menu panels. Static fields
 * hold the current panels, scene roots, player info and game settings, so panels can swap in
 * through ChangePanel. Static helpers attach one-off tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class UIManager : GameCtrlBase
{
	#region Config
	//当前场景的UI游戏物体
	public static GameObject currentPanel = null;
	public static CommonUIManager currentCommonPanel = null;

	public static GameObject uiRoot = null;
	public static GameObject effectRoot = null;
	public static PlayerInfo playerInfo = null;
	//运行时是否在玩家
	public static bool IsGame = false;
	#endregion
	//玩法属性
	public static GameData gameData = new GameData();

	/// <summary>
	/// Plain settings object shared through the static gameData field; Buffs maps an int key to a
	/// float value.
	/// </summary>
	public class GameData
	{
		//玩家属性
		public PLAY_MODE_ENUM GameMode;
		public Difficulty_Type_Enum Difficulty;
		public int CurrentLevel;
		public Dictionary<int, float> Buffs = new Dictionary<int, float>();
		//Boss属性
		public int BossId;
		public int Wave;
		//无尽模式敌人组合
		public string[] EnemyList;

	}

	void Start()
	{
		InitUI();
	}

	#region UIInit and close
	void InitUI()
	{
		// Loaded first because the daily reset coroutine reads playerInfo. StartCoroutine runs
		// that body up to its first yield right away, so the reset finishes before the panels
		// open.
		playerInfo = LocalDataService.GetPlayerInfo();

		StartCoroutine(InitEveryDayData());//检测是否为新的一天 并做每日重置
		uiRoot = GameObject.Find("MainMenuUIParent");
		effectRoot = GameObject.Find("EffectRoot");

		// A head value of 0 is treated as no character created yet.
		if (playerInfo.head == 0)//判断玩家是否是第一次打开游戏
		{
			LoginManager.OpenLoginPanel(uiRoot);//如果是第一次打开游戏 弹出创建角色界面
		}
		else
		{
			currentCommonPanel = CommonUIManager.OpenCommonPanel(uiRoot).GetComponent<CommonUIManager>();
			currentCommonPanel.InitSp();
			currentPanel = MainMenuUIManager.OpenMainMenuPanel(uiRoot);//初始化UI界面
		}
	}
	public IEnumerator InitEveryDayData()
	{
		RankUIManager.rankData.Clear();
		EventUIManager.pkId = string.Empty;
		EventUIManager.indexs.Clear();

		DateTime time	 = DateTime.Now;
		// Counts whole days since DateTime.MinValue. The reset runs whenever today's number
		// differs from the stored one, including when the clock moves backward.
		if ((time - DateTime.MinValue).Days != playerInfo.lastLoginDay)
		{
			playerInfo.lastLoginDay = (time - DateTime.MinValue).Days;
			playerInfo.isSignUped = false;
			// 每日任务相关
			playerInfo.missionPoint = 0;
			playerInfo.isRefreshMission = false;
			playerInfo.isMission1RewardGained = false;
			playerInfo.isMission2RewardGained = false;
			playerInfo.isMission3RewardGained = false;
			playerInfo.isMission4RewardGained = false;

			LocalDataService.UpdatePlayerInfo(playerInfo);

			DyRole[] allRoles = LocalDataService.GetAllDyRoles();
			foreach (DyRole role in allRoles)
			{
				role.gainExpTime = 0;
				if (role.lastGainExpTime.Equals("null"))
				{
					role.lastGainExpTime = DateTime.Now.ToString();
				}
				LocalDataService.UpdateDyRole(role);
			}

			// Purchase records 1 to 11 are refilled: ids 1 and 11 get a count of 1, and all others
			// get 3.
			for (int i = 1; i <= 11; i++)
			{
				DyPurchase d = LocalDataService.GetDyPurchaseById(i);
				if (i == 1 || i == 11)
				{
					d.count = 1;
				}
				else
				{
					d.count = 3;
				}
				LocalDataService.UpdateDyPurchase(d);
			}
			LocalDataService.UpdatePlayerInfo(playerInfo);
		}

		yield return new WaitForEndOfFrame();
	}
	public static void ChangePanel(GameObject panel, bool needCommonPanel = true)
	{
		currentPanel = panel;

		// The previous common panel is always closed, which fires its close callback. A new one is
		// opened only when needCommonPanel is true.
		if (currentCommonPanel != null)
		{
			currentCommonPanel.GetComponent<GameCtrlBase>().Close();
		}
		if (needCommonPanel)
		{
			currentCommonPanel = CommonUIManager.OpenCommonPanel(UIManager.uiRoot).GetComponent<CommonUIManager>();
		}
	}
	#endregion
	#region Add Animation
	public static void AddTweenPosAnimation(GameObject go, Vector3 from, Vector3 to, float time, UITweener.Style style, AnimationCurve curve, Action onFinished)
	{

		TweenPosition tween = UITweener.Begin<TweenPosition>(go, time);

		tween.from = from;
		tween.to = to;
		tween.style = style;
		if (curve != null)
		{
			tween.animationCurve = curve;
		}
		// On finish, the callback runs and then the tween component is destroyed, so it does not
		// stay on the object. A null curve keeps the tween's own curve.
		tween.AddOnFinished(() =>
		{
			if (onFinished != null)
				onFinished.Invoke();
			Destroy(go.GetComponent<TweenPosition>());
		});
	}

	public static void AddTweenRotAnimation(GameObject go, Vector3 from, Vector3 to, float time, UITweener.Style style, AnimationCurve curve, Action onFinished = null)
	{

		TweenRotation tween = UITweener.Begin<TweenRotation>(go, time);

		tween.from = from;
		tween.to = to;
		tween.style = style;
		if (curve != null)
		{
			tween.animationCurve = curve;
		}
		tween.AddOnFinished(() =>
		{
			if (onFinished != null)
				onFinished.Invoke();
			Destroy(go.GetComponent<TweenRotation>());
		});
	}

	public static void AddTweenSclAnimation(GameObject go, Vector3 from, Vector3 to, float time, UITweener.Style style, AnimationCurve curve, Action onFinished)
	{

		TweenScale tween = UITweener.Begin<TweenScale>(go, time);

		tween.from = from;
		tween.to = to;
		tween.style = style;
		if (curve != null)
		{
			tween.animationCurve = curve;
		}
		tween.AddOnFinished(() =>
		{
			if (onFinished != null)
				onFinished.Invoke();
			Destroy(go.GetComponent<TweenScale>());
		});
	}

	#endregion
}
