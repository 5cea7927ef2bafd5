using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Maps a JSON dictionary (as MiniJSON gives it) to a class's public properties by property name,
/// and a class back to such a dictionary. Used for the LocalSave settings file.
/// </summary>
public static class ValueParse
{
	/// <summary>
	/// Builds targetType with its parameterless constructor and sets each writable public property
	/// whose name is a key of json. A missing key or a null value leaves the property at its
	/// default; a null dictionary gives null.
	/// </summary>
	static public object ParseJsonToClass(Type targetType, IDictionary json)
	{
		if (json == null)
			return null;
		object tempRet = Activator.CreateInstance(targetType);
		foreach (PropertyInfo temp in targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!temp.CanWrite || !json.Contains(temp.Name) || json[temp.Name] == null)
				continue;
			// Convert turns a JSON long, double, bool or string into the property's type, e.g.
			// long 1 into int 1 or bool true into "True".
			temp.SetValue(tempRet, Convert.ChangeType(json[temp.Name], temp.PropertyType), null);
		}
		return tempRet;
	}

	/// <summary>
	/// Returns a dictionary of every readable public property by its name, with the values as
	/// they are, for MiniJSON.Json.Serialize. Null gives null.
	/// </summary>
	static public object ParseClassToJson(object bValue)
	{
		if (bValue == null)
			return null;
		Dictionary<string, object> tempRet = new Dictionary<string, object>();
		foreach (PropertyInfo temp in bValue.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
		{
			if (temp.CanRead && temp.GetIndexParameters().Length == 0)
				tempRet[temp.Name] = temp.GetValue(bValue, null);
		}
		return tempRet;
	}
}
