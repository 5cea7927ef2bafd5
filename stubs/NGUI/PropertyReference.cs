// Stands in for NGUI's PropertyReference: a component and the name of one of its fields or properties, read and written by reflection.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

[Serializable]
public class PropertyReference
{
	public Component target;
	public string name;

	public PropertyReference()
	{
	}

	public PropertyReference(Component target, string name)
	{
		this.target = target;
		this.name = name;
	}

	/// <summary>The member's value, or null when there is no such member.</summary>
	public object Get()
	{
		MemberInfo member = Member();
		if (member is PropertyInfo p && p.CanRead)
		{
			return p.GetValue(target);
		}
		if (member is FieldInfo f)
		{
			return f.GetValue(target);
		}
		return null;
	}

	/// <summary>
	/// Writes the value: as it is when it fits, else converted between string, int, float, double and bool (a float
	/// rounds to an int), to an enum from its name or number, or through an implicit conversion such as Vector2 to Vector3.
	/// </summary>
	public bool Set(object value)
	{
		MemberInfo member = Member();
		if (member == null)
		{
			return false;
		}
		Type type = member is PropertyInfo pi ? pi.PropertyType : ((FieldInfo)member).FieldType;
		object converted;
		if (!TryConvert(value, type, out converted))
		{
			Debug.LogError("PropertyReference: unable to convert " + (value == null ? "null" : value.GetType().Name) + " to "
				+ type.Name + " for " + target.GetType().Name + "." + name);
			return false;
		}
		if (member is PropertyInfo p)
		{
			if (!p.CanWrite)
			{
				Debug.LogError("PropertyReference: " + target.GetType().Name + "." + name + " cannot be set");
				return false;
			}
			p.SetValue(target, converted);
		}
		else
		{
			((FieldInfo)member).SetValue(target, converted);
		}
		return true;
	}

	MemberInfo Member()
	{
		if (target == null || string.IsNullOrEmpty(name))
		{
			Debug.LogWarning("PropertyReference: no target or no name (" + name + ")");
			return null;
		}
		MemberInfo member = FindMember(target.GetType(), name);
		if (member == null)
		{
			Debug.LogError("PropertyReference: " + target.GetType().Name + " has no field or property " + name);
		}
		return member;
	}

	/// <summary>An instance property (not an indexer) or field of that name, public or not, searched up the class chain.</summary>
	internal static MemberInfo FindMember(Type type, string memberName)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			PropertyInfo p = t.GetProperty(memberName, flags);
			if (p != null && p.GetIndexParameters().Length == 0)
			{
				return p;
			}
			FieldInfo f = t.GetField(memberName, flags);
			if (f != null)
			{
				return f;
			}
		}
		return null;
	}

	/// <summary>Converts a value for a member or parameter of the given type (see Set).</summary>
	internal static bool TryConvert(object value, Type type, out object result)
	{
		result = null;
		if (value == null)
		{
			return !type.IsValueType;
		}
		if (type.IsInstanceOfType(value))
		{
			result = value;
			return true;
		}
		if (type == typeof(string))
		{
			result = value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
			return true;
		}
		if (type.IsEnum)
		{
			if (value is string s && Enum.TryParse(type, s, true, out object parsed))
			{
				result = parsed;
				return true;
			}
			if (IsNumber(value))
			{
				result = Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return true;
			}
			return false;
		}
		if (type == typeof(bool))
		{
			if (value is string s)
			{
				if (bool.TryParse(s.Trim(), out bool b))
				{
					result = b;
					return true;
				}
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
				{
					result = d != 0.0;
					return true;
				}
				return false;
			}
			if (IsNumber(value))
			{
				result = Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
				return true;
			}
			return false;
		}
		if (IsNumberType(type))
		{
			double number;
			if (value is string s)
			{
				if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					return false;
				}
			}
			else if (value is bool b)
			{
				number = b ? 1.0 : 0.0;
			}
			else if (IsNumber(value) || value.GetType().IsEnum)
			{
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			else
			{
				return false;
			}
			if (type != typeof(float) && type != typeof(double) && type != typeof(decimal))
			{
				number = Math.Round(number);
			}
			try
			{
				result = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch (OverflowException)
			{
				return false;
			}
		}
		MethodInfo op = FindImplicit(value.GetType(), type);
		if (op != null)
		{
			result = op.Invoke(null, new[] { value });
			return true;
		}
		return false;
	}

	static bool IsNumber(object value)
	{
		return IsNumberType(value.GetType());
	}

	static bool IsNumberType(Type type)
	{
		return type == typeof(int) || type == typeof(float) || type == typeof(double) || type == typeof(long) || type == typeof(short)
			|| type == typeof(byte) || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort) || type == typeof(sbyte)
			|| type == typeof(decimal);
	}

	static MethodInfo FindImplicit(Type from, Type to)
	{
		foreach (Type owner in new[] { from, to })
		{
			foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name == "op_Implicit" && m.ReturnType == to)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from))
					{
						return m;
					}
				}
			}
		}
		return null;
	}
}
