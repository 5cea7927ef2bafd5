// Stands in for NGUI's layout parts: UIPanel, UIRoot, UIGrid, UIScrollView and UICenterOnChild.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>Offset of the clip region; a scroll moves the panel one way and this the other way.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	/// <summary>
	/// Height of the UI in virtual pixels. The root is taken as constrained to fit its manual height.
	/// The transform is not scaled here: a camera that shows the root sees activeHeight pixels.
	/// </summary>
	public int activeHeight
	{
		get { return manualHeight; }
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells on a line before the next line starts; 0 puts every child on one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>The active children, in child order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		return list;
	}

	/// <summary>
	/// Lays the active children out in cells from the top left: right along a line and down to the next line
	/// (down then right when vertical). Each child keeps its z.
	/// </summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform child in list)
		{
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			x++;
			if (maxPerLine > 0 && x >= maxPerLine)
			{
				x = 0;
				y++;
			}
		}
	}

	// Like NGUI, the grid lays out once when it starts and whenever it is enabled again, then turns itself off.
	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	/// <summary>Called when a drag of the view starts (the host calls it to stand in for a finger's drag).</summary>
	public OnDragNotification onDragStarted;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	/// <summary>Called once the view has settled on a child.</summary>
	public OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	/// <summary>
	/// Settles the view on the child at once, as the end of a finger's drag would: the panel moves so the child is at
	/// the centre of its clip, the clip offset moves back by the same amount, then onFinished runs.
	/// </summary>
	public void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}
		mCenteredObject = target.gameObject;
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel != null)
		{
			Transform pt = panel.transform;
			Vector3 local = pt.InverseTransformPoint(target.position);
			Vector2 offset = new Vector2(local.x - panel.clipOffset.x, local.y - panel.clipOffset.y);
			UIScrollView view = panel.GetComponent<UIScrollView>();
			if (view != null && view.movement == UIScrollView.Movement.Horizontal)
			{
				offset.y = 0f;
			}
			else if (view != null && view.movement == UIScrollView.Movement.Vertical)
			{
				offset.x = 0f;
			}
			pt.localPosition = pt.localPosition - new Vector3(offset.x, offset.y, 0f);
			panel.clipOffset = panel.clipOffset + offset;
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
