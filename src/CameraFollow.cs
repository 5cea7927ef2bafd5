/*
 * Eases this object each frame toward a fixed offset from the current player; the first frame with
 * a player only caches its transform, and movement starts on the next frame.
 */
using UnityEngine;

/// <summary>
/// 技能编辑使用
/// </summary>
public class CameraFollow : MonoBehaviour {

    private Transform m_Target;
    private Vector3 offset = Vector3.zero;

	void Awake () {
        offset = new Vector3(6, 4, -17);
    }
	
	void Update () {
        if (PlayerControllerBase.curPlayer == null)
        {
            return;
        }
        if (m_Target == null )
        {
            m_Target = PlayerControllerBase.curPlayer.transform;
        }
        else {
            Vector3 destination = offset + m_Target.position;
            // The factor is 10 × deltaTime, so at 60 fps about 0.17 of the remaining gap is closed
            // each frame.
            Vector3 pos = Vector3.Lerp(transform.position, destination, 10 * Time.deltaTime);
            transform.position = pos;
        }
	
	}

    public void Following(float distence, float yDisplacement) { 
        
    }
}
