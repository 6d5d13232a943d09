/*
 * Small helpers for array bounds, tweens, destroyed Unity objects in lists and delegates, and
 * child lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HelpTools
{
	public static bool ArrayBoundCheck<T>(this T[] array, int index)
	{
		return array != null && index >= 0 && index < array.Length;
	}

	/// <summary>
	/// 重新從頭播放 Tween。
	/// </summary>
	public static void ReplayTween(UITweener tween)
	{
		if (tween == null)
			return;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public static void RemoveNullElement<T>(List<T> list) where T : UnityEngine.Object
	{
		if (list != null)
			list.RemoveAll(element => element == null);
	}

	/// <summary>
	/// 移除委派中目標已被銷毀的呼叫。
	/// </summary>
	public static T GetNonNullAction<T>(T action) where T : Delegate
	{
		if (action == null)
			return null;
		Delegate result = null;
		foreach (Delegate d in action.GetInvocationList()) {
			UnityEngine.Object target = d.Target as UnityEngine.Object;
			// The is check keeps static methods and plain C# targets, which the as cast would also
			// turn into null.
			if (d.Target is UnityEngine.Object && target == null)
				continue;
			result = Delegate.Combine(result, d);
		}
		// Null when every call was removed.
		return result as T;
	}

	public static T FindComponent<T>(Transform root, string path) where T : Component
	{
		if (root == null)
			return null;
		Transform child = root.Find(path);
		return child != null ? child.GetComponent<T>() : null;
	}
}
