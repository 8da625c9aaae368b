using UnityEngine;

[AddComponentMenu("Galmevia/QuadCreator")]
[RequireComponent(typeof(RenderQueue))]
public class QuadCreator : MonoBehaviour
{
	// This custom asset allows you to create new quads in the Editor.
	// Tooltips will certainly help.
	
	// ------------------------
	// The type of quad to make
	// ------------------------
	public enum SceneryType
	{
		UnderwaterBackground,
		UnderwaterForeground,
		SkyBackground,
		SkyForeground,
		Seabed,
		Custom
	}
	
	// Horrible solution
	private int[] _renderQueue = new int[6] {   -33,    -31,    -32,    -31, 0,         0 };
	private int[] _imageWorldWidth = new int[6] { 100,     80,    100,     80, 100,       50 };
	private float[] _defaultPosition = new float[6] {  40,   39,      39.5f,    38.5f, 20, 39 };
	private Vector3[] _defaultSize = new Vector3[6] {  new Vector3(128, 50, 1), 
													   new Vector3(128, 60, 1),
													   new Vector3(128, 30, 1),
													   new Vector3(128, 30, 1),
													   new Vector3(128, 1, 40),
														new Vector3(64, 64, 1)};
	/// <summary>
	/// Pulls the V coordinates in from 0 and 1 so texture edges are not sampled.
	/// </summary>
	const float UV_EDGE_FIX = 0.01f;
	
	public SceneryType sceneryType;
	public Material underwaterBackgroundMaterial;
	public Material underwaterForegroundMaterial;
	public Material skyBackgroundMaterial;
	public Material skyForegroundMaterial;
	public Material seabedMaterial;
	public Material customMaterial;
	public int customRenderQueue;
	public float customImageWorldWidth;

	public bool isCollidable;
	public PhysicMaterial physicMaterial;
	public bool isCameraCollidable;
	public float cameraColliderY = 1.0f;
	
	private Material[] _materials;
	private Vector3 _quadSize;
	private float _textureTiling;
	
	public void Reset ()
	{
		// Reset runs in the editor, where removals must be immediate (Object.Destroy is not
		// allowed there).
		RemoveQuad();
		
		// Ensure we have a box collider.
		// Destroy any old ones first.
		BoxCollider b = GetComponent<BoxCollider>();
		// Replaces any existing collider so its size and centre come fresh from the tables.
		if (b)
			Object.DestroyImmediate(b);
		b = gameObject.AddComponent<BoxCollider>();
		isCollidable = false;
		isCameraCollidable = false;
		
		// Ensure default position is correct.
		Vector3 v = transform.localPosition;
		// Each scenery type sits at a fixed default depth from _defaultPosition.
		v.z = _defaultPosition[(int)sceneryType];
		transform.localPosition = v;

		// Set name, layer, default size etc for chosen scenery type.
		switch(sceneryType)
		{
		case SceneryType.UnderwaterBackground:
			name = "Underwater Background";
			gameObject.layer = LayerMask.NameToLayer("Default");
			gameObject.tag = "FadeOutAtSurface";
			b.size = _defaultSize[(int)sceneryType];
			b.center = new Vector3(0, 0, 0.5f);
			break;
			
		case SceneryType.UnderwaterForeground:
			name = "Underwater Foreground";
			gameObject.layer = LayerMask.NameToLayer("IgnoreProjectorShadow");
			gameObject.tag = "FadeOutAtSurface";
			b.size = _defaultSize[(int)sceneryType];
			b.center = new Vector3(0, 0, 0.5f);
			break;
			
		case SceneryType.SkyBackground:
			name = "Sky Background";
			gameObject.layer = LayerMask.NameToLayer("IgnoreProjectorShadow");
			gameObject.tag = "FadeInAtSurface";
			b.size = _defaultSize[(int)sceneryType];
			b.center = new Vector3(0, 0, 0.5f);
			break;
			
		case SceneryType.SkyForeground:
			name = "Sky Foreground";
			gameObject.layer = LayerMask.NameToLayer("IgnoreProjectorShadow");
			gameObject.tag = "FadeInAtSurface";
			b.size = _defaultSize[(int)sceneryType];
			b.center = new Vector3(0, 0, 0.5f);
			break;
			
		case SceneryType.Seabed:
			name = "Seabed";
			gameObject.layer = LayerMask.NameToLayer("Default");
			gameObject.tag = "Untagged";
			b.size = _defaultSize[(int)sceneryType];
			// The seabed box is flat (height 1, depth 40) with its top at the object's origin.
			b.center = new Vector3(0, -0.5f, 0);
			isCollidable = true;
			isCameraCollidable = true;
			break;
			
		case SceneryType.Custom:
			name = "Custom Quad";
			gameObject.layer = LayerMask.NameToLayer("IgnoreProjectorShadow");
			gameObject.tag = "Untagged";
			b.size = _defaultSize[(int)sceneryType];
			b.center = new Vector3(0, 0, 0.5f);
			break;
		}
			
		// Applies even when the collider is later removed in Start because isCollidable is off.
		b.sharedMaterial = physicMaterial;
		gameObject.isStatic = true;
	}
	
