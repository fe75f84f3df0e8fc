/*
 * Uses the same event scheme as the argument-free messenger, but each handler takes one value of
 * type T, and a broadcast hands the same arg1 to all of them. Each closed type, such as
 * Messenger<int>, is its own static class. Handlers still go into the shared MessengerInternal
 * under the event name.
 */
using System;
using System.Linq;

public static class Messenger<T>
{
	#region Methods

	public static void AddListener(string eventType, Action<T> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Action<T> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1)
	{
		Messenger<T>.Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall)
	{
		Messenger<T>.Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);

		foreach (var del in MessengerInternal.GetInvocationList<Action<T>>(eventType))
		{
			del(arg1);
		}
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);

		// Every function receives the same arg1. As in the argument-free version, the lazy Select
		// runs a handler only when its result is about to be passed to returnCall.
		var result = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType).Select(del => del(arg1));

		foreach (TReturn val in result)
		{
			returnCall(val);
		}
	}

	#endregion
}
