// Part of the NGUI stand-in: a callback kept in a list, called when a widget event fires.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One callback that a button, slider, popup list or tween calls when its event fires.
/// </summary>
public class EventDelegate
{
	public delegate void Callback ();

	Callback mCallback;

	/// <summary>
	/// Removed from its list after the first call when set.
	/// </summary>
	public bool oneShot = false;

	public EventDelegate (Callback call) { mCallback = call; }

	/// <summary>
	/// Name of the method the callback calls.
	/// </summary>
	public string methodName { get { return mCallback != null ? mCallback.Method.Name : null; } }

	/// <summary>
	/// A callback whose target is a destroyed component no longer counts as valid.
	/// </summary>
	public bool isValid
	{
		get
		{
			if (mCallback == null) return false;
			Object target = mCallback.Target as Object;
			return !ReferenceEquals(target, null) ? target != null : true;
		}
	}

	public bool Execute ()
	{
		if (!isValid) return false;
		mCallback();
		return true;
	}

	bool Is (Callback call) { return mCallback != null && mCallback.Equals(call); }

	/// <summary>
	/// Calls, in order, the callbacks the list holds when it is called, dropping the one-shot ones
	/// once called. Callbacks that one of them adds wait for the next call; removed ones are skipped.
	/// </summary>
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; ++i)
		{
			EventDelegate del = snapshot[i];
			if (del == null || !list.Contains(del)) continue;
			if (del.oneShot) list.Remove(del);
			del.Execute();
		}
	}

	/// <summary>
	/// Replaces the list's callbacks with this one.
	/// </summary>
	public static void Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Add (List<EventDelegate> list, Callback callback) { Add(list, callback, false); }

	/// <summary>
	/// Appends the callback unless the list holds it already.
	/// </summary>
	public static void Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Is(callback))
			{
				if (oneShot) list[i].oneShot = true;
				return;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
	}

	public static bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Is(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
