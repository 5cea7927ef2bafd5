using System;
using UnityEngine;

public class HitBox
{
	//碰撞点法线方向
	public Vector3 normal;
	//碰撞物体的Transform
	public Transform value;
	//角色到碰撞点距离
	public float distance;
	
	public HitBox(Vector3 normal, Transform value, float distance)
	{
		this.normal = normal;
		this.value = value;
		this.distance = distance;
	}
}


public class GeneralFunction 
{
	//绘制射线
	public static HitBox DrawDebugRay(Vector3 origin, // 射线起点
		Vector3 direction,
		float distance,    // 射线距离
		LayerMask mask,    // Debug层    
		bool debug,
		Color color
		)
	{
		// This stays null when nothing in the mask is hit within the distance; callers test for
		// null.
		HitBox resultHit = null;
		if(debug)
		{
			// 利用Unity提供的API进行绘制
			Debug.DrawLine(
				origin, 
				origin + direction * distance, 
				color);
		}		

		RaycastHit hit;
		if(Physics.Raycast(origin, direction, out hit, distance, mask))
		{
			resultHit = new HitBox(hit.normal, hit.transform, hit.distance);
		}  
		
		
		return resultHit;
	}
	
	//这才是伤害的计算公式
	/// <summary>
	/// Gets the real attack.
	/// </summary>
	/// <returns>
	/// The real attack.
	/// </returns>
	/// <param name='attack'>
	/// 攻击者攻击力
	/// </param>
	/// <param name='def'>
	/// 被攻击者防御力
	/// </param>
	public static int GetRealAttack(int attack,int def)
	{
		// The damage is reduced by defense: with attack 100 and def 50 it is 66. The result is
		// never below 1.
		int tempValue = (int)(attack*(100f/(100f + def)));
		if(tempValue <= 0)
		{
			tempValue = 1;
		}
		return tempValue;
	}

    /// <summary>
    /// 攻击者与防御者命中率的计算公式
    /// </summary>
    /// <returns>The real accuracy.</returns>
    /// <param name="accuracy">Accuracy.</param>
    /// <param name="dodge">Dodge.</param>
	public static int GetRealAccuracy(int accuracy,int dodge)
	{
		// Every point of accuracy over dodge adds 1%, starting from 100. For example, 10 and 30
		// give 80. The result is clamped to the range 0..100.
		int tempValue = accuracy + 100 - dodge;

		if(tempValue > 100)
		{
			tempValue = 100;
		}

		if(tempValue < 0)
		{
			tempValue = 0;
		}

		return tempValue;
	}
	
	public static bool CheckHit(int accuracy)
	{
		// The upper bound is exclusive, so the roll is 0..100 with 101 outcomes. Accuracy 0 still
		// hits 1 time in 101, and accuracy 100 always hits.
		int tempValue = UnityEngine.Random.Range(0,101);   //0-100
		//随机数小于 算出的实际命中率
		if(tempValue <= accuracy)
		{
			return true;
		}
		else 
		{
			return false;
		}
	}
}
