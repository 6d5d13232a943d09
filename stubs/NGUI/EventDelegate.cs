// Stand-in for NGUI (asset-store UI library): EventDelegate, a callback kept in a list and run on an event.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[System.NonSerialized] Callback mCallback;
	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }

	public bool Execute()
	{
		if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			// Only a method with no parameters is looked up, so a named method that takes
			// arguments logs the error and is not run, where NGUI passes it stored parameters.
			MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (m == null) { Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType()); return false; }
			mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, m);
		}
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	bool Is(Callback call)
	{
		if (mCallback != null) return mCallback == call;
		return call != null && call.Target as Object == mTarget && mTarget != null && call.Method.Name == mMethodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] copy = list.ToArray();
		foreach (EventDelegate del in copy)
		{
			if (del == null || !list.Contains(del)) continue;
			if (del.oneShot) list.Remove(del);
			// An exception from a callback leaves this loop and the later delegates unrun, where
			// NGUI catches and logs it for each delegate and goes on.
			del.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list) if (del != null && del.Is(callback)) return del;
		EventDelegate d = new EventDelegate(callback);
		d.oneShot = oneShot;
		list.Add(d);
		return d;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Is(callback)) { list.RemoveAt(i); return true; }
		}
		return false;
	}
}
