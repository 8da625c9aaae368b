// Stand-in for the iTween Visual Path Editor's iTweenPath: a named list of nodes, looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static readonly Dictionary<string, iTweenPath> _paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		if (pathName != null)
		{
			_paths[pathName.ToLowerInvariant()] = this;
		}
	}

	void OnDestroy()
	{
		if (pathName == null)
		{
			return;
		}
		iTweenPath registered;
		string key = pathName.ToLowerInvariant();
		if (_paths.TryGetValue(key, out registered) && ReferenceEquals(registered, this))
		{
			_paths.Remove(key);
		}
	}

	/// <summary>A copy of the nodes of the path registered under that name (any case), or null.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		if (requestedName == null)
		{
			return null;
		}
		iTweenPath path;
		if (_paths.TryGetValue(requestedName.ToLowerInvariant(), out path) && path != null)
		{
			return path.nodes.ToArray();
		}
		Debug.LogWarning("iTweenPath: no path named \"" + requestedName + "\" is registered");
		return null;
	}
}
