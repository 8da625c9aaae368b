using UnityEngine;

[AddComponentMenu("AI/AISimple")]

/// <summary>
/// Fundamental states controlled by a finite state machine (FSM). Some modes, like death and spawning, are explicitly managed
/// with exiting and entering functions. Others are accessed with exclusive access to the control (such as game controliing
/// a fish) have optimized creation and destruction of object that simply will persist for as long as the controller allows it to.
/// </summary>
public class AISimple : Actor
{	
	public enum SpawnFacingOptions {
		FaceLeft, FaceRight, NoChange
	}
	
	public enum BobType {
		None, Free, Floating
	}

	public enum States {
		Spawn, Static, LeftRight, Death, Path, LeftRightFollow, Max
	}

	public enum SubStates {
		None, Max
	}
	
	public SpawnFacingOptions spawnFacing;
	public AISimple.States behaviourMode = AISimple.States.Static;
	
	float _speed;
	Vector3 _velocity;
	public float acceleration;
	Vector3 _newAcceleration;
	
	public float turnTime = 0.4f; // public so composite objects can mimic yaw by multiplying MarkerTrail pos/dir by 1 or -1
	/// <summary>
    /// When set to true, stops the fish from smoothly transitioning rotations during moving.
	/// </summary>
	public bool disableTurn;
	public float incidentalDrag = 1.5f;
	public float incidentalRadius = 1f;
	bool _isTurning; // turn mode (for transition to facing other direction)
	bool _isTurningRight = true; // opposite of current facing
	protected float _yaw = 90f; // current yaw
	float _dampedVelocityYaw;
	float _yawTarget; // calculated in the FSM
	public float pitch;
	public float roll;
	public BobType bobType;
	public Vector2 motionStart; // the part of the sin curve which the bob will begin
	public Vector2 motionAmount = new Vector2(0f, 0.25f);
	public Vector2 motionDelta = new Vector2(0f, 110f);
	float _bobTime; // current pivot
	public float floatHeight = 2f;
	public float floatWaterline = -0.2f; // generic value
	float _floatHeight; // per object based on local scale to prevent BobFloating on bigger fish having no effect when floatHeight is 1.0
	float _floatWaterline; // per object based on local scale to prevent BobFloating on bigger fish having no effect when floatHeight is 1.0
	public float underwaterAntiGravity = 0.7f;
	
	public CRPath path;
	public float pathDisplacementRange = 2f;
	const float PATH_CORRECTION_MULTIPLIER = 1.2f;
	float _pathDistance;
	bool _pathForwards;
	public Actor.PlayerTriggers pathTrigger;
	public float pathTriggerDistance = 3f;
	public AISimple.States pathPostTriggerMode = AISimple.States.Static; // assigned prior to entering path mode!

	float _radius;
	AISimpleGroup _aiSimpleGroup;
	protected Collider _collider;
	protected Attack _killer;

	/// <summary>
	/// Re-arms the path trigger and respawns so the trigger condition is checked again.
	/// </summary>
	public void TLPathTriggerReset()
    {
		pathTrigger = Actor.PlayerTriggers.Player2D;
		State = States.Spawn; // changing trigger to Player2D means we need a respawn to ask the trigger condition
	}

	public bool IsFacingRight
	{
		// Yaw runs from 90 for right to 270 for left, so values between 0 and 180 count as right;
		// 360 and above also count as right.
		get { return (_yaw >= 0f && _yaw <= 180f) || _yaw >= 360f; }
	}
	public bool IsFacingLeft
	{
		get { return !IsFacingRight; }
	}
	public bool IsMovingRight
	{
		get { return Velocity.x >= 0f; }
	}
	public bool IsMovingLeft
	{
		get { return !IsMovingRight; }
	}
	public bool IsTurningInFacing
	{
		get { return _isTurningRight == IsFacingRight; }
	}
	public bool IsTurning
	{
		get { return _isTurning; }
	}
	public override Vector3 Velocity
	{
		get {
			if (Rigidbody && !Rigidbody.isKinematic) {
				return Rigidbody.velocity;
			}
			return _velocity;
		}
		set {
			if (Rigidbody && !Rigidbody.isKinematic) {
				Rigidbody.velocity = value;
			}
			_velocity = value;
			// The cached velocity is written even for a dynamic rigidbody, but the getter returns
			// the rigidbody's value in that case.
			Speed = value.magnitude;
		}
	}
	public override Vector3 Position
	{
		get {
			if (Rigidbody && !Rigidbody.isKinematic) {
				return Rigidbody.position;
			}
			return Transform.position;
		}
		set {
			if (Rigidbody && !Rigidbody.isKinematic) {
				Rigidbody.position = value;
			}
			else {
				Transform.position = value;
			}
		}
	}
	public override float Speed
	{
		get { return _speed; }
		set { _speed = value; }
	}
	public override void ActorAwaken()
    {
		base.ActorAwaken();
	}

