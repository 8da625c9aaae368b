/*
 * Evaluates a Catmull-Rom spline through knots either by raw parameter t or by s, a fraction of
 * the path's length. Awake runs CalculateCurve, which measures the path with chord sums and fills
 * a table mapping evenly spaced s values to t. Every method taking s reads that table through
 * GetT, so it needs CalculateCurve to have run first. Awake also registers the path by PathName in
 * the static paths table, and the gizmo callbacks draw it.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Galmevia/CRPath")]
public class CRPath : MonoBehaviour
{

	public bool closedLoop = false;

	public float pathLength;
	[System.NonSerialized]
	public float[] reparameterisedTable;

	public bool initialized;

	public string pathName = string.Empty;

	public int knotCount;
	/// <summary>
	/// Used as world positions, ignoring the transform. Each section reads four consecutive knots
	/// and the curve runs between the middle two, so the end knots only shape the ends and at least
	/// four knots are required.
	/// </summary>
	public Vector3[] knots = new Vector3[] {
		Vector3.up * 4 - Vector3.right * 4,
		Vector3.up * 4,
		Vector3.up * 10 + Vector3.right * 4,
		Vector3.up * 10 + Vector3.right * 8
	};
	/// <summary>
	/// Read at index 1 + section, so entry i labels the section starting at knot i.
	/// </summary>
	public string[] knotMetadata = new string[] { string.Empty, "Start", string.Empty, string.Empty };
	public int arcLengthResolution = 50;
	public int reparameteriseResolution = 200;
	public int reparameteriseIterations = 30;
	public bool planar = true;
	public Vector3 editorPosition;
	public bool lockToTransform = true;

	public string PathName
	{

		get{
			// An empty pathName falls back to the GameObject name, which is also the key in paths.
			return pathName == string.Empty ? gameObject.name : pathName;
		}
	}

	void Awake()
	{
		// Cleared so CalculateCurve allocates the table at the current reparameteriseResolution.
		reparameterisedTable = null;
		CalculateCurve();


		// A duplicate name is only logged; the first path registered under it keeps the entry.
		if (paths.ContainsKey(PathName))
		{
			Debug.LogError("Path name already exists: " + PathName);
		}
		else
		{
			paths.Add(PathName, this);
		}

	}

	void OnDestroy()
	{
		// remove from paths table for editor, unless a path of the same name holds the entry
		if (paths.ContainsKey(PathName) && paths[PathName] == this)
		{
			paths.Remove(PathName);
		}
	}



	public Color pathColor = Color.cyan;
	public int drawResolution = 50;

	void OnDrawGizmosSelected()
	{
		DrawPath(true);
	}

	void OnDrawGizmos()
	{
		DrawPath();
	}

	private void DrawPath(bool differentials = false)
	{
		float pLength = drawResolution;
		Vector3 prevPt = GetPoint(0);

		for (float i = 1; i <= pLength; i += 1)
		{
			float parameter = i / pLength;
			Vector3 currPt = GetPoint(parameter);
			Gizmos.color = pathColor;
			Gizmos.DrawLine(prevPt, currPt);

			if (differentials)
			{
				if (displayVelocity)
				{
					Gizmos.color = Color.blue;
					Gizmos.DrawLine(currPt, currPt + GetVelocity(parameter));
				}

				if (displayAccleration)
				{
					Gizmos.color = Color.yellow;
					Gizmos.DrawLine(currPt, currPt + GetAcceleration(parameter));
				}
			}

			prevPt = currPt;
		}

		if (!closedLoop)
		{
			Gizmos.color = Color.grey;

			Gizmos.DrawLine(knots[0], knots[1]);
			// Grey lines join each unused end knot to the curve's nearest endpoint.
			Gizmos.DrawLine(knots[(knots.Length - 3) + 1], knots[(knots.Length - 3) + 2]);


		}
	}

		public string GetMetadata(float t)
		{
			int numSections = knots.Length - 3;
			int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);

			return knotMetadata[1 + currPt];
		}

		//Second method to get the knot index (1 to N)
		public int GetKnot(float t)
		{
			int numSections = knots.Length - 3;
			return 1 + Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		}
	
		public string GetMetadataD(float s)
		{
			float param = GetT(s);
			return GetMetadata(param);
		}

		public int GetKnotD(float s)
		{
			float param = GetT(s);
			return GetKnot(param);
		}

	/// <summary>
	/// Evaluates a Catmull-Rom spline through the knots.
	/// This function lets us find the XYZ location of a point on the path given a
	/// parameter t between 0 and 1, where 0 is the beginning and 1 is the end.
	/// </summary>
	/// <param name="t"></param>
	/// <returns></returns>
	public Vector3 GetPoint(float t)
	{
		t = Mathf.Clamp01(t);
		int numSections = knots.Length - 3;
		float tSec = numSections;
		// With 6 knots (3 sections), t = 0.5 gives section 1 at local t 0.5; t = 1 is capped to
		// section 2 at local t 1, which lands on knot 4.
		int currPt = Mathf.Min(Mathf.FloorToInt(t * tSec), numSections - 1);
		t = t * tSec - currPt;

		Vector3 a = knots[currPt];
		Vector3 b = knots[currPt + 1];
		Vector3 c = knots[currPt + 2];
		Vector3 d = knots[currPt + 3];

		// At local t 0 this returns b and at local t 1 it returns c.
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (t * t * t) + (2f * a - 5f * b + 4f * c - d) * (t * t) + (-a + c) * t + 2f * b);
	}

	public Vector3 GetVelocity(float t)
	{
		t = Mathf.Clamp01(t);
		int numSections = knots.Length - 3;
		float tSec = numSections;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * tSec), numSections - 1);

		t = t * tSec - currPt;

		Vector3 a = knots[currPt];
		Vector3 b = knots[currPt + 1];
		Vector3 c = knots[currPt + 2];
		Vector3 d = knots[currPt + 3];

		// Derivative with respect to the section's local t, not the overall t.
		return 1.5f * (-a + 3f * b - 3f * c + d) * (t * t) + (2f * a - 5f * b + 4f * c - d) * t + 0.5f * c - 0.5f * a;
	}

	public Vector3 GetAcceleration(float t)
	{
		t = Mathf.Clamp01(t);
		int numSections = knots.Length - 3;
		float tSec = numSections;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * tSec), numSections - 1);

		t = t * tSec - currPt;

		Vector3 a = knots[currPt];
		Vector3 b = knots[currPt + 1];
		Vector3 c = knots[currPt + 2];
		Vector3 d = knots[currPt + 3];

		return 2 * a - 5 * b + 4 * c - d + 3 * (-a + 3 * b - 3 * c + d) * t;
	}

	public Vector3 GetHeading(float t)
	{
		Vector3 vel = GetVelocity(t);
		return vel.normalized;
	}

	//    Given a fraction s (0 to 1) of the total length of the curve, this function returns the point
	public Vector3 GetPointD(float s)
	{
		float param = GetT(s);
		return GetPoint(param);
	}

	public Vector3 GetVelocityD(float s)
	{
		float param = GetT(s);
		return GetVelocity(param);
	}

	public Vector3 GetAccelerationD(float s)
	{
		float param = GetT(s);
		return GetAcceleration(param);
	}

	public Vector3 GetHeadingD(float s)
	{
		Vector3 vel = GetVelocity(GetT(s));
		return vel.normalized;
	}

	/// <summary>
	/// Sums arcLengthResolution chords from t = 0 to t = s, so s here is the raw parameter and the
	/// result can only undercount the true length.
	/// </summary>
	public float GetArcLength(float s)
	{
		float arcres = arcLengthResolution;
		float length = 0.0f;

		Vector3 prevPoint = GetPoint(0);
		for (float i = 1; i <= arcres; i += 1)
		{
			float del = i * s / arcres;
			Vector3 currPos = GetPoint(del);
			length += Vector3.Distance(currPos, prevPoint);
			prevPoint = currPos;
		}
		return length;
	}

	public float GetT(float s)
	{

		s = Mathf.Clamp01(s);
		float newValue = s * reparameteriseResolution;
		int newT = Mathf.FloorToInt(newValue);
		float firstVal;
		float secondVal;
		// s = 1 has no next entry, so it returns 1. Otherwise it interpolates: with resolution
		// 200, s = 0.3037 gives 60.74, a blend of entries 60 and 61 at 0.74.
		if (newT != reparameteriseResolution)
		{
			firstVal = reparameterisedTable[newT];
			secondVal = reparameterisedTable[newT + 1];
		}
		else
		{
			return 1f;
		}
		return firstVal + (secondVal - firstVal) * (newValue - newT);
	}

	private float GetReparametrizedT(float s)
	{
		float lengthError = 0f;

		float t = s;
		s *= pathLength;

		// Iterate to find reparameterized t value 
		for (var i = reparameteriseIterations; i > 0; i--)
		{
			lengthError = GetArcLength(t) - s;
			if (Mathf.Abs(lengthError) < 0.02f)
			{
				return t;
			}
			Vector3 vel = GetVelocity(t);
			// Newton-style step: the error over the speed, divided by the pass number 1, 2, 3 so
			// later steps shrink; the tolerance above is 0.02 world units.
			t -= lengthError / vel.magnitude / (reparameteriseIterations - i + 1);
			t = Mathf.Clamp01(t);
		}

		Debug.LogWarning(PathName + " - Excessive iterations. Final distance error: " + lengthError + " >>> Increase Reparameterise Iterations or adjust control points or curve");
		return t;

	}

	public void CalculateCurve()
	{
		if (reparameterisedTable == null)
		{
			reparameterisedTable = new float[reparameteriseResolution + 1];
		}

		// Set first, because GetReparametrizedT scales each s by pathLength.
		pathLength = GetArcLength(1);
		float first = 0.0f;
		int i = 0;
		while (i <= reparameteriseResolution)
		{
			float x = first / reparameteriseResolution;
			// With the defaults this is 201 solves of up to 30 passes, each measuring 50 chords.
			reparameterisedTable[i] = GetReparametrizedT(x);
			++i;
			++first;
		}
	}

	public static CRPath GetPath(string name)
	{
		CRPath p = CRPath.paths[name];
		if (!p)
		{
			Debug.LogError("Path does not exist: " + name);
		}
		return p;
	}

	#region editor attributes

	public static Dictionary<string, CRPath> paths = new Dictionary<string, CRPath>();

	public static bool displayVelocity = false;
	public static bool displayAccleration = false;

	#endregion

}
