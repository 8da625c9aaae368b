// Stand-in for Unity's physics, plain: rigidbodies move by their velocity each fixed step, triggers and contacts come from overlapping collider bounds, raycasts test collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class PhysicMaterial : Object
	{
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }

		public Vector3 normal { get; internal set; }

		public float distance { get; internal set; }

		public Collider collider { get; internal set; }

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }

		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }

		public ContactPoint[] contacts { get; internal set; }

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider.attachedRigidbody; }
		}
	}

	public class Rigidbody : Component
	{
		Vector3 _force;

		public Vector3 velocity { get; set; }

		public Vector3 angularVelocity { get; set; }

		public float drag { get; set; }

		public float angularDrag { get; set; } = 0.05f;

		public float mass { get; set; } = 1f;

		public bool useGravity { get; set; } = true;

		public bool isKinematic { get; set; }

		public RigidbodyConstraints constraints { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			Physics.Bodies.Add(this);
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					_force += force / mass;
					break;
				case ForceMode.Acceleration:
					_force += force;
					break;
				case ForceMode.Impulse:
					velocity += force / mass;
					break;
				case ForceMode.VelocityChange:
					velocity += force;
					break;
			}
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius)
			{
				return;
			}
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = (dist > 0f ? d / dist : Vector3.up) + Vector3.up * upwardsModifier;
			// Applied as an impulse, where Unity's four-argument AddExplosionForce uses
			// ForceMode.Force; the upwards modifier is also added to the direction here, whereas
			// Unity treats the explosion as centred that far below its real position when it works
			// out the direction.
			AddForce(dir.normalized * explosionForce * falloff, ForceMode.Impulse);
		}

		public void MovePosition(Vector3 position)
		{
			// Sets the transform at once, while Unity moves the body during the next physics step.
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		/// <summary>Moves the body and changes its velocity, except along the axes its constraints freeze.</summary>
		internal void Shift(Vector3 move, Vector3 dv)
		{
			Vector3 free = new Vector3((constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : 1f,
				(constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : 1f,
				(constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : 1f);
			transform.position += Vector3.Scale(move, free);
			velocity += Vector3.Scale(dv, free);
		}

		internal void Step(float dt)
		{
			if (isKinematic)
			{
				_force = Vector3.zero;
				return;
			}
			Vector3 v = velocity + (_force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			_force = Vector3.zero;
			v *= Mathf.Clamp01(1f - drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
			{
				v.x = 0f;
			}
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
			{
				v.y = 0f;
			}
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
			{
				v.z = 0f;
			}
			velocity = v;
			transform.position += v * dt;
			Vector3 w = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
			angularVelocity = w;
			// Any single frozen rotation axis stops all turning here, where Unity freezes rotation
			// axis by axis.
			if ((constraints & RigidbodyConstraints.FreezeRotation) == 0 && w.sqrMagnitude > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		public PhysicMaterial sharedMaterial { get; set; }

		public PhysicMaterial material { get; set; }

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			Physics.Colliders.Add(this);
		}

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>World bounds of the local box the collider covers.</summary>
		public Bounds bounds
		{
			get
			{
				LocalBox(out Vector3 center, out Vector3 size);
				Vector3 e = size * 0.5f;
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				}
				return b;
			}
		}

		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		internal bool Live
		{
			get { return !_destroyed && enabled && gameObject.activeInHierarchy && !gameObject.IsPrefab; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = Vector3.one * radius * 2f;
		}
	}

	/// <summary>
	/// The mesh is ignored: this collider gets the base unit box around its transform, unlike
	/// Unity, whose bounds follow sharedMesh.
	/// </summary>
	public class MeshCollider : Collider
	{
		public bool convex { get; set; }

		public Mesh sharedMesh { get; set; }
	}

	public static class Physics
	{
		internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();
		internal static readonly List<Collider> Colliders = new List<Collider>();
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders.ToList())
			{
				if (!c.Live || ((1 << c.gameObject.layer) & layerMask) == 0)
				{
					continue;
				}
				if (HitBox(c.bounds, origin, dir, out float t, out Vector3 normal) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
				}
			}
			return found;
		}

		/// <summary>
		/// A ray that starts inside the box hits it at distance 0 with a zero normal, whereas
		/// Unity's raycasts do not detect colliders that contain the ray's origin.
		/// </summary>
		static bool HitBox(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < b.min[i] || o[i] > b.max[i])
					{
						t = 0f;
						return false;
					}
					continue;
				}
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
				if (near > tmin)
				{
					tmin = near;
					normal = Vector3.zero;
					normal[i] = d[i] > 0f ? -1f : 1f;
				}
				tmax = Mathf.Min(tmax, far);
				if (tmin > tmax)
				{
					t = 0f;
					return false;
				}
			}
			t = tmin;
			return true;
		}

		internal static void Simulate(float dt)
		{
			Bodies.RemoveAll(b => b._destroyed);
			Colliders.RemoveAll(c => c._destroyed);
			foreach (Rigidbody body in Bodies.ToList())
			{
				if (!body._destroyed && body.gameObject.activeInHierarchy && !body.gameObject.IsPrefab)
				{
					body.Step(dt);
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			List<Collider> live = Colliders.Where(c => c.Live).ToList();
			var boxes = live.Select(c => c.bounds).ToList();
			var bodies = live.Select(c => c.attachedRigidbody).ToList();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (bodies[i] == null && bodies[j] == null)
					{
						continue;
					}
					if (boxes[i].Intersects(boxes[j]) && bodies[i] != bodies[j])
					{
						now.Add((a, b));
					}
				}
			}
			foreach (var pair in now)
			{
				// Collision messages go out here for any overlapping solid pair with at least one
				// body, including kinematic against kinematic or kinematic against a collider with
				// no body, pairs for which Unity sends no collision messages.
				if (!pair.Item1.isTrigger && !pair.Item2.isTrigger)
				{
					Push(pair.Item1, pair.Item2);
				}
				Report(pair.Item1, pair.Item2, _touching.Contains(pair) ? "Stay" : "Enter");
			}
			foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
			{
				// As in Unity 5, a collider destroyed, disabled or deactivated leaves without an exit message.
				if (pair.Item1.Live && pair.Item2.Live)
				{
					Report(pair.Item1, pair.Item2, "Exit");
				}
			}
			_touching = now;
		}

		/// <summary>
		/// Forgets what the deactivated colliders of an object's hierarchy were touching, so that when they come back
		/// (even within the same frame) their overlaps start afresh with an enter message, as Unity's do.
		/// </summary>
		internal static void Forget(GameObject go)
		{
			_touching.RemoveWhere(p => (!p.Item1.Live && p.Item1.transform.IsChildOf(go.transform)) || (!p.Item2.Live && p.Item2.transform.IsChildOf(go.transform)));
		}

		/// <summary>
		/// Two bodies whose solid colliders overlap are pushed apart along the axis of least overlap, the lighter the
		/// further; they then share one speed along that axis, as an inelastic contact does. Colliders with no body
		/// (scenery) block nothing.
		/// </summary>
		static void Push(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
			if (ra == null || rb == null || (!da && !db))
			{
				return;
			}
			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 depth = Vector3.Min(ba.max, bb.max) - Vector3.Max(ba.min, bb.min);
			int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
			Vector3 n = Vector3.zero;
			n[axis] = ba.center[axis] < bb.center[axis] ? -1f : 1f;
			float wa = da ? (db ? rb.mass / (ra.mass + rb.mass) : 1f) : 0f;
			Vector3 va = ra == null ? Vector3.zero : ra.velocity, vb = rb == null ? Vector3.zero : rb.velocity;
			float an = Vector3.Dot(va, n), bn = Vector3.Dot(vb, n);
			float common = da && db ? (ra.mass * an + rb.mass * bn) / (ra.mass + rb.mass) : da ? bn : an;
			if (da)
			{
				ra.Shift(n * depth[axis] * wa, an < bn ? n * (common - an) : Vector3.zero);
			}
			if (db)
			{
				rb.Shift(-n * depth[axis] * (1f - wa), an < bn ? n * (common - bn) : Vector3.zero);
			}
		}

		static void Report(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Send(a, b, "OnTrigger" + phase, b);
				Send(b, a, "OnTrigger" + phase, a);
			}
			else
			{
				Send(a, b, "OnCollision" + phase, Contact(b, a));
				Send(b, a, "OnCollision" + phase, Contact(a, b));
			}
		}

		static Collision Contact(Collider other, Collider self)
		{
			Vector3 n = self.bounds.center - other.bounds.center;
			// The contact point is left at the origin and only the normal, from centre to centre,
			// is filled in, where Unity reports where the colliders touch.
			return new Collision
			{
				collider = other,
				contacts = new[] { new ContactPoint { normal = n.sqrMagnitude > 0f ? n.normalized : Vector3.up } }
			};
		}

		static void Send(Collider self, Collider other, string message, object arg)
		{
			if (self._destroyed || !self.gameObject.activeInHierarchy)
			{
				return;
			}
			Engine.SendToObject(self.gameObject, message, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
			{
				Engine.SendToObject(body.gameObject, message, arg);
			}
		}

		internal static void Reset()
		{
			Bodies.Clear();
			Colliders.Clear();
			_touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
