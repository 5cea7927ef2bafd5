/*
 * Fits this camera's viewport rect and orthographic size, every LateUpdate and also in edit mode,
 * to the screen area between two marker transforms as the source camera sees them. The camera is
 * disabled while topLeft is inactive.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport: MonoBehaviour
{
        //源相机，UIViewport根据该相机来调整viewport
    public Camera sourceCamera;

        //用于绘制viewport边缘的两个游戏对象。
        //必须有某种继承顺序，因为纵坐标轴是从底部向上屏幕点的。
        //注意，边缘将基于边缘的屏幕位置，所以viewport的大小将受到摄像机、透视原点、视野的影响。
        //要想得到一个持续的视图，你必须保持摄像机不动。
    public Transform topLeft;
    public Transform bottomRight;

        //Viewport代表的世界单位
    public float fullSize = 1f;

    Camera mCam;
    
    void Start ()
    {
        mCam = GetComponent<Camera>();

        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
                // Screen y grows upward, so the rect's bottom comes from bottomRight. For a
                // 1000×500 screen with tl at (200, 400) and br at (600, 100), the rect is (0.2,
                // 0.2, 0.4, 0.6) and the size is fullSize × 0.6.
                Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                    (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
                float size = fullSize * rect.height;

                // Assigning only on change avoids rewriting the camera's values on every frame.
                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != size) mCam.orthographicSize = size;
                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
        }
    }
}
