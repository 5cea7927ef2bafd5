/*
 * Instantiates the challenger prefab under a parent, names it "Challenger" plus the given index so
 * siblings are distinguishable, and runs its empty Init before returning it.
 */
using UnityEngine;

public class ChallengerCtrl : GameCtrlBase {
	
	public static GameObject ShowChallenger(GameObject _parent, int _index)
	{
		GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/PVP/ChallengerCtrl"));
		
		go.name = "Challenger" + _index;
		
		ChallengerCtrl instance = go.GetComponent<ChallengerCtrl>();
		instance.Init();
		return go;
	}
	
	protected override void Init ()
	{
	}
}
