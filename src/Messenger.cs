using System;
using System.Collections.Generic;

/// <summary>
/// Named broadcast of one argument to every listener added under that name.
/// </summary>
public static class Messenger<T>
{
	static Dictionary<string, Callback<T>> eventTable = new Dictionary<string, Callback<T>>();

	public static void AddListener(string eventType, Callback<T> handler)
	{
		Callback<T> callback;
		eventTable.TryGetValue(eventType, out callback);
		eventTable[eventType] = callback + handler;
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		Callback<T> callback;
		if (!eventTable.TryGetValue(eventType, out callback))
			return;

		callback -= handler;
		if (callback == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = callback;
	}

	/// <summary>
	/// REQUIRE_LISTENER throws when nobody listens to eventType.
	/// </summary>
	public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.DONT_REQUIRE_LISTENER)
	{
		Callback<T> callback;
		if (eventTable.TryGetValue(eventType, out callback))
			callback(arg1);
		else if (mode == MessengerMode.REQUIRE_LISTENER)
			throw new InvalidOperationException("Broadcasting message \"" + eventType + "\" but no listener found.");
	}
}