	/// <summary>
	/// Runs once: the component destroys itself at the end, so later calls must not expect it.
	/// </summary>
	void Start ()
	{
		// Workaround: We cannot create Quads in edit mode without causing Missing Mesh Bugs
		// so instead we create it on start up here.
		//
		if (!GetComponent<MeshRenderer>())
		{
			CreateQuad();
		}
		
		// The camera line sits cameraColliderY above the quad and spans its full width, at the
		// game channel's depth.
		if (isCameraCollidable)
		{
			// Add a horizontal line camera collider.
			GameObject g = new GameObject();
			g.AddComponent<CameraCollider>();
			g.name = "Camera Collider Seabed";
			g.layer = LayerMask.NameToLayer("CameraCollider");
			BoxCollider b = g.GetComponent<BoxCollider>();
			// The width comes from the quad's box, which CreateQuad also reads, so a quad whose
			// mesh was made in the editor gets its full width too.
			b.size = new Vector3(GetComponent<BoxCollider>().size.x, 1, 2);
			b.isTrigger = true;
			g.transform.parent = transform;
			Vector3 v = new Vector3(transform.position.x, 
						transform.position.y + cameraColliderY, 
						GameManager.Instance.ChannelZ);
			g.transform.position = v;
		}
		
		// Do not have custom movement in the scrap box.
		// So we remove the extra components now.
		if (!isCollidable)
		{
			// The collider has already given its size to the mesh, so it is removed unless it is
			// meant for collisions.
			Object.Destroy(GetComponent<BoxCollider>());
		}
	
		// Make sure the mesh collider is off.
		MeshCollider mesh = GetComponent<MeshCollider>();
		if (mesh)
			mesh.enabled = false;
		
		Object.Destroy( this );
	}
	
	// Recreate this quad.
	// We have to make a new mesh else it copies it!
	public void RecreateQuad()
	{
		// CreateQuad needs a RenderQueue component to store the render queue offset.
		if (!GetComponent<RenderQueue>())
		{
			gameObject.AddComponent<RenderQueue>();
		}
		
		RemoveQuad();
		CreateQuad();
	}
	
	// This function is triggered when the quad is created at compile-time in the unity editor
	public void CreateQuadInEditor()
	{
		if (!GetComponent<RenderQueue>())
		{
			gameObject.AddComponent<RenderQueue>();
		}
		
		RemoveQuadInEditor();
		// DestroyImmediate is used so the old renderer and filter are gone before new ones are
		// added in the same call.
		CreateQuad();
	}
	
	private void CreateQuad()
	{
		_materials = new Material[6];
		_materials[0] = underwaterBackgroundMaterial;
		_materials[1] = underwaterForegroundMaterial;
		_materials[2] = skyBackgroundMaterial;
		_materials[3] = skyForegroundMaterial;
		_materials[4] = seabedMaterial;
		_materials[5] = customMaterial;
		
		
		BoxCollider boxCol = GetComponent<BoxCollider>();
		_quadSize = boxCol.size;
		
		// A box depth of exactly 1 marks an upright strip; any other depth, such as the seabed's
		// 40, makes a flat strip in the XZ plane.
		if (_quadSize.z == 1)
		{
			CreateStrippedVerticalPlane();
		}
		else
		{
			CreateStrippedHorizontalPlane();
		}
		
	}
	
