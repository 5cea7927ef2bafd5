// Stands in for NGUI's UICamera: the host passes taps and held presses in, and the tapped object gets OnPress and OnClick.
using UnityEngine;

/// <summary>
/// Marks a camera whose objects take NGUI events, and keeps the last event's hit and screen position. No input is read
/// here: the host names the object a finger touches (Tap, or Press, Move and Release over several frames), and it gets
/// the messages NGUI sends: OnPress(true), then OnPress(false), then OnClick when the finger is lifted over the object
/// it pressed without having moved further than a click allows.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>The last object under the finger: its collider (null if it has none) and its position as the point.</summary>
	public static RaycastHit lastHit;
	/// <summary>The last event's position on screen, in pixels from the bottom left.</summary>
	public static Vector2 lastEventPosition;

	// How far, in pixels, a touch may move between press and release and still count as a click.
	const float clickThreshold = 40f;

	static GameObject mPressed;
	static GameObject mHovered;
	static Vector2 mPressPosition;
	static bool mMovedTooFar;

	/// <summary>The object held by the finger, or null.</summary>
	public static GameObject pressedObject
	{
		get { return mPressed; }
	}

	/// <summary>A press and release on the object: OnPress(true), OnPress(false), OnClick. False if it cannot be tapped.</summary>
	public static bool Tap(GameObject go)
	{
		if (!Press(go))
		{
			return false;
		}
		Release();
		return true;
	}

	/// <summary>Puts the finger down on the object, at its place on screen, and sends it OnPress(true).</summary>
	public static bool Press(GameObject go)
	{
		if (!CanTouch(go))
		{
			return false;
		}
		return Press(go, ScreenPoint(go));
	}

	/// <summary>Puts the finger down on the object at the given screen position, and sends it OnPress(true).</summary>
	public static bool Press(GameObject go, Vector2 screenPosition)
	{
		if (mPressed != null)
		{
			Release();
		}
		if (!CanTouch(go))
		{
			return false;
		}
		Over(go, screenPosition);
		mPressed = go;
		mPressPosition = screenPosition;
		mMovedTooFar = false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Moves the held finger to a screen position (over the same object).</summary>
	public static void Move(Vector2 screenPosition)
	{
		if (mPressed == null)
		{
			return;
		}
		lastEventPosition = screenPosition;
		Moved(screenPosition);
	}

	/// <summary>Moves the held finger over another object: it becomes the last hit, at its place on screen.</summary>
	public static void Move(GameObject go)
	{
		if (mPressed == null || go == null)
		{
			return;
		}
		Vector2 position = ScreenPoint(go);
		Over(go, position);
		Moved(position);
	}

	/// <summary>Lifts the finger: OnPress(false) to the pressed object, then OnClick if it still counts as a click.</summary>
	public static void Release()
	{
		GameObject go = mPressed;
		mPressed = null;
		if (go == null)
		{
			return;
		}
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go != null && go == mHovered && !mMovedTooFar)
		{
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	static void Moved(Vector2 position)
	{
		if ((position - mPressPosition).magnitude > clickThreshold)
		{
			mMovedTooFar = true;
		}
	}

	static bool CanTouch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			Debug.LogWarning("UICamera: " + (go == null ? "no object" : go.name + " is not active") + " to touch");
			return false;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled)
		{
			Debug.LogWarning("UICamera: the collider of " + go.name + " is off");
			return false;
		}
		return true;
	}

	/// <summary>Records the object as the one under the finger at that screen position.</summary>
	static void Over(GameObject go, Vector2 screenPosition)
	{
		RaycastHit hit = new RaycastHit();
		hit.collider = go.GetComponent<Collider>();
		hit.point = go.transform.position;
		Camera cam = FindCameraFor(go);
		if (cam != null)
		{
			hit.distance = Vector3.Distance(cam.transform.position, hit.point);
		}
		lastHit = hit;
		lastEventPosition = screenPosition;
		mHovered = go;
	}

	/// <summary>The object's position on screen through the camera that shows it (its world x, y if there is none).</summary>
	static Vector2 ScreenPoint(GameObject go)
	{
		Vector3 position = go.transform.position;
		Camera cam = FindCameraFor(go);
		if (cam == null)
		{
			return new Vector2(position.x, position.y);
		}
		Vector3 screen = cam.WorldToScreenPoint(position);
		return new Vector2(screen.x, screen.y);
	}

	/// <summary>
	/// The camera that draws the object's layer: of those whose culling mask has it, the one that draws the fewest
	/// layers, and at a tie one with a UICamera; with none, a UICamera's camera, else the main camera.
	/// </summary>
	static Camera FindCameraFor(GameObject go)
	{
		int bit = 1 << go.layer;
		Camera best = null;
		int bestCount = int.MaxValue;
		bool bestHasUICamera = false;
		foreach (Camera cam in Camera.allCameras)
		{
			if (cam == null || (cam.cullingMask & bit) == 0)
			{
				continue;
			}
			int count = CountLayers(cam.cullingMask);
			bool hasUICamera = cam.GetComponent<UICamera>() != null;
			if (count < bestCount || (count == bestCount && hasUICamera && !bestHasUICamera))
			{
				best = cam;
				bestCount = count;
				bestHasUICamera = hasUICamera;
			}
		}
		if (best != null)
		{
			return best;
		}
		foreach (UICamera ui in FindObjectsOfType<UICamera>())
		{
			Camera cam = ui.GetComponent<Camera>();
			if (cam != null)
			{
				return cam;
			}
		}
		return Camera.main;
	}

	static int CountLayers(int mask)
	{
		int count = 0;
		for (int i = 0; i < 32; i++)
		{
			if ((mask & (1 << i)) != 0)
			{
				count++;
			}
		}
		return count;
	}
}
