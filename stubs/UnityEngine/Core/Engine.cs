// Stand-in for Unity's player loop, not Unity's API: the host-only side of the stand-in engine (frames, scenes, prefabs, lifecycle, reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the stand-in engine the way Unity's player does: the lifecycle messages in Unity's order, coroutines,
	/// Invoke, deferred Destroy and scene loads. Used by the host program and the tests only.
	/// </summary>
	public static class Engine
	{
		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Repeat;
		}

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Behaviour> _behaviours = new List<Behaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> _timedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly List<GameObject> _pendingAwake = new List<GameObject>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static int _suspended;
		static string _pendingScene;
		static AsyncOperation _pendingOperation;
		static double _fixedTime;

		/// <summary>Seconds of game time one frame lasts (before Time.timeScale).</summary>
		public static float FrameTime = 0.02f;

		/// <summary>Every log line, warning and error since the last Reset.</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Errors and exceptions logged since the last Reset.</summary>
		public static readonly List<string> Errors = new List<string>();

		/// <summary>Called for each log line (the host prints them).</summary>
		public static Action<LogType, string> LogHandler;

		/// <summary>Called with the name of each scene that has been loaded.</summary>
		public static Action<string> SceneLoaded;

		/// <summary>The language the device reports (Application.systemLanguage).</summary>
		public static SystemLanguage Language
		{
			get { return Application.systemLanguage; }
			set { Application.systemLanguage = value; }
		}

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		public static string LoadedScene { get; private set; } = "";

		/// <summary>Registers what a scene holds: the builder makes its objects when the scene loads.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			_scenes[name] = builder;
		}

		/// <summary>Makes objects with no lifecycle run until the builder ends, then wakes them as a scene load does.</summary>
		public static void Layout(Action builder)
		{
			Suspend();
			try
			{
				builder();
			}
			finally
			{
				Resume();
			}
		}

		/// <summary>Keeps a GameObject out of the scene as a prefab: no lifecycle, not found by Find. Mark it inside Layout.</summary>
		public static GameObject MarkPrefab(GameObject go)
		{
			go._prefab = true;
			go._dontDestroy = true;
			return go;
		}

		/// <summary>Loads a scene now, as the player loads the first scene.</summary>
		public static void LoadScene(string name)
		{
			if (!_scenes.TryGetValue(name, out Action builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject go in _objects.Where(g => g.transform.parent == null && !g._dontDestroy && !g._destroyed).ToList())
			{
				DestroyNow(go);
			}
			LoadedScene = name;
			Time.timeSinceLevelLoad = 0f;
			Layout(builder);
			SceneLoaded?.Invoke(name);
		}

		internal static void RequestScene(string name, AsyncOperation op)
		{
			_pendingScene = name;
			_pendingOperation = op;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			// Every frame lasts exactly FrameTime of unscaled time, so deltaTime, unscaledTime and
			// realtimeSinceStartup move by fixed steps, where Unity measures real, varying frame
			// times.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.BeginFrame();
			RunStarts();
			while (_fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5)
			{
				float frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.deltaTime = frameDelta;
				_fixedTime += Time.fixedDeltaTime;
				Time.fixedTime = (float)_fixedTime;
			}
			RunStarts();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			foreach (Camera cam in _behaviours.OfType<Camera>().Where(Runs).ToList())
			{
				Camera.current = cam;
				// Visibility is judged from the object's pivot point alone through Camera.Sees,
				// while Unity culls by the renderer's bounds, so a large object whose pivot is off
				// screen gets no call here.
				Broadcast("OnWillRenderObject", b =>
				{
					Renderer r = b.GetComponent<Renderer>();
					return r != null && r.enabled && cam.Sees(b.transform.position);
				});
			}
			Camera.current = null;
			// Sent once a frame to each behaviour on an object with a Camera, even a disabled one;
			// Unity sends it only after that camera has rendered.
			Broadcast("OnPostRender", b => b.GetComponent<Camera>() != null);
			// OnGUI runs once a frame here with no events, where Unity calls it at least twice a
			// frame, once per GUI event.
			Broadcast("OnGUI");
			Input.EndFrame();
			foreach (var pair in _timedDestroy.Where(p => p.Key <= Time.time).ToList())
			{
				_timedDestroy.Remove(pair);
				_toDestroy.Add(pair.Value);
			}
			// Destruction takes effect after OnGUI, so an object destroyed in Update still gets
			// this frame's render and GUI calls; Unity destroys it before rendering.
			while (_toDestroy.Count > 0)
			{
				List<Object> list = _toDestroy.ToList();
				_toDestroy.Clear();
				foreach (Object o in list)
				{
					DestroyNow(o);
				}
			}
			_behaviours.RemoveAll(b => b._destroyed);
			_coroutines.RemoveAll(c => c.Done);
			if (_pendingScene != null)
			{
				string scene = _pendingScene;
				AsyncOperation op = _pendingOperation;
				_pendingScene = null;
				_pendingOperation = null;
				// A scene asked for with LoadLevelAsync is loaded at the end of the same frame and
				// its operation marked done, where Unity takes one or more frames; RequestScene
				// keeps only the latest request, so an earlier one from the same frame is dropped.
				LoadScene(scene);
				if (op != null)
				{
					op.isDone = true;
				}
			}
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Step();
			}
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames(Mathf.CeilToInt(seconds / FrameTime - 1e-4f));
		}

		/// <summary>Forgets every object, scene, input and time, as a new start of the player.</summary>
		public static void Reset()
		{
			// The scene is unloaded as a load does; objects kept across loads only end with the old start, so the
			// statics their OnDestroy sets (e.g. "destroyed, never recreate") do not leak into the new start.
			foreach (GameObject go in _objects.Where(g => g.transform.parent == null && !g._dontDestroy).ToList())
			{
				DestroyNow(go);
			}
			foreach (GameObject go in _objects.ToList())
			{
				go._destroyed = true;
				foreach (Component c in go.Components)
				{
					c._destroyed = true;
				}
			}
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_toDestroy.Clear();
			_timedDestroy.Clear();
			_pendingAwake.Clear();
			_scenes.Clear();
			_suspended = 0;
			_pendingScene = null;
			_pendingOperation = null;
			_fixedTime = 0;
			LoadedScene = "";
			QuitRequested = false;
			Log.Clear();
			Errors.Clear();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reload();
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return _objects.Where(g => !g._destroyed && !g.IsPrefab).ToList();
		}

		internal static void Register(GameObject go)
		{
			_objects.Add(go);
		}

		internal static void Suspend()
		{
			_suspended++;
		}

		internal static void Resume()
		{
			if (--_suspended > 0)
			{
				return;
			}
			List<GameObject> pending = _pendingAwake.ToList();
			_pendingAwake.Clear();
			foreach (GameObject go in pending)
			{
				Awaken(go);
			}
		}

		/// <summary>Gives Awake and OnEnable to the behaviours of an object's hierarchy that became active.</summary>
		internal static void Awaken(GameObject go)
		{
			if (_suspended > 0)
			{
				if (!_pendingAwake.Contains(go))
				{
					_pendingAwake.Add(go);
				}
				return;
			}
			if (go._destroyed || go.IsPrefab)
			{
				return;
			}
			foreach (Behaviour b in go.transform.GetComponentsInChildren<Behaviour>(true))
			{
				Wake(b);
			}
		}

		static void Wake(Behaviour b)
		{
			if (b._destroyed || !b.gameObject.activeInHierarchy || b.gameObject.IsPrefab)
			{
				return;
			}
			if (!b._awoken)
			{
				b._awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b._enabled && !b._onEnabled && !b._destroyed && b.gameObject.activeInHierarchy)
			{
				b._onEnabled = true;
				Call(b, "OnEnable", null, false);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is Behaviour b)
			{
				_behaviours.Add(b);
				Awaken(c.gameObject);
			}
		}

		internal static void ActivityChanged(GameObject go)
		{
			if (go.IsPrefab)
			{
				return;
			}
			foreach (Behaviour b in go.transform.GetComponentsInChildren<Behaviour>(true))
			{
				if (b.gameObject.activeInHierarchy)
				{
					Wake(b);
				}
				else
				{
					if (b._onEnabled)
					{
						b._onEnabled = false;
						Call(b, "OnDisable", null, false);
					}
					if (b is MonoBehaviour m)
					{
						StopCoroutines(m);
					}
				}
			}
			Physics.Forget(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b._awoken || b._destroyed || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b._enabled && !b._onEnabled)
			{
				b._onEnabled = true;
				Call(b, "OnEnable", null, false);
			}
			else if (!b._enabled && b._onEnabled)
			{
				b._onEnabled = false;
				Call(b, "OnDisable", null, false);
			}
		}

		static bool Runs(Behaviour b)
		{
			return !b._destroyed && b._enabled && b._awoken && b.gameObject.activeInHierarchy;
		}

		static void RunStarts()
		{
			foreach (Behaviour b in _behaviours.ToList())
			{
				if (!b._started && Runs(b))
				{
					b._started = true;
					Call(b, "Start", null, false);
				}
			}
		}

		static void Broadcast(string message, Func<Behaviour, bool> filter = null)
		{
			foreach (Behaviour b in _behaviours.ToList())
			{
				if (b._started && Runs(b) && Find(b.GetType(), message) != null && (filter == null || filter(b)))
				{
					Call(b, message, null, false);
				}
			}
		}

		/// <summary>
		/// Sends a message to the behaviours on one object (physics callbacks); as in Unity, disabled ones get it too,
		/// so they can enable themselves in response.
		/// </summary>
		internal static void SendToObject(GameObject go, string message, object arg)
		{
			foreach (Component c in go.Components.ToList())
			{
				if (c is Behaviour b && !b._destroyed && b._awoken && b.gameObject.activeInHierarchy)
				{
					Call(b, message, arg, true);
				}
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					.OrderBy(m => m.GetParameters().Length)
					.FirstOrDefault();
				if (found != null)
				{
					break;
				}
			}
			_methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a message method by name; false when the object has none.</summary>
		internal static bool Call(Component target, string name, object arg, bool withArg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				return false;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg };
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
			{
				try
				{
					args[0] = Convert.ChangeType(arg, ps[0].ParameterType);
				}
				catch (Exception)
				{
					Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter does not match");
					return true;
				}
			}
			else if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
			{
				args[0] = Activator.CreateInstance(ps[0].ParameterType);
			}
			try
			{
				object result = m.Invoke(target, args);
				// Any message method that returns an IEnumerator is started as a coroutine, Update
				// and LateUpdate included, where Unity refuses those as coroutines with an error.
				if (result is IEnumerator routine && target is MonoBehaviour mb)
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { Owner = owner, Routine = routine };
			co.Stack.Push(routine);
			Advance(co);
			if (!co.Done)
			{
				_coroutines.Add(co);
			}
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.Waiting = null;
			co.WaitUntil = -1f;
			while (co.Stack.Count > 0)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Done = true;
					return;
				}
				if (!moved)
				{
					co.Stack.Pop();
					continue;
				}
				object y = top.Current;
				co.YieldFrame = Time.frameCount;
				switch (y)
				{
					case IEnumerator nested:
						co.Stack.Push(nested);
						continue;
					case WaitForSeconds w:
						co.WaitUntil = Time.time + w.Seconds;
						break;
					case Coroutine other:
						co.Waiting = other;
						break;
					case AsyncOperation op:
						co.Waiting = op;
						break;
				}
				return;
			}
			co.Done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToList())
			{
				if (co.Done)
				{
					continue;
				}
				if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy)
				{
					co.Done = true;
					continue;
				}
				bool ready;
				switch (co.Waiting)
				{
					case Coroutine other:
						ready = other.Done;
						break;
					case AsyncOperation op:
						ready = op.isDone;
						break;
					default:
						ready = co.WaitUntil >= 0f ? Time.time >= co.WaitUntil - 1e-5f : Time.frameCount > co.YieldFrame;
						break;
				}
				if (ready)
				{
					Advance(co);
					ResumeWaiting(co);
				}
			}
		}

		/// <summary>As in Unity, a coroutine that waits on another goes on in the frame the other ends.</summary>
		static void ResumeWaiting(Coroutine ended)
		{
			if (!ended.Done)
			{
				return;
			}
			foreach (Coroutine co in _coroutines.Where(c => !c.Done && c.Waiting == ended).ToList())
			{
				if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy)
				{
					co.Done = true;
					continue;
				}
				Advance(co);
				ResumeWaiting(co);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.Owner == owner)
			{
				routine.Done = true;
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines.Where(c => c.Owner == owner && c.Routine == routine))
			{
				co.Done = true;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in _coroutines.Where(c => c.Owner == owner))
			{
				co.Done = true;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in _invokes.ToList())
			{
				if (!_invokes.Contains(entry) || entry.Time > Time.time + 1e-5f)
				{
					continue;
				}
				if (entry.Owner._destroyed)
				{
					_invokes.Remove(entry);
					continue;
				}
				if (entry.Repeat >= 0f)
				{
					entry.Time += Math.Max(entry.Repeat, Time.deltaTime);
				}
				else
				{
					_invokes.Remove(entry);
				}
				if (!Call(entry.Owner, entry.Method, null, false))
				{
					Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f)
			{
				_timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			}
			else if (!_toDestroy.Contains(obj))
			{
				_toDestroy.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.Children.ToList())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.Components.ToList())
				{
					DestroyComponent(c);
				}
				if (go.transform.parent != null)
				{
					go.transform.parent.Children.Remove(go.transform);
				}
				go._destroyed = true;
				_objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.Components.Remove(c);
			}
			else if (!(obj is Transform))
			{
				obj._destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b._onEnabled)
				{
					b._onEnabled = false;
					Call(b, "OnDisable", null, false);
				}
				if (b._awoken)
				{
					Call(b, "OnDestroy", null, false);
				}
				if (b is MonoBehaviour m)
				{
					StopCoroutines(m);
					CancelInvoke(m, null);
				}
			}
			c._destroyed = true;
		}

		internal static void Write(LogType type, string message)
		{
			Log.Add(message);
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
			{
				Errors.Add(message);
			}
			LogHandler?.Invoke(type, message);
		}
	}
}
