using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Galmevia/WaterSurface")]

//Water surface script with multiple layers for better detail

public class WaterSurface : MonoBehaviour
{
	//Water texture
	public Material planeMaterial;
	//Far distance water texture
	public Material surfaceMaterial;
	//Crest height, it is used for offset calculations
	public float crestHeight = 1;
	//Body height in front of thr camera
	public float bodyFront = 8;
	//Body height rear of the camera
	public float bodyRear = 3;
	//Vertical position of surface plane
	public float crestSurfaceOffset = 1.5f;
	//Number of layers in front of the camera
	//All other layers are hidden behind these layers
	public int layerCount = 8;
	//Distance between layers
	public float layerDZ = 2;
	//V coordinate of the crest contour on a texture
	//Range is 0..1
	public float crestV = 0.667f;
	//Horizontal dimension of a plane in world units
	//It depend of the texture size
	public float waveWidth = 4;
	//In editor defaults when there is no collider yet
	public float editorDefaultX = 64;
	public float editorDefaultZ = 8;
	public float editorDefaultZRange = 32;
	//Amplitues of the oscillation
	public Vector2 motionAmplitude = new Vector2(0.5f, 0.25f);
	//Phase speed of the oscillation, degrees per second
	public Vector2 motionDelta = new Vector2(110, 110);
	//Oscillation start  
	public Vector2 motionStart = new Vector2(0, 90);
	//Phase speed change for each next layer
	public Vector2 motionLayerDelta = new Vector2(90, 90);
	//EDGE fix
	public const float UV_EDGE_FIX = 0.01f;
	//Control the Editor behavior during reset
	private void Reset()
	{

		BoxCollider collider = GetComponent<BoxCollider>();
		if (!collider)
		{
			collider = gameObject.AddComponent<BoxCollider>();
		}
		collider.size = new Vector3(editorDefaultX, 1, editorDefaultZRange);
		collider.center = new Vector3(0, -0.5f, editorDefaultZRange / 2);
		collider.isTrigger = true;

		name = "Water Surface";
		tag = "WaterSurface";
		gameObject.layer = LayerMask.NameToLayer("Water");

		Vector3 pos = transform.position;
		pos.z = editorDefaultZ;
		transform.position = pos;
	}


