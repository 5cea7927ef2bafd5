/*
 * Base class for touch-driven NGUI widgets that UI_Container feeds every frame. It holds a lazily
 * fetched BoxCollider and UIWidget, public callback delegates that subclasses invoke, and empty
 * select and unselect hooks for subclasses to override. UI_ColliderSize is a plain width and
 * height pair, used both for the collider's footprint and for the window size.
 */
using UnityEngine;

[System.Serializable]
public class UI_ColliderSize{
    public float width;
    public float height;
    public UI_ColliderSize(float width,float height){
        this.width = width;
        this.height = height;
    }
}

/// <summary>
/// ui组件的基类,在触屏的情况下，应用此插件的组件，组件产生的事件有如下：
///     1 点击 onClick
///     2 滑动 onSlide
///     3 悬停 onHover
///     4 按住 onPress
///     5 组合事件1 按住按压
///     6 双击
/// </summary>
public class UI_GameBase : MonoBehaviour {

    protected BoxCollider m_collidr;

    /// <summary>
    /// 组件的碰撞体
    /// </summary>
    public BoxCollider MCollider{
        get {
            // Cached on first access; if there is no BoxCollider, it stays null and is looked up
            // again on the next access.
            if( m_collidr == null ){
                m_collidr = GetComponent<BoxCollider>();
            }
            return m_collidr; 
        }
    }

    protected UIWidget m_widget;

    /// <summary>
    /// ui类
    /// </summary>
    public UIWidget MWidget{
        get {
            if( m_widget == null ){
                m_widget = GetComponent<UIWidget>();
            }
            return m_widget;
        }
    }

    /// <summary>
    /// 碰撞体风格
    /// </summary>
    protected UI_ColliderSize size;

    /// <summary>
    /// The callbacks are public fields that handlers assign directly, and subclasses check them for
    /// null before invoking. The meaning of the int codes for onPress and onPressTwo is set by each
    /// subclass.
    /// </summary>
    public delegate void onClick( Vector2 localPosition );
    public onClick m_click;
    

    public delegate void onSlide( Vector2 localPosition,float weight );
    public onSlide m_slide;

    public delegate void onHover( Vector2 localPosition,float weight );
    public onHover m_hover;

    public delegate void onPress( Vector2 localPosition,int type );
    public onPress m_press;

    public delegate void onDoubleClick( Vector2 localPosition );
    public onDoubleClick m_douleClick;

    public delegate void onPressTwo( Vector2 localPosition,Vector3 xiangdui,int type );
    public onPressTwo m_pressTwo;

    /// <summary>
    /// Must run before size is read; the subclasses call it from Awake. Only the collider's x and y
    /// extents are kept.
    /// </summary>
    protected void init(){
        size = new UI_ColliderSize(MCollider.size.x,MCollider.size.y);
    }

    /// <summary>
    /// 获取当前的窗口大小
    /// </summary>
    public static UI_ColliderSize getWindowSize(){
        var uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
        
        if( uiRoot != null ){
            // Scales the screen to the root's active height. Example: screen 1080x2340 with
            // activeHeight 1080 gives scale 1 and size 2340x1080.
            float scale = (float)uiRoot.activeHeight / Screen.height;
            int height = Mathf.CeilToInt(Screen.height * scale);
            int width = Mathf.CeilToInt(Screen.width * scale);
            return new UI_ColliderSize(width,height);
        }else{
            // Reached only when an object named "UI Root" exists but has no UIRoot component;
            // callers then get a zero size.
            return new UI_ColliderSize(0,0);
        }
        
    }

    /// <summary>
    /// Called by UI_Container each frame the widget is touched; isPhase is true when the touch
    /// moved in that frame.
    /// </summary>
    public virtual void select( bool isPhase, Vector2 localPosition ){

    }

    public virtual void unselect( Vector2 localPosition ){

    }

}
