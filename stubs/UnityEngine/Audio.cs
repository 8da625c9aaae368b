// Stand-in for Unity's audio (AudioClip, AudioSource, AudioRolloffMode): playback is timed against Time.time; nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0
	}

	/// <summary>
	/// A sound asset known by its name and length in seconds. The parameterless constructor
	/// makes a clip of length 0 for the host; Create makes one of a given length.
	/// </summary>
	public sealed class AudioClip : Object
	{
		private float _length;

		public AudioClip()
		{
		}

		public float length
		{
			get { return _length; }
		}

		/// <summary>A blank clip lasting lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	/// <summary>
	/// isPlaying is true from Play (or PlayOneShot) until Stop or Pause, or until the clip's
	/// length has run out at the source's pitch, unless loop is set. A null clip never plays.
	/// Play after Pause resumes where it paused. Position is worked out on demand from Time.time,
	/// so a source made with new AudioSource() also keeps time. Enabling the component plays
	/// its clip when playOnAwake is set; disabling it stops playback.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private float _volume = 1f;
		private float _pitch = 1f;
		private bool _loop;
		private bool _playOnAwake = true;
		private AudioRolloffMode _rolloffMode = AudioRolloffMode.Logarithmic;
		private float _maxDistance = 500f;

		[NonSerialized]
		private bool _playing;

		[NonSerialized]
		private bool _paused;

		[NonSerialized]
		private float _position;

		[NonSerialized]
		private float _oneShotLeft;

		[NonSerialized]
		private float _lastTime;

		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (!ReferenceEquals(value, _clip))
				{
					Advance();
					_playing = false;
					_paused = false;
					_position = 0f;
				}
				_clip = value;
			}
		}

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return _pitch; }
			set
			{
				Advance();
				_pitch = value;
			}
		}

		public bool loop
		{
			get { return _loop; }
			set
			{
				Advance();
				_loop = value;
			}
		}

		public bool playOnAwake
		{
			get { return _playOnAwake; }
			set { _playOnAwake = value; }
		}

		public AudioRolloffMode rolloffMode
		{
			get { return _rolloffMode; }
			set { _rolloffMode = value; }
		}

		public float maxDistance
		{
			get { return _maxDistance; }
			set { _maxDistance = value; }
		}

		/// <summary>Playback position in seconds within the clip.</summary>
		public float time
		{
			get
			{
				Advance();
				return _position;
			}
			set
			{
				Advance();
				float length = _clip != null ? _clip.length : 0f;
				_position = Mathf.Clamp(value, 0f, length);
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return !_paused && (_playing || _oneShotLeft > 0f);
			}
		}

		public void Play()
		{
			Advance();
			if (_clip == null)
			{
				return;
			}
			if (!_paused)
			{
				_position = 0f;
			}
			_playing = true;
			_paused = false;
		}

		public void Stop()
		{
			Advance();
			_playing = false;
			_paused = false;
			_position = 0f;
			_oneShotLeft = 0f;
		}

		public void Pause()
		{
			Advance();
			if (_playing || _oneShotLeft > 0f)
			{
				_paused = true;
			}
		}

		/// <summary>
		/// Plays the clip once alongside whatever the source is playing; isPlaying stays true
		/// until it has run out.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
			Advance();
			if (clip == null)
			{
				return;
			}
			_oneShotLeft = Math.Max(_oneShotLeft, clip.length);
		}

		private void OnEnable()
		{
			if (_playOnAwake && _clip != null)
			{
				Play();
			}
		}

		private void OnDisable()
		{
			Stop();
		}

		/// <summary>
		/// Moves the playback position on by the time passed since the last call, at the
		/// source's pitch. Called before every read or change of the playback state.
		/// </summary>
		private void Advance()
		{
			float now = Time.time;
			float elapsed = now - _lastTime;
			_lastTime = now;
			if (_paused || elapsed <= 0f)
			{
				return;
			}
			float step = elapsed * Math.Abs(_pitch);
			if (_oneShotLeft > 0f)
			{
				_oneShotLeft = Math.Max(0f, _oneShotLeft - step);
			}
			if (!_playing)
			{
				return;
			}
			float length = _clip != null ? _clip.length : 0f;
			_position += step;
			if (_position < length)
			{
				return;
			}
			if (_loop)
			{
				_position = length > 0f ? _position % length : 0f;
			}
			else
			{
				_playing = false;
				_position = 0f;
			}
		}
	}
}
