/*
 * Lazy singleton for MonoBehaviours. The first read of ShareInstance adds a T component to a
 * shared GameObject named MonoSingleton, and creates that object if the scene lacks it.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static T ShareInstance
    {
        get
        {
            if (_instance == null)
            {
                GameObject Ob = GameObject.Find("MonoSingleton");//这个容器用于专门存放所有这种单例模式的对象
                if (Ob == null)
                {
                    Ob = new GameObject("MonoSingleton");
                }

                // A T already in the scene is not looked up; a new component is added here.
                _instance = Ob.AddComponent<T>();
            }
            return _instance;
        }
    }
}
