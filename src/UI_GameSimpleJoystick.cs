/*
 * Floating joystick whose collider covers the left half of the window. Awake resizes the collider
 * and remembers the start position of JoyItem. The first touched frame shows JoyItem at that
 * position, moves its sprite to the touch offset, and raises slide or hover plus press and
 * pressTwo. Later frames update the offset and raise only slide or hover. unselect hides JoyItem
 * and raises press 3 or 1.
 */
using UnityEngine;

public class UI_GameSimpleJoystick : UI_GameBase {

    private int type; /// 1 slide 2 hover
    private GameObject JoyItemObject;
    [SerializeField]
    private float diameter;
    private UISprite sprite;
    private Vector3 tempVector;
    private Vector2 initP;

    public UI_SimpleJoystick_State joystickState = UI_SimpleJoystick_State.joystick_state_out;
    

    void Awake(){
        init();
        sprite = transform.Find("JoyItem/sprite").GetComponent<UISprite>();
        JoyItemObject = transform.Find("JoyItem").gameObject;
        var windowSize = UI_GameBase.getWindowSize();
        // Example: a 2340x1080 window gives a 1170x1080 collider centred at (585,540), which spans
        // x 0 to 1170 relative to this object.
        MCollider.size = new Vector3(windowSize.width*0.5f,windowSize.height,0);
        MCollider.center = new Vector3(windowSize.width*0.25f,windowSize.height*0.5f,0);
        initP = JoyItemObject.transform.localPosition;
    }

    public override void select(bool isPhase,Vector2 localPosition){
        if( joystickState == UI_SimpleJoystick_State.joystick_state_out ){
            /// 此时是第一次点击
            doOut(isPhase,localPosition);
        }else if( joystickState == UI_SimpleJoystick_State.joystick_state_on ){
            /// 第二次点击
            doIn(isPhase,localPosition);
        }
    }
    
    public override void unselect(Vector2 localPosition){
        if( joystickState == UI_SimpleJoystick_State.joystick_state_on ){
            // The state is set to out before the callbacks run, so a press handler already sees
            // the joystick released.
            joystickState = UI_SimpleJoystick_State.joystick_state_out;
            if( type == 1 ){
                if( m_press != null ){
                    m_press(localPosition,3);
                }
            }else{
                if( m_press != null ){
                    m_press(localPosition,1);
                }
            }
            clearAll();
        }
    }

    private void doOut(bool isPhase,Vector2 localPosition){
        // createColliderRect ignores its argument and only moves JoyItem back to initP, so the
        // ring does not follow the touch.
        createColliderRect(localPosition);
        showAll();
        Vector3 touchPoint = new Vector3(localPosition.x,localPosition.y,0);
        Vector3 center = JoyItemObject.transform.localPosition;
        Vector3 offset = touchPoint - center;
        // The sprite takes the full, unclamped offset; only the stickPosition passed to pressTwo
        // is limited to the radius.
        sprite.transform.localPosition = offset;
        /// 计算出位移
        float length = Vector3.Distance(center,touchPoint);
        // Example: diameter 200 and length 50 give weight 50 / 100 = 0.5.
        float weight = length / (diameter*0.5f);
        if( weight > 1.0f ){
            weight = 1.0f;
        }
        // A touch exactly at the centre gives a zero offset, and normalized then returns the zero
        // vector.
        Vector3 direction = offset.normalized;
        Vector3 stickPosition = direction * length;
        if( length > diameter * 0.5f ){
            stickPosition = direction * (diameter * 0.5f);
        }
        if( isPhase ){
            type = 1;
            if( m_slide != null ){
                m_slide(direction,weight);
            }
            if( m_press != null ){
                m_press(direction,2);
            }
            if( m_pressTwo != null ){
                m_pressTwo(direction,stickPosition,2);
            }
        }else{
            type = 2;
            if( m_hover != null ){
                m_hover(direction,weight);
            }
            if( m_press != null ){
                m_press(direction,0);
            }
            if( m_pressTwo != null ){
                m_pressTwo(direction,stickPosition,0);
            }
        }
        joystickState = UI_SimpleJoystick_State.joystick_state_on;
    }

    private void doIn(bool isPhase,Vector2 localPosition){
        Vector3 touchPoint = new Vector3(localPosition.x,localPosition.y,0);
        // Unlike doOut, this raises neither press nor pressTwo.
        Vector3 center = JoyItemObject.transform.localPosition;
        Vector3 offset = touchPoint - center;
        sprite.transform.localPosition = offset;
        /// 计算出位移
        float length = Vector3.Distance(center,touchPoint);
        float weight = length / (diameter*0.5f);
        if( weight > 1.0f ){
            weight = 1.0f;
        }
        Vector3 direction = offset.normalized;
        if( isPhase ){
            type = 1;
            if( m_slide != null ){
                m_slide(direction,weight);
            }
        }else{
            type = 2;
            if( m_hover != null ){
                m_hover(direction,weight);
            }
        }
        joystickState = UI_SimpleJoystick_State.joystick_state_on;
    }

    private void clearAll(){
        // Hides the ring, recentres the sprite and clears type.
        JoyItemObject.SetActive(false);
        sprite.transform.localPosition = Vector3.zero;
        type = 0;
    }

    private void showAll(){
        JoyItemObject.SetActive(true);
    }

    private void createColliderRect( Vector2 v2 ){
        JoyItemObject.transform.localPosition = initP;
    }

}
