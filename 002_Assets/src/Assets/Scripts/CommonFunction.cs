/*
 * Enum attribute lookup, logging wrappers and a float comparison.
 */
using System;
using UnityEngine;

public static class CommonFunction
{
	/// <summary>
	/// 取得列舉值上的 Attribute，沒有則傳回 null。
	/// </summary>
	public static T RetrieveEnum<T>(Enum value) where T : Attribute
	{
		// Undefined or combined flag values have no matching field, so they give null.
		var field = value.GetType().GetField(value.ToString());
		if (field == null)
			return null;
		return Attribute.GetCustomAttribute(field, typeof(T), false) as T;
	}

	public static void DebugMsg(string msg)
	{
		Debug.Log(msg);
	}

	public static void DebugWarning(string msg)
	{
		Debug.LogWarning(msg);
	}

	public static void DebugError(this string msg)
	{
		Debug.LogError(msg);
	}

	public static bool ValueEqual(float a, float b)
	{
		// float.Epsilon is the smallest positive float, so only values that are exactly equal can
		// pass.
		return Math.Abs(a - b) < float.Epsilon;
	}
}
