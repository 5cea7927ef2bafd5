// Stands in for NGUI's UICamera: the host passes taps in, and the tapped object gets OnPress and OnClick.
using System.Linq;
using UnityEngine;

/// <summary>
/// Marks a camera whose objects take NGUI events, and keeps the last event's hit and screen position. No input is read
/// here: the host names the object a finger taps, and it gets the messages NGUI sends: OnPress(true), OnPress(false),
/// then OnClick.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>The last object under the finger: its collider (null if it has none) and its position as the point.</summary>
	public static RaycastHit lastHit;
	/// <summary>The last event's position on screen, in pixels from the bottom left.</summary>
	public static Vector2 lastEventPosition;

	/// <summary>A press and release on the object. False if it cannot be tapped (inactive, or its collider is off).</summary>
	public static bool Tap(GameObject go)
	{
		Collider col = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || (col != null && !col.enabled))
		{
			Debug.LogWarning("UICamera: " + go.name + " cannot be tapped");
			return false;
		}
		lastHit = new RaycastHit { collider = col, point = go.transform.position };
		lastEventPosition = ScreenPoint(go);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Where the object is on screen, through the camera that draws its layer (else the main camera).</summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		Camera cam = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0) ?? Camera.main;
		return cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
	}
}
