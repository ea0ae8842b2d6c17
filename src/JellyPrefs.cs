using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Saves the public fields of an object through SecurePrefs, one key per field named
/// key + "." + field name, and loads them back into a new object of the type. Field types kept:
/// bool, int, float, string, enums, Vector3 and int[].
/// </summary>
public static class JellyPrefs
{
	#region Save
	public static void SaveObject(string strKey, object obj)
	{
		FieldInfo[] tFields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < tFields.Length; ++i)
		{
			SaveField(strKey + "." + tFields[i].Name, tFields[i].FieldType, tFields[i].GetValue(obj));
		}
	}
	
	static void SaveField(string strKey, Type type, object value)
	{
		if (type == typeof(bool))
		{
			SecurePrefs.SetInt(strKey, (bool)value ? 1 : 0);
		}
		else if (type == typeof(int))
		{
			SecurePrefs.SetInt(strKey, (int)value);
		}
		else if (type == typeof(float))
		{
			SecurePrefs.SetFloat(strKey, (float)value);
		}
		else if (type == typeof(string))
		{
			// A null string is saved as no key, so it loads back as the field's default.
			if (value == null)
				SecurePrefs.DeleteKey(strKey);
			else
				SecurePrefs.SetString(strKey, (string)value);
		}
		else if (type.IsEnum)
		{
			SecurePrefs.SetInt(strKey, Convert.ToInt32(value));
		}
		else if (type == typeof(Vector3))
		{
			Vector3 vVec = (Vector3)value;
			SecurePrefs.SetFloat(strKey + ".x", vVec.x);
			SecurePrefs.SetFloat(strKey + ".y", vVec.y);
			SecurePrefs.SetFloat(strKey + ".z", vVec.z);
		}
		else if (type == typeof(int[]))
		{
			int[] tValues = (int[])value;
			SecurePrefs.SetInt(strKey + ".Length", tValues.Length);
			for (int i = 0; i < tValues.Length; ++i)
				SecurePrefs.SetInt(strKey + "." + i, tValues[i]);
		}
		else
		{
			Debug.LogError("JellyPrefs: a field of type " + type + " can't be saved (" + strKey + ")");
		}
	}
	#endregion
	
	#region Load
	/// <summary>
	/// A new object of the type with the fields saved under the key; a field with no saved value
	/// keeps the value the type's constructor gives it.
	/// </summary>
	public static object LoadObject(string strKey, Type type)
	{
		object obj = Activator.CreateInstance(type);
		FieldInfo[] tFields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < tFields.Length; ++i)
		{
			tFields[i].SetValue(obj, LoadField(strKey + "." + tFields[i].Name, tFields[i].FieldType, tFields[i].GetValue(obj)));
		}
		return obj;
	}
	
	static object LoadField(string strKey, Type type, object defaultValue)
	{
		if (type == typeof(bool))
		{
			return SecurePrefs.GetInt(strKey, (bool)defaultValue ? 1 : 0) != 0;
		}
		else if (type == typeof(int))
		{
			return SecurePrefs.GetInt(strKey, (int)defaultValue);
		}
		else if (type == typeof(float))
		{
			return SecurePrefs.GetFloat(strKey, (float)defaultValue);
		}
		else if (type == typeof(string))
		{
			return SecurePrefs.GetString(strKey, (string)defaultValue);
		}
		else if (type.IsEnum)
		{
			return Enum.ToObject(type, SecurePrefs.GetInt(strKey, Convert.ToInt32(defaultValue)));
		}
		else if (type == typeof(Vector3))
		{
			Vector3 vVec = (Vector3)defaultValue;
			vVec.x = SecurePrefs.GetFloat(strKey + ".x", vVec.x);
			vVec.y = SecurePrefs.GetFloat(strKey + ".y", vVec.y);
			vVec.z = SecurePrefs.GetFloat(strKey + ".z", vVec.z);
			return vVec;
		}
		else if (type == typeof(int[]))
		{
			if (!SecurePrefs.HasKey(strKey + ".Length"))
				return defaultValue;
			
			int[] tValues = new int[SecurePrefs.GetInt(strKey + ".Length", 0)];
			for (int i = 0; i < tValues.Length; ++i)
				tValues[i] = SecurePrefs.GetInt(strKey + "." + i, 0);
			return tValues;
		}
		
		Debug.LogError("JellyPrefs: a field of type " + type + " can't be loaded (" + strKey + ")");
		return defaultValue;
	}
	#endregion
}