    public bool PathTriggered
    {
        get { return pathTrigger != PlayerTriggers.None; }
        // Any assignment, true or false, clears the trigger.
        set { pathTrigger = PlayerTriggers.None; }
    }

    public FTControlState<States, SubStates> ControlState
	{
		get { return _controlState; }
	}
	
	/// <summary>
    /// We use a finite state machine to control states by delegating the UnityEngine functions for each state.
	/// </summary>
	public AISimple.States State
	{
		get { return _controlState.State; }
		// Goes through the state machine so the exit and enter handlers run.
		set { _controlState.Set(value); }
	}
	public AISimple.SubStates SubState
	{
		get { return _controlState.SubState; }
		set { _controlState.SubState = value; }
	}
	public float Radius
	{
		get { return _radius; }
	}
	public AISimpleGroup AISimpleGroup
	{
		get { return _aiSimpleGroup; }
		set {
			_aiSimpleGroup = value;
			// Reads the group back through the property, so assigning null throws.
			_steeringBox = AISimpleGroup.SteeringBox;
		}
	}
	
	// FSM variables
			
	FTControlState<States, SubStates> _controlState = new FTControlState<States, SubStates>(AISimple.States.Max);
	
	// --- Internal Functions ---
	protected override void Awake()
    {
		base.Awake(); // this is why we use protected override not private override
		
		_collider = GetComponent<Collider>();
		
		// close your lists for now: no more adding states after awake!
		// combined usage of the state as a variable and in lists for faster access
		ControlState.Add(null, null, UpdateStateSpawn, null);
		ControlState.Add(SetStateStatic, FixedUpdateStateStatic, UpdateStateStatic, ExitStateStatic);
		ControlState.Add(SetStateLeftRight, FixedUpdateStateLeftRight, UpdateStateLeftRight, ExitStateLeftRight);
		ControlState.Add(SetStateDeath, FixedUpdateStateDeath, UpdateStateDeath, ExitStateDeath);
		ControlState.Add(SetStatePath, FixedUpdateStatePath, UpdateStatePath, ExitStatePath);
        ControlState.Add(SetStateLeftRightFollow, FixedUpdateStateLeftRightFollow, UpdateStateLeftRightFollow, ExitStateLeftRightFollow);
		
		SetDirection();		
		RecalculateDescriptors();
	
		// have we supplied bob variables?
		if (bobType != BobType.None)
        {
			// ensure we are not bouncing in conjunction
			_bobTime = (GetInstanceID() & 0xFFFF) / 100.0f; // assumption-based semi-random variable: allows a group to get out of phase, hex fits in 16-bits
			// run additional time curve checks
			if (bobType == BobType.Floating) {
				float local_y_scale = transform.localScale.y;
				// Scaled by height so larger fish still get a noticeable band.
				_floatHeight = floatHeight * local_y_scale;
				_floatWaterline = floatWaterline * local_y_scale;
			}
		}
	}
	public void SetDirection()
    {
        switch (spawnFacing)
        {
		    case AISimple.SpawnFacingOptions.FaceLeft:
			    SetFaceLeft();
		    break;
		    case AISimple.SpawnFacingOptions.FaceRight:
			    SetFaceRight();
		    break;		
		}
	}
	void FixedUpdate()
    {      
		Speed = Velocity.magnitude;	

		ControlState.FixedUpdate();
		
		if (bobType != BobType.None) {
			
			_bobTime += Time.deltaTime;
			// wraparound every 360 seconds: prevents really big floats...
			if (_bobTime > 360f) {
				// Keeps the angle small for float precision; whole-degree motionDelta rates
				// come back to the same phase after 360 seconds, so the bob does not jump.
				_bobTime = _bobTime - Mathf.Floor(_bobTime/360f) * 360f;
			}
			switch (bobType) {
			case AISimple.BobType.Free:
				BobFree();
			break;
			case AISimple.BobType.Floating:
				if (IsFloating) {
					BobFloating();
				}
			break;			
			}
		}
		
		if (Speed > 100f) {
			Velocity = Vector3.ClampMagnitude(Velocity, 100f);
		}
		
		if (Rigidbody) {
			if (Rigidbody.isKinematic) {
				// Kinematic bodies do not integrate velocity, so the cached velocity is applied
				// here by hand.
				Rigidbody.MovePosition(Position + Velocity * Time.deltaTime);
			}
			else {
				// manual underwater gravity setups?
                if (Rigidbody.useGravity)
                {
                    if (Position.y <= GameManager.Instance.WaterSurface)
                    {
                        // Cancels part of gravity below the water surface: at 0.7 only 30 percent
                        // of gravity remains.
                        Rigidbody.AddForce(-Physics.gravity * underwaterAntiGravity, ForceMode.Acceleration);
                    }
                }
			}
		}
		else {
			// without a rigidbody, apply drag and move the object manually
			float signed_drag = Speed * incidentalDrag;
			// Drag is proportional to speed squared along the velocity direction.
			Vector3 drag_velocity = signed_drag * Velocity.normalized;
			Velocity -= drag_velocity * Time.deltaTime;
			Position += Velocity * Time.deltaTime;
		}
	}
	protected virtual void Update() {
		Speed = Velocity.magnitude;
		ControlState.Update();	
		SupportAnimateUpdateAlways();
	}
	
