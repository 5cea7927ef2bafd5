// Stands in for NGUI's tweens: UITweener and TweenPosition, TweenRotation, TweenScale, TweenColor, TweenAlpha.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a value from `from` to `to` over `duration` seconds, after `delay`, a little each frame while enabled.
/// Once stops at the end, turns itself off and runs onFinished; Loop starts again; PingPong goes back and forth.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	/// <summary>Shapes the 0..1 progress; none (or a curve without keys) means linear.</summary>
	public AnimationCurve animationCurve;
	/// <summary>Like NGUI, a tween runs on unscaled time unless told otherwise, so it plays while the game is paused.</summary>
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	/// <summary>Groups tweens on one object; Begin reuses only a tween of group 0.</summary>
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	bool mForward = true;
	float mDelayLeft;
	float mFactor;

	/// <summary>Progress per second, negative when playing in reverse.</summary>
	float amountPerDelta
	{
		get
		{
			float amount = duration > 0f ? 1f / duration : 1000f;
			return mForward ? amount : -amount;
		}
	}

	/// <summary>
	/// Gets the tween of type T on the object (adding one if there is none of group 0), and starts it from its
	/// beginning: forward, Once, linear, over the duration, with no finish callbacks.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp != null && comp.tweenGroup != 0)
		{
			comp = null;
			foreach (T t in go.GetComponents<T>())
			{
				if (t != null && t.tweenGroup == 0)
				{
					comp = t;
					break;
				}
			}
		}
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mForward = true;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.animationCurve = null;
		comp.onFinished.Clear();
		comp.enabled = true;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	void Play(bool forward)
	{
		mForward = forward;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	/// <summary>Puts the value back at the start of the current direction (from when forward, to when reversed).</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	/// <summary>Adds a callback for the end of a Once tween (not twice the same one).</summary>
	public void AddOnFinished(EventDelegate.Callback del)
	{
		AddOnFinished(new EventDelegate(del));
	}

	public void AddOnFinished(EventDelegate del)
	{
		if (del == null)
		{
			return;
		}
		foreach (EventDelegate ed in onFinished)
		{
			if (ed != null && ed.SameAs(del))
			{
				return;
			}
		}
		onFinished.Add(del);
	}

	/// <summary>Replaces the finish callbacks with this one.</summary>
	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		AddOnFinished(del);
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		AddOnFinished(del);
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			delta = 0f;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
			{
				return;
			}
		}

		mFactor += duration > 0f ? amountPerDelta * delta : (mForward ? 1.5f : -1.5f);

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mForward = !mForward;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mForward = !mForward;
			}
		}

		if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Runs the finish callbacks. Callbacks added while they run are kept after them; one-shot ones go.
	/// </summary>
	void Finish()
	{
		List<EventDelegate> running = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(running);
		foreach (EventDelegate ed in onFinished)
		{
			if (!running.Contains(ed))
			{
				running.Add(ed);
			}
		}
		onFinished = running;
	}

	void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (animationCurve != null && animationCurve.keys.Length > 0)
		{
			val = animationCurve.Evaluate(val);
		}
		OnUpdate(val, isFinished);
	}

	/// <summary>Sets the tweened value at progress factor (0 is from, 1 is to).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	/// <summary>Tween the world position instead of the local one.</summary>
	public bool worldSpace = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 value = from * (1f - factor) + to * factor;
		if (worldSpace)
		{
			transform.position = value;
		}
		else
		{
			transform.localPosition = value;
		}
	}
}

/// <summary>Tweens the local rotation between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

/// <summary>Tweens the colour of the widget on the same object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = new Color(
				from.r + (to.r - from.r) * factor,
				from.g + (to.g - from.g) * factor,
				from.b + (to.b - from.b) * factor,
				from.a + (to.a - from.a) * factor);
		}
	}
}

/// <summary>Tweens the alpha of the widget or panel on the same object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
		{
			rect.alpha = from + (to - from) * factor;
		}
	}
}
