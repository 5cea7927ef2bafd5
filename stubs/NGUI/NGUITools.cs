// Stands in for NGUI's NGUITools: the helpers the game calls to add, show, hide and clear children.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab under the parent with a local identity placement and the parent's layer, as NGUI does.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	/// <summary>
	/// Detaches every child and destroys it, so a grid laid out in the same frame no longer counts them.
	/// </summary>
	public static void DestroyChildren(Transform t)
	{
		if (t == null)
		{
			return;
		}
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
