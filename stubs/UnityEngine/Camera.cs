// Stand-in for Unity's Camera and Screen: a perspective camera whose projections are worked out from its transform, field of view and the screen size; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// A perspective camera covering the whole screen. Screen points are pixels from the
	/// bottom-left corner; the camera looks along its transform's forward (local +z).
	/// </summary>
	public sealed class Camera : Behaviour
	{
		private const float NearClipPlane = 0.3f;

		private float _fieldOfView = 60f;
		private float _depth;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				foreach (GameObject candidate in tagged)
				{
					Camera camera = candidate.GetComponent<Camera>();
					if (camera != null && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		/// <summary>The camera rendering right now; null outside rendering (nothing renders here).</summary>
		public static Camera current { get; internal set; }

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView
		{
			get { return _fieldOfView; }
			set { _fieldOfView = value; }
		}

		/// <summary>The pre-Unity 5 name of fieldOfView.</summary>
		public float fov
		{
			get { return _fieldOfView; }
			set { _fieldOfView = value; }
		}

		public float depth
		{
			get { return _depth; }
			set { _depth = value; }
		}

		/// <summary>The ray from the near plane through a screen point (z ignored), in world space.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tanHalf = Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = Aspect();
			Vector3 local = new Vector3(
				(position.x / Screen.width * 2f - 1f) * tanHalf * aspect,
				(position.y / Screen.height * 2f - 1f) * tanHalf,
				1f);
			Transform t = transform;
			Vector3 through = t.rotation * local;
			return new Ray(t.position + through * NearClipPlane, through.normalized);
		}

		/// <summary>
		/// A world point as a screen point: x and y in pixels, z the distance in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float tanHalf = Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (local.x / (local.z * tanHalf * Aspect()) + 1f) * 0.5f * Screen.width;
			float y = (local.y / (local.z * tanHalf) + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, local.z);
		}

		/// <summary>Whether a world point lies inside the view: in front of the near plane and on the screen.</summary>
		internal bool Sees(Vector3 position)
		{
			Vector3 screen = WorldToScreenPoint(position);
			return screen.z > NearClipPlane && screen.x >= 0f && screen.x <= Screen.width && screen.y >= 0f && screen.y <= Screen.height;
		}

		private static float Aspect()
		{
			return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
		}
	}

	/// <summary>The screen size in pixels: 1280 x 720 until SetResolution changes it.</summary>
	public sealed class Screen
	{
		private static int _width = 1280;
		private static int _height = 720;

		public static int width
		{
			get { return _width; }
		}

		public static int height
		{
			get { return _height; }
		}

		/// <summary>Unity's way to change the resolution; here it takes effect at once.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = width;
			_height = height;
		}
	}
}
