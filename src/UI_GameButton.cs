/*
 * Turns the per-frame select and unselect calls into button events. On the first touched frame
 * (state out), a still touch raises press 0 and then click, or double-click within 0.4 s of the
 * previous tap when a double-click handler is set; a moving touch raises slide and press 2. Later
 * frames raise slide or hover. The first untouched frame raises press 3 or press 1 and resets the
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_GameButton : UI_GameBase {

    protected UI_Button_State state;

    private bool isDoubleClick;
    /// <summary>
    /// Is 0 when the button is idle, 1 after a tap or slide, and 2 once a still frame follows the
    /// first frame.
    /// </summary>
    private int type; /// 1 click 2 hover

    void Awake(){
        init();
        state = UI_Button_State.btn_state_out;
        type = 0;
    }

    public override void unselect(Vector2 localPosition)
    {
        // unselect runs on every untouched frame, so press fires only when type is nonzero, which
        // means once per release. type 1 gives code 3 and type 2 gives code 1.
        if( type == 1 ){
            if( m_press != null ){
                m_press(localPosition,3);
            }
        }else if( type == 2 ){
            if( m_press != null ){
                m_press(localPosition,1);
            }
        }
        state = UI_Button_State.btn_state_out;
        type = 0;
    }

    public override void select(bool isPhase,Vector2 localPosition)
    {
        if( state == UI_Button_State.btn_state_out ){
            type = 0;
            doOut(isPhase,localPosition);
        }else if( state == UI_Button_State.btn_state_on ){
            doIn(isPhase,localPosition);
        }
    }

    private void doOut(bool isPhase,Vector2 localPosition){
        if( isPhase ){
            type = 1;
            if( m_slide != null ){
                m_slide(localPosition,0.0f);
            }
            if( m_press != null ){
                m_press(localPosition,2);
            }
            state = UI_Button_State.btn_state_on;
        }else{
            type = 1;
            if( m_press != null ){
                m_press(localPosition,0);
            }
            // Example: taps at 0.0 s and 0.3 s make the second tap raise double-click instead of
            // click.
            if( isDoubleClick ){
                if( m_douleClick != null ){
                    m_douleClick(localPosition);
                }else{
                    if( m_click != null ){
                        m_click(localPosition);
                    }
                }
            }else{
                if( m_click != null ){
                    m_click(localPosition);
                }
            }
            state = UI_Button_State.btn_state_on;
            // Every fresh still tap starts its own timer. With taps at 0.0 s and 0.3 s, the first
            // timer clears the flag at 0.4 s, not 0.7 s.
            StartCoroutine(overDouble(0.4f));
        }
    }

    private void doIn(bool isPhase,Vector2 localPosition){
        if( isPhase ){
            type = 1;
            if( m_slide != null ){
                m_slide(localPosition,0.0f);
            }
        }else{
            type = 2;
            if( m_hover != null ){
                m_hover(localPosition,0.0f);
            }
        }
    }

    IEnumerator overDouble(float time){
        isDoubleClick = true;
        yield return new WaitForSeconds(time);
        isDoubleClick = false;
    }

}
