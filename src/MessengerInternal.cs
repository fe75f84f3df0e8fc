/*
 * The listener table behind Messenger and Messenger<T>: one list of handlers per event name, shared
 * by both front ends. A broadcast takes the handlers of the delegate type it calls, as a copy, so
 * handlers may add or remove listeners while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static class MessengerInternal
{
    internal static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();
    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    public static void AddListener(string eventType, Delegate handler)
    {
        if (!eventTable.TryGetValue(eventType, out List<Delegate> handlers))
        {
            handlers = new List<Delegate>();
            eventTable.Add(eventType, handlers);
        }
        handlers.Add(handler);
    }

    public static void RemoveListener(string eventType, Delegate handler)
    {
        if (eventTable.TryGetValue(eventType, out List<Delegate> handlers))
            handlers.Remove(handler);
    }

    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && (!eventTable.TryGetValue(eventType, out List<Delegate> handlers) || handlers.Count == 0))
            Debug.LogError("Broadcasting message " + eventType + " but no listener found.");
    }

    public static IEnumerable<T> GetInvocationList<T>(string eventType)
    {
        if (!eventTable.TryGetValue(eventType, out List<Delegate> handlers))
            return Enumerable.Empty<T>();
        return handlers.OfType<T>().ToArray();
    }
}