	// -- General Functions (GF)
		
	/// <summary>
	/// For death-type states, this is used to track the cause of death
	/// </summary>
	public override void OnDeath(Attack attacker = null)
	{
		_killer = attacker;
		State = States.Death;
	}
		
	public void RecalculateDescriptors() {
		Vector3 local_scale = Transform.lossyScale;
		if (_collider) {
			SphereCollider sphere = _collider as SphereCollider;
			if (sphere) {
				// Radius is in world units and uses the larger of x and y because movement is 2D.
				_radius = sphere.radius * Mathf.Max(local_scale.x, local_scale.y);
			}
			else {
				BoxCollider box = _collider as BoxCollider;
				if (box) {
					_radius = Mathf.Max(box.size.x, box.size.y)/2f * Mathf.Max(local_scale.x, local_scale.y);
				}
			}
		}
		// we allow for objects to be spawned without collisions: just to be this be purposeful to the layout the drag and radius must override
		// it is possible that we need a collider and just need the radius to be excluded in this routine, but that strikes me as a very odd necessity
		if (_radius == 0f) {
			_radius = incidentalRadius * Mathf.Max(local_scale.x, local_scale.y);
		}
		
		if (Rigidbody) {
			// Multiplies the current mass, so each call compounds; it should run only once per
			// scale change.
			Rigidbody.mass *= Mathf.Max(local_scale.x, Mathf.Max(local_scale.y, local_scale.z));
		}
	}
	
	/// <summary>
	/// Yaw only support
	/// </summary>
	public void SetFaceRight()
    {
		Transform.forward = new Vector3(1f, 0f, 0f);
		_yaw = 90f;
	}
	/// <summary>
	/// Yaw only support
	/// </summary>
	public void SetFaceLeft()
    {
		Transform.forward = new Vector3(-1f, 0f, 0f);
		_yaw = 270f;
	}
	
