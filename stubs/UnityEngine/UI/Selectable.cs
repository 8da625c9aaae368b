// Stand-in for Unity's uGUI controls (Selectable, Button, Slider): their events really call their listeners; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Base of the uGUI controls. It declares no message methods, so project classes deriving
	/// from Button keep their own Awake/Start.
	/// </summary>
	public class Selectable : MonoBehaviour
	{
	}

	/// <summary>
	/// Clicking is onClick.Invoke(); runtime listeners belong to this button only and are not
	/// copied by Instantiate, as in Unity.
	/// </summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[NonSerialized]
		private ButtonClickedEvent _onClick;

		public ButtonClickedEvent onClick
		{
			get
			{
				if (_onClick == null)
				{
					_onClick = new ButtonClickedEvent();
				}
				return _onClick;
			}
		}
	}

	/// <summary>
	/// value stays within minValue..maxValue (0..1 by default); a change of value invokes
	/// onValueChanged with the new value, as in Unity.
	/// </summary>
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float _minValue;

		private float _maxValue = 1f;

		private float _value;

		[NonSerialized]
		private SliderEvent _onValueChanged;

		public float minValue
		{
			get { return _minValue; }
			set
			{
				_minValue = value;
				Set(_value);
			}
		}

		public float maxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				Set(_value);
			}
		}

		public float value
		{
			get { return _value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get
			{
				if (_onValueChanged == null)
				{
					_onValueChanged = new SliderEvent();
				}
				return _onValueChanged;
			}
		}

		private void Set(float input)
		{
			float clamped = Mathf.Clamp(input, _minValue, _maxValue);
			if (clamped == _value)
			{
				return;
			}
			_value = clamped;
			onValueChanged.Invoke(clamped);
		}
	}
}
