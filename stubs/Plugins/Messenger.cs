// Stand-in for the string-keyed Messenger event system (Messenger, Messenger<T>, Messenger<T,U>) the scripts use for game events.
using System.Collections.Generic;

/// <summary>
/// String-keyed event tables, one per argument count and per set of type arguments, each mapping an
/// event name to a multicast delegate: AddListener combines a handler in, RemoveListener takes it
/// out and drops the name once none remain, and Invoke calls the handlers in the order added.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

/// <summary>Events without arguments. An event nobody listens to does nothing.</summary>
public static class Messenger
{
	static readonly Dictionary<string, Callback> _listeners = new Dictionary<string, Callback>();

	public static void AddListener(string eventType, Callback handler)
	{
		Callback existing;
		_listeners.TryGetValue(eventType, out existing);
		_listeners[eventType] = existing + handler;
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Callback existing;
		if (!_listeners.TryGetValue(eventType, out existing))
		{
			return;
		}
		Callback rest = existing - handler;
		if (rest == null)
		{
			_listeners.Remove(eventType);
		}
		else
		{
			_listeners[eventType] = rest;
		}
	}

	public static void Invoke(string eventType)
	{
		Callback handlers;
		if (_listeners.TryGetValue(eventType, out handlers) && handlers != null)
		{
			handlers();
		}
	}
}

/// <summary>Events with one argument; each argument type has its own listener table.</summary>
public static class Messenger<T>
{
	static readonly Dictionary<string, Callback<T>> _listeners = new Dictionary<string, Callback<T>>();

	public static void AddListener(string eventType, Callback<T> handler)
	{
		Callback<T> existing;
		_listeners.TryGetValue(eventType, out existing);
		_listeners[eventType] = existing + handler;
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		Callback<T> existing;
		if (!_listeners.TryGetValue(eventType, out existing))
		{
			return;
		}
		Callback<T> rest = existing - handler;
		if (rest == null)
		{
			_listeners.Remove(eventType);
		}
		else
		{
			_listeners[eventType] = rest;
		}
	}

	public static void Invoke(string eventType, T arg1)
	{
		Callback<T> handlers;
		if (_listeners.TryGetValue(eventType, out handlers) && handlers != null)
		{
			handlers(arg1);
		}
	}
}

/// <summary>Events with two arguments; each pair of argument types has its own listener table.</summary>
public static class Messenger<T, U>
{
	static readonly Dictionary<string, Callback<T, U>> _listeners = new Dictionary<string, Callback<T, U>>();

	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		Callback<T, U> existing;
		_listeners.TryGetValue(eventType, out existing);
		_listeners[eventType] = existing + handler;
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		Callback<T, U> existing;
		if (!_listeners.TryGetValue(eventType, out existing))
		{
			return;
		}
		Callback<T, U> rest = existing - handler;
		if (rest == null)
		{
			_listeners.Remove(eventType);
		}
		else
		{
			_listeners[eventType] = rest;
		}
	}

	public static void Invoke(string eventType, T arg1, U arg2)
	{
		Callback<T, U> handlers;
		if (_listeners.TryGetValue(eventType, out handlers) && handlers != null)
		{
			handlers(arg1, arg2);
		}
	}
}
