/*
 * Static front end for string-keyed events that take no argument. Handlers are stored in
 * MessengerInternal either as plain actions or as functions whose results are collected. Broadcast
 * overloads without a mode pass DEFAULT_MODE.
 */
using System;
using System.Linq;

public static class Messenger
{
	#region Methods

	public static void AddListener(string eventType, Action handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Action handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType)
	{
		Messenger.Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
	{
		Messenger.Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, MessengerMode mode)
	{
		// Called with the event name and mode before any handler runs.
		MessengerInternal.OnBroadcasting(eventType, mode);

		foreach (var del in MessengerInternal.GetInvocationList<Action>(eventType))
		{
			del();
		}
	}

	public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);

		// Select is lazy, so each handler runs only when the loop reaches it, and its value goes
		// to returnCall before the next handler is called. For handlers returning 1 and 2, the
		// order is handler, returnCall(1), handler, returnCall(2).
		var result = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType).Select(del => del());

		foreach (TReturn val in result)
		{
			returnCall(val);
		}
	}

	#endregion
}
