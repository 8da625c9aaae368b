/*
 * Each LateUpdate moves the grime emitter's y with this object, but holds it
 * waterGrimeEmitterEllipsoidSize below the water surface height read once in Awake.
 */
using UnityEngine;

public class WaterSurfaceTransition : MonoBehaviour {

	public GameObject waterGrimeEmitter;
	private Transform _transform;
	private Transform _waterGrimeEmitterTransform;
	private float _waterSurface;

	public float WaterSurface {
		get {
			return _waterSurface;
		}
	}

	public float waterRolloff = 4.0f;
	public float waterGrimeEmitterEllipsoidSize = 40;

	void Awake ()
	{
		_transform = transform;
		_waterGrimeEmitterTransform = waterGrimeEmitter.transform;
		GameObject waterSurfaceGO = GameObject.FindGameObjectWithTag ("WaterSurface");

		if (waterSurfaceGO) {
			_waterSurface = (waterSurfaceGO.transform.position.y);
		} else {
			// With no tagged surface the height is huge, so the emitter always follows this
			// object.
			_waterSurface = 100000000.0f;
		}

	}



	void LateUpdate()
	{
		// Example: surface 0, size 40; at y -30 the sum 10 reaches the surface, so the emitter
		// sits at -40, while at y -50 it follows to -50.
		if(_transform.position.y + waterGrimeEmitterEllipsoidSize >= _waterSurface)
		{
			Vector3 emitSurface = _waterGrimeEmitterTransform.position;
			emitSurface.y = _waterSurface - waterGrimeEmitterEllipsoidSize;
			_waterGrimeEmitterTransform.position = emitSurface;
		}
		else
		{	
			Vector3 emit = _waterGrimeEmitterTransform.position;
			emit.y = _transform.position.y;
			_waterGrimeEmitterTransform.position = emit;
		}

	}


}
