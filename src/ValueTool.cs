/*
 * Converts between loosely typed dictionary and list data and typed objects by reflection. Reading
 * maps each public property through its ColumnAttribute name for local data or its
 * WebValueAttribute name for web data. Writing uses only ColumnAttribute names. Both directions
 * recurse through arrays and nested classes down to primitives and strings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// 类与字段相互转换工具类
/// </summary>
public static class ValueTool
{
	#region====================字符串转换为类==========================
	static public T PraseLocalToClass<T>(object baseValue)
	{
		// Null input yields the type's default; PraseWebToClass has no such check.
		return baseValue == null ? default(T) : (T)(ParseJsonToClass<ColumnAttribute>(typeof(T), baseValue));
	}
	static public T PraseWebToClass<T>(object baseValue)
	{
		return (T)(ParseJsonToClass<WebValueAttribute>(typeof(T), baseValue));
	}
	static private object ParseJsonToClass<T>(Type targetType, object baseValue) where T : Attribute
	{
		if(targetType.IsArray)
		{
			// Array input must be an IList; each element is converted to the array's element type
			// in turn.
			IList tempList = (IList)baseValue;
			Array tempArr = (Array)Activator.CreateInstance(targetType, tempList.Count);
			for(int i = 0;i < tempArr.Length;i++)
			{
				tempArr.SetValue(ParseJsonToClass<T>(targetType.GetElementType(), tempList[i]), i);
			}
			return tempArr;
		}
		else if(targetType.Namespace == null || targetType.Namespace.StartsWith("DataValue"))
		{
			// Types with no namespace or in a DataValue namespace are built with their
			// parameterless constructor and filled from an IDictionary. This test comes before the
			// value-type branch, so a struct with no namespace is also filled property by
			// property.
			object tempRet = Activator.CreateInstance(targetType);
			PropertyInfo[] tempPropertyInfos = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			IDictionary tempRow = (IDictionary)baseValue;
			foreach(PropertyInfo temp in tempPropertyInfos)
			{
				T tempAttribute = (T)Attribute.GetCustomAttribute(temp, typeof(T), false);
				if(tempAttribute != null)
				{
					string tempColumnName = typeof(T) == typeof(ColumnAttribute) ? (tempAttribute as ColumnAttribute).columnName : (tempAttribute as WebValueAttribute).webValueName;
					// Missing keys, null values and properties without the attribute all leave the
					// property at its default.
					if(tempRow.Contains(tempColumnName))
					{
						if(tempRow[tempColumnName] == null)
							continue;
						temp.SetValue(tempRet, ParseJsonToClass<T>(temp.PropertyType, tempRow[tempColumnName]), null);
					}
				}
			}
			return tempRet;
		}
		else if(targetType.IsValueType || targetType.Equals(typeof(string)))
		{
			// Only the listed primitives, string and DateTime are converted; any other value type
			// falls through and returns null.
			if(targetType.Equals(typeof(int)))
				return Convert.ToInt32(baseValue);
            else if (targetType.Equals(typeof(short)))
                return Convert.ToInt16(baseValue);
            else if (targetType.Equals(typeof(long)))
                return Convert.ToInt64(baseValue);
            else if (targetType.Equals(typeof(float)))
                return Convert.ToSingle(baseValue);
            else if (targetType.Equals(typeof(double)))
                return Convert.ToDouble(baseValue);
            else if (targetType.Equals(typeof(bool)))
                return Convert.ToBoolean(baseValue);
            else if (targetType.Equals(typeof(byte)))
                return Convert.ToByte(baseValue);
            else if (targetType.Equals(typeof(string)))
                return baseValue.ToString();
			else if(targetType.Equals(typeof(DateTime)))
				return Convert.ToDateTime(baseValue);
		}
		else if(targetType.Equals(typeof(ArrayList)))
		{
			IList tempBaseValue = (IList) baseValue;
			// Null or empty input gives a new empty ArrayList; otherwise the elements are copied
			// into a new list.
			if(tempBaseValue == null || tempBaseValue.Count == 0)
				return new ArrayList();
			return new ArrayList(tempBaseValue);
		}
		return null;
	}
	#endregion
	#region====================类转换为字符串==========================
	static public object ParseClassToJson(object bValue)
	{
		if(bValue == null)
			return null;
		Type targetType = bValue.GetType();
		if(targetType.IsArray)
		{
			// An empty array becomes null, not an empty list.
			if(((Array)bValue).Length == 0)
				return null;
			IList tempRetList = new ArrayList();
			for(int i = 0;i < ((Array)bValue).Length;i++)
			{
				tempRetList.Add(ParseClassToJson(((Array)bValue).GetValue(i)));
			}
			return tempRetList;
		}
		else if(targetType.Namespace == null || targetType.Namespace.StartsWith("DataValue"))
		{
			// Two properties with the same column name would make Hashtable.Add throw.
			IDictionary tempRetHt = new Hashtable();
			PropertyInfo[] tempPropertyInfos = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			ColumnAttribute tempColAttri = null;
			foreach(PropertyInfo temp in tempPropertyInfos)
			{
				tempColAttri = (ColumnAttribute)Attribute.GetCustomAttribute(temp, typeof(ColumnAttribute), false);
				if(tempColAttri != null)
				{
					tempRetHt.Add(tempColAttri.columnName, ParseClassToJson(temp.GetValue(bValue, null)));
				}
			}
			return tempRetHt;
		}
		else if(targetType.IsValueType || targetType.Equals(typeof(string)) || targetType.Equals(typeof(ArrayList)) || targetType.Equals(typeof(BitArray)))
		{
			// Value types, strings, ArrayList and BitArray are returned unchanged.
			return bValue;
		}
		return null;
	}
	#endregion
}
