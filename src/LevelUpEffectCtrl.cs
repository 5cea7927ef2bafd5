/*
 * Spawns the level-up effect prefab under a parent. Init destroys it 0.75 seconds later, so
 * callers need not remove it.
 */
using UnityEngine;

/// <summary>
/// 角色升级特效
/// </summary>
public class LevelUpEffectCtrl : GameCtrlBase
{
	public static GameObject ShowLevelUpEffect(GameObject parent)
	{
		var prefab = NGUITools.AddChild(parent,
		Resources.Load<GameObject>("UIPrefabs/MainGame/LevelUpEffect"));
		prefab.name = "LevelUpEffect";
		
		var ctrl = prefab.GetComponent<LevelUpEffectCtrl>();
		ctrl.Init();
		
		return prefab;
	}

	protected override void Init()
	{
		Destroy(gameObject, 0.75f);
		
		base.Init();
	}
}
