// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent, whose listeners are really invoked.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// A list of listeners called in the order they were added. RemoveListener removes one
	/// listener equal to the given delegate (same method and target), so a fresh lambda removes
	/// nothing. Invoke calls the listeners present when it starts.
	/// </summary>
	public class UnityEvent
	{
		private readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			_listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			_listeners.Remove(call);
		}

		public void Invoke()
		{
			UnityAction[] calls = _listeners.ToArray();
			for (int i = 0; i < calls.Length; i++)
			{
				calls[i]();
			}
		}
	}

	/// <summary>
	/// The one-argument form; abstract as in Unity, so each use declares its own subclass
	/// (Slider.SliderEvent).
	/// </summary>
	public abstract class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			_listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			_listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			UnityAction<T0>[] calls = _listeners.ToArray();
			for (int i = 0; i < calls.Length; i++)
			{
				calls[i](arg0);
			}
		}
	}
}
