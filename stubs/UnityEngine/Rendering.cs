// Stand-in for Unity's rendering assets and components (Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Texture, Sprite, GL, Gizmos, Resources): holders of values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A renderer with one material slot. material (and materials) gives this renderer its own
	/// copy of the shared material on first read (named "... (Instance)"), as Unity does; later
	/// reads return that copy until another material is assigned. bounds is centred on the
	/// transform's position, sized by its lossy scale.
	/// </summary>
	public class Renderer : Component
	{
		private bool _enabled = true;
		private Material _sharedMaterial;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return _sharedMaterial; }
			set { _sharedMaterial = value; }
		}

		public Material material
		{
			get
			{
				if (_sharedMaterial == null)
				{
					return null;
				}
				if (!ReferenceEquals(_sharedMaterial.InstanceOwner, this))
				{
					Material instance = new Material(_sharedMaterial);
					instance.name = _sharedMaterial.name + " (Instance)";
					instance.InstanceOwner = this;
					_sharedMaterial = instance;
				}
				return _sharedMaterial;
			}
			set { _sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material first = material;
				return first == null ? new Material[0] : new Material[] { first };
			}
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	public class MeshRenderer : Renderer
	{
		private bool _castShadows = true;
		private bool _receiveShadows = true;

		public bool castShadows
		{
			get { return _castShadows; }
			set { _castShadows = value; }
		}

		public bool receiveShadows
		{
			get { return _receiveShadows; }
			set { _receiveShadows = value; }
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh _sharedMesh;

		public Mesh sharedMesh
		{
			get { return _sharedMesh; }
			set { _sharedMesh = value; }
		}
	}

	/// <summary>
	/// Geometry held as arrays; like Unity, setting or reading an array copies it.
	/// </summary>
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private Vector2[] _uv = new Vector2[0];
		private int[] _triangles = new int[0];

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		/// <summary>Works out the normals from the triangles; nothing here reads them.</summary>
		public void RecalculateNormals()
		{
		}

		/// <summary>Works out the bounds from the vertices; nothing here reads them.</summary>
		public void RecalculateBounds()
		{
		}
	}

	/// <summary>
	/// Shader properties as plain values. color and SetColor("_Color", ...) are the same value
	/// (white until set). A shader has one pass; the render queue starts at 2000 (Geometry).
	/// </summary>
	public class Material : Object
	{
		private const string ColorProperty = "_Color";

		private Shader _shader;
		private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		private Texture _mainTexture;
		private Vector2 _mainTextureOffset = new Vector2(0f, 0f);
		private Vector2 _mainTextureScale = new Vector2(1f, 1f);
		private int _renderQueue = 2000;

		// The renderer this material is the per-renderer copy of, if any (see Renderer.material).
		[NonSerialized]
		private Renderer _instanceOwner;

		/// <summary>Makes a material from shader source text; the shader is named by the first quoted name in it.</summary>
		public Material(string contents)
		{
			_shader = Shader.Find(QuotedName(contents));
		}

		public Material(Shader shader)
		{
			_shader = shader;
		}

		/// <summary>A copy of source with all its properties.</summary>
		public Material(Material source)
		{
			name = source.name;
			_shader = source._shader;
			_colors = new Dictionary<string, Color>(source._colors);
			_mainTexture = source._mainTexture;
			_mainTextureOffset = source._mainTextureOffset;
			_mainTextureScale = source._mainTextureScale;
			_renderQueue = source._renderQueue;
		}

		public Shader shader
		{
			get { return _shader; }
		}

		public Color color
		{
			get
			{
				Color value;
				return _colors.TryGetValue(ColorProperty, out value) ? value : Color.white;
			}
			set { _colors[ColorProperty] = value; }
		}

		public Texture mainTexture
		{
			get { return _mainTexture; }
			set { _mainTexture = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return _mainTextureOffset; }
			set { _mainTextureOffset = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return _mainTextureScale; }
			set { _mainTextureScale = value; }
		}

		public int renderQueue
		{
			get { return _renderQueue; }
			set { _renderQueue = value; }
		}

		public int passCount
		{
			get { return 1; }
		}

		public void SetColor(string propertyName, Color color)
		{
			_colors[propertyName] = color;
		}

		/// <summary>Makes the given pass current for GL drawing; true when the pass exists.</summary>
		public bool SetPass(int pass)
		{
			return pass >= 0 && pass < passCount;
		}

		internal Renderer InstanceOwner
		{
			get { return _instanceOwner; }
			set { _instanceOwner = value; }
		}

		private static string QuotedName(string contents)
		{
			if (contents != null)
			{
				int start = contents.IndexOf('"');
				int end = start >= 0 ? contents.IndexOf('"', start + 1) : -1;
				if (end > start)
				{
					return contents.Substring(start + 1, end - start - 1);
				}
			}
			return "";
		}
	}

	/// <summary>Find gives the one shader of that name, making it on first use: every shader exists.</summary>
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if (!_shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Texture : Object
	{
		protected Texture()
		{
		}
	}

	/// <summary>
	/// An image of width x height pixels, clear until SetPixel writes them; a pixel outside is
	/// read from the nearest edge. Apply (the upload to the graphics card) does nothing.
	/// </summary>
	public sealed class Texture2D : Texture
	{
		private int _width;
		private int _height;
		private Color[] _pixels;

		public Texture2D(int width, int height)
		{
			_width = Math.Max(1, width);
			_height = Math.Max(1, height);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height)
			{
				return;
			}
			if (_pixels == null)
			{
				_pixels = new Color[_width * _height];
			}
			_pixels[y * _width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (_pixels == null)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			x = Math.Min(Math.Max(x, 0), _width - 1);
			y = Math.Min(Math.Max(y, 0), _height - 1);
			return _pixels[y * _width + x];
		}

		public void Apply()
		{
		}
	}

	/// <summary>A part of a texture for uGUI images; Create makes a placeholder (for the host).</summary>
	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}
	}

	/// <summary>Immediate-mode drawing; every call is accepted and nothing is drawn.</summary>
	public sealed class GL
	{
		public const int QUADS = 7;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}

	/// <summary>Editor scene-view drawing; nothing is drawn.</summary>
	public sealed class Gizmos
	{
		private static Color _color = Color.white;

		public static Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public sealed class Resources
	{
		/// <summary>Frees unused assets; the returned operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
