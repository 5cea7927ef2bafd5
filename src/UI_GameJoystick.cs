/*
 * Fixed-position on-screen joystick. Awake takes its centre and radius from the "Bg" sprite's
 * anchors and width. On each touched frame inside effectiveRect, it computes a unit direction and
 * a weight from 0 to 1 (distance divided by radius), moves the "Bg/Buttom" thumb sprite with its
 * offset clamped to the radius, and raises callbacks. The first frame also raises press and
 * pressTwo; later frames raise only slide or hover. Release, or moving into the 50-unit margin
 * outside the rect, raises press 3 or 1 and recentres the thumb.
 */
using UnityEngine;

[System.Serializable]
public class UI_JoystickRect
{
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;

    /// <summary>
    /// Both bounds are inclusive.
    /// </summary>
    public bool containsPosition( Vector2 v2 ){
        if( v2.x < minX || v2.x > maxX ){
            return false;
        }
        if( v2.y < minY || v2.y > maxY ){
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Widens the rect by 50 units on every side.
    /// </summary>
    public bool containsPositionSmall( Vector2 v2 ){
        if( v2.x < minX - 50 || v2.x > maxX + 50 ){
            return false;
        }
        if( v2.y < minY - 50 || v2.y > maxY + 50 ){
            return false;
        }
        return true;
    }
}

public class UI_GameJoystick : UI_GameBase {
    private int type; /// 1 slide 2 hover
    [SerializeField]
    private float radius;
    private UISprite sprite;
    private UISprite bg;
    [SerializeField]
    private UI_JoystickRect effectiveRect;
    private Vector2 centerPosition;
    protected UI_Joystick_State state;
    void Awake(){
        init();
        type = 0;
        state = UI_Joystick_State.joystick_state_out;
        centerPosition = Vector2.zero;
        sprite = transform.Find("Bg/Buttom").GetComponent<UISprite>();
        bg = transform.Find("Bg").GetComponent<UISprite>();
        // Replaces any rect set in the inspector with one covering the collider size that init
        // captured, so init must run first.
        effectiveRect = new UI_JoystickRect();
        effectiveRect.minX = 0;
        effectiveRect.minY = 0;
        effectiveRect.maxX = this.size.width;
        effectiveRect.maxY = this.size.height;
        float width = bg.GetComponent<UIWidget>().width;
        float height = bg.GetComponent<UIWidget>().height;
        float leftAnchor = bg.leftAnchor.absolute;
        float bottomAnchor = bg.bottomAnchor.absolute;
        // Example: leftAnchor 40 and width 200 give centre x 140 and radius 100. Only the width
        // feeds the radius.
        centerPosition.x = leftAnchor + width * 0.5f;
        centerPosition.y = bottomAnchor + height * 0.5f;
        radius = width * 0.5f;
    }

    public override void select( bool isPhase,Vector2 localPosition){
        if( state == UI_Joystick_State.joystick_state_out ){
            doOut(isPhase,localPosition);
        }else if( state == UI_Joystick_State.joystick_state_on ){
            doIn(isPhase,localPosition);
        }
    }

    private void doOut( bool isPhase, Vector2 localPosition ){
        if( effectiveRect.containsPosition(localPosition) ){
            float length = Vector2.Distance(centerPosition,localPosition);
            // Example: centre (140,140) and touch (290,140) give length 150 and weight 1.5,
            // clamped to 1. The velocity is (1,0) and the thumb is placed at (100,0).
            float weight = length / radius;
            if( weight > 1.0 ){
                weight = 1.0f;
            }
            Vector2 velocity = getVelocityByVector3(centerPosition,localPosition);
            Vector2 stickPosition = length * velocity;
            if( length > radius ){
                stickPosition = radius * velocity;
            }
            updateUISpriteItem(stickPosition);
            if( isPhase ){
                type = 1;
                if( m_slide != null ){
                    // Callbacks receive the unit direction rather than the touch position.
                    m_slide(velocity,weight);
                }
                if( m_press != null ){
                    m_press(velocity,2);
                }
                if( m_pressTwo != null ){
                    m_pressTwo(velocity,stickPosition,2);
                }
            }else{
                type = 2;
                if( m_hover != null ){
                    m_hover(velocity,weight);
                }
                if( m_press != null ){
                    m_press(velocity,0);
                }
                if( m_pressTwo != null ){
                    m_pressTwo(velocity,stickPosition,0);
                }
            }
            state = UI_Joystick_State.joystick_state_on;
        }
    }

    private void doIn(bool isPhase,Vector2 localPosition){
        // Once active, a touch inside the 50-unit margin ends the stick. A touch farther out does
        // nothing, leaving the thumb and state unchanged until unselect.
        if( effectiveRect.containsPosition(localPosition) ){
            // Gives the same result as Vector2.Distance in doOut.
            float length = getLengthByTwoPoints(centerPosition,localPosition);
            float weight = length / radius;
            if( weight > 1.0 ){
                weight = 1.0f;
            }
            var velocity = getVelocityByVector3(centerPosition,localPosition);
            Vector2 stickPosition = length * velocity;
            if( length > radius ){
                stickPosition = radius * velocity;
            }
            updateUISpriteItem(stickPosition);
            if( isPhase ){
                type = 1;
                if( m_slide != null ){
                    m_slide(velocity,weight);
                }
            }else{
                type = 2;
               if( m_hover != null ){
                    m_hover(velocity,weight);
                }
            }
            state = UI_Joystick_State.joystick_state_on;
        }else if( effectiveRect.containsPositionSmall(localPosition) ){
            if( isPhase ){
                if( m_press != null ){
                    m_press(localPosition,3);
                }
            }else{
                if( m_press != null ){
                    m_press(localPosition,1);
                }
            }
            clearAll();
            state = UI_Joystick_State.joystick_state_out;
        }
    }

    public override void unselect(Vector2 localPosition)
    {
        // Releases only an active stick. type 1 (last frame moving) gives press code 3; otherwise
        // the code is 1.
        if( state == UI_Joystick_State.joystick_state_on ){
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
            state = UI_Joystick_State.joystick_state_out;
        }
    }

    /// <summary>
    /// Returns the normalised direction from v1 to v2. Equal points give Atan2(0,0) = 0, so the
    /// result is (1,0), and with length 0 the thumb stays at zero.
    /// </summary>
    public Vector2 getVelocityByVector3( Vector2 v1, Vector2 v2 ){
        var y = v2.y - v1.y;
        var x = v2.x - v1.x;
        var rad = Mathf.Atan2(y, x);
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    public float getLengthByTwoPoints( Vector2 v1,Vector2 v2 ){
        var dy = v1.y - v2.y;
        var dx = v1.x - v2.x;
        return Mathf.Sqrt( dy*dy + dx*dx );
    }

    private void updateUISpriteItem( Vector2 v2 ){
        // The offset is applied as a local position under Bg, so it is relative to Bg's pivot
        // rather than to container coordinates.
        sprite.transform.localPosition = v2;
    }

    private void clearAll(){
        sprite.transform.localPosition = Vector2.zero;
        type = 0;
    }

}
