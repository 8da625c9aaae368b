// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens moved on each frame by Time.deltaTime from a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		OutQuad,
		InOutSine
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	/// <summary>
	/// One running tween. It waits its delay, reads its start value, then eases to the end value
	/// over its duration (OutQuad unless set), once per loop; when the last loop ends it is killed
	/// and OnComplete runs. A tween whose target has been destroyed is dropped silently.
	/// </summary>
	public class Tween
	{
		// Frame times add up with rounding errors; a tween this close to its end is at its end.
		const float Epsilon = 1e-5f;

		readonly object _target;
		readonly float _duration;
		readonly Func<Action<float>> _startup;
		Action<float> _apply;
		float _delay;
		float _elapsed;
		bool _started;
		bool _active = true;
		Ease _ease = Ease.OutQuad;
		int _loops = 1;
		LoopType _loopType = LoopType.Restart;
		TweenCallback _onComplete;

		internal Tween(object target, float duration, Func<Action<float>> startup)
		{
			_target = target;
			_duration = Math.Max(0f, duration);
			_startup = startup;
		}

		internal object Target
		{
			get { return _target; }
		}

		internal bool Active
		{
			get { return _active; }
		}

		internal void SetDelayValue(float delay)
		{
			if (!_started)
			{
				_delay = delay;
			}
		}

		internal void SetEaseValue(Ease ease)
		{
			_ease = ease;
		}

		internal void SetLoopsValue(int loops, LoopType loopType)
		{
			_loops = loops == 0 ? 1 : loops;
			_loopType = loopType;
		}

		internal void SetOnComplete(TweenCallback action)
		{
			_onComplete = action;
		}

		internal void Halt()
		{
			_active = false;
		}

		internal void Step(float dt)
		{
			if (!_active)
			{
				return;
			}
			UnityEngine.Object unityTarget = _target as UnityEngine.Object;
			if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
			{
				_active = false;
				return;
			}
			if (!_started)
			{
				_delay -= dt;
				if (_delay > 0f)
				{
					return;
				}
				dt = -_delay;
				_delay = 0f;
				_started = true;
				_apply = _startup();
			}
			_elapsed += dt;
			if (_loops > 0 && (_duration <= 0f || _elapsed >= _duration * _loops - Epsilon))
			{
				bool endsAtStart = _loopType == LoopType.Yoyo && _loops % 2 == 0;
				_apply(endsAtStart ? 0f : 1f);
				_active = false;
				if (_onComplete != null)
				{
					_onComplete();
				}
				return;
			}
			if (_duration <= 0f)
			{
				_apply(1f);
				return;
			}
			if (_loops < 0 && _elapsed >= 2f * _duration)
			{
				_elapsed %= 2f * _duration;
			}
			int loop = (int)(_elapsed / _duration);
			float position = (_elapsed - loop * _duration) / _duration;
			if (_loopType == LoopType.Yoyo && (loop & 1) == 1)
			{
				position = 1f - position;
			}
			_apply(Evaluate(_ease, position));
		}

		static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InOutSine:
					return 0.5f * (1f - (float)Math.Cos(Math.PI * t));
				default:
					return 1f - (1f - t) * (1f - t);
			}
		}
	}

	public static class DOTween
	{
		/// <summary>Kills every tween on the target without completing it; returns how many.</summary>
		public static int Kill(object targetOrId)
		{
			return TweenRunner.KillTarget(targetOrId);
		}
	}

	/// <summary>The DO... shortcuts called on components.</summary>
	public static class ShortcutExtensions
	{
		public static Tween DOFade(this Image target, float endValue, float duration)
		{
			return TweenRunner.Launch(target, duration, () =>
			{
				float start = target.color.a;
				return e =>
				{
					Color c = target.color;
					c.a = start + (endValue - start) * e;
					target.color = c;
				};
			});
		}

		public static Tween DOFade(this Text target, float endValue, float duration)
		{
			return TweenRunner.Launch(target, duration, () =>
			{
				float start = target.color.a;
				return e =>
				{
					Color c = target.color;
					c.a = start + (endValue - start) * e;
					target.color = c;
				};
			});
		}

		/// <summary>Moves the world position.</summary>
		public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return TweenRunner.Launch(target, duration, () =>
			{
				Vector3 start = target.position;
				return e => target.position = start + (endValue - start) * e;
			});
		}

		/// <summary>Scales the local scale.</summary>
		public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return TweenRunner.Launch(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return e => target.localScale = start + (endValue - start) * e;
			});
		}
	}

	/// <summary>Settings, chainable; each takes effect only on a live tween and does nothing on null.</summary>
	public static class TweenSettingsExtensions
	{
		/// <summary>Seconds to wait before starting; only before the tween has started.</summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null)
			{
				t.SetDelayValue(delay);
			}
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
			{
				t.SetEaseValue(ease);
			}
			return t;
		}

		/// <summary>Plays the tween that many times (-1: forever), restarting or going back and forth.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t != null)
			{
				t.SetLoopsValue(loops, loopType);
			}
			return t;
		}

		/// <summary>Runs once the last loop has ended (never for endless loops or killed tweens).</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.SetOnComplete(action);
			}
			return t;
		}
	}

	/// <summary>Control and queries; safe to call on a null tween.</summary>
	public static class TweenExtensions
	{
		/// <summary>Stops the tween where it is; OnComplete does not run.</summary>
		public static void Kill(this Tween t)
		{
			if (t != null)
			{
				t.Halt();
			}
		}

		/// <summary>True from creation (delay included) until the tween completes or is killed.</summary>
		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.Active;
		}
	}

	/// <summary>The hidden object whose Update moves every tween on; made on first use, kept across scene loads.</summary>
	internal sealed class TweenRunner : MonoBehaviour
	{
		static TweenRunner _instance;

		readonly List<Tween> _tweens = new List<Tween>();

		static TweenRunner Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("[DOTween]");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<TweenRunner>();
				}
				return _instance;
			}
		}

		internal static Tween Launch(object target, float duration, Func<Action<float>> startup)
		{
			Tween tween = new Tween(target, duration, startup);
			Instance._tweens.Add(tween);
			return tween;
		}

		internal static int KillTarget(object target)
		{
			if (_instance == null || target == null)
			{
				return 0;
			}
			int count = 0;
			foreach (Tween tween in _instance._tweens)
			{
				if (tween.Active && ReferenceEquals(tween.Target, target))
				{
					tween.Halt();
					count++;
				}
			}
			return count;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween tween in _tweens.ToArray())
			{
				tween.Step(dt);
			}
			_tweens.RemoveAll(t => !t.Active);
		}
	}
}
