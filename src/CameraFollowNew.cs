/*
 * Moves a camera rig after the current player with SmoothDamp, aiming a few units ahead of the
 * direction the player faces, clamping X between two bounds and adding a short random jitter.
 * Awake needs LevelManager.Instance and child objects named "Main Camera" and "EffectCamera". It
 * takes the rig's scene offset from the map start point as the follow offset. Each Update re-reads
 * the player, calls Zoom (when enabled) to set both cameras' field of view, then positions the
 * rig. Shake only starts a timer that Update counts down.
 */
using UnityEngine;

/// <summary>
/// 摄像机 跟随主角
/// </summary>
public class CameraFollowNew : MonoBehaviour {

    private static CameraFollowNew _instance;
    /// <summary>
    /// Set in Awake, so it is null before any instance has awoken, and with several instances it
    /// holds the last one to awake.
    /// </summary>
    public static CameraFollowNew Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// 摄像机 抖动剩余时间
    /// </summary>
    private float m_ShakeTime;


    /// <summary>
    /// 偏移量
    /// </summary>
    private Vector3 m_CameraOffset = Vector3.zero;

    /// <summary>
    /// 当前镜头拉近程度
    /// </summary>
    private float m_CurrentZoom;



    /// <summary>
    /// Both speed fields are used as SmoothDamp smooth times in seconds, so a smaller value means a
    /// quicker follow.
    /// </summary>
    [SerializeField]
    float m_CameraMinSpeed = 0.5f;
    float m_CameraMaxSpeed = 0.6f;

    /// <summary>
    /// Field-of-view range that Zoom interpolates across; m_MinZoom is the resting value.
    /// </summary>
    [SerializeField]
    float m_MinZoom = 27;
    [SerializeField]
    float m_MaxZoom = 35;

    public float m_MinX = 0; //摄像机地图左边最小值
    public float m_MaxX = 0; //摄像机地图右边最大值

    //当前镜头移动速度
    private Vector3 m_CurrentVector;

    //目标
    private GameObject m_Target;

    //偏移
    private float m_Xadd = 3;
    //镜头偏离角色 的最大范围
    private float m_RangeX = 1.8f;

    //摄像机是否是镜头拉近的  角色释放技能时才拉近
    [SerializeField]
    private bool m_IsZoom = true;

    /// <summary>
    /// Seeded with the map start point in Awake so the follow offset can be measured from it.
    /// </summary>
    private Vector3 m_LastPlayerPosition;

    //镜头拉近进度
    private float startZoom;

    /// <summary>
    /// 主摄像机组件
    /// </summary>
    private Camera m_MainCamera;

    /// <summary>
    /// 特效摄像机 组件
    /// </summary>
    private Camera m_EffectCamera;


