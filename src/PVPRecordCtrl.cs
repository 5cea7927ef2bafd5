/*
 * Instantiates one record row prefab under a parent, names it "Record" plus the given index, and
 * runs its empty Init before returning it.
 */
using UnityEngine;

public class PVPRecordCtrl : GameCtrlBase {
	
	public static GameObject ShowPVPRecord(GameObject _parent, int _index)
	{
		GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/PVP/PVPRecordCtrl"));
		
		go.name = "Record" + _index;
		
		PVPRecordCtrl instance = go.GetComponent<PVPRecordCtrl>();
		instance.Init();
		return go;
	}
	
	protected override void Init ()
	{
	}
}