	/// <summary>
	/// Removes every child not tagged WaterSurface. GetComponentsInChildren also returns this
	/// object's own transform, so the root must keep that tag or it is destroyed too.
	/// </summary>
	public void DestroyExistingObjects()
	{
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform xform in transforms)
		{
			if(xform.tag != "WaterSurface")
			{
				DestroyImmediate(xform.gameObject);

			}
		}
	}

	/// <summary>
	/// Same build as Start, so the generated layers can be seen in the editor without entering play
	/// mode.
	/// </summary>
	public void CreateInEditor()
	{
		DestroyExistingObjects();

			//Cache
		_transform = transform;

		//Assume desired dimensions are defined with Trigger Collider
		BoxCollider collider = GetComponent<BoxCollider>();
			//Water width
		_waterWidth = collider.size.x;
			//Range of depth it applies to
		_waterZRange = collider.size.z;

			//Allocate resources
		waveLayers = new List<Transform>(layerCount);
		waveMeshes = new List<Mesh>(layerCount);
		waveVertices = new List<Vector3[]>(layerCount);

		//Texture scale
		_textureTiling = planeMaterial.mainTextureScale.x;

			//For each layer
		for (int i = 0; i < layerCount; ++i)
		{
				//Create and add to the list
			waveLayers.Add(CreateWaveLayer(i).transform);
		}

		CreateSurface();

	}

	private float _waterWidth;
	private float _waterZRange;
	private float _textureTiling;
	private Transform _transform;
		//Layers
	private List<Transform> waveLayers;
		//Each layer mesh
	private List<Mesh> waveMeshes;
		//Each layer vertices
	private List<Vector3[]> waveVertices;
	private GameObject surface;

	//Make sure the script called if enabled at run time
	void Start()
	{
		// Removing layers left from an earlier build keeps them from doubling up.
		DestroyExistingObjects();

			//Cache
		_transform = transform;

			//Assume desired dimensions are defined with Trigger Collider
		BoxCollider collider = GetComponent<BoxCollider>();
				//Water width
			_waterWidth = collider.size.x;
				//Range of depth it applies to
			_waterZRange = collider.size.z;

			//Allocate resources
		waveLayers = new List<Transform>(layerCount);
		waveMeshes = new List<Mesh>(layerCount);
		waveVertices = new List<Vector3[]>(layerCount);

			//Texture scale
		_textureTiling = planeMaterial.mainTextureScale.x;

				//For each layer
		for(int i = 0; i < layerCount; ++i)
		{
					//Create and add to the list
			waveLayers.Add(CreateWaveLayer(i).transform);
		}

		CreateSurface();
	}

		//Function to control the wave behavior
	void Update()
	{
				//Get level time
			float t = FTCore.Instance.Time;

				//Parameters
			int i = 0;
			Vector2 layerMotion = Vector2.zero;


		foreach(Transform layer in waveLayers)
		{
				//Get current value
					Vector3 pos = layer.localPosition;
						// Each layer adds motionLayerDelta to its phase, so with the default of 90
						// degrees neighbouring layers sway a quarter cycle apart. The time's part is
						// kept under a whole turn, so the sway runs on without a jump.
						float xMotion = motionStart.x + layerMotion.x + Mathf.Repeat(motionDelta.x * t, 360f);
						float yMotion = motionStart.y + layerMotion.y + Mathf.Repeat(motionDelta.y * t, 360f);
						pos.x = Mathf.Sin(Mathf.Deg2Rad * xMotion) * motionAmplitude.x;
						pos.y = Mathf.Sin(Mathf.Deg2Rad * yMotion) * motionAmplitude.y;
			layer.localPosition = pos;

				//Surface of the water following the wave
				if(layer.name == "Water Plane 0")
				{
					Vector3 surfacePos = surface.transform.localPosition;
					surfacePos.y = pos.y + crestV / 2;
					surface.transform.localPosition = surfacePos;
				}
				
					//For water push
					Mesh mesh = waveMeshes[i];
					// These edit the array stored in waveVertices, so the changes persist between
					// frames. The edge vertices are moved against pos.x so the strip's ends stay
					// at the water's width while the layer slides.
					Vector3[] vertices = waveVertices[i];
						float leftEdge = -_waterWidth / 2;
						float rightEdge = _waterWidth / 2;

						leftEdge -= pos.x;
						vertices[0].x = leftEdge;
						vertices[1].x = leftEdge;
						vertices[2].x = leftEdge;

						rightEdge -= pos.x;
						// The last three vertices are the right-edge column: crest, surface base
						// and body.
						int len = vertices.Length - 3;
						vertices[len++].x = rightEdge;
						vertices[len++].x = rightEdge;
						vertices[len].x = rightEdge;

				//Texture offset to follow he layer
			layer.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(-pos.x / waveWidth, 0);
					//Push the mesh with new vertices
				mesh.vertices = vertices;

		
				//Angular increment current value
				layerMotion += motionLayerDelta;
				
				++i;
				
				
				
		}
		
	}

	private GameObject CreateWaveLayer(int layer_no)
	{
			//New layer object
		GameObject newLayer = new GameObject();
		newLayer.layer = LayerMask.NameToLayer("Water");
		newLayer.transform.parent = _transform;
		// Layer 0 sits at the front; each later layer is layerDZ further back in Z.
		newLayer.transform.localPosition = new Vector3(0, 0, layer_no * layerDZ);
		newLayer.name = "Water Plane " + layer_no;

		//Add renderer
		float bodyHeight = bodyFront;
		if(layer_no > 0)
		{
			//Fading out of layers behind them
			newLayer.tag = "FadeInAtSurface";
			bodyHeight = bodyRear;
		}

		MeshRenderer renderer = (MeshRenderer)newLayer.AddComponent(typeof(MeshRenderer));
		renderer.sharedMaterial = planeMaterial;
		renderer.castShadows = false;
		renderer.receiveShadows = false;
			//Render queue so the layer in fron of it is rendered after
		RenderQueue queueModifier = newLayer.AddComponent<RenderQueue>();
		// Layers further back get a lower queue value so the nearer ones draw over them.
		queueModifier.renderQueueModifier = -layer_no;

			//MeshFilter
		MeshFilter filter = (MeshFilter)newLayer.AddComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();


		/*
		
				  V11     V10      V9
		  						
  				 0 |\ 2 | \ 4| \ 6
 				   |  \ |I  \  \
 				 1 | 3\ | 5\ | 7\
 		  V1      V2      V3<----+----V5<----xSurfacejoinX
		                         |
		   					     |
		 V0     V7      V8      |V4<--xSurfaceLeftVertices
		
		
			V3:cresttop, V7:surfBase, V8:surfLeftEdge, resT
			V5:cresttop, V4:surfBase
		
		*/


		//Number of tiles
		float tileWidth = waveWidth * _textureTiling;
		// Rounding up to cover a partial last tile. Example: a width of 18 with tileWidth 4 gives
		// 4 full tiles and a fraction of 0.5, so 5 tiles in all.
		int fullTiles = (int)(_waterWidth / tileWidth);
		float tileFraction = (_waterWidth - fullTiles * tileWidth) / tileWidth;
		if(tileFraction > 0)
		{
			++fullTiles;
		}


		//Grid
		int vertLen = 3 + 3 * fullTiles;
		int trisLen = 3 * (2 * 2 * fullTiles);
		//New vertices
		Vector3[] vertices = new Vector3[vertLen];
		//New UV
		Vector2[] uvs = new Vector2[vertLen];
		//Tris
		int[] tris = new int[trisLen];

		int index = 0;
		//New x coordinate
		float x = -_waterWidth / 2;
		float cresttop = crestSurfaceOffset;
		float surfBase = cresttop -crestHeight;
		float body = surfBase - bodyHeight;
		//For fill the plane with grid
		for(int i = fullTiles; i >= 0; --i)
		{
			vertices[index++] = new Vector3(x,cresttop,0);
			vertices[index++] = new Vector3(x,surfBase,0);
			vertices[index++] = new Vector3(x,body,0);



			x += tileWidth;
		}

		if(tileFraction > 0)
		{
				//Last row cut width
			index -= 3;
			x = _waterWidth / 2;
			vertices[index++].x = x;
			vertices[index++].x = x;
			vertices[index++].x = x;

		}

		//UV Mapping
		index = 0;
		//UV coordinate
		float u = 0.0f;
		
		//For cover the grid the texture
		for(int i = fullTiles; i >= 0; --i)
		{
			
			// A V of 0.99 and UV_EDGE_FIX keep sampling just inside the texture, away from its top
			// and bottom edge texels.
			uvs[index++] = new Vector2(u,0.990f);		
			uvs[index++] = new Vector2(u,crestV);		
			uvs[index++] = new Vector2(u,UV_EDGE_FIX); 	

			// U goes up by one per tile, so the texture repeats once per tile; tiling is handled
			// by tileWidth, not by the UVs.
			++u;
		}
		
		if(tileFraction > 0)
		{
			//Last row cut width
			index -= 3;
			// After the loop u is fullTiles+1, so subtracting 2 gives the start U of the last
			// tile, and adding the fraction gives its cut end. Example: 5 tiles gives 6 minus 2
			// plus 0.5, which is 4.5.
			u -= 2;
			u += tileFraction;
			uvs[index++].x = u;
			uvs[index++].x = u;
			uvs[index++].x = u;
			
		}

		//Set triangles
		index = 0;
		int trisValue = 0;
		for(int i = fullTiles; i > 0; --i)
		{
			
			// Each tile uses columns trisValue..trisValue+5: the crest-to-base quad and the
			// base-to-body quad.
			tris[index++] = 3+trisValue;
			tris[index++] = 4+trisValue;
			tris[index++] = 0+trisValue;
			tris[index++] = 0+trisValue;
			tris[index++] = 4+trisValue;
			tris[index++] = 1+trisValue;
			tris[index++] = 4+trisValue;
			tris[index++] = 5+trisValue;
			tris[index++] = 1+trisValue;
			tris[index++] = 1+trisValue;
			tris[index++] = 5+trisValue;
			tris[index++] = 2+trisValue;


			trisValue +=3;

		}

		//Assign our new mesh to the MeshFilter
		mesh.vertices = vertices;
		// This is the same array reference that Update modifies later.
		waveVertices.Add(vertices);
		mesh.uv = uvs;
		mesh.triangles = tris;
		mesh.RecalculateNormals();
		filter.sharedMesh = mesh;
		mesh.RecalculateBounds();

		//Add to the list
		waveMeshes.Add(mesh);

		//Return
		return newLayer;
	}


	private void CreateSurface()
	{
		float edgeX = 0.0f;
		float surfaceRange = _waterZRange - edgeX;
		// With edgeX at zero, this only skips the build when the collider's Z size is zero or
		// negative; surface then stays null.
		if(surfaceRange <= 0)
		{
			return;
		}
			//New layer object
		surface = new GameObject();
		surface.layer = LayerMask.NameToLayer("IgnoreProjectorShadow");
		surface.transform.parent = _transform;
		// Lifted by motionAmplitude.y, then repositioned every frame in Update.
		surface.transform.localPosition = new Vector3(0, motionAmplitude.y, edgeX);
		surface.name = "Water Surface Distant";
		
			//Add renderer
		MeshRenderer renderer = (MeshRenderer)surface.AddComponent(typeof(MeshRenderer));
		renderer.sharedMaterial = surfaceMaterial;
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		
		//MeshFilter
		MeshFilter filter = (MeshFilter)surface.AddComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();



		//Number of tiles
		float tileWidth = waveWidth * _textureTiling;
		int fullTiles = (int)(_waterWidth / tileWidth);
		float tileFraction = (_waterWidth - fullTiles * tileWidth) / tileWidth;
		if(tileFraction > 0)
		{
			++fullTiles;
		}
		
		
		//Grid
		int vertLen = 2 + 2 * fullTiles;
		int trisLen = 2 * 3 * fullTiles;
		//New vertices
		Vector3[] vertices = new Vector3[vertLen];
		//New UV
		Vector2[] uvs = new Vector2[vertLen];
		//Tris
		int[] tris = new int[trisLen];
		
		int index = 0;
		//New x coordinate
		float x = -_waterWidth / 2;
		
		//For fill the plane with grid
		for(int i = fullTiles; i >= 0; --i)
		{
				// A flat strip in the XZ plane stretching surfaceRange back in Z, with one column
				// of two vertices per tile boundary.
				vertices[index++] = new Vector3(x,0,surfaceRange);
				vertices[index++] = new Vector3(x,0,0);

			
			x += tileWidth;
		}
		
		if(tileFraction > 0)
		{
			//Last row cut width
			index -= 2;
			x = _waterWidth / 2;
			vertices[index++].x = x;
			vertices[index++].x = x;
		}
		
		//UV Mapping
		index = 0;
		//UV coordinate
		float u = 0.0f;
		
		//For cover the grid the texture
		for(int i = fullTiles; i >= 0; --i)
		{
			
			uvs[index++] = new Vector2(u,UV_EDGE_FIX);	
			uvs[index++] = new Vector2(u,0.990f);		
			
			++u;
		}
		
		if(tileFraction > 0)
		{
			//Last row cut width
			index -= 2;
			// Same cut-width U rule as the wave layers.
			u -= 2;
			u += tileFraction;
			uvs[index++].x = u;
			uvs[index++].x = u;
		}
		
		//Set triangles
		index = 0;
		int trisValue = 0;
		for(int i = fullTiles; i > 0; --i)
		{
			
			tris[index++] = 2 + trisValue;
			tris[index++] = 3 + trisValue;
			tris[index++] = 0 + trisValue;
			tris[index++] = 0 + trisValue;
			tris[index++] = 3 + trisValue;
			tris[index++] = 1 + trisValue;

			
			
			trisValue +=2;
			
		}
		
		//Assign our new mesh to the MeshFilter
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = tris;
		mesh.RecalculateNormals();
		filter.sharedMesh = mesh;
		mesh.RecalculateBounds();
	}
}
