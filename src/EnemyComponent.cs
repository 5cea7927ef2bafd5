/*
 * Base for enemy behaviours: it caches the Transform, CapsuleCollider, Rigidbody and Animator on
 * first access and tracks which way the enemy faces. Setting MDirection also turns the model along
 * the X axis, while MDirectionNotRotate changes the same field without touching the transform. The
 * ani_ strings name Animator parameters for subclasses to use.
 */
using UnityEngine;

public class EnemyComponent : MonoBehaviour 
{
	protected Transform m_Transform;
	protected CapsuleCollider m_Collider;
	protected Rigidbody m_Rigidbody;
	protected Animator m_Animator;
	/// <summary>
	/// Defaults to left, but the matching rotation is applied only when MDirection is assigned.
	/// </summary>
	protected Enemy_Direction m_Direction = Enemy_Direction.enemy_dir_left;
	
	//----------------------animation parameter----------------------
	public readonly string ani_MoveSpeed = "speed";
	public readonly string ani_Attack = "attack";
	public readonly string ani_Attack1 = "attack1";
	public readonly string ani_Attack2 = "attack2";
	public readonly string ani_Hurt = "hurt";
	//----------------------animation parameter----------------------
	
	//----------------------property----------------------
	public Transform MTransform
	{
		get
		{
			// Fetched on first use and then cached; a missing component yields null and is looked
			// up again on the next access.
			if(m_Transform == null)
			{
				m_Transform = this.transform;
			}
			return m_Transform;
		}
	}
	
	public CapsuleCollider MCollider
	{
		get
		{
			if(m_Collider == null)
			{
				m_Collider = GetComponent<CapsuleCollider>();
			}
			return m_Collider;
		}
	}
	
	public Rigidbody MRigidbody
	{
		get
		{
			if(m_Rigidbody == null)
			{
				m_Rigidbody = GetComponent<Rigidbody>();
			}
			return m_Rigidbody;
		}
	}
	
	public Enemy_Direction MDirection
	{
		get
		{
			return m_Direction;
		}
		set
		{
			m_Direction = value;
			if(m_Direction == Enemy_Direction.enemy_dir_left)
			{
				// A yaw of -90 points the model's forward at negative X (left), and +90 points it
				// at positive X.
				MTransform.localRotation = Quaternion.Euler(new Vector3(0,-90,0));
			}
			else
			{
				MTransform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
			}
		}
	}
	
	/// <summary>
	/// Stores a new facing but leaves the transform's current rotation as it is.
	/// </summary>
	public Enemy_Direction MDirectionNotRotate
	{
		get
		{
			return m_Direction;
		}
		set
		{
			m_Direction = value;
		}
	}
	
	public Animator MAnimator
	{
		get
		{
			if(m_Animator == null)
			{
				m_Animator = GetComponent<Animator>();
			}
			return m_Animator;
		}
	}
	//----------------------property----------------------
}
