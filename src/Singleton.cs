/*
 * Lazy singleton for plain classes. On first access, ShareInstance creates T with new(), and the
 * base constructor runs Initialize for that instance.
 */
using UnityEngine;

public class Singleton<T> where T : class,new() {

	private static T _instance;
    
	/// <summary>
	/// 这个类创建时的处理
	/// </summary>
	public Singleton()
	{
		// A later construction only logs, and Initialize is skipped for it.
		if (_instance != null)
		{
			Debug.Log("Singleton Error!!!");
		}
		else
		{
			Initialize();
		}
	}
	
	/// <summary>
	/// 这个类实例化时的处理
	/// </summary>
	public static T ShareInstance
	{
		get
		{
			if (_instance == null)	//显而易见 只有一个单例
			{
				_instance = new T();
			}
			return _instance;
		}
	}

	protected virtual void Initialize()
	{

	}
}