	void SupportMovementLeftRight()
    {
		// Skips movement while the body is tilted well over or upside down.
		if (Transform.up.y <= 0.2f) {
			return;
		}		
		// if we dont have a swimming box, fish will swim off to infinity
		float steeringX = 0f;
		if (SteeringBox) {
			float radius = Radius;
			Vector3 position = Position;
			float normalX;
			Bounds box_bounds = SteeringBox.bounds;
			Vector3 box_min = box_bounds.min;
			Vector3 box_max = box_bounds.max;
			bool assign_steering = false;
			// The margin is 10 percent of the box width; the push-back reaches full strength at
			// one margin's depth past the border.
			float border_amount = 0.1f * box_bounds.size.x;
			float left_border = box_min.x + border_amount;
			float right_border = box_max.x - border_amount;
			float left = position.x - radius;
			normalX = left - left_border;
			if (normalX < 0f) {
				assign_steering = true;
			}
			else {
				float right = position.x + radius;
				normalX = right - right_border;
				if (normalX > 0f) {
					assign_steering = true;
				}
			}
			if (assign_steering) {
				steeringX = Mathf.Clamp(-normalX/border_amount, -1f, 1f);
			}
		}
		// decrease the facial bias when heading toward the screen edge to allow for x-axis swimming support
		float f2_percent_correct_movement_x_direction = Mathf.Max(0f, 1f - Mathf.Abs(steeringX * 2f));
		float movement_x_direction;
		if (State == AISimple.States.LeftRightFollow)
        {
			// In follow mode the drive points toward the player instead of the facing direction.
			movement_x_direction = (Position.x < GameManager.Instance.Player.Position.x ? acceleration : -acceleration) * f2_percent_correct_movement_x_direction;
		}
		else {
			movement_x_direction = (IsFacingRight ? acceleration : -acceleration) * f2_percent_correct_movement_x_direction;
		}
		_newAcceleration = new Vector3(steeringX * acceleration + movement_x_direction, 0f, 0f);
		Velocity += _newAcceleration * Time.fixedDeltaTime;
	}
	void SupportMovementYaw()
    {
		if (!_isTurning) {
			// A turn starts only when the acceleration opposes the current facing.
			if (_newAcceleration.x > 0f && IsFacingLeft || _newAcceleration.x < 0f && IsFacingRight) {
				// disable turn is legit
				if (disableTurn) {
					// simply set the yaw instead of a smoothdamp
					if (IsFacingLeft) {
						// Flips yaw straight to the opposite side; the rotation itself is not
						// applied below while turning is disabled.
						_yaw = 90f;
					}
					else if (IsFacingRight) {
						_yaw = 270f;
					}
				}
				else {
					_isTurning = true;
					// _isTurningRight refers to where it is going			
					_isTurningRight = _newAcceleration.x > 0f ? true : false;
					if (_isTurningRight) {
						_yaw = 270f;
						_yawTarget = 90f;
					}
					else {
						_yaw = 90f;
						_yawTarget = 270f;
					}										
					_dampedVelocityYaw = 0f;
				}
			}
		}
		if (_isTurning) {
			_yaw = Mathf.SmoothDamp(_yaw, _yawTarget, ref _dampedVelocityYaw, turnTime);
			// Snaps to the target within 2 degrees because SmoothDamp only approaches it
			// asymptotically.
			if (Mathf.Abs(_yaw - _yawTarget) < 2f) {
				_isTurning = false;
				_yaw = _yawTarget;
			}
		}
		if (!disableTurn) {
		if (Rigidbody) {
			Rigidbody.MoveRotation(Quaternion.Euler(pitch, _yaw, roll));
		}
		else {
			Rotation = Quaternion.Euler(pitch, _yaw, roll); // must do after new accel applied to reflect direction change
		}
		}
	}
	void SupportAnimateUpdateAlways()
    {
	}
	void SupportAnimateStopAlways()
    {
	}

	void BobFree()
    {
		Vector3 vFree = Vector3.zero;
		float f2CurveAngleX = motionStart.x + motionDelta.x * _bobTime;
		float f2CurveAngleY = motionStart.y + motionDelta.y * _bobTime;
		// f(x) |-> k * sin(a * x + c) | amplitude * sin(angle1 * bobTime + angle2)
		vFree.x = Mathf.Sin((Mathf.Deg2Rad) * f2CurveAngleX) * motionAmount.x;
		vFree.y = Mathf.Sin((Mathf.Deg2Rad) * f2CurveAngleY) * motionAmount.y;
		 
		if (Rigidbody) {
			Rigidbody.AddForce(vFree, ForceMode.Acceleration);
		}
		else {
			Velocity += vFree * Time.deltaTime;
		}
	}
	void BobFloating()
    {
		if (!GameManager.Instance) {
			return; // no game manager to provide the water surface
		}
		float water_surface_y = GameManager.Instance.WaterSurface;
		float curve_angle_y = motionStart.y + motionDelta.y * _bobTime;
		// f(x) |-> k * sin(a * x + c) | amplitude * sin(angle * bobTime)
		water_surface_y += Mathf.Sin((Mathf.Deg2Rad) * curve_angle_y) * motionAmount.y; // this is not a gravity manipulation, it's a sine curve figure that builds up the "bob logic"
		// Positive when the waterline is below the bobbing surface, meaning the body is submerged.
		float percent_above_water = water_surface_y - (Position.y + _floatWaterline);
		float percent_gravity;
		if (percent_above_water >= 0f) {
			// Submerged, lift rises above gravity, reaching double gravity one float height down;
			// above water it falls four times faster.
			percent_gravity = 1f + percent_above_water/_floatHeight;
		}
		else {
			percent_gravity = 1f + percent_above_water/(_floatHeight * 0.25f);
		}
		percent_gravity = Mathf.Clamp(percent_gravity, 0f, 2f);
		Vector3 float_force = -Physics.gravity * percent_gravity;
		if (Rigidbody) {
			Rigidbody.AddForce(float_force, ForceMode.Acceleration);
		}
		else {
			// Without a rigidbody gravity is added back by hand, so the net acceleration is float
			// force minus gravity.
			Velocity += (float_force + Physics.gravity) * Time.deltaTime;
		}
	}
	
