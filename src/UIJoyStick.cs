/*
 * Virtual joystick for an NGUI widget. In simple mode a touch counts only inside a fixed effective
 * rectangle. In follow mode the background moves to the touch point. While a touch is held, Update
 * reads UICamera.lastEventPosition every frame. It raises joyStickTouchMove with a unit direction
 * and a 0..1 weight and moves the knob. A release, or 0.3 s after a click, raises joyStickTouchEnd
 * and resets the stick.
 */
using UnityEngine;
using System.Collections;
public class UIJoyStick : MonoBehaviour {
    
    public UISprite uiSpriteBG = null;
    public UISprite uiSpriteItem = null;
    /// <summary>
    /// Set only when a press lands in the valid area; it gates Update and the delayed click
    /// release.
    /// </summary>
    bool isDownSelf = false;

    Transform root = null;
    /// <summary>
    /// Taken from the background's anchor values and compared directly with touch positions.
    /// </summary>
    Vector2 centerPoint;
    BoxCollider boxCollider = null;

    [SerializeField]
    JoyStickSize effectiveSize = null;
    [SerializeField]
    JoyStickSize followSize = null;
    [SerializeField]
    JOYSTICK_TYPE_ENUM type = JOYSTICK_TYPE_ENUM.joystick_type_simple;
    [SerializeField]
    float radius = 100.0f;

    // event
    public delegate void JoyStickTouchBegin(Vector2 v2);
    /// <summary>
    /// Static, so subscribers receive events from every joystick instance.
    /// </summary>
    public static event JoyStickTouchBegin joyStickTouchBegin;

    public delegate void JoyStickTouchMove(Vector2 v2, float weight);
    public static event JoyStickTouchMove joyStickTouchMove;

    public delegate void JoyStickTouchEnd();
    public static event JoyStickTouchEnd joyStickTouchEnd;

    public delegate void JoyStickTouchOutSize();

    void Awake()
    {
        uiSpriteBG = transform.Find("JoyStick").GetComponent<UISprite>();
        uiSpriteItem = transform.Find("JoyStick/Item").GetComponent<UISprite>();
        boxCollider = GetComponent<BoxCollider>();
        // The center must be known first, because the simple-mode collider size is built from it.
        calcCenterPosition();
        initSelfBoxCollider();
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
            uiSpriteBG.gameObject.SetActive(false);
    }


    void OnPress(bool isDown)
    {
        if (isDown)
        {
            // A new press stops the 0.3 s clear of an earlier click, so it cannot end this hold.
            StopAllCoroutines();
            Vector2 touchPosition = UICamera.lastEventPosition;
            if (type == JOYSTICK_TYPE_ENUM.joystick_type_simple)
                firstDownSimpleStick(touchPosition);
            else if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
                firstDownFollowJoyStick(touchPosition);
        }
        else
        {
            // Listeners get the end event before the knob and flag are reset.
            if (joyStickTouchEnd != null)
                joyStickTouchEnd();
            clearAll();
        }
    }

    void OnClick()
    {
        Vector2 touchPosition = UICamera.lastEventPosition;
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_simple)
            firstDownSimpleStick(touchPosition);
        else if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
            firstDownFollowJoyStick(touchPosition);

