/*
 * Drives one playable character. On each Update while the level is in its normal game state, it
 * refreshes the Animator state and handles input, then applies a hand-rolled vertical speed and
 * raycasts for ground and walls. Input comes either from polled keyboard and mouse or from values
 * the UI pushes in through the Input* methods. Movement is written straight into
 * transform.localPosition, and the ground and wall flags from the raycasts gate it on the next
 * frame. Public callbacks spawn bullets and clear Animator flags, while coroutines time jump
 * ground-check pauses, slide length, the attack-to-slide delay and the red hurt tint. Combat stats
 * come from Data, combined with LevelManager backpack buffs and with weapon overrides that use -1
 * for unset.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Implements ITakeDamage through Damage, and uses members inherited from PlayerControllerBase for
/// Animator parameter and state names, bullet prefabs, the weapons array, skin and shootPos.
/// </summary>
public class PlayerController : PlayerControllerBase, ITakeDamage
{
    /// <summary>
    /// Weapon attack that replaces Data.Attack inside DataAttack. The value -1 means no override;
    /// UsePackWeapon sets it and UseDefaultWeapon restores -1.
    /// </summary>
    [SerializeField]
    private int tempModifyAttack = -1;
	/// <summary>
	/// Critical override read by DataCritical, using the same -1 sentinel as tempModifyAttack.
	/// </summary>
	[SerializeField]
	private int tempModifyCritical = -1;
	/// <summary>
	/// Accuracy override read by DataAccuracy, using the same -1 sentinel.
	/// </summary>
	[SerializeField]
	private int tempModifyAccuracy = -1;
    /// <summary>
    /// Shown while wudiTime is positive. Init hides it, WuDi shows it, and Update hides it again
    /// when the countdown reaches zero.
    /// </summary>
    [SerializeField]
    private GameObject dun;
    /// <summary>
    /// Seconds left during which Hurt ignores all damage. Update counts it down only while the game
    /// state is S_Normal, so any other state freezes it.
    /// </summary>
    float wudiTime = 0;
    /// <summary>
    /// Index into weapons of the active model. It is -1 until the first ChangeWeapon, which then
    /// has no old weapon to deactivate.
    /// </summary>
    int nowWeaponId = -1;
    /// <summary>
    /// Rigidbody mass captured in Init, so InputSkill can cut mass to a tenth and
    /// SkillingCancleEvent can put it back.
    /// </summary>
    float SelfMass = 0;

    /// <summary>
    /// Ground effect shown by ShowSlideEffect when a UI slide starts, and hidden by
    /// SlidingCancleEvent and SlideNormalEventOver.
    /// </summary>
    [SerializeField]
    private GameObject groundeffect;
    [SerializeField]
    private GameObject halo;

    /// <summary>
    /// Wall contact flags rewritten every frame by CheckIsTouchTheWall. RunEvent and SlideEvent
    /// refuse to move toward a side whose flag is set.
    /// </summary>
    public bool m_ColliderLeft = false;
    public bool m_ColliderRight = false;
    /// <summary>
    /// Ground flag from CheckIsOnGround. While it is false, UpdateRoleState applies speedY to the
    /// position; while needCheckGround is off it is forced false so a fresh jump can leave the
    /// ground.
    /// </summary>
    public bool m_ColliderButtom = false;
    public bool m_ColliderTop = false;
    
    private CapsuleCollider m_Collider = null;
    private Rigidbody m_Rigidbody = null;
    private string m_Name = null;
	[SerializeField]
    public GameData Data;

    /// <summary>
    /// Vertical step per frame. A jump sets it to JumpVLength, each UpdateRoleState adds
    /// tempGravity, and it is clamped at maxGravityY.
    /// </summary>
    private float speedY = 0;
    /// <summary>
    /// Multiplier on moveSpeed while sliding, set by InputSlide and by the SlideFast/Normal/Open
    /// callbacks. A value of 0 makes the slide stand still.
    /// </summary>
    private float slideModify = 0;
    /// <summary>
    /// Cleared by AttackToSlideOK for a short per-character delay after a ground attack. InputSlide
    /// does nothing while it is false.
    /// </summary>
    private bool attackCanSlide = true;
    /// <summary>
    /// True while attack is held during a run. NormalAttackCheckClickEvent fires only when it is
    /// set.
    /// </summary>
    private bool runAttack = false;

    private Material normalMaterial;
    private Material slideMaterial;
    // 受伤变红期间为 true，CheckSlideState 不把颜色改回白色
    private bool isHurtRed = false;

    /// <summary>
    /// Added to speedY on every UpdateRoleState call, not scaled by time. A jump starting at 2.5
    /// reaches zero after roughly 25 calls, and ground checks resume once it goes negative.
    /// </summary>
    private float tempGravity = -0.1f;

    /// <summary>
    /// Terminal fall step: speedY never goes below -1.2.
    /// </summary>
    private float maxGravityY = -1.2f;

    // 自动化连接unitychan的动画参数名
    private int hashIdleToRun;
    private int hashRunToIdle;
    /// <summary>
    /// moveSpeed and xspeed are fields shared with SlideEvent. SlideEvent's wall test reads the
    /// xspeed left over from the last RunEvent.
    /// </summary>
    private float moveSpeed;
    private float xspeed;
    private AnimatorTransitionInfo transitionInfo;
    private float normalizedTime;

    // 角色左右移动速度
    private Vector2 m_Speed = Vector2.zero;
    /// <summary>
    /// When false, CheckIsOnGround reports airborne without casting. WaitCheckGround clears it
    /// after a jump, and it is restored after the wait or as soon as speedY turns negative.
    /// </summary>
    private bool needCheckGround = true;

    /// <summary>
    /// Lazily fetches and caches the CapsuleCollider used for every ray length and origin.
    /// </summary>
    public CapsuleCollider MCollider
    {
        get {
            if (m_Collider == null) {
                m_Collider = GetComponent<CapsuleCollider>();
            }
            return m_Collider;
        }
    }
    /// <summary>
    /// Lazily cached Rigidbody, used only for its mass (skill mass cut and restore).
    /// </summary>
    public Rigidbody MRigidbody
    {
        get {
            if (m_Rigidbody == null) {
                m_Rigidbody = GetComponent<Rigidbody>();
            }
            return m_Rigidbody;
        }
    }
    /// <summary>
    /// Caches the GameObject name on its first non-empty read. Every per-character branch in the
    /// class compares against this cached value, so renaming the object later has no effect.
    /// </summary>
    public string MName
    {
        get {
            if (string.IsNullOrEmpty (m_Name))
            {
                m_Name = name;
            }
            return m_Name;
        }
    }

    /// <summary>
    /// Seconds before SlidingCallBack clears the Sliding flag, chosen by character name. A name not
    /// listed gives 1, and an empty name gives 0.
    /// </summary>
    public float SlideTime
    {
        get
        {
            if (string.IsNullOrEmpty(MName))
            {
                return 0;
            }
            if (MName.Equals("Lilith"))
            {
                return 0.9f;
            }
            else if (MName.Equals("Nana"))
            {
                return 0.8f;
            }
            else if (MName.Equals("Kelly"))
            {
                return 0.8f;
            }
            else if (MName.Equals("Hanano"))
            {
                return 0.8f;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Starting speedY for a jump. The four listed names get 2.5, any other name 1.5, and 3 only if
    /// the name is empty.
    /// </summary>
    public float JumpVLength
    {
        get
        {
            if (string.IsNullOrEmpty(MName))
            {
                return 3;
            }
            if (MName.Equals("Nana"))
            {
                return 2.5f;
            }
            else if (MName.Equals("Kelly"))
            {
                return 2.5f;
            }
            else if (MName.Equals("Hanano"))
            {
                return 2.5f;
            }
            else if (MName.Equals("Lilith"))
            {
                return 2.5f;
            }
            else
            {
                return 1.5f;
            }
        }
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Sets the base-class references and movement defaults and registers this object as curPlayer.
    /// skin and dun are used without null checks, so both must be assigned.
    /// </summary>
    void Init()
    {
        curPlayer = this;
        roleState = RoleState.idle;
        playerAnimator = GetComponent<Animator>();
        rigid = GetComponent<Rigidbody>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        movementSpeed = 0.1f;
        curDirection = PlayerDirection.right;
        groundHeight = 0.15f;
        wallDistance = 0.12f;
        if (groundeffect != null)
        {
            groundeffect.SetActive(false);
        }
        // Resets the tint to white before the normal material is saved, so later restores by
        // CheckSlideState and SlidingEffectCancleEvent come back untinted.
        skin.sharedMaterial.color = Color.white;
        normalMaterial = skin.material;
        // Material swapped onto skin by CheckSlideState while the Sliding flag is on.
        slideMaterial = Resources.Load<Material>("Effects/EffectChiChar");
        SelfMass = MRigidbody.mass;
        dun.SetActive(false);
    }

    /// <summary>
    /// If oldData has no entry for the type, only an error is logged and Data keeps its previous
    /// value; the weapon switch still runs.
    /// </summary>
    public void Initialize(Player_Type_Enum playerType, int weaponId)
    {
        GameDataPlayer playerData = null;
        if (!LevelManager.Instance.oldData.TryGetValue(playerType,out playerData))
        {
            Debug.LogError("Initialize Player Error!");
        }
        else
        {
            Data = playerData;
            LevelManager.Instance.MPlayerType = playerType;
        }
        // ChangeWeapon builds bullet prefab paths from MName, so the object's name must match the
        // prefab folder.
        ChangeWeapon(weaponId);
    }

    /// <summary>
    /// Same lookup as Initialize, but without touching the weapon or bullet prefabs.
    /// </summary>
    public void ChangePlayer(Player_Type_Enum playerType)
    {
        GameDataPlayer playerData = null;
        if (!LevelManager.Instance.oldData.TryGetValue(playerType, out playerData))
        {
            Debug.LogError("Initialize Player Error!");
        }
        else
        {
            Data = playerData;
            LevelManager.Instance.MPlayerType = playerType;
        }
    }

    /// <summary>
    /// Order matters: ResetRoleState refreshes stateInfo, which the handlers inside UpdateRoleState
    /// read. The ground and wall checks run after the move, so their flags gate the next frame.
    /// </summary>
    void Update()
    {
        // 如果正在播放暂停和升级动画的话就不能执行下面的操作哦
        if (LevelManager.Instance != null && LevelManager.Instance.GameState == Game_State_Enum.S_Normal)
        {
            ResetRoleState();
            UpdateRoleState();
            CheckIsOnGround();
            CheckIsTouchTheWall();
            // The invulnerability timer runs only inside this game-state check.
            if (wudiTime > 0)
            {
                wudiTime -= Time.deltaTime;
                if (wudiTime <= 0)
                {
                    wudiTime = 0;
                    dun.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    ///     是否站在地面.
    /// </summary>
    public void CheckIsOnGround()
    {
        // While checks are paused after a jump, the flag is forced false. This lets the vertical
        // step carry the character up even though the ground ray would still hit.
        if (needCheckGround)
        {
            float height = 0;
            height = MCollider.bounds.size.y;
            Vector3 pos = GetColliderCenter();
            int terrainLayerIdx = LayerMask.NameToLayer("Terrain");

            LayerMask terrainLayer = 1 << terrainLayerIdx;
            // Casts down from the collider middle for half its height plus 0.1, so it reaches 0.1
            // below transform.position. A height of 1.6 gives a 0.9 ray.
            HitBox hitBox = GeneralFunction.DrawDebugRay(pos, -Vector3.up, height * .5f + .1f, terrainLayer, true, Color.white);
            if (hitBox != null)
            {
                // Every frame the ray hits, the jump and jump-attack flags and the jump count are
                // cleared.
                playerAnimator.SetBool(Jumping, false);
                playerAnimator.SetBool(JumpAttacking, false);
                playerAnimator.SetInteger(JumpCount, 0);
                m_ColliderButtom = true;
            }
            else
            {
                m_ColliderButtom = false;
            }
        }
        else
        {
            m_ColliderButtom = false;
        }
    }

    /// <summary>
    /// Treats transform.position as the bottom of the collider and raises it by half the bounds
    /// height. The collider's own center offset is ignored.
    /// </summary>
    private Vector3 GetColliderCenter()
    {
        Vector3 pos = transform.position;
        float height = MCollider.bounds.size.y;
        pos.y += height * .5f;
        return pos;
    }

    /// <summary>
    ///     是否碰到墙.
    /// </summary>
    public void CheckIsTouchTheWall()
    {
        float width = 0;
        width = MCollider.bounds.size.x;

        int wallLayerIdx = LayerMask.NameToLayer("Wall");
        LayerMask wallLayer = 1 << wallLayerIdx;

        Vector3 pos = GetColliderCenter();
        HitBox hitBox = GeneralFunction.DrawDebugRay(pos, Vector3.left, width * .5f + .5f, wallLayer, true, Color.white);
        if (hitBox != null)
        {
            m_ColliderLeft = true;
        } else {
            m_ColliderLeft = false;
        }

        hitBox = GeneralFunction.DrawDebugRay(pos, Vector3.right, width * .5f + .5f, wallLayer, true, Color.white);
        if (hitBox != null)
        {
            m_ColliderRight = true;
        } else {
            m_ColliderRight = false;
        }
    }

    /// <summary>
    /// Caches the base-layer state in stateInfo for the rest of the frame. Outside Idle it zeroes
    /// the attack and jump counters; in Idle it resets roleState and clears Falling.
    /// </summary>
    public override void ResetRoleState()
    {
        stateInfo = playerAnimator.GetCurrentAnimatorStateInfo(0);
        if (!stateInfo.IsName(IdleState))
        {
            playerAnimator.SetInteger(AttackCount, 0);
            playerAnimator.SetInteger(JumpCount, 0);
        }
        else
        {
            roleState = RoleState.idle;
            playerAnimator.SetBool(Falling, false);
        }
    }

    /// <summary>
    /// isOnUI chooses the input source. When true, values pushed by the UI drive RunPlayer;
    /// otherwise keyboard and mouse are polled by Attack, Run, Jump, Slide and Skill.
    /// </summary>
    public override void UpdateRoleState()
    {
        if (isOnUI)
        {
            // Handlers are skipped while a special attack is flagged, unless the Animator is
            // already in the slide or skill state.
            if (!playerAnimator.GetBool(SpecialAttacking) || stateInfo.IsName(SlideState) || stateInfo.IsName(SkillState))
            {
                JumpEvent();
                SlideEvent();
                RunPlayer();
                CheckSlideState();
            }
        }
        else
        {
            if (!playerAnimator.GetBool(SpecialAttacking) || stateInfo.IsName(SlideState) || stateInfo.IsName(SkillState))
            {
                Attack();
                Run();
                Jump();
                Slide();
                Skill();
            }
            // Keyboard movement runs even during a special attack, because it sits outside the
            // guard above.
            DoRun();
        }

        speedY += tempGravity;
        if (speedY < maxGravityY)
        {
            speedY = maxGravityY;
        }
        // Ground checks resume once falling, even if a WaitCheckGround pause has not finished.
        if (speedY < 0)
        {
            needCheckGround = true;
        }

        if (!m_ColliderButtom)
        {
            // Lerps toward y + speedY with t = 10·deltaTime, so at 60 fps about a sixth of speedY
            // is applied per frame. Lerp caps t at 1, so below 10 fps the full step applies.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, transform.localPosition.y + speedY, transform.localPosition.z), 10f * Time.deltaTime);
        }
    }

    public bool IsSkillState()
    {
        return playerAnimator.GetBool(Skilling);
    }

    public bool IsSpecialAttackState()
    {
        return playerAnimator.GetBool(SpecialAttacking);
    }

    /// <summary>
    /// UI counterpart of DoRun, driven by the sign of m_Speed.x. The run animation starts only when
    /// grounded in Idle or Attack, and facing is frozen during a skill.
    /// </summary>
    private void RunPlayer()
    {
        if (m_Speed.x != 0)
        {
            if (m_ColliderButtom && (stateInfo.IsName(IdleState) || stateInfo.IsName(AttackState)))
            {
                playerAnimator.SetBool(Running, true);
                roleState = RoleState.running;
            }
            if (!stateInfo.IsName(SkillState))
            {
                if (m_Speed.x < 0)
                {
                    curDirection = PlayerDirection.left;
                    // Facing is shown by mirroring local Z scale: -1 faces left, 1 faces right.
                    transform.localScale = new Vector3(1, 1, -1);
                }
                else if (m_Speed.x > 0)
                {
                    curDirection = PlayerDirection.right;
                    transform.localScale = new Vector3(1, 1, 1);
                }
            }
            RunEvent();
        }
        else
        {
            playerAnimator.SetBool(Running, false);
        }
    }

    /// <summary>
    /// Keyboard counterpart of RunPlayer. A or D starts the run animation from Idle or Attack
    /// without requiring ground contact.
    /// </summary>
    public void DoRun()
    {
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
        {
            if (stateInfo.IsName(IdleState) || stateInfo.IsName(AttackState))
            {
                playerAnimator.SetBool(Running, true);
                roleState = RoleState.running;
            }
            TurnAround();
            RunEvent();
        }
        else
        {
            playerAnimator.SetBool(Running, false);
        }
    }

    /// <summary>
    /// Returns the character to standing: run, attack count, run-attack and joystick input are all
    /// cleared.
    /// </summary>
    public void DoIdle()
    {
        playerAnimator.SetBool(Running, false);
        playerAnimator.SetInteger(AttackCount, 0);
        roleState = RoleState.idle;
        runAttack = false;
        m_Speed = Vector2.zero;
    }

    /// <summary>
    ///     播放跑步动画.
    /// </summary>
    public void RunEvent()
    {
        if (playerAnimator.GetBool(Sliding) || playerAnimator.GetBool(Skilling))
        {
            return;
        }
        hashIdleToRun = Animator.StringToHash("Idle -> Run");
        hashRunToIdle = Animator.StringToHash("Run -> Idle");
        // The integer value of curDirection scales movementSpeed, and the sign of the result is
        // tested against the wall flags below.
        moveSpeed = movementSpeed * (int)curDirection;
        xspeed = 0;

        // When the Jumping flag is off, the full speed applies whatever the state. The state
        // checks below only pick the speed while jumping.
        if (!playerAnimator.GetBool(Jumping))
        {
            xspeed = moveSpeed;
        }
        else if (playerAnimator.IsInTransition(0))
        {
            // During a transition the speed is blended by its normalized progress: halfway through
            // Idle -> Run with moveSpeed 0.1 gives 0.05. Transitions with other names leave it at
            // 0.
            transitionInfo = playerAnimator.GetAnimatorTransitionInfo(0);
            normalizedTime = transitionInfo.normalizedTime;
            if (transitionInfo.nameHash == hashIdleToRun)
            {
                xspeed = Mathf.Lerp(0, moveSpeed, normalizedTime);
            }
            else if (transitionInfo.nameHash == hashRunToIdle)
            {
                xspeed = Mathf.Lerp(moveSpeed, 0, normalizedTime);
            }
        }
        else if (stateInfo.IsName(RunState))
        {
            xspeed = moveSpeed;
        }
        else if (stateInfo.IsName(IdleState))
        {
            xspeed = 0;
        }
        else if (stateInfo.IsName(JumpAttack))
        {
            // xspeed was reset to 0 above, so a jump attack always moves at full speed here.
            if (xspeed == 0)
            {
                xspeed = moveSpeed;
            }
        }
        else if (stateInfo.IsName(JumpState))
        {
            // A jump state that has already touched ground stops horizontal motion.
            if (m_ColliderButtom)
            {
                xspeed = 0;
            }
            else 
            {
                xspeed = moveSpeed;
            }
        }
        else if (stateInfo.IsName(SlideState))
        {
            xspeed = 0;
        }
        // A step toward a side whose wall flag is set is dropped for this frame; stepping away is
        // still allowed.
        if ((m_ColliderLeft && xspeed < 0) || (m_ColliderRight && xspeed > 0))
        {
            return;
        }
        transform.localPosition += new Vector3(xspeed, 0, 0);
    }

    /// <summary>
    /// When both keys are held, A wins and the character faces left.
    /// </summary>
    private void TurnAround()
    {
        if (Input.GetKey (KeyCode.A)) 
        {
            curDirection = PlayerDirection.left;
			transform.localScale = new Vector3(1, 1, -1);
        } 
        else if (Input.GetKey (KeyCode.D)) 
        {
			curDirection = PlayerDirection.right;
			transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public PlayerDirection getDir()
    {
        return curDirection;
    }

    /// <summary>
    /// Jumps only from the ground and not already in the jump state. Space sets the upward speed
    /// and pauses ground checks for 0.3 s, so the ground ray, still touching, does not end the jump
    /// at once.
    /// </summary>
    public void Jump()
    {
        JumpEvent();
        if (stateInfo.IsName(JumpState) || !m_ColliderButtom)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            speedY = JumpVLength;
            StartCoroutine(WaitCheckGround(.3f));
            playerAnimator.SetBool(Jumping, true);
            playerAnimator.SetInteger(JumpCount, 1);
            roleState = RoleState.jumping;
        }
    }

    /// <summary>
    /// Each call starts its own coroutine.
    /// </summary>
    public IEnumerator WaitCheckGround(float time)
    {
        needCheckGround = false;
        yield return new WaitForSeconds(time);
        needCheckGround = true;
    }

    public void JumpEvent () {
    }

    public void FallingEvent()
    {
        playerAnimator.SetBool(Falling, true);
    }

    public void FallingCancleEvent()
    {
        playerAnimator.SetBool(Falling, false);
    }

    /// <summary>
    ///     播放攻击动画.
    /// </summary>
    public override void Attack ()
    {
        if (Input.GetMouseButton (0)) 
        {
            if (stateInfo.IsName(IdleState)) 
            {
                playerAnimator.SetInteger(AttackCount, 1);
                roleState = RoleState.attacking;
            } 
            else if (stateInfo.IsName (JumpState)) 
            {
                playerAnimator.SetBool (JumpAttacking, true);
                roleState = RoleState.attack_jumping;
            } 
            else if (stateInfo.IsName (RunState) || playerAnimator.GetBool (Running)) 
            {
                runAttack = true;
            }
        } else 
        {
            runAttack = false;
            playerAnimator.SetBool (JumpAttacking, false);
        }

        if (Input.GetMouseButtonDown (1)) 
        {
            if (stateInfo.IsName (IdleState) || stateInfo.IsName (RunState)) 
            {
                 playerAnimator.SetBool(SpecialAttacking, true);
                 roleState = RoleState.speicalattacking;
            }
        }
           
    }

     /// <summary>
     ///     一般攻击回调.
     /// </summary>
    public void NormalAttackEvent() {
        NormalAttack ();
    }

    /// <summary>
    /// Spawns a normal bullet straight along facing, 0 or 180 degrees. Unlike NormalAttack, it
    /// neither aims at enemies nor parents under the UI effect root.
    /// </summary>
    public void JumpAttackEvent()
    {
        GameObject obj = Instantiate<GameObject>(normalBulletPrefab, shootPos.position, Quaternion.identity);
        BulletPlayerCtrl _script = obj.GetComponent<BulletPlayerCtrl>();
        if (_script != null) 
        {
			DAMAGE_TYPE_ENUM enum_damage = DAMAGE_TYPE_ENUM.damage_type_normal;
			// The damage type follows the SpecialAttacking flag. A bullet spawned during a special
			// attack carries the 3-hit type, which GetAttackByDamageType maps to double attack.
			if (playerAnimator.GetBool (SpecialAttacking)) 
            {
				enum_damage = DAMAGE_TYPE_ENUM.damage_type_3hit;
			} 
			else 
            {
				enum_damage = DAMAGE_TYPE_ENUM.damage_type_normal;
			}

			float fStartAngle = 0;
			PlayerDirection dir = getDir ();
			if (dir == PlayerDirection.left) {
				fStartAngle = 180;
			} else {
				fStartAngle = 0;
			}
			_script.build (this.gameObject, fStartAngle, enum_damage);
        }
    }
		
	/// <summary>
	/// Fires only while runAttack is set, so a running character shoots only while attack is held.
	/// </summary>
	public void NormalAttackCheckClickEvent() 
    {
        if (runAttack)
        {
			NormalAttack ();
        }
	}

    /// <summary>
    /// Spawns a normal bullet, parenting it under the UI effect root in UI display mode. When an
    /// air enemy is nearby during play, the bullet is tilted toward it.
    /// </summary>
    public override void NormalAttack () 
    {
        GameObject obj = Instantiate<GameObject>(normalBulletPrefab, shootPos.position, Quaternion.identity);
        if (isShowByUI && UIManager.effectRoot != null)
        {
            obj.transform.parent = UIManager.effectRoot.transform;
        }
        BulletPlayerCtrl _script = obj.GetComponent<BulletPlayerCtrl>();
        if (_script != null) 
        {
			DAMAGE_TYPE_ENUM enum_damage = DAMAGE_TYPE_ENUM.damage_type_normal;
			if (playerAnimator.GetBool (SpecialAttacking)) 
            {
				enum_damage = DAMAGE_TYPE_ENUM.damage_type_3hit;
			} 
			else 
            {
                enum_damage = DAMAGE_TYPE_ENUM.damage_type_normal;
                // The character's sound cue plays only for plain shots, not during a special
                // attack.
                if (MName.Equals("Hanano"))
                {
                    GameAudioManager.PlayBGM("hanano_normal");
                }
                else if (MName.Equals("Kelly"))
                {
                    GameAudioManager.PlayBGM("kelly_normal");
                }
                else if (MName.Equals("Lilith"))
                {
                    GameAudioManager.PlayBGM("lilith_normal");
                }
                else if (MName.Equals("Nana"))
                {
                    GameAudioManager.PlayBGM("nana_normal");
                }
            }
            float fStartAngle = 0;
            GameObject target = null;
            if (UIManager.IsGame)
            {
				// Enemy targeting happens only in game. Outside it, the shot always goes straight.
				target = LevelManager.Instance.GetNeerestAirEnemy(transform.position);
			}
            else
            {
                target = null;
            }
           
            if (target == null)
            {
                PlayerDirection dir = getDir();
                if (dir == PlayerDirection.left)
                {
                    fStartAngle = 180;
                }
                else
                {
                    fStartAngle = 0;
                }
			} 
            else
            {
				Vector3 targetpos = target.transform.position;
                // If the nearest target lies on the side the character faces, the angle is a
                // random tilt: 145–160 degrees to the left, 15–20 to the right. A target behind,
                // or at exactly the same x, falls back to straight 180 or 0.
                if (targetpos.x < transform.position.x && getDir() == PlayerDirection.left)
                {
                    fStartAngle = Random.Range(145f, 160f);
				}
                else if (targetpos.x > transform.position.x && getDir() == PlayerDirection.right)
                {
					fStartAngle = Random.Range(15f, 20f);
                }
                else
                {
					PlayerDirection dir = getDir();
					if (dir == PlayerDirection.left) {
						fStartAngle = 180;
					} else {
						fStartAngle = 0;
					}
                }
			}
			
			_script.build (this.gameObject, fStartAngle, enum_damage);
        }
    }

    // 技能触发时所到达的Frame数量
    public void SpecialAttackEvent () 
    {
        SpecialAttack ();
    }

    /// <summary>
    /// Same as JumpAttackEvent, but using finalBulletPrefab and honouring the UI effect root.
    /// </summary>
    public override void SpecialAttack () 
    {
        GameObject obj = Instantiate<GameObject>(finalBulletPrefab, shootPos.position, Quaternion.identity);
        if (isShowByUI && UIManager.effectRoot != null)
        {
            obj.transform.parent = UIManager.effectRoot.transform;
        }
        BulletPlayerCtrl _script = obj.GetComponent<BulletPlayerCtrl>();
        if (_script != null) 
        {
			DAMAGE_TYPE_ENUM enum_damage = DAMAGE_TYPE_ENUM.damage_type_normal;
			if (playerAnimator.GetBool (SpecialAttacking)) 
            {
				enum_damage = DAMAGE_TYPE_ENUM.damage_type_3hit;
			} 
			else 
            {
				enum_damage = DAMAGE_TYPE_ENUM.damage_type_normal;
			}

			float fStartAngle = 0;
			PlayerDirection dir = getDir ();
			if (dir == PlayerDirection.left) {
				fStartAngle = 180;
			} else {
				fStartAngle = 0;
			}
			_script.build (this.gameObject, fStartAngle, enum_damage);
        }
    }

    public void SpecialAttackCancleEvent()
    {
        playerAnimator.SetBool(SpecialAttacking, false);
    }

    /// <summary>
    /// Keyboard slide. E only raises the Sliding flag: no slideModify, sound, effect or timer is
    /// set, so the slide moves at whatever slideModify last held until SlidingCancleEvent clears
    /// the flag.
    /// </summary>
    public override void Slide () 
    {
        SlideEvent();
        if (Input.GetKeyDown (KeyCode.E))
        {
            playerAnimator.SetBool(Sliding, true);
            roleState = RoleState.sliding;
        }
    }

    /// <summary>
    /// Moves the character by moveSpeed·slideModify on each call while Sliding is on and Skilling
    /// is off. With movementSpeed 0.1 and slideModify 2, that is 0.2 per frame.
    /// </summary>
    public void SlideEvent()
    {
        if (!playerAnimator.GetBool(Sliding) || playerAnimator.GetBool(Skilling))
        {
            return;
        }

        moveSpeed = movementSpeed * (int)curDirection;
        // Uses the xspeed left from the last RunEvent, not the slide's own direction.
        if ((m_ColliderLeft && xspeed < 0) || (m_ColliderRight && xspeed > 0))
        {
            return;
        }
        // Stops when the faced side touches a wall.
        if ((m_ColliderLeft && curDirection == PlayerDirection.left) || (m_ColliderRight && curDirection == PlayerDirection.right))
        {
            return;
        }
        float width = 0;
        width = MCollider.bounds.size.x;

        int wallLayerIdx = LayerMask.NameToLayer("Wall");
        LayerMask wallLayer = 1 << wallLayerIdx;

        Vector3 pos = GetColliderCenter();
        // A longer probe, half width plus 10, also stops the slide when a wall is under 1 unit
        // away and the last run step pointed toward it.
        HitBox hitBox = GeneralFunction.DrawDebugRay(pos, Vector3.left, width * .5f + 10, wallLayer, true, Color.white);
        if (hitBox != null && hitBox.distance < 1)
        {
            if (xspeed < 0)
            {
                return;
            }
        }

        hitBox = GeneralFunction.DrawDebugRay(pos, Vector3.right, width * .5f + 10, wallLayer, true, Color.white);
        if (hitBox != null && hitBox.distance < 1)
        {
            if (xspeed > 0)
            {
                return;
            }
        }

        transform.localPosition += new Vector3(moveSpeed * slideModify, 0, 0);
    }

    /// <summary>
    /// Ends the slide flag and hides the ground effect; the material is restored separately by
    /// SlidingEffectCancleEvent or CheckSlideState.
    /// </summary>
    public void SlidingCancleEvent () 
    {
        playerAnimator.SetBool(Sliding, false);
        if (groundeffect != null)
        {
            groundeffect.SetActive(false);
        }
    }

    /// <summary>
    /// 滑铲结束播放的特效回调
    /// </summary>
    public void SlidingEffectCancleEvent()
    {
        halo.gameObject.SetActive(false);
        this.skin.material = normalMaterial;
    }
    
    /// <summary>
    ///     检查滑铲状态.
    /// </summary>
    public void CheckSlideState () 
    {
        if (playerAnimator.GetBool(Sliding))
        {
            halo.gameObject.SetActive(true);
            this.skin.material = slideMaterial;
        }
        else
        {
            halo.gameObject.SetActive(false);
            this.skin.material = normalMaterial;
            if (!isHurtRed)
            {
                this.skin.sharedMaterial.color = Color.white;
            }
        }
    }

    /// <summary>
    ///     使用技能.
    /// </summary>
    public override void Skill () 
    {
        // Keyboard skill. R raises the flag without the mass cut or sound that InputSkill applies.
        if (Input.GetKeyDown(KeyCode.R))
        {
            playerAnimator.SetBool(Skilling, true);
            roleState = RoleState.skilling;
        }
    }

    /// <summary>
    ///     技能动画结束回调.
    /// </summary>
    public void SkillingCancleEvent() 
    {
        // Restores the mass only in game, mirroring the cut made by InputSkill.
        if (UIManager.IsGame)
        {
            MRigidbody.mass = SelfMass;
        }
        playerAnimator.SetBool(Skilling, false);
    }

    /// <summary>
    ///     循环播放第一种技能的表现动画.
    /// </summary>
    public void ShowSkillLoop1()
    {
        StartCoroutine(ShowSkill1());
    }
		
    /// <summary>
    /// Never ends on its own. It re-raises SpecialAttacking every 0.5 s until stopped from outside
    /// or until the GameObject is deactivated or destroyed.
    /// </summary>
    public IEnumerator ShowSkill1()
    {
        while (true)
        {
            playerAnimator.SetBool(SpecialAttacking, true);
            roleState = RoleState.speicalattacking;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    ///     循环播放第二种技能的表现动画.
    /// </summary>
    public void ShowSkillLoop2()
    {
        StartCoroutine(ShowSkill2());
    }

    /// <summary>
    /// Same endless loop as ShowSkill1, for the Skilling flag.
    /// </summary>
    public IEnumerator ShowSkill2()
    {
        while (true)
        {
            playerAnimator.SetBool(Skilling, true);
            roleState = RoleState.skilling;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Rejected while jumping, jump-attacking, special-attacking, sliding or skilling, checked by
    /// both Animator state and roleState, and also when not grounded.
    /// </summary>
    public void InputJump()
    {
        if (stateInfo.IsName(JumpState) || roleState == RoleState.attack_jumping || roleState == RoleState.jumping
            || stateInfo.IsName(SpecialAttackState) || stateInfo.IsName(SlideState) 
            || roleState == RoleState.skilling || roleState == RoleState.speicalattacking
            || roleState == RoleState.sliding)
        {
            return;
        }
        if (!m_ColliderButtom)
        {
            return;
        }
        // Ground checks pause for 0.2 s so the ground ray does not end the jump at once, and
        // running is switched off before the jump flags are raised.
        speedY = 0;
        needCheckGround = false;
        if (MName.Equals("Lilith"))
        {
            needCheckGround = false;
            speedY = JumpVLength;
            StartCoroutine(WaitCheckGround(.2f));
        }
        else
        {
            needCheckGround = false;
            speedY = JumpVLength;
            StartCoroutine(WaitCheckGround(.2f));
        }

        playerAnimator.SetBool(Running, false);
        playerAnimator.SetBool(Jumping, true);
        playerAnimator.SetInteger(JumpCount, 1);
        roleState = RoleState.jumping;
    }

    /// <summary>
    /// Returns false without changes when in the air, special-attacking or sliding. Otherwise it
    /// raises Skilling and cuts mass to a tenth: a mass of 2 becomes 0.2 until SkillingCancleEvent
    /// restores SelfMass.
    /// </summary>
    public bool InputSkill()
    {
        if (stateInfo.IsName(JumpState) || roleState == RoleState.attack_jumping || roleState == RoleState.jumping
            || stateInfo.IsName(SpecialAttackState) || stateInfo.IsName(SlideState) || playerAnimator.GetBool(Sliding))
        {
            return false;
        }
        playerAnimator.SetBool(Skilling, true);
        roleState = RoleState.skilling;
        MRigidbody.mass = SelfMass * 0.1f;
        if (MName.Equals("Hanano"))
        {
            GameAudioManager.PlayBGM("hanano_skill");
        }
        else if (MName.Equals("Kelly"))
        {
            GameAudioManager.PlayBGM("kelly_skill");
        }
        else if (MName.Equals("Lilith"))
        {
            GameAudioManager.PlayBGM("lilith_skill");
        }
        else if (MName.Equals("Nana"))
        {
            GameAudioManager.PlayBGM("nana_skill");
        }
        return true;
    }

    /// <summary>
    /// Rejected in the air, during a special attack, or while a slide is already running, and also
    /// while the post-attack delay holds attackCanSlide false.
    /// </summary>
    public void InputSlide()
    {
        if (stateInfo.IsName(JumpState) || roleState == RoleState.attack_jumping || roleState == RoleState.jumping
            || stateInfo.IsName(SpecialAttackState) || stateInfo.IsName(SlideState) || playerAnimator.GetBool(Sliding))
        {
            return;
        }
        if (!playerAnimator.GetBool(Sliding) && attackCanSlide)
        {
            playerAnimator.SetBool(Running, false);
            if (MName.Equals("Hanano"))
            {
                // For this character the slide starts stationary until a Slide*EventOver callback
                // changes the multiplier; every other character starts at 2.
                slideModify = 0;
            }
            else
            {
                slideModify = 2;
            }
            if (MName.Equals("Hanano"))
            {
                GameAudioManager.PlayBGM("hanano_slide");
            }
            else if (MName.Equals("Kelly"))
            {
                GameAudioManager.PlayBGM("kelly_slide");
            }
            else if (MName.Equals("Lilith"))
            {
                GameAudioManager.PlayBGM("lilith_slide");
            }
            else if (MName.Equals("Nana"))
            {
                GameAudioManager.PlayBGM("nana_slide");
            }

            ShowSlideEffect();

            playerAnimator.SetBool(Sliding, true);
            roleState = RoleState.sliding;

            // The slide flag is cleared after SlideTime seconds, for example 0.8 s for three of
            // the listed characters.
            StartCoroutine(SlidingCallBack(SlideTime));
        }
    }

    private void ShowSlideEffect()
    {
        if (groundeffect != null)
        {
            groundeffect.SetActive(true);
        }
    }

    /// <summary>
    /// These three callbacks retune slideModify mid-slide. This one sets 0.5; the next sets 0 and
    /// also hides the ground effect; the last sets 3.
    /// </summary>
    public void SlideFastEventOver()
    {
        slideModify = .5f;
    }

    public void SlideNormalEventOver()
    {
        slideModify = 0f;
        if (groundeffect != null)
        {
            groundeffect.SetActive(false);
        }
    }

    public void SlideOpenEventOver()
    {
        slideModify = 3f;
    }

    /// <summary>
    /// Clears only the flag; the halo and material are left to CheckSlideState on the following
    /// frames.
    /// </summary>
    public IEnumerator SlidingCallBack(float slideTime)
    {
        yield return new WaitForSeconds(slideTime);
        playerAnimator.SetBool(Sliding, false);
    }

    /// <summary>
    /// Ignored while a grounded jump attack is still playing, or during a slide. From Idle it
    /// starts the combo and blocks sliding for a per-character delay of 0.5, 0.3 or 0.08 s.
    /// </summary>
    public void InputNormalAttack()
    {
        if (m_ColliderButtom && stateInfo.IsName(JumpAttack))
        {
            return;
        }
        if (stateInfo.IsName(SlideState))
        {
            return;
        }
        if (stateInfo.IsName(IdleState))
        {
            playerAnimator.SetInteger(AttackCount, 1);
            roleState = RoleState.attacking;
            if (MName.Equals("Nana"))
            {
                StartCoroutine(AttackToSlideOK(0.5f));
            }
            else if (MName.Equals("Kelly"))
            {
                StartCoroutine(AttackToSlideOK(0.3f));
            }
            else
            {
                StartCoroutine(AttackToSlideOK(0.08f));
            }
        }
        else if (stateInfo.IsName(JumpState))
        {
            playerAnimator.SetBool(JumpAttacking, true);
            roleState = RoleState.attack_jumping;
        }
        else if (stateInfo.IsName(RunState) || playerAnimator.GetBool(Running))
        {
            runAttack = true;
        }
    }

    /// <summary>
    /// Release counterpart of InputNormalAttack: ends continuous run shooting and the jump attack.
    /// </summary>
    public void InputNormalAttackCancel()
    {
        runAttack = false;
        playerAnimator.SetBool(JumpAttacking, false);
    }
    
    /// <summary>
    /// Starts the special attack only from Idle or Run, together with the character's 3-hit sound
    /// cue.
    /// </summary>
    public void InputConAttack()
    {
        if (stateInfo.IsName(IdleState) || stateInfo.IsName(RunState))
        {
            playerAnimator.SetBool(SpecialAttacking, true);
            roleState = RoleState.speicalattacking;
            if (MName.Equals("Hanano"))
            {
                GameAudioManager.PlayBGM("hanano_3hit");
            }
            else if (MName.Equals("Kelly"))
            {
                GameAudioManager.PlayBGM("kelly_3hit");
            }
            else if (MName.Equals("Lilith"))
            {
                GameAudioManager.PlayBGM("lilith_3hit");
            }
            else if (MName.Equals("Nana"))
            {
                GameAudioManager.PlayBGM("nana_3hit");
            }
        }
    }

    public void InputJoystick(Vector2 move)
    {
        m_Speed = move;
    }

    public void JumpStart()
    {
    }

    /// <summary>
    /// Holds attackCanSlide false for the given seconds.
    /// </summary>
    private IEnumerator AttackToSlideOK(float at)
    {
        attackCanSlide = false;
        yield return new WaitForSeconds(at);
        attackCanSlide = true;
    }

    #region Data相关
    /// <summary>
    /// With a level manager present, the base value, or the weapon override when it is not -1, is
    /// raised by the vulnerability buff percentage and truncated: attack 100 with a buff of 50
    /// gives 150. Without one, raw Data.Attack is returned. The setter writes Data only, so an
    /// active override still wins on read.
    /// </summary>
    public int DataAttack
    {
        get
        {
            if (LevelManager.Instance != null)
            {
                if (tempModifyAttack == -1)
                {
                    return (int)((Data.Attack) * (1 + LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Vulnerability] / 100f));
                }
                else
                {
                    return (int)(tempModifyAttack * (1 + LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Vulnerability] / 100f));
                }
            }
            else
            {
                return Data.Attack;
            }
        }
        set
        {
            Data.Attack = value;
        }
    }
    public int DataDefense
    {
        get
        {
            return Data.Defense;
        }
        set
        {
            Data.Defense = value;
        }
    }

    public int DataHp
    {
        get
        {
            return Data.Hp;
        }
        set
        {
            Data.Hp = value;
        }
    }

    public int DataMaxHp
    {
        get
        {
            return Data.MaxHp;
        }
    }

    /// <summary>
    /// Adds the dodge buff value, truncated to int, to the base dodge; the setter stores only the
    /// base.
    /// </summary>
    public int DataDodge
    {
        get
        {
            return Data.Dodge + (int)LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Dodge];
        }
        set
        {
            Data.Dodge = value;
        }
    }

    /// <summary>
    /// Adds the buff value to the base critical, or to the weapon override when it is not -1.
    /// Without a level manager, the raw base is returned.
    /// </summary>
    public int DataCritical
    {
        get
        {
            if (LevelManager.Instance != null)
            {
                if (tempModifyCritical == -1)
                {
                    return Data.Critical + (int)LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Crazy];
                }
                else
                {
                    return tempModifyCritical + (int)LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Crazy];
                }
            }
            else
            {
                return Data.Critical;
            }
        }
        set
        {
            Data.Critical = value;
        }
    }

    /// <summary>
    /// Same pattern as DataCritical, using the accuracy buff and override.
    /// </summary>
    public int DataAccuracy
    {
        get
        {
            if (LevelManager.Instance != null)
            {
                if (tempModifyAccuracy == -1)
                {
                    return Data.Accuracy + (int)LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Accuracy];
                }
                else
                {
                    return tempModifyAccuracy + (int)LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Accuracy];
                }
            }
            else
            {
                return Data.Accuracy;
            }
        }
        set
        {
            Data.Accuracy = value;
        }
    }

	/// <summary>
	/// 3-hit and skill damage are both twice DataAttack. Normal and any other type get DataAttack
	/// unchanged.
	/// </summary>
	public int GetAttackByDamageType(DAMAGE_TYPE_ENUM damageType)
	{
		int attack = DataAttack;
		if (damageType == DAMAGE_TYPE_ENUM.damage_type_normal) 
		{
			return attack;
		}
		if (damageType == DAMAGE_TYPE_ENUM.damage_type_3hit) 
		{
			return attack*2;
		}
		if (damageType == DAMAGE_TYPE_ENUM.damage_type_skill) 
		{
			return 2*attack;
		}

		return attack;
	}

    /// <summary>
    /// Only the damage and accuracy reach Hurt; the source object, damage type and critical are
    /// ignored.
    /// </summary>
    public void Damage(GameObject obj, int damage, int accuracy, DAMAGE_TYPE_ENUM damageType, int critical)
    {
        Hurt(damage, accuracy);
    }

    /// <summary>
    /// Dead or invulnerable characters take nothing. The oppose buff first cuts damage by its
    /// percentage: 40 with 25 becomes 30. Sliding or skilling always shows a miss without any hit
    /// roll.
    /// </summary>
    private void Hurt(int damage, int otherAccuracy)
    {
        if (DataHp <= 0)
        {
            return;
        }
        if (wudiTime > 0)
        {
            return;
        }
        float oppose = LevelManager.Instance.MWeaponBackpack.GetValue(Buff_Type_Enum.E_Oppose);
        damage = (int)(damage * (1f - oppose / 100f));
        // Damage goes negative only when the oppose value exceeds 100; that case becomes 1.
        if (damage < 0)
        {
            damage = 1;
        }
        if (playerAnimator.GetBool(Sliding))
        {
            FontCreate.Instance.ShowMiss(this.gameObject);
        }
        else if (playerAnimator.GetBool(Skilling))
        {
            FontCreate.Instance.ShowMiss(this.gameObject);
        }
        else
        {
            // Dodge lowers the attacker's accuracy before the hit roll, and defense then reduces
            // the damage.
            int realAccuracy = GeneralFunction.GetRealAccuracy(otherAccuracy, DataDodge);
            if (GeneralFunction.CheckHit(realAccuracy))
            {
                int realAttack = GeneralFunction.GetRealAttack(damage, DataDefense);

                // Returns the hit capped at current HP for the number shown. When the hit exceeds
                // HP, it sets HP to 0 itself.
                int realDamage = Hurt(realAttack);
                GameAudioManager.PlayBGM("role_hurt");
                PlayHurtRedSkin();
                FontCreate.Instance.ShowPlayerNumber(realDamage,
                    DAMAGE_TYPE_ENUM.damage_type_normal,
                    this.gameObject);

                // A lethal hit with the ChrisLee buff present sets HP to that percentage of max HP
                // and consumes the buff: max 200 with a value of 30 gives 60.
                if (DataHp - realAttack <= 0)
                {
                    float chrisLee = LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_ChrisLee];
                    if (chrisLee != 0)
                    {
                        DataHp = (int)(DataMaxHp * chrisLee / 100f);
                        LevelManager.Instance.MWeaponBackpack.RemoveBuff(Buff_Type_Enum.E_ChrisLee);
                    }
                    else
                    {
                        DataHp -= realAttack;
                    }
                }
                else
                {
                    DataHp -= realAttack;
                }
                if (DataHp < 0)
                {
                    DataHp = 0;
                }
                MainGameUIManager.Instance.UpdateHp();

                if (DataHp <= 0)
                {
                    if (MName.Equals("Hanano"))
                    {
                        GameAudioManager.PlayBGM("hanano_die");
                    }
                    else if (MName.Equals("Kelly"))
                    {
                        GameAudioManager.PlayBGM("kelly_die");
                    }
                    else if (MName.Equals("Lilith"))
                    {
                        GameAudioManager.PlayBGM("lilith_die");
                    }
                    else if (MName.Equals("Nana"))
                    {
                        GameAudioManager.PlayBGM("nana_die");
                    }
                    // If LevelManager cannot swap in another character, the death trigger fires
                    // and the state changes to S_Revice, which also stops Update's processing
                    // until the state returns to normal.
                    if (!LevelManager.Instance.TryChangePeopleBeforeDead())
                    {
                        DataHp = 0;
                        playerAnimator.SetTrigger(Deading);
                        LevelManager.Instance.GameState = Game_State_Enum.S_Revice;
                    }
                }
            }
            else
            {
                FontCreate.Instance.ShowMiss(this.gameObject);
            }
        }
    }

    private int Hurt(int damage)
    {
        if (damage > DataHp) {
            int realDamage = DataHp;
            DataHp = 0;
            return realDamage;
        }
        return damage;
    }
    #endregion

    #region 称号奖励角色相关
    /// <summary>
    /// Both methods assume a child named trail exists.
    /// </summary>
    public void HideTrail()
    {
        transform.Find("trail").gameObject.SetActive(false);
    }
    public void ShowTrail()
    {
        transform.Find("trail").gameObject.SetActive(true);
    }
    #endregion

    #region 武器相关
    /// <summary>
    /// The same id returns at once, so prefabs reload only on a real change. weaponId must be a
    /// valid index into weapons. Prefabs are loaded with a 1-based suffix: weapon 0 loads
    /// NormalBullet1 and FinalBullet1 under Prefabs/&lt;name&gt;/bullets/.
    /// </summary>
    public void ChangeWeapon(int weaponId)
    {
        if (nowWeaponId == weaponId)
        {
            return;
        }
        if (nowWeaponId != -1)
        {
            weapons[nowWeaponId].SetActive(false);
        }
        weapons[weaponId].SetActive(true);
        nowWeaponId = weaponId;
        // 切换武器对应子弹prefab
        if (nowWeaponId >= 0)
        {
            normalBulletPrefab = Singleton<ResourceManager>.ShareInstance.LoadSync("Prefabs/" + MName + "/bullets/" + MName + "NormalBullet" + (nowWeaponId + 1)) as GameObject;
            finalBulletPrefab = Singleton<ResourceManager>.ShareInstance.LoadSync("Prefabs/" + MName + "/bullets/" + MName + "FinalBullet" + (nowWeaponId + 1)) as GameObject;
        }
    }

    /// <summary>
    /// Applies the backpack weapon for the current type only when it needs checking and has an id.
    /// Weapon info is looked up with the 1-based id; entries 0, 1 and 2 become the attack, accuracy
    /// and critical overrides.
    /// </summary>
    public void UsePackWeapon()
    {
        WeaponData data = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(LevelManager.Instance.MPlayerType);
        if (data.NeedCheck && data.WeaponId != -1)
        {
            ChangeWeapon(data.WeaponId);
            data.NowWhere = 2;
            int[] values = Tools.GetWeaponInfo(LevelManager.Instance.MPlayerType, data.WeaponId + 1);
            tempModifyAccuracy = values[1];
            tempModifyAttack = values[0];
            tempModifyCritical = values[2];
        }
    }

    /// <summary>
    /// Acts only when the type is the active character. It clears all three overrides back to -1,
    /// then switches to that type's default weapon.
    /// </summary>
    public void UseDefaultWeapon(Player_Type_Enum type)
    {
        if (type == LevelManager.Instance.MPlayerType)
        {
            tempModifyAccuracy = -1;
            tempModifyAttack = -1;
            tempModifyCritical = -1;
            ChangeWeapon(LevelManager.Instance.getDefaultWeaponId(type));
        }
    }
    #endregion

    #region 受伤相关
    private void PlayHurtRedSkin()
    {
        StartCoroutine(WaitForSkinChange(0.5f));
    }

    /// <summary>
    /// Tints the shared material red for the given time. isHurtRed keeps CheckSlideState from
    /// whitening it in the meantime.
    /// </summary>
    private IEnumerator WaitForSkinChange(float at)
    {
        isHurtRed = true;
        skin.sharedMaterial.color = Color.red;
        yield return new WaitForSeconds(at);
        skin.sharedMaterial.color = Color.white;
        isHurtRed = false;
    }

    #endregion

    #region 复活
    /// <summary>
    /// Fires the revive trigger and restores HP to the full maximum.
    /// </summary>
    public void Revice()
    {
        playerAnimator.SetTrigger(Reviceing);
        DataHp = DataMaxHp;
    }    
    #endregion

    #region 无敌
    /// <summary>
    /// Sets the remaining invulnerability time rather than adding to it, and shows dun.
    /// </summary>
    public void WuDi(float time)
    {
        wudiTime = time;
        dun.SetActive(true);
    }
    #endregion

    #region 其他
    /// <summary>
    /// Heals, clamped to max HP: 90 of 100 plus 30 ends at 100. It then spawns the HP effect at the
    /// character's position and refreshes the HP display.
    /// </summary>
    public void AddHp(int hp)
    {
        DataHp += hp;
        if (DataHp > DataMaxHp)
        {
            DataHp = DataMaxHp;
        }
        GameObject obj = Singleton<ResourceManager>.ShareInstance.LoadSyncAndInstantiate(PathTool.GetPathByResType(Resource_Type_Enum.E_Hp)) as GameObject;
        obj.transform.position = transform.position;
        MainGameUIManager.Instance.UpdateHp();
    }
    #endregion
}
