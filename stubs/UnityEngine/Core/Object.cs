// Stand-in for Unity's UnityEngine.Object: name, instance id, Instantiate (hierarchy clone), Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _instanceId = ++_nextId;
		string _name = "";
		internal bool _destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _instanceId;
		}

		public override string ToString()
		{
			// GetType().Name drops the namespace, so a GameObject named Cube reads as "Cube
			// (GameObject)"; Unity includes the namespace, as in "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && _destroyed);
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj))
			{
				return;
			}
			// allowDestroyingAssets is ignored, so assets are destroyed as well; Unity refuses to
			// destroy an asset unless this argument is true.
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				// For an object that is not a root, this stub marks the whole root hierarchy;
				// Unity logs a warning that DontDestroyOnLoad only works for root GameObjects.
				go.transform.root.gameObject._dontDestroy = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					list.Add(go);
				}
				foreach (Component c in go.Components)
				{
					if (type.IsInstanceOfType(c))
					{
						list.Add(c);
					}
				}
			}
			// As in Unity, the array is of the type asked for, so "as FTObject[]" works on it.
			Object[] found = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(found);
			return found;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, null, null, parent);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, position, rotation, null);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				return CloneAsset(original);
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy;
			Engine.Suspend();
			try
			{
				copy = CopyHierarchy(sourceGo, map);
				foreach (var pair in map.ToList())
				{
					if (pair.Key is Component src && !(src is Transform))
					{
						CopyFields(src, (Component)pair.Value, map);
					}
				}
				copy.name = sourceGo.name + "(Clone)";
				if (parent != null)
				{
					copy.transform.SetParent(parent, false);
				}
				if (position.HasValue)
				{
					copy.transform.position = position.Value;
				}
				if (rotation.HasValue)
				{
					copy.transform.rotation = rotation.Value;
				}
			}
			finally
			{
				Engine.Resume();
			}
			Engine.Awaken(copy);
			return map.TryGetValue(original, out Object result) ? result : copy;
		}

		static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go._activeSelf = src._activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (src.transform is RectTransform srt)
			{
				srt.CopyTo((RectTransform)go.transform);
			}
			foreach (Component c in src.Components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component nc = go.AddComponent(c.GetType());
				if (c is Behaviour b)
				{
					((Behaviour)nc)._enabled = b._enabled;
				}
				map[c] = nc;
			}
			foreach (Transform child in src.transform.Children.ToList())
			{
				GameObject cc = CopyHierarchy(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)
						|| t.Assembly == typeof(Object).Assembly);
					if (!serialized || f.IsInitOnly || f.IsLiteral || !IsSerializable(f.FieldType))
					{
						continue;
					}
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
			{
				return false;
			}
			return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine") || t.Assembly == typeof(Object).Assembly;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				// A null value stays null in the copy; Unity's serializer instead fills a null
				// field with a new default instance when the field holds a serializable class, or
				// with an empty array or list when it holds an array or list.
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string s:
					return s;
				case Array a:
					{
						Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++)
						{
							na.SetValue(CopyValue(a.GetValue(i), map), i);
						}
						return na;
					}
				case IList l when value.GetType().IsGenericType:
					{
						IList nl = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in l)
						{
							nl.Add(CopyValue(item, map));
						}
						return nl;
					}
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Namespace == "UnityEngine"))
			{
				return value;
			}
			// The serializer fills a class that has no parameterless constructor without running one.
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, copy, map);
			return copy;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
