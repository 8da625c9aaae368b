/*
 * Positions and orients the camera every LateUpdate according to one of four modes: following the
 * player with speed-based zoom and look-ahead, easing toward a target transform, moving along an
 * iTween spline, or doing nothing in Debug. Assigning Mode resets the smoothing state. For Target
 * and Spline it also freezes the player and broadcasts "CameraMotionStart"; when the hold after
 * arrival runs out, the follow methods switch back to Player, set the player to Swim and broadcast
 * "CameraMotionComplete". Zoom, look-ahead, pitch and angle are targets that the follow methods
 * approach with SmoothDamp. The presets (ResetPlayerCamera, ResetSpawnCamera, SetSpecialMoveCam)
 * and SaveCamValues/RestoreCamValues change those targets. Start caches the transform, player and
 * water values that the Mode setter and follow methods read, and camera shake is layered on
 * separately by jittering shakeObject.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Main component controlling the camera
/// </summary>
public class GameCamera : MonoBehaviour
{
    /// <summary>
    /// Possible modes of operation of the camera.
    /// </summary>
    public enum Modes
    {
        /// <summary>
        /// Track the player as they move around
        /// </summary>
        Player,

        /// <summary>
        /// Move towards a target behind the player.
        /// </summary>
        Target,

        /// <summary>
        /// Follow a spline path
        /// </summary>
        Spline,

        /// <summary>
        /// Follow the mouse position
        /// </summary>
        Debug
    }

    /// <summary>
    /// Starts as Debug so Start takes the branch that switches to Player mode and places the camera
    /// at far zoom behind the channel.
    /// </summary>
    private Modes _mode = Modes.Debug;
    
    [Header("Dynamic Limitation")]
    public float verticalColliderRange = 2.5f;  // Sets Max distance from target camera can be
    /// <summary>
    /// When set, the player and target follow methods add a ceiling at _waterSurface +
    /// (defaultSurfaceRange - verticalColliderRange); with the defaults that is 2.5 above the
    /// surface.
    /// </summary>
    public bool useDefaultSurface = false;      // if true, use defaultSurfaceRange as boundary in air
    public float defaultSurfaceRange = 5.0f;
    
    [Header("Vertical Angle While In the Air")]
    public float inAirRolloff = 8.0f;       // The height (above the water surface) at which the inAirAngle takes effect.
    public float inAirTargetPitch = -10.0f; // The angle the camera uses while player is in the air
    
    [Header("Focus times")]
    public float pitchFocusTime = 0.2f; // time to focus on target pitch change.
    
    [HideInInspector]
    public float playerFocusTime = 0.4f; // time to focus on target position change
    private float _defaultPitchFocusTime;    
        
    [Header("Zoom")]
    public float defaultNearZoom = 10.0f;  // Some values here are a little odd due to conversion between 360/PC ports. Because of the way the zoom is calculated, 
    public float defaultFarZoom = 12.5f;   // setting the Z value directly leads to inconsistent zooms, so we have to work with this clunky wind/wall setup. Not the best
    /// <summary>
    /// The zoom actually used: _nearZoom at or below zoomMinSpeed, moving toward _farZoom as speed
    /// approaches zoomMaxSpeed.
    /// </summary>
    private float _nearZoom = 10.0f;    // way of doing this and will look to improve it but this works for now.
    private float _farZoom = 12.5f;
    /// <summary>
    /// At 20 m/s the zoom scale is 1 - clamp01((30 - 20) / (30 - 10)) = 0.5, so zoom = 10 + 2.5 *
    /// 0.5 = 11.25.
    /// </summary>
    public float zoomMinSpeed = 10.00f; // Maintain zoom speed until we get faster than this (m/s)
    public float zoomMaxSpeed = 30.0f;  // Reach maximum zoom at this speed.

    [Header("Look Ahead")]
    public float defaultNearLookAhead = 4.0f;   // This sets the distance the camera can look ahead.
    public float defaultFarLookAhead = 5.5f;    // Slightly increased far zoom here to work with change to near zoom values
    /// <summary>
    /// Near and far look-ahead are interpolated with the same speed scale as zoom once speed
    /// exceeds zoomMinSpeed.
    /// </summary>
    private float _nearLookAhead;
    private float _farLookAhead;
    /// <summary>
    /// Below this speed look-ahead is scaled down: at 7.5 m/s the scale is 1 - (15 - 7.5) / 15 =
    /// 0.5.
    /// </summary>
    public float lookAheadMaxSpeed = 15.0f; // Reach maximum lookahead at this speed
    /// <summary>
    /// _currentLookAhead is the smoothed horizontal lead added to camera x; _targetLookAhead is
    /// written only by the NearLookAhead setter and is used while speed is at or below
    /// zoomMinSpeed.
    /// </summary>
    private float _currentLookAhead = 0.0f;
    private float _targetLookAhead;
    /// <summary>
    /// Signed amount subtracted from camera y in Player mode: positive when the target is above a
    /// ceiling barrier, negative when below a floor barrier.
    /// </summary>
    private float _currentVerticalLimit = 0.0f;
    private float _targetVerticalLimit = 0.0f;
    private float _smoothVerticalLimit = 0.0f;

    [Header("Position")]
    private Vector3 _smoothPosition;
    /// <summary>
    /// Target-minus-camera offset in x and y, derived each frame from depth times the tangent of
    /// angle and pitch, so the target stays framed at the current rotation.
    /// </summary>
    private Vector2 _positionOffset;
    private Vector2 _smoothPositionOffset;
    
    [Header("Pitch")]
    public float defaultPitch = 20.0f;
    private float _currentPitch = 0.0f;
    /// <summary>
    /// _targetPitch is what callers set through Pitch; _currentPitch is eased toward it (or toward
    /// the water-adjusted value) and applied as the x rotation.
    /// </summary>
    private float _targetPitch;
    private float _smoothPitch = 0.0f;
    
    [Header("Angle")]
    public float defaultAngle = 0.0f;
    public float anglePerspectiveBodge = 3.0f;//This should variably algorithmically fake out perspective by apply a scaling to y value when transitioning in and out back with the frustrum.
    private float _currentAngle = 0.0f;
    /// <summary>
    /// _targetAngle is set through Angle; _currentAngle is eased toward it with SmoothDampAngle and
    /// applied as the y rotation.
    /// </summary>
    private float _targetAngle;
    private float _smoothAngle = 0.0f;
    
    // Internal use
    private ActorPlayer _player;
    /// <summary>
    /// Transform the camera frames; Player mode points it at the player, and the Target setter
    /// falls back to the player on null.
    /// </summary>
    private Transform _target;
    /// <summary>
    /// Duration used both as the SmoothDamp time in FollowTarget and as the iTween move time for
    /// splines.
    /// </summary>
    private float _motionTime;
    /// <summary>
    /// _pauseTime is the hold after arriving; _pauseTimeCount is loaded from it on arrival and
    /// counted down with Time.deltaTime.
    /// </summary>
    private float _pauseTime, _pauseTimeCount;
    /// <summary>
    /// Delay before the iTween move and fixed-orientation rotation begin.
    /// </summary>
    private float _delay;
    private float _orientationTime;
    /// <summary>
    /// Set by the distance check in FollowTarget or by SplineTweenCompleteCB; it switches those
    /// modes into their hold countdown.
    /// </summary>
    private bool _reachedTarget;
    /// <summary>
    /// Distance in world units within which FollowTarget counts the target as reached.
    /// </summary>
    private float TARGET_REACHED_DISTANCE = 0.5f;
    /// <summary>
    /// Snapshot written by SaveCamValues and read back by RestoreCamValues.
    /// </summary>
    private float _savedNearLookAhead;
    private float _savedFarLookAhead;
    private float _savedNearZoom;
    private float _savedFarZoom;
    private float _savedPitch;
    private float _savedAngle;
  
    /// <summary>
    /// When true, FollowSpline calls GameManager.StartPlaying while the hold after the spline
    /// counts down.
    /// </summary>
    private bool _introSpline;
    private Vector3[] _splinePath;
    private bool _splineFixedOrientation;
    private bool _locked;
    /// <summary>
    /// Objects activated recursively when the hold after a Target move ends.
    /// </summary>
    private GameObject[] _chainHint;
    private Transform _transform;
    /// <summary>
    /// When true, FollowPlayer sets depth and screen offsets directly instead of smoothing them,
    /// and the intro left-edge easing is skipped.
    /// </summary>
    private bool _isIntroZoom;

    /// <summary>
    /// Bitmask containing only the CameraCollider layer, so the vertical raycasts ignore everything
    /// else.
    /// </summary>
    private int cameraColliderMask;
    /// <summary>
    /// Copied from WaterSurfaceTransition in Start; _waterRolloff is the depth band below the
    /// surface over which pitch fades.
    /// </summary>
    private float _waterSurface;
    private float _waterRolloff;
    /// <summary>
    /// _leftEdge is the minimum camera x currently enforced; it starts _leftEdgeIntroOffSet left of
    /// _leftEdgeReal and eases toward it over _leftEdgeIntroTime during the level intro.
    /// </summary>
    private float _leftEdge ;
    private float _leftEdgeReal;
    private float _dampedIntroEdge;
    private float _leftEdgeIntroOffSet = 5f;
    private float _leftEdgeIntroTime = 1.8f;
    
    public float debugScrollSpeed = 20.0f;
    
    
    public Modes Mode
    {
        get { return _mode; }
        set 
        {
            // Assigning the current mode again is ignored, except Spline, so reassigning Spline
            // restarts the path with the current settings.
            if (value == _mode && value != Modes.Spline)
                return;

            _mode = value;
            // Halts any iTween on this object so an earlier spline move or rotation does not keep
            // driving the transform under the new mode.
            iTween.Stop(gameObject);
            // The current pose is captured so the new mode starts smoothing from where the camera
            // is rather than jumping.
            Vector3 pos = _transform.position;
            Vector3 euler = _transform.localEulerAngles;
    
            switch (_mode)
            {
                case Modes.Player:
                
                    _locked = false;
                    _target = _player.transform;
                    _smoothPosition = Vector3.zero;
                    // Seeding the offset from the real target-to-camera distance keeps the first
                    // FollowPlayer frame from snapping.
                    _positionOffset = new Vector2(_target.position.x - pos.x, _target.position.y - pos.y);
                    _smoothPositionOffset = Vector2.zero;
                    _currentLookAhead = 0.0f;
                    _currentVerticalLimit = 0.0f;
                    _targetVerticalLimit = 0.0f;
                    _smoothVerticalLimit = 0.0f;
                    // localEulerAngles are in 0..360; SmoothDampAngle and the signed-angle
                    // conversion in FollowPlayer cope with that range.
                    _currentPitch = euler.x;
                    _currentAngle = euler.y;
                    _smoothPitch = 0.0f;
                    _smoothAngle = 0.0f;
                    // During the level intro the close spawn preset is used; otherwise the default
                    // player preset.
                    if (GameManager.Instance.Player.State == ActorPlayer.States.LevelIntro)
                    {
                        ResetSpawnCamera();
                    }
                    else
                    {
                        ResetPlayerCamera();
                    }
    
                    break;
    
                // Relies on _target having been set through Target beforehand; look-ahead is left
                // as it was because FollowTarget does not use it.
                case Modes.Target:
    
                    _locked = false;
                    _reachedTarget = false;
                    _smoothPosition = Vector3.zero;
                    _positionOffset = new Vector2(_target.position.x - pos.x, _target.position.y - pos.y);
                    _smoothPositionOffset = Vector2.zero;
                    _currentVerticalLimit = 0.0f;
                    _targetVerticalLimit = 0.0f;
                    _smoothVerticalLimit = 0.0f;
                    _currentPitch = euler.x;
                    _currentAngle = euler.y;
                    _smoothPitch = 0.0f;
                    _smoothAngle = 0.0f;
                    // The player stays frozen until FollowTarget's hold ends and sets Swim.
                    _player.ControlState.Set(ActorPlayer.States.Frozen);
                    Messenger<Transform>.Invoke("CameraMotionStart", _target);
                    break;
    
                case Modes.Spline:
    
                    _locked = false;
                    _reachedTarget = false;
                    Hashtable moveParams = new Hashtable();
                    // Without fixed orientation iTween keeps the camera looking at _target during
                    // the move; otherwise a separate tween rotates it to zero rotation after the
                    // same delay.
                    if (!_splineFixedOrientation)
                    {
                        moveParams.Add("looktarget", _target);
                        moveParams.Add("looktime", 0.1f);
                    }
                    else
                    {
                        Hashtable orientParams = new Hashtable();
    
                        orientParams.Add("rotation", new Vector3(0, 0, 0));
                        orientParams.Add("easetype", iTween.EaseType.easeInOutQuad);
                        orientParams.Add("time", _orientationTime);
                        orientParams.Add("delay", _delay);
    
                        iTween.RotateTo(gameObject, orientParams);
                    }
                    moveParams.Add("path", _splinePath);
                    moveParams.Add("movetopath", true);
                    moveParams.Add("time", _motionTime);
                    moveParams.Add("delay", _delay);
                    moveParams.Add("easetype", iTween.EaseType.easeInOutQuad);
                    // iTween calls SplineTweenCompleteCB by name when the move ends, which starts
                    // the hold countdown.
                    moveParams.Add("oncomplete", "SplineTweenCompleteCB");
                    iTween.MoveTo(gameObject, moveParams);
                    // The player stays frozen until FollowSpline's hold ends and sets Swim.
                    _player.ControlState.Set(ActorPlayer.States.Frozen);
                    Messenger<Transform>.Invoke("CameraMotionStart", _target);
                    break;
            }
        }
    }

    public float NearZoom
    {
        get { return _nearZoom; }
        set { _nearZoom = value; }
    }

    public float FarZoom
    {
        get { return _farZoom; }
        set { _farZoom = value; }
    }

    public float NearLookAhead
    {
        get { return _nearLookAhead; }
        set 
        { 
            _nearLookAhead = value;
            // Also sets the low-speed look-ahead; FarLookAhead has no such side effect.
            _targetLookAhead = value;
        }
    }

    public float FarLookAhead
    {
        get { return _farLookAhead; }
        set { _farLookAhead = value; }
    }

    public float Pitch
    {
        // Pitch and Angle expose the targets, not the eased values currently applied to the
        // transform.
        get { return _targetPitch; }
        set { _targetPitch = value; }
    }

    public float Angle
    {
        get { return _targetAngle; }
        set { _targetAngle = value; }
    }

    public Transform Target
    {
        get { return _target; }
        set 
        {
            // A null assignment falls back to the player so the follow methods always have a
            // transform.
            if (value != null)
                _target = value;
            else
                _target = _player.transform;
        }
    }

    public float MotionTime
    {
        set { _motionTime = value; }
    }

    public float PauseTime
    {
        set { _pauseTime = value; }
    }

    public bool IsIntroSpline
    {
        set { _introSpline = value; }
    }

    public float Delay
    {
        set { _delay = value; }
    }

    public float OrientationTime
    {
        set { _orientationTime = value; }
    }

    public bool SplineFixedOrientation
    {
        set { _splineFixedOrientation = value; }
    }

    public Vector3[] SplinePath
    {
        get { return _splinePath; }
        set { _splinePath = value; }
    }

    /// <summary>
    /// When true, UpdatePosition skips the follow method, leaving the camera where it is.
    /// </summary>
    public bool Locked
    {
        get { return _locked; }
        set { _locked = value; }
    }

    public GameObject[] ChainHint
    {
        get { return _chainHint; }
        set { _chainHint = value; }
    }

    public Transform Transform
    {
        get { return _transform; }
    }
    
    public bool IsIntroZoom
    {
        get { return _isIntroZoom; }
        set { _isIntroZoom = value; }
    }
    
    /// <summary>
    /// Shake offsets are applied to this object rather than to the camera transform, so they are
    /// not overwritten by the follow methods.
    /// </summary>
    public GameObject shakeObject;
    private GameObject _spawnTrigger;
    private bool _isShaking = false;
    /// <summary>
    /// Compared against FTCore.Instance.Time, not Unity's Time.time.
    /// </summary>
    private float _stopShakeTime = 0f;
    private float _shakeAmount = 0.7f;
    private float _stopVibroTime = 0f;
    private bool _isVibroTime = false;
    private bool _doneEnemyShake = false;
    
    private bool _isSpecialMoveCam = false;
    public bool IsSpecialMoveCam
    {
        get { return _isSpecialMoveCam; }
    }
    
    int _padId = 0;

#region MONOBEHAVIOUR
	// Use this for initialization
    void Start()
    {
        // Blur stays enabled at zero; SetSpecialMoveCam raises it to 0.4 and the reset and restore
        // methods drop it back to 0.
        GetComponent<MotionBlur>().enabled = true;
        GetComponent<MotionBlur>().blurAmount = 0f;

        GetPadId();
        
        _transform = transform;
        cameraColliderMask = (1 << LayerMask.NameToLayer("CameraCollider"));
        _player = GameManager.Instance.Player;
        _defaultPitchFocusTime = pitchFocusTime;

        // Sort out left edge
        GameObject leftEdgeMarker = GameObject.FindWithTag("CameraLeftEdge");
        // The marker's collider right side becomes the real left limit; e.g. a bound of 20 gives a
        // starting edge of 15, and the marker is destroyed once read.
        if (leftEdgeMarker)
        {
            _leftEdgeReal = leftEdgeMarker.GetComponent<Collider>().bounds.max.x;
            _leftEdge = _leftEdgeReal - _leftEdgeIntroOffSet;
            Destroy(leftEdgeMarker);
        }
        else
        {
            // With no marker the limit is so far left that it never applies.
            _leftEdge = _leftEdgeReal = -100000000f;
        }

        // Sort out spawn setting
        Transform[] transforms = GetComponentsInChildren<Transform>();

        // Searches this object's children; if several are named "Spawner Trigger" the last one
        // found is kept.
        foreach (Transform t in transforms)
        {
            if (t.name == "Spawner Trigger")
            {
                _spawnTrigger = t.gameObject;
            }
        }

        // Requires a WaterSurfaceTransition on the same GameObject.
        WaterSurfaceTransition wst = GetComponent<WaterSurfaceTransition>();
        _waterSurface = wst.WaterSurface;
        _waterRolloff = wst.waterRolloff;

        if (_mode == Modes.Debug)
        {
            // Switching to Player applies the default or spawn preset, then the camera is placed
            // at far-zoom depth behind the channel and the angle is snapped to its target instead
            // of eased.
            Mode = Modes.Player;
            Vector3 pos = _target.position;
            pos.z = GameManager.Instance.ChannelZ - _farZoom;
            _transform.position = pos;
            _currentAngle = _targetAngle;
        }
        else
        {
            // Sets an absolute z of 4 and a near look-ahead of 4.
            SetInitialZ(4.0f);
        }
    }
	
	// Changed to late update to eliminate feedback loop between moving geometry and camera. Performance is actually slightly improved in some cases.
	void LateUpdate ()
	{
	    // Position is computed first, then any shake offset is added to shakeObject for the same
	    // frame.
	    UpdatePosition();
              
        if (_isShaking)
        {
            if (FTCore.Instance.Time > _stopVibroTime && _isVibroTime)
            {
            }
            if (FTCore.Instance.Time < _stopShakeTime)
            {
                // Adds a random x/y offset of magnitude up to _shakeAmount to shakeObject on each
                // frame until the stop time passes.
                Vector2 vtemp = (Random.insideUnitCircle * _shakeAmount);
                shakeObject.transform.position += new Vector3(vtemp.x,vtemp.y);
            }
            else
            {
                // Clearing the flag lets the next ShakeCam call start a new shake.
                _isShaking = false;
            }
        }
    }
    
#endregion MONOBEHAVIOUR

    public void EnableSpawnTrigger(bool shouldEnable)
    {
        // Toggles the child found by name in Start.
        _spawnTrigger.active = shouldEnable;
    }

    public void SetSpecialMoveCam()
    {
        // Already in the special camera: during these four player states the current settings are
        // kept; in any other state the preset is applied again.
        if (_isSpecialMoveCam)
        {
            ActorPlayer.States st = GameManager.Instance.Player.State;
            if (st == ActorPlayer.States.DashDeath ||
                st == ActorPlayer.States.SkyDive ||
                st == ActorPlayer.States.ZagZag ||
                st == ActorPlayer.States.ViolenceVortex)
                return;
        }
        else
        {
            // Only the first entry saves the regular settings, so RestoreCamValues returns to the
            // pre-special values rather than the special ones.
            SaveCamValues();
        }
        _isSpecialMoveCam = true;

        GetComponent<MotionBlur>().blurAmount = 0.4f;
        // Zero look-ahead and equal near/far zoom of 10 mean speed no longer changes framing.
        NearLookAhead = 0f;
        FarLookAhead = 0f;
        NearZoom = 10f;
        FarZoom = 10f;

        // The sign of the yaw follows the player's facing: -20 facing left, 20 otherwise.
        if (GameManager.Instance.Player.IsFacingLeft)
        {
            Angle = -20f;
        }
        else
        {
            Angle = 20f;
        }
    }

    public void ResetPlayerCamera()
    {
        GetComponent<MotionBlur>().blurAmount = 0f;
        NearLookAhead = defaultNearLookAhead;
        FarLookAhead = defaultFarLookAhead;
        NearZoom = defaultNearZoom;
        FarZoom = defaultFarZoom;
        Pitch = defaultPitch;
        Angle = defaultAngle;
        pitchFocusTime = _defaultPitchFocusTime;
        
        // Saving here means a later RestoreCamValues without a prior special camera still returns
        // to these defaults.
        SaveCamValues();    // in case we restore without doing anything
    }
    
    public void ResetSpawnCamera()
    {
        // Spawn preset: close zoom of 4, no look-ahead, pitch 10 and angle -20; motion blur is
        // left unchanged.
        NearLookAhead = 0;
        FarLookAhead = 0;
        NearZoom = 4;
        FarZoom = 4;
        Pitch = 10f;
        Angle = -20f;
        pitchFocusTime = _defaultPitchFocusTime;
    }
    
    public void SaveCamValues()
    {
        // Stores targets through the properties, so the saved pitch and angle are the targets, not
        // the eased values.
        _savedNearLookAhead = NearLookAhead;
        _savedFarLookAhead = FarLookAhead;
        _savedNearZoom = NearZoom;
        _savedFarZoom = FarZoom;
        _savedPitch = Pitch;
        _savedAngle = Angle;
    }

    public void RestoreCamValues()
    {
        GetComponent<MotionBlur>().blurAmount = 0f;
        // Clears the special flag so the next SetSpecialMoveCam saves values again; the
        // NearLookAhead setter also resets the low-speed look-ahead.
        _isSpecialMoveCam = false;
        
        NearLookAhead = _savedNearLookAhead;
        FarLookAhead = _savedFarLookAhead;
        NearZoom = _savedNearZoom;
        FarZoom = _savedFarZoom;
        Pitch = _savedPitch;
        Angle = _savedAngle;
    }

    void UpdatePosition()
    {
        // Debug has no case, so in that mode the camera is not moved here.
        switch (Mode)
        {
            case Modes.Player:
                if (!_locked)
                    FollowPlayer();
                break;

            case Modes.Target:
                if (!_locked)
                    FollowTarget();
                break;

            case Modes.Spline:
                if (!_locked)
                    FollowSpline();
                break;
        }
    }

    public void SetInitialZ(float zVal)
    {
        // zVal is an absolute z, not a distance from ChannelZ, and is also used as the near
        // look-ahead.
        Vector3 pos = _transform.position;
        pos.z = zVal;
        _transform.position = pos;
        NearLookAhead = zVal;
    }

    /// <summary>
    /// Move the camera with the player.
    /// </summary>
    private void FollowPlayer()
    {
        if ((GameManager.Instance == null))
        {
            return;
        }
        
        //Cache _transform.position to Vector3 for future changes
        Vector3 pos = _transform.position;

        // Only horizontal speed drives zoom and look-ahead.
        float vspeed = Mathf.Abs(_player.Velocity.x);
        // At or below zoomMinSpeed the look-ahead is the fixed target value, negated when the
        // player is not moving right.
        float lookAhead = _player.IsMovingRight ? _targetLookAhead : -_targetLookAhead;
        // We need to reduce the look-ahead amount when the player moves slowly (otherwise camera seems too far left)
        float lookAheadScale = 1.0f - Mathf.Clamp01((lookAheadMaxSpeed - vspeed) / lookAheadMaxSpeed);
        float zoom = _nearZoom;

        if (vspeed > zoomMinSpeed)
        {
            // Same interpolation as the zoom example: 20 m/s gives 0.5, and look-ahead becomes 4 +
            // 1.5 * 0.5 = 4.75 with the defaults.
            float zscale = 1.0f - Mathf.Clamp01((zoomMaxSpeed - vspeed) / (zoomMaxSpeed - zoomMinSpeed));

            zoom = zoom + ((_farZoom-_nearZoom) * zscale);

            // Increase the look-ahead distance as we increase in speed
            // Turns out that this can cause the player to run off the screen if going really fast
            lookAhead = _nearLookAhead + ((_farLookAhead - _nearLookAhead) * zscale);
            if (!_player.IsMovingRight)
                lookAhead = -lookAhead;
        }
        // Intro zoom sets depth directly so the camera lands at the zoom in one frame.
        if (_isIntroZoom)
        {
            pos.z = GameManager.Instance.ChannelZ - zoom;
        }
        else
        {
            pos.z = Mathf.SmoothDamp(pos.z, GameManager.Instance.ChannelZ - zoom, ref _smoothPosition.z, playerFocusTime);
        }
        // Eases toward the speed-scaled look-ahead, storing velocity in _smoothPosition.x.
        _currentLookAhead = Mathf.SmoothDamp(_currentLookAhead, lookAhead * lookAheadScale, ref _smoothPosition.x, playerFocusTime);

        // Update _positionOffset.x according to angle and vertical screen offset
        // X/Y (withoutWall) = (Angle/Pitch * 3.1415927/180)
        // X/Y (withinWall) = (realZvalue - WallZValue) * (Angle/Pitch * 3.1415927/180)
        // Y/Z = (Pitch*3.1415927/180)
        // X/Z = (Angle*3.1415927/180)
        float offsetX = (pos.z - GameManager.Instance.ChannelZ) * Mathf.Tan(Mathf.Deg2Rad * Mathf.Abs(_currentAngle));
        if (_currentAngle > 0.0f)
            offsetX = -offsetX;

        // With pitch 20 and zoom 10, offsetY ≈ -3.64, so camera y = target y + 3.64, placing the
        // camera above a target it looks down at.
        float offsetY = (pos.z - GameManager.Instance.ChannelZ) * Mathf.Tan(Mathf.Deg2Rad * Mathf.Abs(_currentPitch));
        if (_currentPitch < 0.0f)
            offsetY = -offsetY;

        if (_isIntroZoom)
        {
            _positionOffset.x = offsetX;
            _positionOffset.y = offsetY;
        }
        else
        {
            _positionOffset.x = Mathf.SmoothDamp(_positionOffset.x, offsetX, ref _smoothPositionOffset.x, playerFocusTime);
            _positionOffset.y = Mathf.SmoothDamp(_positionOffset.y, offsetY, ref _smoothPositionOffset.y, playerFocusTime);
        }

        _currentAngle = Mathf.SmoothDampAngle(_currentAngle, _targetAngle, ref _smoothAngle, playerFocusTime);

        // Pitch calculation
        float targetpitch = _targetPitch;
        // A positive depth means the camera is below the water surface. At zero or below, the
        // camera is in the air.
        float depth = _waterSurface - pos.y;
        if (depth <= 0f)
        {
            // Height in air fades pitch in: 4 above the surface with rolloff 8 gives -10 * 0.5 =
            // -5 degrees.
            targetpitch = inAirTargetPitch * Mathf.Clamp01(-depth / inAirRolloff);
        }
        else if (depth < _waterRolloff)
        {
            // Just below the surface the target pitch is scaled by depth, e.g. half the rolloff
            // depth turns 20 into 10.
            targetpitch *= depth / _waterRolloff;
        }
        _currentPitch = Mathf.SmoothDampAngle(_currentPitch, targetpitch, ref _smoothPitch, pitchFocusTime);

        float trgY = Target.position.y;

        // Limit Camera Vertical based on boundaries
        _targetVerticalLimit = 0f;
        // Ray origin is at the camera x, the framed target height, and the channel plane in z.
        Vector3 from = new Vector3(pos.x, pos.y + _positionOffset.y, GameManager.Instance.ChannelZ);
        RaycastHit raycastHit;
        if (Physics.Raycast(from, Vector3.up, out raycastHit, Mathf.Infinity, cameraColliderMask))
        {
            // E.g. a ceiling hit at y 10 with range 2.5 gives barrier 7.5; a target at 8 yields a
            // limit of 0.5, lowering the camera by 0.5.
            float barrier = raycastHit.point.y - verticalColliderRange;
            if (trgY > barrier)
            {
                _targetVerticalLimit = trgY - barrier;
                // When the camera is already within 0.5 of the barrier, the limit is applied at
                // once with velocity zeroed, so the smoothing cannot lag behind the barrier.
                if (pos.y + _positionOffset.y - 0.5f <= barrier)
                {
                    _currentVerticalLimit = _targetVerticalLimit;
                    _smoothVerticalLimit = 0f;
                }
            }
        }

        if (useDefaultSurface)
        {
            float barrier = _waterSurface + (defaultSurfaceRange - verticalColliderRange);
            if (trgY > barrier)
            {
                _targetVerticalLimit = trgY - barrier;
                if (pos.y + _positionOffset.y - 0.5f <= barrier)
                {
                    _currentVerticalLimit = _targetVerticalLimit;
                    _smoothVerticalLimit = 0f;
                }
            }
        }

        if (Physics.Raycast(from, -Vector3.up, out raycastHit, Mathf.Infinity, cameraColliderMask))
        {
            // E.g. a floor hit at y 0 gives barrier 2.5; a target at 1 yields -1.5, raising the
            // camera by 1.5.
            float barrier = raycastHit.point.y + verticalColliderRange;
            if (trgY < barrier)
            {
                _targetVerticalLimit = trgY - barrier;
                if (pos.y + _positionOffset.y + 0.5f >= barrier)
                {
                    _currentVerticalLimit = _targetVerticalLimit;
                    _smoothVerticalLimit = 0f;
                }
            }
        }
        
        // Fixed 0.15 s smoothing, independent of playerFocusTime.
        _currentVerticalLimit = Mathf.SmoothDamp(_currentVerticalLimit, _targetVerticalLimit, ref _smoothVerticalLimit, 0.15f);

        // Final position calcs
        pos.x = Target.position.x - _positionOffset.x + _currentLookAhead;
        
        // During the intro the edge eases from its offset start to the real edge over 1.8 s;
        // head-shake or death eases it to 8 left of the real edge; otherwise it eases back until
        // the rounded values match.
        if (GameManager.Instance.Player.State == ActorPlayer.States.LevelIntro && !IsIntroZoom)
        {
            _leftEdge = Mathf.SmoothDamp(_leftEdge, _leftEdgeReal, ref _dampedIntroEdge, _leftEdgeIntroTime);
        }
        else if (GameManager.Instance.Player.IsShakeHeadCam || GameManager.Instance.Player.State == ActorPlayer.States.Death)
        {
            _leftEdge = Mathf.SmoothDamp(_leftEdge, _leftEdgeReal - 8.0f, ref _dampedIntroEdge, 1.0f);
        }
        else if (Mathf.Round(_leftEdge) != Mathf.Round(_leftEdgeReal))
        {
            _leftEdge = Mathf.SmoothDamp(_leftEdge, _leftEdgeReal, ref _dampedIntroEdge, 1.0f);
        }
        // Camera x never goes left of the current edge.
        pos.x = Mathf.Max(pos.x, _leftEdge);

        pos.y = trgY - _positionOffset.y - _currentVerticalLimit;

        _transform.position = pos;
        _transform.localEulerAngles = new Vector3(_currentPitch, _currentAngle, 0.0f);

        // Converts the angle to signed degrees, e.g. 340 becomes -20.
        float mangle = _currentAngle > 180f ? _currentAngle - 360f : _currentAngle;
        // && binds tighter than ||, so this is (lookAhead nonzero, current look-ahead ≥ 0 and
        // angle ≥ 0) or (current look-ahead < 0 and angle < 0).
        if (lookAhead != 0f && _currentLookAhead >= 0f && mangle >= 0f || _currentLookAhead < 0f && mangle < 0f)
        {
            float angleStrength = anglePerspectiveBodge * mangle;
            // Full turn only once look-ahead is reached: lookAhead 4 and current 2 give 0.5; with
            // angle 20 and factor 3 the model yaw is 180 - 60 * 0.5 = 150.
            float scale = 1.0f - Mathf.Clamp01((lookAhead - _currentLookAhead) / lookAhead);
            _player.ModelShark.localEulerAngles = new Vector3(0f, (180 - (angleStrength * scale)), 0f);
        }
        else
        {
            // Otherwise the model keeps its base yaw of 180.
            _player.ModelShark.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
        }
    }
	
	/// <summary>
	/// Resets the pad id used for vibration.
	/// </summary>
	public void GetPadId()
	{
	    _padId = 0;
	}
	
	public void ShakeCam(float shkAmnt, float shkTime)
	{
	    if (_isShaking)   //don't want to reset the shake. i.e. rifle is already doing it.
	    {
	        return;
	    }
	    _stopShakeTime = FTCore.Instance.Time + shkTime;
	    _shakeAmount = shkAmnt;
	    _isShaking = true;
	    // Haptic strength follows shake amount: 0.8 or more is heavy, 0.4 or more medium, anything
	    // else light.
	    var whichType = iOSHapticFeedback.iOSFeedbackType.ImpactLight;
	    if (shkAmnt >= 0.8f)
	    {
	        whichType = iOSHapticFeedback.iOSFeedbackType.ImpactHeavy;
	    }
	    else if (shkAmnt >= 0.4f)
	    {
	        whichType = iOSHapticFeedback.iOSFeedbackType.ImpactMedium;
	    }
	    iOSHapticFeedback.Instance.Trigger(whichType);
	}
	
	public void StopShake()
	{
	    // Delegates to ShakeCamDone, which only clears the flag.
	    ShakeCamDone();
	}
	
    /// <summary>
    /// Stops the camera shake.
    /// </summary>
    public void ShakeCamDone()
    {
            _isShaking = false;
    }

    /// <summary>
    /// Move towards a target.
    /// </summary>
    private void FollowTarget()
    {
        // Only a positive _pauseTime starts the hold countdown; if it is zero and the target
        // exists, execution falls through and the camera keeps tracking the target.
        if (_reachedTarget || Target == null)
        {
            if (_pauseTime > 0f && _pauseTimeCount > 0f)
            {
                _pauseTimeCount -= Time.deltaTime;
                // A target tagged "EnemyDeathBoards" gets one heavy shake per hold, guarded by
                // _doneEnemyShake.
                if (Target != null && Target.tag == "EnemyDeathBoards" && !_doneEnemyShake)
                {
                    ShakeCam(0.8f, 0.2f);
                    _doneEnemyShake = true;
                }

                // Hold over: return to Player mode with default settings, unfreeze the player,
                // broadcast completion, then activate the chain-hint objects.
                if (_pauseTimeCount <= 0f)
                {
                    _doneEnemyShake = false;
                    Mode = Modes.Player;
                    ResetPlayerCamera();
                    _player.ControlState.Set(ActorPlayer.States.Swim);
                    Messenger<Transform>.Invoke("CameraMotionComplete", _target);
                    if (_chainHint.Length > 0)
                    {
                        foreach (GameObject go in _chainHint)
                        {
                            go.SetActiveRecursively(true);
                        }
                    }
                }
                return;
            }
            else if (Target == null)
            {
                return;
            }
        }

        Vector3 pos = _transform.position;
        // Depth eases to near zoom using the configured motion time rather than playerFocusTime.
        pos.z = Mathf.SmoothDamp(pos.z, GameManager.Instance.ChannelZ - _nearZoom, ref _smoothPosition.z, _motionTime);

        // Update _positionOffset.x according to angle and vertical screen offset
        // X/Y (withoutWall) = (Angle/Pitch * 3.1415927/180)
        // X/Y (withinWall) = (realZvalue - WallZValue) * (Angle/Pitch * 3.1415927/180)
        // Y/Z = (Pitch*3.1415927/180)
        // X/Z = (Angle*3.1415927/180)
        float offsetX = (pos.z - GameManager.Instance.ChannelZ) * Mathf.Tan(Mathf.Deg2Rad * Mathf.Abs(_currentAngle));
        if (_currentAngle > 0.0f)
            offsetX = -offsetX;

        float offsetY = (pos.z - GameManager.Instance.ChannelZ) * Mathf.Tan(Mathf.Deg2Rad * Mathf.Abs(_currentPitch));
        if (_currentPitch < 0.0f)
            offsetY = -offsetY;

        // set the target offsets
        _positionOffset.x = Mathf.SmoothDamp(_positionOffset.x, offsetX, ref _smoothPositionOffset.x, _motionTime);
        _positionOffset.y = Mathf.SmoothDamp(_positionOffset.y, offsetY, ref _smoothPositionOffset.y, _motionTime);

        // Angle calc
        _currentAngle = Mathf.SmoothDampAngle(_currentAngle, _targetAngle, ref _smoothAngle, _motionTime);

        // Pitch calculation
        float targetpitch = _targetPitch;
        float depth = _waterSurface - pos.y;
        if (depth <= 0f)
        {
            targetpitch = inAirTargetPitch * Mathf.Clamp01(-depth / inAirRolloff);
        }
        else if (depth < _waterRolloff)
        {
            targetpitch *= depth / _waterRolloff;
        }
        _currentPitch = Mathf.SmoothDampAngle(_currentPitch, targetpitch, ref _smoothPitch,  pitchFocusTime);

        float trgY = Target.position.y;

        // Limit Camera Vertical based on boundaries
        _targetVerticalLimit = 0f;
        Vector3 from = new Vector3(pos.x, pos.y + _positionOffset.y, GameManager.Instance.ChannelZ);
        RaycastHit raycastHit;
        if (Physics.Raycast(from, Vector3.up, out raycastHit, Mathf.Infinity, cameraColliderMask))
        {
            float barrier = raycastHit.point.y - verticalColliderRange;
            if (trgY > barrier)
            {
                _targetVerticalLimit = trgY - barrier;
                if (pos.y + _positionOffset.y - 0.5f <= barrier)
                {
                    _currentVerticalLimit = _targetVerticalLimit;
                    _smoothVerticalLimit = 0f;
                }
            }
        }

        if (useDefaultSurface)
        {
            float barrier = _waterSurface + (defaultSurfaceRange - verticalColliderRange);
            if (trgY > barrier)
            {
                _targetVerticalLimit = trgY - barrier;
                if (pos.y + _positionOffset.y - 0.5f <= barrier)
                {
                    _currentVerticalLimit = _targetVerticalLimit;
                    _smoothVerticalLimit = 0f;
                }
            }
        }

        if (Physics.Raycast(from, -Vector3.up, out raycastHit, Mathf.Infinity, cameraColliderMask))
        {
            float barrier = raycastHit.point.y + verticalColliderRange;
            if (trgY < barrier)
            {
                _targetVerticalLimit = trgY - barrier;
                if (pos.y + _positionOffset.y + 0.5f >= barrier)
                {
                    _currentVerticalLimit = _targetVerticalLimit;
                    _smoothVerticalLimit = 0f;
                }
            }
        }

        _currentVerticalLimit = Mathf.SmoothDamp(_currentVerticalLimit, _targetVerticalLimit, ref _smoothVerticalLimit, 0.15f);

        // Final position calcs
        pos.x = Target.position.x - _positionOffset.x;
        pos.x = Mathf.Max(pos.x, _leftEdge);

        pos.y = trgY - _positionOffset.y;

        _transform.position = pos;
        _transform.localEulerAngles = new Vector3(_currentPitch, _currentAngle, 0.0f);

        // Where the camera would rest using the unsmoothed offsets; being within 0.5 of it counts
        // as arrival.
        Vector3 targetPosition = new Vector3(Target.position.x - offsetX, Target.position.y - offsetY, pos.z);
     
        if (Vector3.Distance(pos, targetPosition) <= TARGET_REACHED_DISTANCE)
        {
            _reachedTarget = true;
            // Loading the countdown here makes the next frame take the hold branch at the top.
            _pauseTimeCount = _pauseTime;
            
            Messenger<Transform>.Invoke("CameraMotionPaused", _target);
        }
    }

    /// <summary>
    /// Callback that is invoked when the spline motion has completed.
    /// </summary>
    private void SplineTweenCompleteCB()
    {
        // Same arrival handling as FollowTarget: start the hold and broadcast the pause.
        _reachedTarget = true;
        _pauseTimeCount = _pauseTime;
        Messenger<Transform>.Invoke("CameraMotionPaused", _target);
    }

    /// <summary>
    /// Move the camera along a spline.
    /// </summary>
    private void FollowSpline()
    {
        // The spline move itself is driven by iTween; this method only runs the hold countdown
        // after arrival.
        if (_reachedTarget)
        {
            if (_pauseTime > 0f && _pauseTimeCount > 0f)
            {
                if ((GameManager.Instance == null))
                {
                    return;
                }
    
                _pauseTimeCount -= Time.deltaTime;
                if (_pauseTimeCount <= 0f)
                {
                    // Hold over: same hand-back to Player mode and Swim state as FollowTarget,
                    // without the chain hints.
                    Mode = Modes.Player;
                    ResetPlayerCamera();
                    _player.ControlState.Set(ActorPlayer.States.Swim);
                    Messenger<Transform>.Invoke("CameraMotionComplete", _target);
                }

                // StartPlaying is called on every frame of the hold countdown while _introSpline
                // is set.
                if (_introSpline)
                {
                    GameManager.Instance.StartPlaying();
                }
            }
        }
    }
}
