/*
 * Base for panel controllers. It holds a serializable list of named PropertyReference entries,
 * read through a string indexer, plus one-shot init and close callbacks. Close runs the close
 * callback and then destroys the object.
 */
using System.Collections.Generic;
using System;
using System.Linq;


using UnityEngine;

public class GameCtrlBase : MonoBehaviour
{

	public List<MyDictionay> onSceneItems = new List<MyDictionay>();
	[Serializable]
	public class MyDictionay
	{
		public string Key;
		public PropertyReference Value;
		public MyDictionay(string k, PropertyReference v)
		{
			this.Key = k;
			this.Value = v;
		}
	}

	public PropertyReference this[string _Key]
	{
		get
		{
			return GetPropertyFromList(_Key);
		}
	}


	PropertyReference GetPropertyFromList(string key)
	{
		//在lsit列表查词是否存在key，如果存在取出value
		var temp = onSceneItems.Where(t => t.Key == key).Select(t => t.Value);
		// Keys are matched in list order, so a duplicate key returns its first entry, and a
		// missing key throws.
		if (temp.Count() == 0)
		{
			throw new Exception("Dont contain this key : " + key);
		}
		return temp.First();
	}


	public Action extraInit;
	protected virtual  void Init()
	{
		if (extraInit != null)
		{
			extraInit();
			// Cleared after running, so it fires at most once until it is assigned again.
			extraInit = null;
		}
	}

	public Action onClose;
	public virtual void Close()
	{
		if (onClose != null)
		{
			onClose();
			onClose = null;
		}
		Destroy(gameObject);
	}
	public virtual void RemoveTween(GameObject go)
	{
		var tween = go.GetComponent<UITweener>();
		Destroy(tween);

	}

}
