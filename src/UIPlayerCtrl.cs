/*
 * Spawns a role model prefab by name, shows the weapon matching the role's gun, moves the active
 * children onto the given layer and triggers the choose animation.
 */
using UnityEngine;

public class UIPlayerCtrl : GameCtrlBase 
{
	private int curIndex ;

	private DyRole dyRole ; 

	private string layer ; 

	public static GameObject ShowUIPlayer(GameObject parent , DyRole _dyRole , string name , string _layer )
	{
		GameObject go = NGUITools.AddChild(parent , Resources.Load<GameObject>("UIPrefabs/Roles/" + name)) ;
		go.name = name ; 
		UIPlayerCtrl ctrl = go.GetComponent<UIPlayerCtrl>() ; 
		ctrl.dyRole = _dyRole ; 
		ctrl.layer = _layer ; 
		ctrl.Init() ;
		return go ; 
	}

	protected override void Init ()
	{
		// Gun ids wrap into weapons 1 to 8: gun_id 11 gives (10 % 8) + 1 = 3.
		ShowWeapon((dyRole.gun_id - 1) % 8+1) ; 
		base.Init ();
		GetComponent<Animator>().SetTrigger("Choose");
	}



	public void ShowWeapon(int index)
	{
		if(curIndex != 0)
		{
			this["weapon"+curIndex].target.gameObject.SetActive(false) ; 
		}
		curIndex = index ; 
		this["weapon"+curIndex].target.gameObject.SetActive(true) ; 
		// Only active children are returned, so hidden weapons keep their old layer.
		foreach(Transform trans in GetComponentsInChildren<Transform>())
		{
			trans.gameObject.layer = LayerMask.NameToLayer(layer) ; 
		}
	}
	     
}
