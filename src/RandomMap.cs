/*
 * Randomises a ten-stage map and binds its stage controls to the map's MapCtrl. RandomMapChildPos
 * gathers every GameCtrlBase node below this object plus their named children, gives stages other
 * than Level1 and Level10 a random height, then stretches and rotates each connecting line between
 * consecutive nodes and writes the stage labels. SetScript gathers the unlock, normal, selected
 * and stars children of every node except this one and assigns them to MapCtrl entries numbered 1
 * to 10. Both methods pair lists purely by position in hierarchy order, so the prefab must keep
 * its node and child order and supply at least ten of each element.
 */
using UnityEngine;
using System.Collections.Generic;
public class RandomMap : MonoBehaviour {
	/// <summary>
	/// Used as the prefix of each stage label, so level 3 labels the stages "3-1" to "3-10".
	/// </summary>
	public int level;
	
	void Start(){
	}

	#region 游戏玩法
	/// <summary>
	/// 随机改变目的地的位置
	/// </summary>
	public void RandomMapChildPos(){
		List<GameCtrlBase> levels = new List<GameCtrlBase>();
		List<Transform> lines = new List<Transform>();
		List<Transform> names = new List<Transform>();
		List<Transform> ids = new List<Transform>();
		List<Transform> mapinfos = new List<Transform>();
		GameCtrlBase[] nodes = this.GetComponentsInChildren<GameCtrlBase>();
		foreach(var node in nodes){
			// The first and last stages keep their authored positions; only the others are moved.
			if(!node.name.Equals("Level1") && !node.name.Equals("Level10")){
				levels.Add(node);
			}
			Transform[] children = node.GetComponentsInChildren<Transform>();
			foreach(var child in children){
				if(child.name.Equals("line")){
					lines.Add(child);
				}if(child.name.Equals("levelname")){
					names.Add(child);
				}
				if(child.name.Equals("levelid")){
					ids.Add(child);
				}
				if(child.name.Equals("mapinfo")){
					mapinfos.Add(child);
				}
			}
		}
		for(int i = 0; i < levels.Count; i++){
			// Only y changes, picked between 0 and -535, and x is kept, so each stage moves within
			// its own column.
			levels[i].transform.localPosition = new Vector3(levels[i].transform.localPosition.x, Random.Range(0f, -535f), 0f);
			// -267.5 is the middle of that range: a stage in the upper half gets its info box
			// placed below it at -85, one in the lower half gets it above at 115.
			if(levels[i].transform.localPosition.y >= -267.5f)
				mapinfos[i + 1].transform.localPosition = new Vector3(0f, -85f, 0f);
			else
				mapinfos[i + 1].transform.localPosition = new Vector3(0f, 115f, 0f);
		}
		// Nine lines join ten nodes, line i running from node i to node i + 1.
		for(int i = 0; i < 9; i++){
			// acos of dx over the distance gives the line's angle from the x axis in 0 to 180
			// degrees, negated when the next node is lower; for example from (0, 0) to (100, -100)
			// the distance is about 141.4, acos(0.707) is 45 and the result is -45 degrees.
			float angle = nodes[i + 1].transform.localPosition.y < nodes[i].transform.localPosition.y ? -Mathf.Acos((nodes[i + 1].transform.localPosition.x - nodes[i].transform.localPosition.x) / Vector3.Distance(nodes[i].transform.localPosition, nodes[i + 1].transform.localPosition)) * Mathf.Rad2Deg : Mathf.Acos((nodes[i + 1].transform.localPosition.x - nodes[i].transform.localPosition.x) / Vector3.Distance(nodes[i].transform.localPosition, nodes[i + 1].transform.localPosition)) * Mathf.Rad2Deg;
			// The sprite width is the distance truncated to an int, 141 in that example, so the
			// line reaches the next node once rotated.
			lines[i].GetComponent<UISprite>().width = (int)Vector3.Distance(nodes[i].transform.localPosition, nodes[i + 1].transform.localPosition);
			lines[i].transform.localEulerAngles = new Vector3(0, 0, angle);
		}
		for(int i = 0; i < 10; i++){
			names[i].GetComponent<UILabel>().text = this.level + "-" + (i + 1);
			ids[i].GetComponent<UILabel>().text = (i + 1).ToString();
		}
	}
	#endregion

	#region 随机地图场景接收控件
	/// <summary>
	/// 随机地图场景接收控件
	/// </summary>
	public void SetScript(){
		// Unlike RandomMapChildPos, no stage is skipped here except this object itself, so all ten
		// stages are gathered.
		List<GameCtrlBase> levels = new List<GameCtrlBase>();
		List<Transform> unlocks = new List<Transform>();
		List<Transform> normals = new List<Transform>();
		List<Transform> selecteds = new List<Transform>();
		List<Transform> stars = new List<Transform>();
		GameCtrlBase[] nodes = this.GetComponentsInChildren<GameCtrlBase>();
		foreach(var node in nodes){
			if(node.name.Equals(transform.name))
				continue;
			levels.Add(node);
			Transform[] children = node.GetComponentsInChildren<Transform>();
			foreach(var child in children){
				// The else-if chain puts each child into at most one list.
				if(child.name.Equals("unlock")){
					unlocks.Add(child);
				}else if(child.name.Equals("normal")){
					normals.Add(child);
				}else if(child.name.Equals("selected")){
					selecteds.Add(child);
				}else if(child.name.Equals("stars")){
					stars.Add(child);
				}
			}
		}
		// Entries are numbered 1 to 10 and filled from the lists in collection order, so the i-th
		// found element of each kind is bound to stage i + 1.
		for(int i = 0; i < 10; i++){
			GetComponent<MapCtrl>()["unlock" + (i + 1)].target = unlocks[i].GetComponent<UISprite>();
			GetComponent<MapCtrl>()["normal" + (i + 1)].target = normals[i].GetComponent<UISprite>();
			GetComponent<MapCtrl>()["selected" + (i + 1)].target = selecteds[i].GetComponent<Transform>();
			GetComponent<MapCtrl>()["stars" + (i + 1)].target = stars[i].GetComponent<Transform>();
		}
	}
	#endregion
}
