/*
 * A trigger volume that, when the player enters, switches the shared game camera into one of three
 * modes using this hint's zoom, pitch, angle, timing and target settings. OnTriggerEnter first
 * destroys or deactivates the listed hints, plays a sound, enables an enemy and starts any follow
 * component. It then dispatches to startPlayerCam, startTargetCam or startSplineCam. Player mode
 * saves the camera values and the player's gravity so that OnTriggerExit can put them back. Target
 * and spline modes instead remove or deactivate the hint once they have started.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Galmevia/CameraHint")]
public class CameraHint : MonoBehaviour
{
    /// <summary>
    /// Selects which tagged scene object startTargetCam looks up as its target; Uninitialised keeps
    /// whatever is already in the target field.
    /// </summary>
    public enum EnemyTypes
    {
        Uninitialised = 0,
        KillerWhale = 1,
        AlienFish = 2,
        StingRay = 3,
        SwordFish = 4,
    };

    public float nearZoom = 10;
	public float farZoom = 12.5f;
	public float nearLookAhead = 4.0f;
	public float farLookAhead = 5.5f;
	public float motionTime = 0.7f;
	public float pauseTime = 2.0f;
	
	public GameCamera.Modes mode;
	public float pitch;
	public float angle;
	public Transform target;
	
	public float delayStartTime;
	public bool positionSnapToSplineStart = true;
	public bool orientationEaseToSplineStart = true;
	public float orientationEaseTime = 1.0f;
	public bool splineEndPointIsTarget = true;
	public float flyGravity = -20;
	
	/// <summary>
	/// Set on entry and cleared on exit, so repeated entries are ignored until the player leaves.
	/// </summary>
	private bool _activated;
	public bool deactivateNoDestroy;
	public bool ignoreTrigger;
	public bool debugNoDestroy;
	
	public AIVehicle enemyActivate;
	
	public GameObject[] chainHintsDone;
	public GameObject[] hintsToDestroy;
	public GameObject[] hintsToDeactivate;
	
	public EnemyTypes enemyType;
	
	/// <summary>
	/// Player gravity captured by startPlayerCam and written back by OnTriggerExit in Player mode.
	/// </summary>
	float _origFlyGravity;

	public AudioClip HintActivateSound;

	public bool RestoreNotResetCam;

	public bool IsIntroSpline;

	public bool Activated
	{
		get
		{
			return _activated;
		}
		set
		{
			_activated = value;
		}
	}

    private void Reset()
    {
        gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
        BoxCollider box = GetComponent<BoxCollider>();
        box.size = new Vector3(10, 10, 2);
        box.isTrigger = true;
    }
	
	void OnTriggerEnter( Collider other )
	{
		if (ignoreTrigger)
			return;
		
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			if (_activated)
				return;
			
			//we need to destroy other hints
			if (hintsToDestroy.Length > 0)
			{
				foreach (var go in hintsToDestroy)
				{
					Destroy(go);
				}
			}
			
			if (hintsToDeactivate.Length > 0)
			{
				foreach (var go in hintsToDeactivate)
				{
					go.SetActiveRecursively(false);
				}
			}
			
			if (HintActivateSound != null)
				GameManager.Instance.Player.AudioPlaySingle(HintActivateSound);
			
			if ( enemyActivate )
            {
                enemyActivate.enabled = true;
            }

            if (gameObject.GetComponent<CameraHintFollow>())
            {
                gameObject.GetComponent<CameraHintFollow>().setupFollow();
            }
            
            var cam = GameManager.Instance.GameCamera;
            
            // Target and spline hints are skipped while the camera is already in that mode, but
            // Player hints always reapply. The side effects above have still happened in that
            // case, and _activated stays false.
            if ((mode != GameCamera.Modes.Player) && (cam.Mode == mode))
				return;
			
			_activated = true;
          
			switch (mode)
			{
			case GameCamera.Modes.Player:
				startPlayerCam();
				break;
			case GameCamera.Modes.Target:
				startTargetCam();
				break;
			case GameCamera.Modes.Spline:
				startSplineCam();
				break;
			}
		}
	}
	
	public void startPlayerCam()
	{
		var cam = GameManager.Instance.GameCamera;

		// The snapshot is taken before any values are overwritten, so that OnTriggerExit can call
		// RestoreCamValues when RestoreNotResetCam is set.
		cam.SaveCamValues();

		// Recorded on every start, so exit restores the value seen at entry.
		_origFlyGravity = GameManager.Instance.Player.flyingAdditionalGravity;
		
        if (flyGravity != _origFlyGravity)
            GameManager.Instance.Player.flyingAdditionalGravity = flyGravity;

        cam.Mode = GameCamera.Modes.Player;
        cam.NearZoom = nearZoom;
        cam.FarZoom = farZoom;
        cam.NearLookAhead = nearLookAhead;
        cam.FarLookAhead = farLookAhead;
        cam.Pitch = pitch;
		cam.Angle = angle;		
	}
	
	public void startTargetCam()
	{
		// Each case replaces target with the object carrying the matching tag, and AlienFish also
		// enables that object's AIVehicle. With Uninitialised, the target is left as assigned,
		// which is how CameraHintEnemyDeath passes in its own enemy.
		switch (enemyType)
		{
		case EnemyTypes.Uninitialised:
			break;
		case EnemyTypes.KillerWhale:
			target = GameObject.FindWithTag("KillerWhale").transform;
			break;
		case EnemyTypes.AlienFish:
			target = GameObject.FindWithTag("AlienFish").transform;
			target.gameObject.GetComponent<AIVehicle>().enabled = true;
			break;
		case EnemyTypes.StingRay:
			target = GameObject.FindWithTag("StingRay").transform;
			break;
        case EnemyTypes.SwordFish:
            target = GameObject.FindWithTag("SwordFish").transform;
            break;
		}
		
		var cam = GameManager.Instance.GameCamera;
		cam.Target = target;
		cam.MotionTime = motionTime;
		cam.PauseTime = pauseTime;
		cam.Mode = GameCamera.Modes.Target;
        cam.NearZoom = nearZoom;
        cam.Pitch = pitch;
		cam.Angle = angle;
		cam.ChainHint = chainHintsDone;
		
		// With ignoreTrigger set, the removal below is skipped and the hint stays in place.
		if (ignoreTrigger)
			return;
		
		//kill us, cam hint complete
		if (deactivateNoDestroy)
			gameObject.active = false;
		//only destroy in release game
		else if (!Debug.isDebugBuild || debugNoDestroy == false)
			Destroy(gameObject);
	}
	
	public void startSplineCam()
	{
		var player = GameManager.Instance.Player;
		var cam = GameManager.Instance.GameCamera;
		
		cam.Delay = delayStartTime;
		cam.OrientationTime = orientationEaseTime;
		cam.Target = target;
		// The path comes from the name on this object's iTweenPath component; its last point is
		// edited below, after the path has been handed to the camera.
		var path = iTweenPath.GetPath(GetComponent<iTweenPath>().pathName);
        cam.SplinePath = path;
        cam.SplineFixedOrientation = orientationEaseToSplineStart;
        cam.MotionTime = motionTime;
		cam.PauseTime = pauseTime;
		cam.Mode = GameCamera.Modes.Spline;
		cam.IsIntroSpline = IsIntroSpline;
		
		// Starts the camera at the first spline point instead of its current position.
		if (positionSnapToSplineStart)
			cam.Transform.position = path[0];

		if (splineEndPointIsTarget)
		{
			Vector3 splineTarget;
			
			if (target)
				splineTarget = target.transform.position;
			else
				splineTarget = player.Transform.position;
			
			// The end point takes the target's (or else the player's) x and y but keeps the
			// spline's own z; for example, a target at (5,3,0) with a last point at z -10 gives
			// (5,3,-10).
			splineTarget.z = path[path.Length - 1].z;

			path[path.Length - 1] = splineTarget;
		}
				
		//kill us, cam hint complete
		if (deactivateNoDestroy)
			gameObject.active = false;
		//only destroy in release game
		else if (!Debug.isDebugBuild || debugNoDestroy == false)
			Destroy(gameObject);
	}
	
	/// <summary>
	/// On exit, only Player mode undoes its settings; other modes just clear the flag and end any
	/// follow.
	/// </summary>
	void OnTriggerExit( Collider other )
	{
		if (ignoreTrigger)
			return;
		
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			var gameCamera = GameManager.Instance.GameCamera;
			
			// Cleared before the mode check, so any mode can fire again on the next entry.
			_activated = false;
			
			switch (mode)
			{
			case GameCamera.Modes.Player:
				// Puts back the gravity saved on entry.
				if (GameManager.Instance.Player.flyingAdditionalGravity != _origFlyGravity)
					GameManager.Instance.Player.flyingAdditionalGravity = _origFlyGravity;

				// RestoreCamValues returns the camera to the snapshot taken in startPlayerCam;
				// otherwise ResetPlayerCamera is used.
				if(RestoreNotResetCam)
					gameCamera.RestoreCamValues();
				else
					gameCamera.ResetPlayerCamera();
				break;
			}
            
            if (gameObject.GetComponent<CameraHintFollow>())
            {
                gameObject.GetComponent<CameraHintFollow>().endFollow();
            }
		}
	}

}
