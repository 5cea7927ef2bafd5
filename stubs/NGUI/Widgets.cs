// Stands in for NGUI's widgets: UIRect (anchors), UIWidget, UISprite, UILabel and UI2DSprite. They hold their values; nothing is drawn.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One edge's anchor: a target, a relative point on it (0 left/bottom, 1 right/top) and a pixel offset. Held, not laid out.
	/// </summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>
	/// Places the widget (pivot at its centre) so that its lower left corner is at (x, y), and sizes it.
	/// </summary>
	public void SetRect(float x, float y, float width, float height)
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Floor(x + width * 0.5f + 0.5f);
		pos.y = Mathf.Floor(y + height * 0.5f + 0.5f);
		transform.localPosition = pos;
		mWidth = Mathf.FloorToInt(width + 0.5f);
		mHeight = Mathf.FloorToInt(height + 0.5f);
	}

	/// <summary>
	/// Rounds the position to whole pixels and the scale to 1. No art is here, so the size stays.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	/// <summary>How much of a filled sprite shows, 0..1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}
}
