// Stands in for NGUI's EventDelegate: a callback, or a serialized target component's method called with serialized parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// One argument: an object, or one field or property of it when `field` is set (for example a button's GameObject
	/// and "name").
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter()
		{
		}

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public object value
		{
			get
			{
				if (obj == null)
				{
					return null;
				}
				if (string.IsNullOrEmpty(this.field))
				{
					return obj;
				}
				MemberInfo member = PropertyReference.FindMember(obj.GetType(), this.field);
				if (member is PropertyInfo p && p.CanRead)
				{
					return p.GetValue(obj);
				}
				if (member is FieldInfo f)
				{
					return f.GetValue(obj);
				}
				Debug.LogError("EventDelegate parameter: " + obj.GetType().Name + " has no field or property " + this.field);
				return null;
			}
		}
	}

	/// <summary>The component whose method is called when there is no callback.</summary>
	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	/// <summary>Removed from its list after it has run once.</summary>
	public bool oneShot = false;

	[NonSerialized] Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>Calls the callback, or the target's method; returns whether something was called.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
		{
			return false;
		}
		int count = parameters == null ? 0 : parameters.Length;
		MethodInfo method = FindMethod(target.GetType(), methodName, count);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + " with " + count + " parameter(s)");
			return false;
		}
		ParameterInfo[] infos = method.GetParameters();
		object[] args = new object[count];
		for (int i = 0; i < count; i++)
		{
			object value = parameters[i] == null ? null : parameters[i].value;
			if (!ToArgument(value, infos[i].ParameterType, out args[i]))
			{
				Debug.LogError("EventDelegate: cannot pass " + (value == null ? "null" : value.GetType().Name) + " as "
					+ infos[i].ParameterType.Name + " to " + target.GetType().Name + "." + methodName);
				return false;
			}
		}
		try
		{
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e) when (e.InnerException != null)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	/// <summary>Whether the two stand for the same call (the same callback, or the same target and method).</summary>
	internal bool SameAs(EventDelegate other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		if (other == null)
		{
			return false;
		}
		if (mCallback != null || other.mCallback != null)
		{
			return mCallback != null && mCallback.Equals(other.mCallback);
		}
		return target == other.target && methodName == other.methodName && (parameters == null || parameters.Length == 0)
			&& (other.parameters == null || other.parameters.Length == 0);
	}

	/// <summary>Runs every delegate of the list in order; one-shot ones are removed after they run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			// A callback may have changed the list; carry on from the same place.
			if (i >= list.Count)
			{
				break;
			}
			if (list[i] != del)
			{
				continue;
			}
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			i++;
		}
	}

	static MethodInfo FindMethod(Type type, string name, int count)
	{
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length == count)
				{
					return m;
				}
			}
		}
		return null;
	}

	static bool ToArgument(object value, Type type, out object result)
	{
		if (value is Component c && type == typeof(GameObject))
		{
			result = c.gameObject;
			return true;
		}
		if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
		{
			result = go.GetComponent(type);
			return result != null;
		}
		return PropertyReference.TryConvert(value, type, out result);
	}
}
