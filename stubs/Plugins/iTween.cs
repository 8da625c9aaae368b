// Stand-in for iTween (Bob Berkebile's tweening library): each tween is a component on the target GameObject, moved on in Update by Time.deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens driven by a Hashtable of options ("time", "delay", "easetype", "position", "x", "y",
/// "z", "scale", "rotation", "alpha", "amount", "from", "to", "islocal", "path", "movetopath",
/// "looktarget", "looktime", "oncomplete", "oncompletetarget", "oncompleteparams", "onupdate",
/// "onupdatetarget", "onupdateparams"). Start values are read when the delay is over; a tween that
/// starts stops any running tween of the same kind on the same object. When it ends the last value
/// is set exactly and "oncomplete" is sent with SendMessage to "oncompletetarget" (default: the
/// tweened object).
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		spring,
		easeOutQuad,
		easeInOutQuad
	}

	enum Kind
	{
		Move,
		Scale,
		Rotate,
		Fade,
		Value,
		CameraFade
	}

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutQuad;

	// Frame times add up with rounding errors; a tween this close to its end is at its end.
	const float Epsilon = 1e-5f;

	static GameObject _cameraFade;

	Kind _kind;
	Hashtable _args;
	bool _configured;
	bool _fromMode;
	bool _running;
	bool _finished;
	float _time;
	float _delay;
	float _elapsed;
	EaseType _ease;
	bool _isLocal;

	Vector3 _startVector;
	Vector3 _endVector;
	bool _startFixed;
	Vector3[] _pathPoints;
	float _lookTime;

	Material[] _materials = new Material[0];
	float[] _startAlphas = new float[0];
	float[] _endAlphas = new float[0];
	float _fixedStartAlpha;

	float _startValue;
	float _endValue;
	float _currentValue;

	CameraFadeCover _cover;

	// ---------------------------------------------------------------- public API

	/// <summary>Makes an option table from name, value, name, value...</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: an odd number of arguments; the last one is ignored");
		}
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Moves to "position" (Vector3 or Transform) or to the given "x"/"y"/"z", or along "path".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, false);
	}

	/// <summary>Jumps to the given position at once and moves back to where the object was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, true);
	}

	/// <summary>Scales (localScale) to "scale" or to the given "x"/"y"/"z".</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, false);
	}

	/// <summary>Jumps to the given scale at once and scales back to the object's scale.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, true);
	}

	/// <summary>Rotates to the Euler angles "rotation" (or "x"/"y"/"z"), each axis the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate, false);
	}

	/// <summary>Fades the alpha of the material colours of the renderers under the object to "alpha" (or "amount").</summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Fade, false);
	}

	/// <summary>Sets the renderers' alpha to "alpha" (or "amount") at once and fades back to the alpha they had.</summary>
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Fade, true);
	}

	/// <summary>Eases a number from "from" to "to", sending "onupdate" with the current value each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value, false);
	}

	/// <summary>Removes every tween on the object; none of them calls back.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.HaltTween();
		}
	}

	/// <summary>A one-pixel texture of a colour, for CameraFadeAdd.</summary>
	public static Texture2D CameraTexture(Color color)
	{
		Texture2D texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, color);
		texture.Apply();
		return texture;
	}

	/// <summary>Adds the full-screen fade cover (black), clear at first; returns its GameObject.</summary>
	public static GameObject CameraFadeAdd()
	{
		return CameraFadeAdd(null);
	}

	/// <summary>Adds the full-screen fade cover with a texture, clear at first; returns its GameObject.</summary>
	public static GameObject CameraFadeAdd(Texture2D texture)
	{
		CameraFadeCover cover;
		if (_cameraFade == null)
		{
			_cameraFade = new GameObject("iTween Camera Fade");
			cover = _cameraFade.AddComponent<CameraFadeCover>();
		}
		else
		{
			cover = _cameraFade.GetComponent<CameraFadeCover>();
		}
		cover.texture = texture;
		cover.color = texture != null ? texture.GetPixel(0, 0) : Color.black;
		cover.alpha = 0f;
		return _cameraFade;
	}

	/// <summary>Fades the cover from "amount" to clear.</summary>
	public static void CameraFadeFrom(Hashtable args)
	{
		if (_cameraFade == null)
		{
			Debug.LogError("iTween.CameraFadeFrom: call CameraFadeAdd first");
			return;
		}
		Launch(_cameraFade, args, Kind.CameraFade, true);
	}

	/// <summary>Fades the cover from its alpha to "amount".</summary>
	public static void CameraFadeTo(Hashtable args)
	{
		if (_cameraFade == null)
		{
			Debug.LogError("iTween.CameraFadeTo: call CameraFadeAdd first");
			return;
		}
		Launch(_cameraFade, args, Kind.CameraFade, false);
	}

	/// <summary>Removes the fade cover, with any tween on it.</summary>
	public static void CameraFadeDestroy()
	{
		if (_cameraFade != null)
		{
			Stop(_cameraFade);
			Destroy(_cameraFade);
		}
		_cameraFade = null;
	}

	// ---------------------------------------------------------------- setting up

	static void Launch(GameObject target, Hashtable args, Kind kind, bool fromMode)
	{
		if (target == null)
		{
			Debug.LogError("iTween: the target GameObject is null");
			return;
		}
		Hashtable copy = new Hashtable();
		if (args != null)
		{
			foreach (DictionaryEntry entry in args)
			{
				string key = entry.Key as string;
				copy[key != null ? key.ToLowerInvariant() : entry.Key] = entry.Value;
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Configure(kind, copy, fromMode);
	}

	void Configure(Kind kind, Hashtable args, bool fromMode)
	{
		_kind = kind;
		_args = args;
		_fromMode = fromMode;
		_time = Mathf.Max(0f, GetFloat("time", DefaultTime));
		_delay = GetFloat("delay", 0f);
		_ease = GetEase();
		_isLocal = GetBool("islocal", false);
		_configured = true;
		if (fromMode)
		{
			JumpToFrom();
		}
	}

	/// <summary>For the From tweens: sets the given value now and makes the current one the goal.</summary>
	void JumpToFrom()
	{
		switch (_kind)
		{
			case Kind.Move:
				{
					Vector3 current = _isLocal ? transform.localPosition : transform.position;
					_startVector = ResolveVector(current, "position");
					_endVector = current;
					_startFixed = true;
					SetPosition(_startVector);
					break;
				}
			case Kind.Scale:
				{
					Vector3 current = transform.localScale;
					_startVector = ResolveVector(current, "scale");
					_endVector = current;
					_startFixed = true;
					transform.localScale = _startVector;
					break;
				}
			case Kind.Fade:
				{
					CollectMaterials();
					_endAlphas = new float[_materials.Length];
					for (int i = 0; i < _materials.Length; i++)
					{
						_endAlphas[i] = _materials[i].color.a;
					}
					_fixedStartAlpha = GetAlpha(0f);
					_startFixed = true;
					for (int i = 0; i < _materials.Length; i++)
					{
						SetAlpha(_materials[i], _fixedStartAlpha);
					}
					break;
				}
			case Kind.CameraFade:
				{
					_cover = GetComponent<CameraFadeCover>();
					_fixedStartAlpha = GetFloat("amount", 1f);
					_startFixed = true;
					if (_cover != null)
					{
						_cover.alpha = _fixedStartAlpha;
					}
					break;
				}
		}
	}

	// ---------------------------------------------------------------- running

	void Update()
	{
		if (!_configured)
		{
			// A copy made by Instantiate, without its options.
			HaltTween();
			return;
		}
		if (_finished)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (!_running)
		{
			_delay -= dt;
			if (_delay > 0f)
			{
				return;
			}
			dt = -_delay;
			BeginTween();
			if (_finished)
			{
				return;
			}
		}
		_elapsed += dt;
		float progress = _time <= 0f || _elapsed >= _time - Epsilon ? 1f : Mathf.Clamp01(_elapsed / _time);
		ApplyTween(progress >= 1f ? 1f : Evaluate(_ease, progress));
		if (_finished)
		{
			return;
		}
		SendUpdate();
		if (progress >= 1f)
		{
			FinishTween();
		}
	}

	void BeginTween()
	{
		_running = true;
		if (_kind != Kind.Value)
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other != this && other._running && !other._finished && other._kind == _kind)
				{
					other.HaltTween();
				}
			}
		}
		switch (_kind)
		{
			case Kind.Move:
				BeginMove();
				break;
			case Kind.Scale:
				if (!_startFixed)
				{
					_startVector = transform.localScale;
					_endVector = ResolveVector(_startVector, "scale");
				}
				break;
			case Kind.Rotate:
				BeginRotate();
				break;
			case Kind.Fade:
				BeginFade();
				break;
			case Kind.Value:
				_startValue = GetFloat("from", 0f);
				_endValue = GetFloat("to", 0f);
				_currentValue = _startValue;
				break;
			case Kind.CameraFade:
				if (_cover == null)
				{
					_cover = GetComponent<CameraFadeCover>();
				}
				if (_cover == null)
				{
					HaltTween();
					return;
				}
				_startAlphas = new[] { _startFixed ? _fixedStartAlpha : _cover.alpha };
				_endAlphas = new[] { _startFixed ? 0f : GetFloat("amount", 0f) };
				break;
		}
	}

	void BeginMove()
	{
		Vector3 current = _isLocal ? transform.localPosition : transform.position;
		Vector3[] path = GetPath();
		if (path != null && !_startFixed)
		{
			List<Vector3> points = new List<Vector3>();
			if (GetBool("movetopath", true))
			{
				points.Add(current);
			}
			points.AddRange(path);
			if (points.Count == 0)
			{
				points.Add(current);
			}
			_pathPoints = points.ToArray();
			_lookTime = GetFloat("looktime", 0f);
			return;
		}
		_lookTime = GetFloat("looktime", 0f);
		if (!_startFixed)
		{
			_startVector = current;
			_endVector = ResolveVector(current, "position");
		}
	}

	void BeginRotate()
	{
		Vector3 current = _isLocal ? transform.localEulerAngles : transform.eulerAngles;
		Vector3 goal = current;
		object rotation = _args["rotation"];
		if (rotation is Vector3)
		{
			goal = (Vector3)rotation;
		}
		else if (rotation is Transform)
		{
			Transform t = (Transform)rotation;
			goal = _isLocal ? t.localEulerAngles : t.eulerAngles;
		}
		goal.x = GetFloat("x", goal.x);
		goal.y = GetFloat("y", goal.y);
		goal.z = GetFloat("z", goal.z);
		_startVector = current;
		_endVector = new Vector3(
			current.x + ShortAngle(current.x, goal.x),
			current.y + ShortAngle(current.y, goal.y),
			current.z + ShortAngle(current.z, goal.z));
	}

	void BeginFade()
	{
		if (_startFixed)
		{
			_startAlphas = new float[_materials.Length];
			for (int i = 0; i < _startAlphas.Length; i++)
			{
				_startAlphas[i] = _fixedStartAlpha;
			}
			return;
		}
		CollectMaterials();
		float goal = GetAlpha(0f);
		_startAlphas = new float[_materials.Length];
		_endAlphas = new float[_materials.Length];
		for (int i = 0; i < _materials.Length; i++)
		{
			_startAlphas[i] = _materials[i].color.a;
			_endAlphas[i] = goal;
		}
	}

	void ApplyTween(float eased)
	{
		switch (_kind)
		{
			case Kind.Move:
				if (_pathPoints != null)
				{
					SetPosition(PointOnPath(_pathPoints, eased));
				}
				else
				{
					SetPosition(_startVector + (_endVector - _startVector) * eased);
				}
				LookAtTarget();
				break;
			case Kind.Scale:
				transform.localScale = _startVector + (_endVector - _startVector) * eased;
				break;
			case Kind.Rotate:
				{
					Vector3 euler = _startVector + (_endVector - _startVector) * eased;
					if (_isLocal)
					{
						transform.localEulerAngles = euler;
					}
					else
					{
						transform.eulerAngles = euler;
					}
					break;
				}
			case Kind.Fade:
				for (int i = 0; i < _materials.Length; i++)
				{
					if (_materials[i] != null)
					{
						SetAlpha(_materials[i], _startAlphas[i] + (_endAlphas[i] - _startAlphas[i]) * eased);
					}
				}
				break;
			case Kind.Value:
				_currentValue = _startValue + (_endValue - _startValue) * eased;
				break;
			case Kind.CameraFade:
				if (_cover != null)
				{
					_cover.alpha = _startAlphas[0] + (_endAlphas[0] - _startAlphas[0]) * eased;
				}
				break;
		}
	}

	void LookAtTarget()
	{
		object look = _args["looktarget"];
		Vector3 point;
		if (look is Transform)
		{
			Transform t = (Transform)look;
			if (t == null)
			{
				return;
			}
			point = t.position;
		}
		else if (look is Vector3)
		{
			point = (Vector3)look;
		}
		else
		{
			return;
		}
		Vector3 direction = point - transform.position;
		if (direction.sqrMagnitude < 1e-8f)
		{
			return;
		}
		Quaternion wanted = Quaternion.LookRotation(direction);
		if (_lookTime > 0f)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, wanted, Mathf.Clamp01(Time.deltaTime / _lookTime));
		}
		else
		{
			transform.rotation = wanted;
		}
	}

	void SendUpdate()
	{
		if (!_args.ContainsKey("onupdate"))
		{
			return;
		}
		object param = _kind == Kind.Value ? (object)_currentValue : _args["onupdateparams"];
		SendCallback("onupdate", "onupdatetarget", param);
	}

	void FinishTween()
	{
		HaltTween();
		if (_args.ContainsKey("oncomplete"))
		{
			SendCallback("oncomplete", "oncompletetarget", _args["oncompleteparams"]);
		}
	}

	void SendCallback(string methodKey, string targetKey, object param)
	{
		string method = _args[methodKey] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject receiver = _args.ContainsKey(targetKey) ? _args[targetKey] as GameObject : gameObject;
		if (receiver == null)
		{
			return;
		}
		if (param == null)
		{
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	void HaltTween()
	{
		_finished = true;
		Destroy(this);
	}

	// ---------------------------------------------------------------- helpers

	void SetPosition(Vector3 position)
	{
		if (_isLocal)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
	}

	/// <summary>The value of a vector option (Vector3 or Transform) with "x", "y", "z" laid over it.</summary>
	Vector3 ResolveVector(Vector3 current, string key)
	{
		Vector3 result = current;
		object value = _args[key];
		if (value is Vector3)
		{
			result = (Vector3)value;
		}
		else if (value is Transform)
		{
			Transform t = (Transform)value;
			if (key == "scale")
			{
				result = t.localScale;
			}
			else
			{
				result = _isLocal ? t.localPosition : t.position;
			}
		}
		result.x = GetFloat("x", result.x);
		result.y = GetFloat("y", result.y);
		result.z = GetFloat("z", result.z);
		return result;
	}

	Vector3[] GetPath()
	{
		object value = _args["path"];
		if (value is Vector3[])
		{
			return (Vector3[])value;
		}
		Transform[] transforms = value as Transform[];
		if (transforms != null)
		{
			Vector3[] points = new Vector3[transforms.Length];
			for (int i = 0; i < transforms.Length; i++)
			{
				points[i] = transforms[i].position;
			}
			return points;
		}
		return null;
	}

	void CollectMaterials()
	{
		List<Material> found = new List<Material>();
		Renderer[] renderers = GetBool("includechildren", true)
			? GetComponentsInChildren<Renderer>()
			: GetComponents<Renderer>();
		foreach (Renderer r in renderers)
		{
			foreach (Material m in r.materials)
			{
				if (m != null)
				{
					found.Add(m);
				}
			}
		}
		_materials = found.ToArray();
	}

	static void SetAlpha(Material material, float alpha)
	{
		Color c = material.color;
		c.a = alpha;
		material.color = c;
	}

	float GetAlpha(float fallback)
	{
		if (_args.ContainsKey("alpha"))
		{
			return GetFloat("alpha", fallback);
		}
		return GetFloat("amount", fallback);
	}

	float GetFloat(string key, float fallback)
	{
		object value = _args[key];
		if (value == null)
		{
			return fallback;
		}
		try
		{
			return Convert.ToSingle(value);
		}
		catch (Exception)
		{
			return fallback;
		}
	}

	bool GetBool(string key, bool fallback)
	{
		object value = _args[key];
		return value is bool ? (bool)value : fallback;
	}

	EaseType GetEase()
	{
		object value = _args["easetype"];
		if (value is EaseType)
		{
			return (EaseType)value;
		}
		EaseType parsed;
		if (value is string && Enum.TryParse((string)value, true, out parsed))
		{
			return parsed;
		}
		return DefaultEase;
	}

	/// <summary>Signed difference from one angle to another, in -180..180.</summary>
	static float ShortAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
		{
			d -= 360f;
		}
		else if (d < -180f)
		{
			d += 360f;
		}
		return d;
	}

	/// <summary>A point on a Catmull-Rom curve through the points, t from 0 (first) to 1 (last).</summary>
	static Vector3 PointOnPath(Vector3[] points, float t)
	{
		if (points.Length == 1)
		{
			return points[0];
		}
		int segments = points.Length - 1;
		float scaled = Mathf.Clamp(t, 0f, 1f) * segments;
		int i = Mathf.Min((int)scaled, segments - 1);
		float u = scaled - i;
		Vector3 p1 = points[i];
		Vector3 p2 = points[i + 1];
		Vector3 p0 = i > 0 ? points[i - 1] : p1 + (p1 - p2);
		Vector3 p3 = i + 2 < points.Length ? points[i + 2] : p2 + (p2 - p1);
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}

	static float Evaluate(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.spring:
				{
					// A damped swing that overshoots the goal and settles on it.
					float rest = 1f - t;
					return 1f - rest * rest * rest * (float)Math.Cos(t * 3f * Math.PI);
				}
			default:
				return t;
		}
	}

	/// <summary>The full-screen cover of the camera fade: a texture's colour and an alpha; nothing is drawn.</summary>
	sealed class CameraFadeCover : MonoBehaviour
	{
		public Texture2D texture;
		public Color color = Color.black;
		public float alpha;
	}
}
