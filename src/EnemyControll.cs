/*
 * Enemy base controller that, every physics step, clears its contact flags and then casts short
 * rays from the collider's middle. One ray looks down for Terrain, and two look left and right for
 * Wall. Each ray reaches half the collider's size plus m_RayOffSet, so a flag is set only when a
 * surface lies within that margin of the collider's edge. It also offers direct position nudges,
 * clearing of the rigidbody velocity and spawning of the death effect through ResourceManager.
 */
using UnityEngine;

//实际需要操作 这个是一个基类
public class EnemyControll:EnemyComponent 
{
	
	public bool m_ColliderBelow;
	public bool m_ColliderLeft;
	public bool m_ColliderRight;
	public bool m_ColliderAbove;
	
	protected EnemyAIData m_EnemyAIData;
	
	/// <summary>
	/// How far past the collider's edge each ray reaches, in world units.
	/// </summary>
	private float m_RayOffSet = 0.05f;
	
	public EnemyAIData MEnemyData
	{
		get
		{
			if(m_EnemyAIData == null)
			{
				m_EnemyAIData = GetComponent<EnemyAIData>();
			}
			return m_EnemyAIData;
		}
	}
	
	//--------------------------property--------------------------
	
	//--------------------------Function--------------------------
	protected virtual void FixedUpdate()
	{
		
		// Flags are cleared first because the checks only ever set them to true.
		Reset();
		CheckRayToBelow();
		CheckRayToSide();
	}
	
	protected void CheckRayToBelow()
	{
		float tempY;
		tempY = MCollider.bounds.size.y;
		
		Vector3 tempFrom = GetColliderCenter();
		
        // Bit mask that selects only the layer named Terrain.
        LayerMask tempLayerMask = 1 << LayerMask.NameToLayer("Terrain");
        
        // For a collider 2 units tall, the ray starts 1 unit above the pivot and is 1.05 long, so
        // it ends 0.05 below the pivot.
        HitBox hit1 =  GeneralFunction.DrawDebugRay(
        	tempFrom,
        	-Vector3.up,
        	tempY*0.5f + m_RayOffSet,
        	tempLayerMask,
        	true,Color.white);
        
        if(hit1 != null)
        {
			m_ColliderBelow = true;					
        }
	}
	
	protected void CheckRayToSide()
	{
		float tempX;
		tempX = MCollider.bounds.size.x;
		
		Vector3 tempFrom = GetColliderCenter();
		
        // The side rays hit only the layer named Wall, so terrain does not set the left or right
        // flags.
        LayerMask tempLayerMask = 1 << LayerMask.NameToLayer("Wall");
		
        HitBox tempHit1 = GeneralFunction.DrawDebugRay(
        	tempFrom,
        	Vector3.left,
        	tempX*0.5f + m_RayOffSet,
        	tempLayerMask,
        	true,Color.white);
        
        if(tempHit1 != null)
        {
			m_ColliderLeft = true;					
        }
        
        HitBox tempHit2 = GeneralFunction.DrawDebugRay(
        	tempFrom,
        	Vector3.right,
        	tempX*0.5f + m_RayOffSet,
        	tempLayerMask,
        	true,Color.white);
        
        if(tempHit2 != null)
        {
			m_ColliderRight = true;					
        }
	}
	
	public Vector3 GetColliderCenter()
	{
		// The center is taken as position plus half the bounds height, which treats the transform
		// position as the collider's bottom.
		float tempHeight = MCollider.bounds.size.y;
		
		Vector3 tempResult = MTransform.position;
		tempResult.y += tempHeight*0.5f;
		return tempResult;
	}
	
	protected virtual void Reset()
	{
		m_ColliderBelow = false;
		m_ColliderLeft = false;
		m_ColliderRight = false;
		m_ColliderAbove = false;
	}
	
	public void VerticalForce(float force)
	{
		// Moves the local position directly and scales by timeScale rather than deltaTime, so
		// nothing moves while timeScale is 0.
		transform.localPosition += new Vector3(0, force, 0)*Time.timeScale;
	}
	
	public void HorizonalForce(float force)
	{
		transform.localPosition += new Vector3(force, 0, 0)*Time.timeScale;
	}
	
	public void ExternalForce(Vector3 velocity)
	{
		transform.localPosition += velocity*Time.timeScale;
	}
	
	public void ClearForce()
	{
		// Only zeroes the rigidbody velocity; moves made by the force methods above are not
		// undone.
		MRigidbody.velocity = Vector3.zero;
	}
	
	public void ShowDeathEffect()
	{
		// Loads the prefab at the path PathTool gives for E_EnemyDestoryEffect and places a new
		// copy half a unit above the enemy.
		GameObject tempEffect = ResourceManager.ShareInstance.LoadSyncAndInstantiate(
			PathTool.GetPathByResType(Resource_Type_Enum.E_EnemyDestoryEffect)) as GameObject;
		tempEffect.transform.position = this.transform.position + new Vector3(0,0.5f,0);
	}
	//--------------------------Function--------------------------
}