	// --- Unity States ---

	void UpdateStateSpawn()
    {
		if (_preferredLocationType == Actor.LocationTypes.Ground && Rigidbody) {
			Rigidbody.useGravity = true;
		}
		if (path) {
			Position = path.GetPoint(0f);
		}
		// after spawning (logically this function is performed,) immediate change to a preferred mode
		if (behaviourMode == States.Spawn) {
			// A path is followed at once only when no trigger is set; a triggered path waits in
			// Static until the player comes near.
			if (path && !PathTriggered)
            {
				State = AISimple.States.Path;
			}
			else {
				State = AISimple.States.Static;
			}
		}
		else {
			State = behaviourMode;
		}
	}
		
	void SetStateStatic(object data)
    {
		normalEyes();
    }
    private void FixedUpdateStateStatic()
    {
	}
	void UpdateStateStatic()
    {
        if (PathTriggered && PlayerDistance(pathTrigger) < (pathTriggerDistance + Radius))
        {
            State = AISimple.States.Path;
            return;
        }
    }
	bool ExitStateStatic()
    {
		return true;
	}
	void SetStateLeftRight(object data)
    {
		normalEyes();
    }
    private void FixedUpdateStateLeftRight()
    {
		SupportMovementLeftRight();        
		SupportMovementYaw();
	}
	void UpdateStateLeftRight()
    {
        if (PlayerDistance2D() < (eatDistance + Radius))
        {
            InputManager.Instance.AutoEat = true;
        }
    }
	bool ExitStateLeftRight()
    {
		return true;
	}
	
