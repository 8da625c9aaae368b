// Stand-in for Unity's legacy animation (Animation, AnimationState and their enums): state times run with the frame; no pose is applied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public enum QueueMode
	{
		CompleteOthers = 0
	}

	/// <summary>
	/// The playing state of one named clip. A clip here lasts 1 second; time goes on by
	/// speed x deltaTime while the state is enabled. With Loop or ClampForever time keeps
	/// growing (normalizedTime passes 1); otherwise the state stops and rewinds at either end.
	/// As a bool it is true while it exists, which is always.
	/// </summary>
	public sealed class AnimationState
	{
		private string _name;
		private bool _enabled;
		private float _weight;
		private int _layer;
		private float _speed = 1f;
		private float _time;
		private WrapMode _wrapMode = WrapMode.Default;
		private AnimationBlendMode _blendMode = AnimationBlendMode.Blend;

		// A running fade (CrossFade): the weight moves towards _fadeTarget at _fadeRate per
		// second, and a fade to 0 stops the state when it gets there.
		private bool _fading;
		private float _fadeTarget;
		private float _fadeRate;

		internal AnimationState(string name)
		{
			_name = name;
		}

		// For Instantiate, which copies an Animation's states field by field.
		private AnimationState()
		{
		}

		public string name
		{
			get { return _name; }
		}

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public float weight
		{
			get { return _weight; }
			set { _weight = value; }
		}

		public int layer
		{
			get { return _layer; }
			set { _layer = value; }
		}

		public float speed
		{
			get { return _speed; }
			set { _speed = value; }
		}

		public float time
		{
			get { return _time; }
			set { _time = value; }
		}

		public float normalizedTime
		{
			get { return _time / length; }
			set { _time = value * length; }
		}

		public float length
		{
			get { return 1f; }
		}

		public WrapMode wrapMode
		{
			get { return _wrapMode; }
			set { _wrapMode = value; }
		}

		public AnimationBlendMode blendMode
		{
			get { return _blendMode; }
			set { _blendMode = value; }
		}

		/// <summary>Limits the clip to a part of the body; there is no body here.</summary>
		public void AddMixingTransform(Transform mix, bool recursive = true)
		{
		}

		public static implicit operator bool(AnimationState state)
		{
			return !ReferenceEquals(state, null);
		}

		internal void Begin()
		{
			if (!_enabled)
			{
				_time = _speed < 0f ? length : 0f;
			}
			_enabled = true;
			_fading = false;
		}

		internal void Stop()
		{
			_enabled = false;
			_fading = false;
			_time = 0f;
		}

		internal void FadeTo(float target, float fadeLength)
		{
			if (fadeLength <= 0f)
			{
				_weight = target;
				_fading = false;
				if (target <= 0f)
				{
					Stop();
				}
				return;
			}
			_fading = true;
			_fadeTarget = target;
			_fadeRate = 1f / fadeLength;
		}

		internal void Step(float deltaTime)
		{
			if (!_enabled)
			{
				return;
			}
			if (_fading)
			{
				_weight = Mathf.MoveTowards(_weight, _fadeTarget, _fadeRate * deltaTime);
				if (_weight == _fadeTarget)
				{
					_fading = false;
					if (_fadeTarget <= 0f)
					{
						Stop();
						return;
					}
				}
			}
			_time += _speed * deltaTime;
			if (_wrapMode == WrapMode.Loop || _wrapMode == WrapMode.ClampForever)
			{
				return;
			}
			if ((_speed > 0f && _time >= length) || (_speed < 0f && _time <= 0f))
			{
				Stop();
			}
		}
	}

	/// <summary>
	/// Legacy animation player. Every clip name asked for has a state (made on first use), so
	/// the scripts' clip names all exist. Play and CrossFade stop the other states of the same
	/// layer (CrossFade by fading them out); PlayQueued with CompleteOthers plays the clip once
	/// no other state is playing. Enumerating gives the states made so far.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		private const float DefaultFadeLength = 0.3f;

		// Made on first use; the clip names played with PlayQueued wait in _queued.
		private List<AnimationState> _states;
		private List<string> _queued;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in States)
				{
					if (state.name == name)
					{
						return state;
					}
				}
				AnimationState made = new AnimationState(name);
				States.Add(made);
				return made;
			}
		}

		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState state in States.ToArray())
			{
				if (state != target && state.layer == target.layer && state.enabled)
				{
					state.Stop();
				}
			}
			target.Begin();
			target.weight = 1f;
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, DefaultFadeLength);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState target = this[animation];
			foreach (AnimationState state in States.ToArray())
			{
				if (state != target && state.layer == target.layer && state.enabled)
				{
					state.FadeTo(0f, fadeLength);
				}
			}
			bool wasEnabled = target.enabled;
			target.Begin();
			if (!wasEnabled)
			{
				target.weight = 0f;
			}
			target.FadeTo(1f, fadeLength);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			if (_queued == null)
			{
				_queued = new List<string>();
			}
			if (!_queued.Contains(animation))
			{
				_queued.Add(animation);
			}
			return this[animation];
		}

		/// <summary>Applies the current poses at once; there are no poses here.</summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}

		private List<AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
				}
				return _states;
			}
		}

		private void Update()
		{
			float deltaTime = Time.deltaTime;
			foreach (AnimationState state in States.ToArray())
			{
				state.Step(deltaTime);
			}
			if (_queued != null && _queued.Count > 0)
			{
				string next = _queued[0];
				foreach (AnimationState state in States)
				{
					if (state.enabled && state.name != next)
					{
						return;
					}
				}
				_queued.RemoveAt(0);
				Play(next);
			}
		}
	}
}
