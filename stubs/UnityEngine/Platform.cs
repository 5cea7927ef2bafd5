// Stand-in for Unity's device and Android bridge: SystemInfo, and AndroidJavaClass/AndroidJavaObject answering as the game's Android activity (com.unity3d.player.UnityPlayer.currentActivity) would, with no payment ever made.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string s_Id;

		/// <summary>Stable for this machine: a hash of its name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_Id == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
					s_Id = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_Id;
			}
		}
	}

	/// <summary>
	/// A Java object seen from the game. Only the UnityPlayer's currentActivity answers: ShopControl 1 (the shop is
	/// shown), GetSDKState 0, Pay as unpaid (OnPurchaseCancel to the PurchaseManager object) unless a test called
	/// AnswerNextPayAsPaid, MainMenu/Pause/Reborn/GameFinish are logged, Quit quits. Anything else is logged.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		const string PlayerClass = "com.unity3d.player.UnityPlayer";

		static bool s_NextPayPaid;

		readonly string m_ClassName;
		readonly bool m_IsActivity;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		AndroidJavaObject(string className, bool isActivity)
		{
			m_ClassName = className;
			m_IsActivity = isActivity;
		}

		/// <summary>Test hook: the next Pay answers paid (OnPurchaseConfirm), once.</summary>
		public static void AnswerNextPayAsPaid()
		{
			s_NextPayPaid = true;
		}

		public T GetStatic<T>(string fieldName)
		{
			if (m_ClassName == PlayerClass && fieldName == "currentActivity" && typeof(T).IsAssignableFrom(typeof(AndroidJavaObject)))
			{
				return (T)(object)new AndroidJavaObject("currentActivity", true);
			}
			Debug.Log("Android: no static " + fieldName + " on " + m_ClassName);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Answer(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object result = Answer(methodName, args);
			if (result == null)
			{
				return default(T);
			}
			return (T)Convert.ChangeType(result, typeof(T));
		}

		object Answer(string methodName, object[] args)
		{
			if (!m_IsActivity)
			{
				Debug.Log("Android: " + m_ClassName + "." + methodName + " is not here");
				return null;
			}
			switch (methodName)
			{
				case "ShopControl":
					return 1;
				case "GetSDKState":
					return 0;
				case "Pay":
					Pay(args);
					return null;
				case "MainMenu":
				case "Pause":
				case "Reborn":
				case "GameFinish":
					Debug.Log("Android: " + methodName);
					return null;
				case "Quit":
					Debug.Log("Android: Quit");
					Application.Quit();
					return null;
				default:
					Debug.Log("Android: unknown activity method " + methodName);
					return null;
			}
		}

		// The answer goes back as the Android side sends it: a message to the PurchaseManager object.
		static void Pay(object[] args)
		{
			bool paid = s_NextPayPaid;
			s_NextPayPaid = false;
			Debug.Log("Android: Pay(" + string.Join(", ", args ?? new object[0]) + ") -> " + (paid ? "paid" : "not paid"));
			GameObject manager = GameObject.Find("PurchaseManager");
			if (manager == null)
			{
				Debug.Log("Android: no PurchaseManager object to answer");
				return;
			}
			manager.SendMessage(paid ? "OnPurchaseConfirm" : "OnPurchaseCancel", SendMessageOptions.DontRequireReceiver);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
