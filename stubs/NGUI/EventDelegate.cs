// Stand-in for NGUI: EventDelegate, the callback lists that widgets run on a click or a change.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback callback)
	{
		mCallback = callback;
	}

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	/// <summary>
	/// Adds the callback unless the list already holds it; returns the list's entry for it.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (var del in list) {
			if (del.mCallback == callback) return del;
		}
		var added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++) {
			if (list[i].mCallback == callback) {
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs every callback of the list in order; callbacks may add to or remove from the list.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray()) del.Execute();
	}
}