    /// <summary>
    /// Zero means the value has not been captured yet, so while the grounded height is 0 it is read
    /// again on each grounded frame.
    /// </summary>
    private float InitY;
    void Awake()
    {
        _instance = this;
        startZoom = 0;
        m_LastPlayerPosition = LevelManager.Instance.MSelectMap.StartPoint;
        // The rig's placement in the scene relative to the start point becomes the constant follow
        // offset.
        m_CameraOffset = transform.position - m_LastPlayerPosition;

        // These assignments replace any Inspector values of the public bounds, so the clamp in
        // Update uses 30 to 56.
        m_MinX = 30;
        m_MaxX = 56;

        //获取摄像机组件
        m_MainCamera = transform.Find("Main Camera").GetComponent<Camera>();
        m_EffectCamera = transform.Find("EffectCamera").GetComponent<Camera>();
        m_CurrentZoom = m_MainCamera.fieldOfView;
        // The effect camera starts with the main camera's field of view so that both render the
        // same framing.
        m_EffectCamera.fieldOfView = m_CurrentZoom;



    }
    void Update()
    {

       
		if (PlayerControllerBase.curPlayer != null)
        {
			// Captures the player's height the first time they touch ground.
			if (InitY == 0 && PlayerControllerBase.curPlayer.m_ColliderButtom) {
				InitY = PlayerControllerBase.curPlayer.transform.position.y;
			}

            m_Target = PlayerControllerBase.curPlayer.gameObject;

            if (m_Target != null)
            {

                if (m_IsZoom)
                {
                    Zoom();
                }

                Vector3 dest = transform.position;

                //开关：  摄像机是否可以移动
                bool isCanMoveCamera = false;

                //获取坦克方向
                PlayerDirection currtDir = PlayerControllerBase.curPlayer.getDir() ;

                Vector3 playerPos = m_Target.transform.position;
                // While airborne, the player's height is replaced by the captured ground height,
                // so jumps do not pull the camera vertically.
                if (!PlayerControllerBase.curPlayer.m_ColliderButtom) {
                    playerPos.y = InitY;
                }
                //镜头正前方
                Vector3 camerFocus = playerPos + new Vector3(currtDir == PlayerDirection.left ? -m_Xadd : m_Xadd, 0, 0);


                //水平方向 最大偏移
                float offsetX = Mathf.Abs(Mathf.Abs(camerFocus.x -  transform.position.x) - Mathf.Abs(m_CameraOffset.x));

                //摄像机移动响应计算
                if (offsetX >= m_RangeX)
                {
                    //摄像机可以移动
                    isCanMoveCamera = true;
                }   

               
                    // Both branches aim at the same point and differ only in smooth time. Inside
                    // the 1.8 dead zone it is 0.8. Outside it is Lerp(max, min, offsetX / 2) with
                    // t clamped to 1, so with the defaults an offsetX of 1.8 gives 0.51 and
                    // anything from 2 up gives 0.5.
                    float smoothTime = 0;

                    if (isCanMoveCamera)
                    {
                        //下一程镜头设定为    角色观望正前方的初始点
                        dest = camerFocus + m_CameraOffset + Vector3.up;//方案A:速度不一，可能么一开始就会加速到最大值

                        //方案B: 越接近目标镜头的力度越大
                        smoothTime = Mathf.Lerp(m_CameraMaxSpeed, m_CameraMinSpeed, offsetX / 2);

                    }
                    else
                    {
                        //下一程镜头设定为    角色观望正前方的初始点
                        dest = camerFocus + m_CameraOffset + Vector3.up; //方案A:速度不一，可能么一开始就会加速到最大值

                        smoothTime = 0.8f;
                    }
                  


                    //实现摄像机抖动
                    Vector3 shakeOffset = Vector3.zero;
                    // The timer runs down by frame time. The frame on which it crosses zero gets
                    // no jitter. The jitter is a random point within 0.5 units with z zeroed, so
                    // only x and y move.
                    if (m_ShakeTime > 0)
                    {
                        m_ShakeTime -= Time.deltaTime;
                        if (m_ShakeTime > 0)
                        {
                            shakeOffset = Random.insideUnitSphere * 0.5f;
                            shakeOffset.z = 0;
                        }
                    }


                    //镜头定位
                    Vector3 pos = Vector3.SmoothDamp(transform.position, dest, ref m_CurrentVector, smoothTime);

                    // The jitter is added after damping, and the next frame's SmoothDamp starts
                    // from this shaken position.
                    Vector3 temp = Vector3.zero;
                    temp.y = pos.y + shakeOffset.y;
                    temp.z = pos.z + shakeOffset.z;
                    temp.x = pos.x + shakeOffset.x;
                    // Clamping happens after the jitter is added, so shaking cannot push the rig
                    // past the bounds; for example, an x of 28 becomes 30.
                    if (temp.x <= m_MinX)
                    {
                        temp.x = m_MinX;
                    }

                    if (temp.x >= m_MaxX)
                    {
                        temp.x = m_MaxX;
                    }

                    transform.position = temp;



                    m_LastPlayerPosition = m_Target.transform.position + Vector3.up;

            }

        }
    }

    //镜头拉近
    private void Zoom()
    {
        if (PlayerControllerBase.curPlayer != null)
        {
            float zoom = 0;

            // When airborne, the field of view follows height: y = 3 gives Lerp(27, 35, 0.5) = 31,
            // and t is clamped, so y ≥ 6 gives 35. Resetting startZoom makes a later skill start
            // from the minimum again.
            if (!PlayerControllerBase.curPlayer.m_ColliderButtom) {
				zoom = Mathf.Lerp (m_MinZoom, m_MaxZoom, PlayerControllerBase.curPlayer.transform.position.y/6f);
				m_MainCamera.fieldOfView = zoom;

				m_EffectCamera.fieldOfView = zoom;

				startZoom = 0;
			}
			else if (PlayerControllerBase.curPlayer.IsSkillState()
                || PlayerControllerBase.curPlayer.IsSpecialAttackState()
                )
            {
                // During a skill or special attack, progress rises by frame time and caps at 1, so
                // the field of view widens from 27 to 35 over about one second.
                startZoom += Time.deltaTime;
                if (startZoom > 1f)
                {
                    startZoom = 1f;
                }


                zoom = Mathf.Lerp(m_MinZoom, m_MaxZoom, startZoom);
                m_MainCamera.fieldOfView = zoom;

                m_EffectCamera.fieldOfView = zoom;
            }
            else
            {
                // Otherwise the view eases back at the same rate; once progress reaches zero it is
                // set straight to m_MinZoom.
                if (startZoom > 0)
                {
                    startZoom -= Time.deltaTime;
                    if (startZoom < 0)
                    {
                        startZoom = 0;
                    }

                    zoom = Mathf.Lerp(m_MinZoom, m_MaxZoom, startZoom);
                    m_MainCamera.fieldOfView = zoom;

                    m_EffectCamera.fieldOfView = zoom;

                }
                else
                {
                    m_MainCamera.fieldOfView = m_MinZoom;
                    m_EffectCamera.fieldOfView = m_MinZoom;
                    m_CurrentZoom = m_MinZoom;
                }
            }


        }
    }

    public void Shake()
    {
        // Calling this again restarts the one-second timer instead of adding to it.
        m_ShakeTime = 1f;
    }





}