        // On PC the release can be missed, so the touch end is sent and the stick cleared after 0.3 s.
        if(isDownSelf)
        StartCoroutine(overClick(0.3f));
        
    }

    // PC端无法捕获鼠标离开游戏界面，用于对摇杆的修正
    IEnumerator overClick(float time)
    {
        isDownSelf = true;

        yield return new WaitForSeconds(time);
        if (joyStickTouchEnd != null)
            joyStickTouchEnd();
        clearAll();

    }

    /// <summary>
    /// 摇杆中心位置
    /// </summary>
    void calcCenterPosition()
    {
        float left = uiSpriteBG.leftAnchor.absolute;
        float right = uiSpriteBG.rightAnchor.absolute;
        float top = uiSpriteBG.topAnchor.absolute;
        float bottom = uiSpriteBG.bottomAnchor.absolute;
        // Midpoint of the anchors, e.g. left 20 and right 220 give x = 120.
        centerPoint.x = left + (right - left) / 2;
        centerPoint.y = bottom + (top - bottom) / 2;
    }

    /// <summary>
    /// 摇杆实际响应区域
    /// </summary>
    void initSelfBoxCollider()
    {
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_simple)
        {
            // Spans from the local origin out to the center plus the effective size, e.g. center
            // (120, 120) with 200x200 gives size (320, 320) centered at (160, 160).
            float colliderWith = centerPoint.x + effectiveSize.getWidth();
            float colliderHeight = centerPoint.y + effectiveSize.getHeight();
            boxCollider.size = new Vector3(colliderWith, colliderHeight, 0.0f);
            boxCollider.center = new Vector3(colliderWith / 2, colliderHeight / 2, 0.0f);
        }
        else if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            // Only followSize's width and height are used; the box starts at the local origin.
            float colliderWith = followSize.getWidth();
            float colliderHeight = followSize.getHeight();
            boxCollider.size = new Vector3(colliderWith, colliderHeight, 0.0f);
            boxCollider.center = new Vector3(colliderWith / 2, colliderHeight / 2, 0.0f);
        }
    }

    /// <summary>
    /// 摇杆跟随
    /// </summary>
    void firstDownFollowJoyStick(Vector2 v2)
    {

        if (followSize.containsPosition(v2))
        {

            uiSpriteBG.gameObject.SetActive(true);
            // Clamped so the background's left and bottom edges never go below 0, e.g. touch (50,
            // 300) with radius 100 becomes (100, 300), giving anchors 0..200 by 200..400.
            if (v2.x < radius)
                v2.x = radius;
            if (v2.y < radius)
                v2.y = radius;
            // Worked out before the anchors move and before the center is recomputed, so this
            // direction is measured from the previous center.
            Vector2 velocity = getVelocityByVector3(centerPoint, v2);
            uiSpriteBG.leftAnchor.absolute = (int)(v2.x - radius);
            uiSpriteBG.bottomAnchor.absolute = (int)(v2.y - radius);
            uiSpriteBG.topAnchor.absolute = (int)(v2.y + radius);
            uiSpriteBG.rightAnchor.absolute = (int)(v2.x + radius);
            calcCenterPosition();
            if (joyStickTouchBegin != null)
                joyStickTouchBegin(velocity);

            isDownSelf = true;
        }
        else
        {
            isDownSelf = false;
        }
    }

    /// <summary>
    /// 固定摇杆
    /// </summary>
    void firstDownSimpleStick(Vector2 v2)
    {

        // A press outside the effective rectangle leaves isDownSelf false, so nothing further
        // happens until the next press.
        if (checkEffectivePosition(v2))
        {
            if (joyStickTouchBegin != null)
            {
                Vector2 velocity = getVelocityByVector3(centerPoint, v2);
                joyStickTouchBegin(velocity);
            }

            isDownSelf = true;
        }
        else
        {
            isDownSelf = false;
        }
    }

    /// <summary>
    /// 计算是否处于有效位置
    /// </summary>
    bool checkEffectivePosition(Vector2 v2)
    {
        JoyStickSize tempSize = new JoyStickSize();
        // The rectangle is centered on centerPoint with effectiveSize's width and height, e.g.
        // center (120, 120) and 200x200 give 20..220 on both axes.
        tempSize.minX = centerPoint.x - effectiveSize.getWidth() / 2;
        tempSize.minY = centerPoint.y - effectiveSize.getHeight() / 2;
        tempSize.maxX = tempSize.minX + effectiveSize.getWidth();
        tempSize.maxY = tempSize.minY + effectiveSize.getHeight();

        if (tempSize.containsPosition(v2))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 计算方向
    /// </summary>
    public Vector2 getVelocityByVector3(Vector2 v1, Vector2 v2)
    {
        float dy = v2.y - v1.y;
        float dx = v2.x - v1.x;
        // Atan2 followed by cos/sin gives a unit vector; a touch exactly at the center gives
        // Atan2(0, 0) = 0, i.e. (1, 0).
        float tanBase = Mathf.Atan2(dy, dx);
        return new Vector2(Mathf.Cos(tanBase), Mathf.Sin(tanBase));
    }

    /// <summary>
    /// 更新摇杆按钮位置
    /// </summary>
    void updateUISpriteItem(Vector2 v2)
    {
        uiSpriteItem.transform.localPosition = v2;
    }
    /// <summary>
    /// 清除标志位
    /// </summary>
    void clearAll()
    {
        isDownSelf = false;
        uiSpriteItem.transform.localPosition = Vector2.zero;
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            uiSpriteBG.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isDownSelf)
        {
            Vector2 touchPosition = UICamera.lastEventPosition;
            // A drag outside the rectangle sends no move events and leaves the knob where it was,
            // but the hold continues.
            if (checkEffectivePosition(touchPosition))
            {
                float distance = Vector2.Distance(centerPoint, touchPosition);
                // E.g. distance 50 with radius 100 gives weight 0.5; anything past the radius is
                // capped at 1.
                float multiple = distance / radius;
                if (multiple > 1)
                {
                    multiple = 1;
                }
                Vector2 velocity = getVelocityByVector3(centerPoint, touchPosition);
                if (joyStickTouchMove != null)
                    joyStickTouchMove(velocity, multiple);

                Vector2 localPosition = distance * velocity;
                if (distance > radius)
                {
                    // The knob stays on the circle of the given radius, along the drag direction.
                    localPosition = radius * velocity;
                }
                updateUISpriteItem(localPosition);
            }
        }
    }

    /// <summary>
    /// Switches mode and resets the background anchors to 20..220 (center 120, 120), showing the
    /// background only in simple mode. The center is recomputed before the collider, since the
    /// collider depends on it.
    /// </summary>
    public void change()
    {
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            type = JOYSTICK_TYPE_ENUM.joystick_type_simple;

            uiSpriteBG.leftAnchor.absolute = 20;
            uiSpriteBG.rightAnchor.absolute = 220;
            uiSpriteBG.bottomAnchor.absolute = 20;
            uiSpriteBG.topAnchor.absolute = 220;
            uiSpriteBG.gameObject.SetActive(true);
            calcCenterPosition();
            initSelfBoxCollider();
        }
        else
        {
            type = JOYSTICK_TYPE_ENUM.joystick_type_follow;

            uiSpriteBG.leftAnchor.absolute = 20;
            uiSpriteBG.rightAnchor.absolute = 220;
            uiSpriteBG.bottomAnchor.absolute = 20;
            uiSpriteBG.topAnchor.absolute = 220;
            uiSpriteBG.gameObject.SetActive(false);
            calcCenterPosition();
            initSelfBoxCollider();
        }
    }
}
