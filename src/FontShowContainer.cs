/*
 * Stacks up to m_MaxCount three-hit numbers for one target, each placed height units above the
 * previous one. It destroys itself when m_LifeTime runs out, whether or not it is full.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontShowContainer : MonoBehaviour
{
    public GameObject m_PrefabText;
	
	/// <summary>
	/// 目标
	/// </summary>
    public GameObject m_Target;
    public float height = 100f;
	/// <summary>
	/// 3连击
	/// </summary>
    public int m_MaxCount = 3;
    public List<FontShow> fontObjs = new List<FontShow>();

    public float m_LifeTime = 0.5f;

    private void Update()
    {
        if ((this.m_LifeTime -= Time.deltaTime) <= 0)
            Destroy(this.gameObject);
    }

    /// <summary>
    /// Accepts a new number only for the same target, while alive and below m_MaxCount.
    /// </summary>
    public bool CheckCanAdd(GameObject target)
    {
        if (this.m_Target != target)
            return false;

        if (this.m_LifeTime <= 0)
            return false;
        if (this.fontObjs.Count >= this.m_MaxCount)
            return false;

        return true;
    }

    public void build(int number, GameObject target, FONT_COLOR_ENUM color)
    {
        this.m_Target = target;
        GameObject go = NGUITools.AddChild(gameObject, this.m_PrefabText);
        FontShow fontShow = go.GetComponent<FontShow>();
        fontShow.Show(number, color);

        // With height 100, the third number (two already added) sits 200 units above the first.
        go.transform.localPosition = go.transform.localPosition + new Vector3(0, height * fontObjs.Count, 0);
        fontShow.build3Hit();
        this.fontObjs.Add(fontShow);
    }
}
