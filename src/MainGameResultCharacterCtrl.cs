/*
 * Shows one role's battle result and animates its experience bar. UpdateUI draws the starting
 * stats, waits half a second, then starts ExpChangingAnimation. That coroutine fills the bar over
 * one second. When the gain reaches the level's requirement, it levels the role up and restarts
 * itself at the next level with the leftover experience.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 战斗结算单个角色控制器
/// </summary>
public class MainGameResultCharacterCtrl : GameCtrlBase
{
	private DyRole dyRole;
	
	private int originLevel;
	
	/// <summary>
	/// Indexed by st_id - 1, so st_id must be 1 to 4.
	/// </summary>
	private readonly string[] roleSpriteNames = 
	{ "spy01", "nurse01", "lilith_6", "dryad01" };
	
	public static GameObject OpenMainGameResultCharacterCtrl(GameObject parent, DyRole _dyRole)
	{
		var prefab = NGUITools.AddChild(parent,
		Resources.Load<GameObject>("UIPrefabs/MainGame/CharacterCtrl"));
		prefab.name = "Character";
		
		var ctrl = prefab.GetComponent<MainGameResultCharacterCtrl>();
		ctrl.dyRole = _dyRole;
		ctrl.Init();
		
		return prefab;
	}

	protected override void Init()
	{
		StartCoroutine(UpdateUI());
		
		base.Init();
	}
	
	private IEnumerator UpdateUI()
	{
		originLevel = dyRole.level;
		
		this["head"].Set(roleSpriteNames[dyRole.st_id - 1]);
		this["level"].Set(dyRole.level);
		this["hp"].Set(dyRole.hp);
		this["hpplus"].Set(dyRole.hp);
		this["def"].Set(dyRole.def);
		this["defplus"].Set(dyRole.def);
		this["exp"].Set(MainGameResultUIManager.Instance.settlementData.exp);
		// The bar's x runs from -211 when empty to 217 when full. Example: exp 50 of 100 gives 217
		// - 428 * 0.5 = 3.
		this["expbar"].Set(new Vector2(
			217f + -428 * (1f - (float)dyRole.exp / Tools.CalcRoleLevelUpExp(dyRole.level)), 0));
		
		//startup delay 0.5s
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(ExpChangingAnimation(dyRole.exp,
		MainGameResultUIManager.Instance.settlementData.exp, dyRole.level));
	}
	
	private IEnumerator ExpChangingAnimation(int exp, int expPlus, int level)
	{
		var totalExp = exp + expPlus;				//合并当前的经验
		float levelUpExp = Tools.CalcRoleLevelUpExp(level);	//该人物当前等级升级所需要的经验
		
		float startTime = Time.time;
		float progress = 0.0f;
		//未达到升级条件，正常返回
		if (totalExp < levelUpExp)
		{
			while (progress < 1.0f)
			{
				progress = (Time.time - startTime) / 1.0f;
				this["expbar"].Set(new Vector2(
					Mathf.Lerp(217f + -428 * (1f - exp / levelUpExp),
						217f + -428 * (1f - totalExp / levelUpExp), progress), 0));
				yield return new WaitForFixedUpdate();
			}
			//升级计算处理
			Tools.LevelUp(exp, expPlus, level, dyRole);
			
			//判定上下两行角色数据是否都加载完成
			if (originLevel == MainGameResultUIManager.Instance.minLevel)
			{
				// Only the role whose starting level equals the manager's minLevel turns on the
				// bottom buttons, once its animation ends.
				MainGameResultUIManager.Instance.SwitchBottomButton(true);
			}
		}
		else
		{
			while (progress < 1.0f)
			{
				progress = (Time.time - startTime) / 1.0f;
				this["expbar"].Set(new Vector2(
					Mathf.Lerp(217f + -428 * (1f - exp / levelUpExp),
						217f + -428 * (1f - levelUpExp / levelUpExp), progress), 0));
				yield return new WaitForFixedUpdate();
			}
			//升级计算处理
			Tools.LevelUp(exp, (int)levelUpExp - exp, level, dyRole);
			
			// Tools.LevelUp above receives exactly the experience this level still lacks, and the
			// leftover goes to the next step. Example: need 100, exp 80 and gain 50 means 20
			// completes the level and 30 carries over.
			LevelUp();

			// Chaining stops once the next level would reach 99.
			if (level + 1 < 99)
				StartCoroutine(ExpChangingAnimation(0, (int)(totalExp - levelUpExp), level + 1));
			else if (originLevel == MainGameResultUIManager.Instance.minLevel)
				MainGameResultUIManager.Instance.SwitchBottomButton(true);
		}
		
		// The role is saved at the end of every step, including each chained level.
		LocalDataService.UpdateDyRole(dyRole);
	}
	
	/// <summary>
	/// 升级UI显示
	/// </summary>
	private void LevelUp()
	{
		this["level"].Set(dyRole.level);
		this["hp"].Set(dyRole.hp);
		this["hpplus"].Set(dyRole.hp);
		this["def"].Set(dyRole.def);
		this["defplus"].Set(dyRole.def);
		this["hpup"].target.gameObject.SetActive(true);
		this["defup"].target.gameObject.SetActive(true);
		
		LevelUpEffectCtrl.ShowLevelUpEffect(gameObject);
	}
}
