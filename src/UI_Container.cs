/*
 * Routes touch input each frame to a fixed array of UI_GameBase items. Up to two touches are
 * raycast from the UI camera against colliders tagged "UIUI". A hit item gets select with the
 * touch scaled to the UIRoot's manual resolution, and every other item gets unselect, so each item
 * receives one of the two calls each frame. With no touches, all items are unselected.
 */
using UnityEngine;

public class UI_Container : MonoBehaviour {
    private LayerMask m_layer;

    private Camera m_Camera;

    public UI_GameBase [] items;

    public static float fitWidth;

    public static float fitHeight;

#region get

    public LayerMask MLayer{
        get {
            // The mask is recomputed on every read; the field only keeps the last result.
            m_layer = LayerMask.GetMask("UI");
            return m_layer;
        }
    }

    public Camera MCamera{
        get {
            if( m_Camera == null ){
                // The camera is looked up by path once and cached after that.
                m_Camera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            }
            return m_Camera;
        }
    }
#endregion

    /// <summary>
    /// fitWidth and fitHeight are static, so ConvertToWindowPoint scales correctly only after some
    /// container has run Awake.
    /// </summary>
    void Awake(){
        UIRoot root = GameObject.Find("UI Root").GetComponent<UIRoot>();
        fitWidth = root.manualWidth;
        fitHeight = root.manualHeight;
    }

    void Update () {
        int touchCount = Input.touchCount;
        if ( touchCount == 1 ) {
            // Only TouchPhase.Moved counts as sliding; Began and Stationary both pass false.
            foreachClickOne(Input.GetTouch(0).phase == TouchPhase.Moved,Input.GetTouch(0).position);
        }else if( touchCount >= 2 ) {
            // Touches beyond the second are ignored.
            foreachClickTwo(Input.GetTouch(0).position,Input.GetTouch(1).position,Input.GetTouch(0).phase == TouchPhase.Moved,Input.GetTouch(1).phase == TouchPhase.Moved);
        }else if( touchCount == 0 ){
            for(int i = 0;i<items.Length;i++){
                items[i].unselect(Vector2.zero);
            }
        }
    }

    private void foreachClickOne(bool isPhase,Vector2 point){
        Vector2 newPoint = ConvertToWindowPoint(point);
        UI_GameBase hitItem = null;

        // The ray is cast from the raw screen pixel, while the item receives the converted point.
        Ray ray = MCamera.ScreenPointToRay(point);
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit))
        {
            Collider collider = raycastHit.collider;
            if( collider.tag == "UIUI" ){
                // Any collider tagged "UIUI" is expected to carry a UI_GameBase, because the
                // result is used without a null check.
                hitItem = collider.gameObject.GetComponent<UI_GameBase>();
                hitItem.select(isPhase,newPoint);
            }
        }
        for(int i = 0;i<items.Length;i++){
            UI_GameBase item = items[i];
            // An item that was hit is skipped, so it never gets select and unselect in the same
            // frame.
            if( hitItem == null ){
                item.unselect(newPoint);
            }else{
                if( hitItem != item ){
                    item.unselect(newPoint);
                }
            }
        }
    }

    private void foreachClickTwo(Vector2 point1,Vector2 point2,bool isPhase1,bool isPhase2){
        Vector2 newPoint1 = ConvertToWindowPoint(point1);
        Vector2 newPoint2 = ConvertToWindowPoint(point2);
        
        UI_GameBase hitItem1 = null;
        UI_GameBase hitItem2 = null;
        Ray ray1 = MCamera.ScreenPointToRay(point1);
        RaycastHit raycastHit1;
        if (Physics.Raycast(ray1, out raycastHit1))
        {
            Collider collider = raycastHit1.collider;
            if( collider.tag == "UIUI" ){
                hitItem1 = collider.gameObject.GetComponent<UI_GameBase>();
                hitItem1.select(isPhase1,newPoint1);
            }
        }
        Ray ray2 = MCamera.ScreenPointToRay(point2);
        RaycastHit raycastHit2;
        if (Physics.Raycast(ray2, out raycastHit2))
        {
            Collider collider = raycastHit2.collider;
            if( collider.tag == "UIUI" ){
                hitItem2 = collider.gameObject.GetComponent<UI_GameBase>();
                hitItem2.select(isPhase2,newPoint2);
            }
        }
        for(int i = 0;i<items.Length;i++){
            UI_GameBase item = items[i];
            // An item is unselected only if neither touch hit it. The point passed is the raw
            // first-touch position, not the converted one.
            if( hitItem1 == null && hitItem2 == null ){
                item.unselect(point1);
            }else if( hitItem1 != null && hitItem2 == null ){
                if( hitItem1 != item ){
                    item.unselect(point1);
                }
            }else if( hitItem2 != null && hitItem1 == null ){
                if( hitItem2 != item ){
                    item.unselect(point1);
                }
            }else if( hitItem2 != null && hitItem1 != null ){
                if( hitItem1 != item && hitItem2 != item ){
                    item.unselect(point1);
                }
            }
        }
    }

    /// <summary>
    /// 将鼠标品牌的点击位置，转化容器需要的点击位置
    /// </summary>
    public static Vector2 ConvertToWindowPoint(Vector2 v2){
        // Example: screen width 1080, fitWidth 720 and touch x 540 give 540 / 1080 * 720 = 360.
        var x = v2.x / GetWidth() * fitWidth;
        var y = v2.y / GetHeight() * fitHeight;
        return new Vector2(x,y);
    }

    public static int GetWidth(){
        return Screen.width;
    }

    public static int GetHeight(){
        return Screen.height;
    }

}
