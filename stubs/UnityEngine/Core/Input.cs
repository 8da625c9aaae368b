// Stand-in for Unity's Input: touches, mouse and buttons, fed by the host through the Set* methods; nothing is read from a device.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public Vector2 deltaPosition { get; set; }

		public TouchPhase phase { get; set; }

		public int tapCount { get; set; }
	}

	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static Touch[] _nextTouches;
		static bool _mouseHeld;
		static bool _mouseWasHeld;
		static readonly HashSet<string> _buttons = new HashSet<string>();
		static readonly HashSet<string> _buttonsLastFrame = new HashSet<string>();
		static readonly HashSet<string> _buttonsNow = new HashSet<string>();

		public static Vector3 mousePosition { get; private set; }

		public static Touch[] touches
		{
			get { return (Touch[])_touches.Clone(); }
		}

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && _mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && _mouseHeld && !_mouseWasHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !_mouseHeld && _mouseWasHeld;
		}

		public static bool GetButton(string buttonName)
		{
			return _buttonsNow.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return _buttonsNow.Contains(buttonName) && !_buttonsLastFrame.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return !_buttonsNow.Contains(buttonName) && _buttonsLastFrame.Contains(buttonName);
		}

		/// <summary>Host only: the touches the next frame sees (each frame keeps the last set until a new one).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			_nextTouches = touches;
		}

		/// <summary>Host only: where the mouse is and whether button 0 is held, from the next frame on.</summary>
		public static void SetMouse(Vector2 position, bool held)
		{
			mousePosition = new Vector3(position.x, position.y, 0f);
			_mouseHeld = held;
		}

		/// <summary>Host only: holds or releases a named input button.</summary>
		public static void SetButton(string buttonName, bool held)
		{
			if (held)
			{
				_buttons.Add(buttonName);
			}
			else
			{
				_buttons.Remove(buttonName);
			}
		}

		internal static void BeginFrame()
		{
			if (_nextTouches != null)
			{
				_touches = _nextTouches;
				_nextTouches = null;
			}
			_buttonsLastFrame.Clear();
			_buttonsLastFrame.UnionWith(_buttonsNow);
			_buttonsNow.Clear();
			_buttonsNow.UnionWith(_buttons);
		}

		internal static void EndFrame()
		{
			_mouseWasHeld = _mouseHeld;
		}

		internal static void Reset()
		{
			_touches = new Touch[0];
			_nextTouches = null;
			_mouseHeld = _mouseWasHeld = false;
			mousePosition = Vector3.zero;
			_buttons.Clear();
			_buttonsLastFrame.Clear();
			_buttonsNow.Clear();
		}
	}

	public struct LayerMask
	{
		static readonly List<string> _names = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
		};

		public int value { get; set; }

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { value = intVal };
		}

		/// <summary>Unity's built-in layers keep their numbers; any other name is numbered on first use.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = _names.IndexOf(layerName);
			if (i < 0 && !string.IsNullOrEmpty(layerName) && _names.Count < 32)
			{
				_names.Add(layerName);
				i = _names.Count - 1;
			}
			return i;
		}
	}
}
