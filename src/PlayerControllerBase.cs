/*
 * Shared base for the player controller. It declares the fields a concrete controller fills in:
 * animator, rigidbody, collider, movement and ground data, bullet prefabs and weapons. It also
 * holds string names for animator states and parameters, and empty virtual action methods for
 * subclasses to override. Static fields expose the current player and UI display flags to other
 * code.
 */
using UnityEngine;

public class PlayerControllerBase : MonoBehaviour
{
	//人物控制器
	[HideInInspector]
	public int curComboCount;//连击数
	[HideInInspector]
	public int curJumpCount;//跳跃段数
	/// <summary>
	/// Static, so one player at a time is reachable from anywhere, for example by the weapon
	/// backpack when a weapon's use time runs out.
	/// </summary>
	public static PlayerController curPlayer;//全局当前玩家脚本
	public static bool isShowByUI;//是否添加UI时显示玩家模型
	public RoleState roleState;
	[HideInInspector]
	public AnimatorStateInfo stateInfo;
	[HideInInspector]
	public Animator playerAnimator;
	[HideInInspector]
	public Rigidbody rigid;
	[HideInInspector]
	public CapsuleCollider capsuleCollider;
	[HideInInspector]
	public float movementSpeed;
	[HideInInspector]
	//人物方向
	public PlayerDirection curDirection;

	[HideInInspector]
	public float groundHeight;
	[HideInInspector]
	public float wallDistance;
	protected GameObject normalBulletPrefab;
	protected GameObject finalBulletPrefab;

	public Transform shootPos;
	public RandomSlideEffect slideEffect;
	public SkinnedMeshRenderer skin;
	public GameObject[] weapons;
    #region Param
    /// <summary>
    /// Kept as readonly instance fields rather than const, so they are read through an instance.
    /// The first group names states, and the second names parameters such as counts and flags.
    /// </summary>
    public readonly string IdleState = "Idle";
	public readonly string AttackState = "Attack";
	public readonly string SpecialAttackState = "SpecialAttack";
	public readonly string RunState = "Run";
	public readonly string JumpState = "Jump";
	public readonly string SlideState = "Slide";
	public readonly string SkillState = "Skill";
	public readonly string JumpAttack = "JumpAttack";

	public readonly string AttackCount = "AttackCount";
	public readonly string SpecialAttacking = "IsSpecialAttacking";
	public readonly string Running = "IsRunning";
	public readonly string JumpCount = "JumpCount";
	public readonly string Jumping = "IsJumping";
	public readonly string JumpAttacking = "IsJumpAttacking";
	public readonly string Falling = "IsFalling";
	public readonly string Sliding = "IsSliding";
	public readonly string Skilling = "IsSkilling";
	public readonly string Deading = "IsDeading";
	public readonly string Reviceing = "Revice";
	#endregion
	public static bool isOnUI = true;

	public virtual void ResetRoleState()
	{

	}

	public virtual void UpdateRoleState()
	{

	}


	public virtual void Run()
	{

	}

	public virtual void Attack()
	{

	}

	public virtual void NormalAttack()
	{

	}


	public virtual void SpecialAttack()
	{

	}


	public virtual void Slide()
	{

	}


	public virtual void Skill()
	{

	}

	
}
