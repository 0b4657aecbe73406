// Stand-in for NGUI's EventDelegate: callbacks kept in lists (onClick, onFinished, ...) and run in order.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	// Runs every callback of the list in order; a callback may change the list while it runs.
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; ++i)
		{
			if (copy[i] != null && copy[i].mCallback != null) copy[i].mCallback();
		}
	}

	// Adds the callback unless the list already holds the same one.
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].mCallback == callback) return;
		}
		list.Add(new EventDelegate(callback));
	}

	public static void Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.RemoveAll(d => d != null && d.mCallback == callback);
	}
}