	private void RemoveQuad()
	{

		MeshRenderer mr = GetComponent<MeshRenderer>();
		if (mr)
		{
			Object.DestroyImmediate(mr);
		}
		
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf)
		{
			Object.DestroyImmediate(mf);
		}
		
		
	}
	
	private void RemoveQuadInEditor()
	{

		MeshRenderer mr = GetComponent<MeshRenderer>();
		if (mr)
		{
			Object.DestroyImmediate(mr, true);
		}
		
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf)
		{
			Object.DestroyImmediate(mf, true);
		}
		
		
	}
	
	
	private void CreateStrippedVerticalPlane()
	{
	
		//MONOBEHAVIOUR Mesh Renderer
		MeshRenderer mrenderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
		// A custom material overrides the per-type material for every scenery type.
		mrenderer.sharedMaterial = (customMaterial) ? customMaterial : _materials[(int)this.sceneryType];
		mrenderer.castShadows = false;
		mrenderer.receiveShadows = false;
		_textureTiling = mrenderer.sharedMaterial.mainTextureScale.x;
		// customRenderQueue 0 means use the per-type table value, as for the horizontal strip.
		GetComponent<RenderQueue>().renderQueueModifier = (customRenderQueue != 0) ? customRenderQueue : _renderQueue[(int)sceneryType];

		
		
		//MONOBEHAVIOUR Mesh Filter
		MeshFilter mfilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
		Mesh mm = new Mesh();
		
		
		// One tile covers imageWorldWidth times the material's X tiling in world units.
		float imageWorldWidth = (customImageWorldWidth > 0) ? customImageWorldWidth : _imageWorldWidth[(int)sceneryType];
		imageWorldWidth *= _textureTiling;
		// Width 128 with tiles of 100 gives 1 whole tile, modulus 0.28, so 2 quads are made.
		int quadsAcross = (int)(_quadSize.x / imageWorldWidth); //---the amount of quads to be created to make up the full width
		float modulus = (_quadSize.x - quadsAcross * imageWorldWidth) / imageWorldWidth; //---determines if an extra quad is needed to create the overall width
		if(modulus > 0)
			quadsAcross = quadsAcross + 1;
		
		
		//Determine the amount of vertices/UVs needed to create the plane
		int vertexUVCount = 2 + 2 * quadsAcross; //allows for complete quads so we can create it in 2x2 blocks
		int triangleIndicesCount = 6 * (quadsAcross); //6 so we can create 2 triangles for every 'block' made
		
		
		//Set up the vertex obtrs.
		Vector3[] verticesVector = new Vector3[vertexUVCount];
		Vector2[] uvVector = new Vector2[vertexUVCount];
		int[] triangleIndiceVector = new int[triangleIndicesCount];
		
		//Populate the Vertex obtr
		int index = 0;
		float start = -_quadSize.x / 2;
		float top = _quadSize.y / 2, bottom = -_quadSize.y / 2;
		for(int i = quadsAcross; i >= 0; i--)
		{
			verticesVector[index++] = new Vector3(start, top, 0); //left vertex thru top
			verticesVector[index++] = new Vector3(start, bottom, 0); //left vertex thru bottom
			
			start += imageWorldWidth;
		}
		if(modulus > 0)
		{
			//Edge up the last vertices to be aligned with the far right edge
			index = index - 2;
			start = _quadSize.x / 2;
			verticesVector[index++].x = start;
			verticesVector[index++].x = start;
		}
		
		
		//Populate the UV obtr
		index = 0;
		start = 0;
		// U counts up by one per column, so the texture repeats once per quad.
		for(int i = quadsAcross; i >= 0; i--)
		{
			uvVector[index++] = new Vector2(start, 1.0f - UV_EDGE_FIX); //relates to 0,0
			uvVector[index++] = new Vector2(start, UV_EDGE_FIX); //relates to 0,1
			
			start++;
		}
		if(modulus > 0)
		{
			//Edge up the last vertices to be aligned with the far right edge
			index = index - 2;
			// The loop left start two past the last column's U; moving back and adding modulus
			// gives the partial tile, e.g. 1.28.
			start = start - 2;
			start = start + modulus;
			uvVector[index++].x = start;
			uvVector[index++].x = start;
		}
		
		
		//Populate Triangle indices - must wraps anticlockwise for Unity's mesh directionality so it isnt a backface
		index = 0;
		
		int verticesInc = 0;
		// Vertices are top/bottom pairs: quad k uses 2k..2k+3.
		for(int i = quadsAcross; i > 0; i--)
		{
			triangleIndiceVector[index++] = 2 + verticesInc;
			triangleIndiceVector[index++] = 3 + verticesInc;
			triangleIndiceVector[index++] = 0 + verticesInc;
			
			triangleIndiceVector[index++] = 0 + verticesInc; 
			triangleIndiceVector[index++] = 3 + verticesInc; 
			triangleIndiceVector[index++] = 1 + verticesInc;
			
			verticesInc = verticesInc + 2;
		}
		
		
		
		//Set the MonoBehaviour Mesh obtrs
		mm.vertices = verticesVector;
		mm.uv = uvVector;
		mm.triangles = triangleIndiceVector;
		// Normals are recalculated after triangles are set so they match the winding.
		mm.RecalculateNormals();
		mfilter.sharedMesh = mm;		
		mm.RecalculateBounds();
	}
	
	private void CreateStrippedHorizontalPlane()
	{
		// Unlike the vertical strip, this returns early when a renderer already exists.
		if(GetComponent<MeshRenderer>())
			return;
	
		//MONOBEHAVIOUR Mesh Renderer
		MeshRenderer mrenderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
		mrenderer.sharedMaterial = (customMaterial) ? customMaterial : _materials[(int)this.sceneryType];
		mrenderer.castShadows = false;
		mrenderer.receiveShadows = false;
		_textureTiling = mrenderer.sharedMaterial.mainTextureScale.x;
		// customRenderQueue 0 means use the per-type table value.
		GetComponent<RenderQueue>().renderQueueModifier = (customRenderQueue != 0) ? customRenderQueue : _renderQueue[(int)sceneryType];
		
		
		//MONOBEHAVIOUR Mesh Filter
		MeshFilter mfilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
		Mesh mm = new Mesh();
		
		float imageWorldWidth = (customImageWorldWidth > 0) ? customImageWorldWidth : _imageWorldWidth[(int)sceneryType];
		imageWorldWidth *= _textureTiling;
		int quadsAcross = (int)(_quadSize.x / imageWorldWidth); //---the amount of quads to be created to make up the full width
		float modulus = (_quadSize.x - quadsAcross * imageWorldWidth) / imageWorldWidth; //---determines if an extra quad is needed to create the overall width
		if(modulus > 0)
			quadsAcross = quadsAcross + 1;
		
		
		//Determine the amount of vertices/UVs needed to create the plane
		int vertexUVCount = 2 + 2 * quadsAcross; //allows for complete quads so we can create it in 2x2 blocks
		int triangleIndicesCount = 6 * (quadsAcross); //6 so we can create 2 triangles for every 'block' made
		
		
		//Set up the vertex obtrs.
		Vector3[] verticesVector = new Vector3[vertexUVCount];
		Vector2[] uvVector = new Vector2[vertexUVCount];
		int[] triangleIndiceVector = new int[triangleIndicesCount];
		
		//Populate the Vertex obtr
		int index = 0;
		float start = -_quadSize.x / 2;
		float top = _quadSize.z / 2, bottom = -_quadSize.z / 2;
		for(int i = quadsAcross; i >= 0; i--)
		{
			verticesVector[index++] = new Vector3(start, 0, top); //left vertex thru top
			verticesVector[index++] = new Vector3(start, 0, bottom); //left vertex thru bottom
			
			start += imageWorldWidth;
		}
		if(modulus > 0)
		{
			//Edge up the last vertices to be aligned with the far right edge
			index = index - 2;
			start = _quadSize.x / 2;
			verticesVector[index++].x = start;
			verticesVector[index++].x = start;
		}
		
		
		//Populate the UV obtr
		index = 0;
		start = 0;
		for(int i = quadsAcross; i >= 0; i--)
		{
			// V runs bottom-to-top from the near edge, the reverse of the vertical strip, to suit
			// the XZ layout.
			uvVector[index++] = new Vector2(start, UV_EDGE_FIX); //relates to 0,0
			uvVector[index++] = new Vector2(start, 1.0f - UV_EDGE_FIX); //relates to 0,1

			start++;
		}
		if(modulus > 0)
		{
			//Edge up the last vertices to be aligned with the far right edge
			index = index - 2;
			start = start - 2;
			start = start + modulus;
			uvVector[index++].x = start;
			uvVector[index++].x = start;
		}
		
		
		//Populate Triangle indices - must wraps anticlockwise for Unity's mesh directionality so it isnt a backface
		index = 0;
		
		int verticesInc = 0;
		for(int i = quadsAcross; i > 0; i--)
		{
			triangleIndiceVector[index++] = 2 + verticesInc;
			triangleIndiceVector[index++] = 3 + verticesInc;
			triangleIndiceVector[index++] = 0 + verticesInc;
			
			triangleIndiceVector[index++] = 0 + verticesInc; 
			triangleIndiceVector[index++] = 3 + verticesInc; 
			triangleIndiceVector[index++] = 1 + verticesInc;
			
			verticesInc = verticesInc + 2;
		}
		
		
		
		//Set the MonoBehaviour Mesh obtrs
		mm.vertices = verticesVector;
		mm.uv = uvVector;
		mm.triangles = triangleIndiceVector;
		mm.RecalculateNormals();
		mfilter.sharedMesh = mm;		
		mm.RecalculateBounds();
	}
}