	void SetStateDeath(object data)
    {
		// Entering Death immediately reports the kill, leaves the group and destroys the object.
		ExitStateDeath();
    }
	void FixedUpdateStateDeath()
    {
    }
	void UpdateStateDeath()
    {

    }
    public bool ExitStateDeath()
    {
		Messenger<Attack, Target>.Invoke("EntityDestroyed", _killer, this.Target);
		if (AISimpleGroup) {
			AISimpleGroup.RemoveUnit(this);
		}
		Destroy();
		return true;
    }
	void SetStatePath(object data)
    {
		if (!path) {
			return;
		}
		// ground units with a rigidbody are released from their z position lock while following the path
		if (Rigidbody && _preferredLocationType == LocationTypes.Ground) {
			RigidbodyConstraints newConstraints = Rigidbody.constraints;
			// The Z lock is restored in ExitStatePath.
			newConstraints &= ~RigidbodyConstraints.FreezePositionZ;
			Rigidbody.constraints = newConstraints;
		}
		if (PathTriggered)
        {
			Messenger<Actor>.Invoke("EntityPathActivated", this);
		}
		// begin spawning at the 0f point of the path
		_pathDistance = 0f;
		_pathForwards = true;
        normalEyes();
	}
    public GameObject debugMarker;
	void FixedUpdateStatePath()
    {
		if (!path) {
			return;
		}
		// Clamped so progress past the end still maps to the final point.
		float percentRange = Mathf.Min(_pathDistance/path.pathLength, 1f);
		if (debugMarker)
        {
			debugMarker.transform.position = path.GetPointD(percentRange);
		}
		Vector3 pointDifference = path.GetPointD(percentRange) - Position;
		float magnitude = ((Vector2)pointDifference).magnitude;
		// >= 1f means we could be very far off: 1f vs 20 = 0.05f (close to force 0f)
		float percentDisplacement = Mathf.Min(magnitude/pathDisplacementRange, 1f);
		// >= 1.2f means we are almost completely off course and need to correct hurridly
		float displacementV2 = Mathf.Min((magnitude * PATH_CORRECTION_MULTIPLIER)/pathDisplacementRange, PATH_CORRECTION_MULTIPLIER);
		float percentDelta = 1f - percentDisplacement;
		Vector3 pathDirection = path.GetVelocityD(percentRange);
		if (_preferredLocationType == Actor.LocationTypes.Ground) {
			pathDirection.y = 0f;
		}
		pathDirection.Normalize();
		if (!_pathForwards) {
			pathDirection = -pathDirection;
		}
		Vector3 newPathCorrection = pointDifference.normalized * (displacementV2 * acceleration);
		Vector3 newDirectionMatch = pathDirection * (percentDelta * acceleration);
		_newAcceleration = newPathCorrection + newDirectionMatch;

		Velocity += _newAcceleration * Time.deltaTime;
		// Progress advances only within range and by the speed component along the path.
		if (magnitude < pathDisplacementRange)
        {
			float angleFromPath = Vector3.Angle(Velocity, pathDirection) * Mathf.Deg2Rad;
			float signedSpeed = Mathf.Abs(Speed * Mathf.Cos(angleFromPath));
			// stops from accelerating to infinity when our path leads us basically away from the direction to our path
			// it is still possible only to receive the signedSpeed as an increment when we have not reached our useful mark of correctness by turning
			_pathDistance += (_pathForwards ? signedSpeed : -signedSpeed)  * Time.deltaTime;
		}
		// loop track
		if (_pathDistance >= path.pathLength)
        {
			if (_pathForwards)
            {
				if (path.closedLoop)
                {
					_pathDistance -= path.pathLength;
				}
                // We have looped, and need to stop our pathLoop 
                else if (PathTriggered)
                {
                    PathTriggered = false;
                    // A triggered path runs once and then switches to the mode chosen before
                    // entering the path.
                    State = pathPostTriggerMode; // go back to whatever we were doing
                }
				else {
					_pathDistance = path.pathLength;
					_pathForwards = !_pathForwards;
				}
			}
			else {
				// Moving backwards past the end is pinned at the end.
				_pathDistance = path.pathLength;
			}
		}
		else if (_pathDistance <= 0f) {
			if (!path.closedLoop && !_pathForwards)
            {
				_pathDistance = 0f;
				_pathForwards = !_pathForwards;
			}
			else if (path.closedLoop)
            {
				_pathDistance += path.pathLength;
			}
			else {
				_pathDistance = 0f;
			}
		}
	}
	void UpdateStatePath()
    {
        // Auto-eat applies only to units that carry a stats message.
        if(_statsMessage != null)
        {
            if (PlayerDistance2D() < (eatDistance + Radius))
            {
                InputManager.Instance.AutoEat = true;
            }
        }
	}
	bool ExitStatePath()
    {
		if (Rigidbody && _preferredLocationType == Actor.LocationTypes.Ground) {
			RigidbodyConstraints newConstraints = Rigidbody.constraints;
			newConstraints |= RigidbodyConstraints.FreezePositionZ;
			Rigidbody.constraints = newConstraints;
		}
		return true;
	}
	void SetStateLeftRightFollow(object data)
    {
		normalEyes();
	}
    private void FixedUpdateStateLeftRightFollow()
    {
        SupportMovementLeftRight();
        SupportMovementYaw();
    }
	void UpdateStateLeftRightFollow()
    {
        if(_statsMessage != null)
        {
            if (PlayerDistance2D() < (eatDistance + Radius))
            {
                InputManager.Instance.AutoEat = true;
            }
        }
		// play the follow animation if it is not already running
		if (_modelAnimation["Follow"] && !_modelAnimation["Follow"].enabled) {
			_modelAnimation.CrossFade("Follow", 0.1f);
		}
    }
	bool ExitStateLeftRightFollow()
    {
		return true;
	}
}
