/*
 * Activates one stage map of m_Maps by its 1-based level and reads that map's StartPoint,
 * GroundPoints and AirPoints children into world positions, which the spawn getters then pick from
 * at random.
 */
using UnityEngine;

/// <summary>
/// 关卡地图选择：场景物体 "Scene" 上的组件，持有各关卡地图，激活选中的一张，
/// 并给出英雄出生点和敌人的地面、空中出生点
/// </summary>
public class SelectMap : MonoBehaviour
{
	//关卡地图，第 i 张对应关卡 i+1；每张地图下有子物体 StartPoint、GroundPoints、AirPoints
	public GameObject[] m_Maps;

	public Vector3[] m_GroundPoints = new Vector3[0];
	public Vector3[] m_AirPoints = new Vector3[0];

	private Vector3 m_StartPoint = Vector3.zero;

	public Vector3 StartPoint
	{
		get { return m_StartPoint; }
	}

	/// <summary>
	/// 选择关卡地图（从1开始）
	/// </summary>
	public void ChooseLevel(int level)
	{
		for (int i = 0; i < m_Maps.Length; i++)
		{
			// Only the chosen map stays active: level 3 activates m_Maps[2] and deactivates the
			// rest, and a level outside 1 to Length throws on the next line.
			m_Maps[i].SetActive(i == level - 1);
		}
		Transform map = m_Maps[level - 1].transform;
		m_StartPoint = map.Find("StartPoint").position;
		m_GroundPoints = GetPoints(map.Find("GroundPoints"));
		m_AirPoints = GetPoints(map.Find("AirPoints"));
	}

	Vector3[] GetPoints(Transform parent)
	{
		Vector3[] points = new Vector3[parent.childCount];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = parent.GetChild(i).position;
		}
		return points;
	}

	/// <summary>
	/// Call ChooseLevel first: with the empty default arrays, Random.Range(0, 0) gives 0 and the
	/// indexing throws.
	/// </summary>
	public Vector3 GetNeedCreateEnemyVectorGround()
	{
		return m_GroundPoints[Random.Range(0, m_GroundPoints.Length)];
	}

	public Vector3 GetNeedCreateEnemyVectorAir()
	{
		return m_AirPoints[Random.Range(0, m_AirPoints.Length)];
	}
}
