// Stands in for NGUI's controls: UIButton, UIEventTrigger and UITooltip.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs its onClick list when the object is clicked, unless the button or its collider is off.</summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mRunning;

	/// <summary>Off when the button is disabled or its collider is; setting it turns the collider (else the button) on or off.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}

	void OnClick()
	{
		if (!mRunning && isEnabled)
		{
			mRunning = true;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				mRunning = false;
			}
		}
	}
}

/// <summary>Runs its lists when the object is pressed, released or clicked (the way a prefab binds a press to a method).</summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (enabled)
		{
			EventDelegate.Execute(pressed ? onPress : onRelease);
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

/// <summary>Nothing is drawn: Show keeps the text (for the host to print) and writes it to the log.</summary>
public class UITooltip : MonoBehaviour
{
	/// <summary>The text last shown.</summary>
	public static string shownText { get; private set; }

	public static void Show(string text)
	{
		shownText = text;
		Debug.Log("Tooltip: " + text);
	}
}
