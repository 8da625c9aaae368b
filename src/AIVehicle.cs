/*
 * Drives a steering-based creature through a state machine whose states run from Spawn to Death.
 * Each state's enter handler assigns an AIBehaviour. Each physics step sums that behaviour's
 * steering forces, truncates them to unit length and scales them by the acceleration into a
 * velocity change. The same acceleration then sets pitch, yaw and roll, including a timed turn
 * whenever it points against the facing. Update watches the water surface, kills some subtypes
 * that stay too long out of their preferred medium, and switches states by distance to the player.
 * One shared _timer is reused by whichever state is active, and when the vehicle belongs to an
 * AIGroup, scare transitions go through the group.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AI controller for swarms.
/// </summary>
[AddComponentMenu("AI/AIVehicle")]
public class AIVehicle : Actor
{
    /// <summary>
    /// State identifiers for the control state machine; Awake adds one handler set per value from
    /// Spawn to Death in this same order, and Max is only passed to the FTControlState constructor.
    /// </summary>
    public enum States {
        Spawn,
        Swim,
        Path,
        Stalk,
        Chase,
        Attack,
        Retreat,
        Scared,
        Fly,
        InAir,
        Death,
        Max
    }

    /// <summary>
    /// Only Fright and Scared are ever assigned, and only by the Scared state's handlers.
    /// </summary>
    public enum SubStates {
        None,
        Fright,
        Scared,
        Max
    }
    /// <summary>
    /// Left at Spawn, UpdateStateSpawn picks a state from whichever behaviours are assigned; any
    /// other value is entered directly.
    /// </summary>
    public AIVehicle.States behaviourMode = AIVehicle.States.Spawn;
    public bool spawnFacingRight;
	/// <summary>
	/// Fraction of _acceleration under which, together with a speed under MINIMUM_VELOCITY,
	/// SupportMovementSwim substitutes a small push along the current facing and pitch.
	/// </summary>
	public const float MINIMUM_ACCELERATION = 0.25f;
	public const float MINIMUM_VELOCITY = 3.0f;
	float _speed;
	Vector3 _velocity;
	/// <summary>
	/// Set from the active behaviour plus a random extra; a behaviour whose acceleration is zero
	/// leaves the previous value in place.
	/// </summary>
	float _acceleration;
	/// <summary>
	/// Acceleration for the current physics step; besides changing velocity it decides pitch and
	/// whether a turn starts.
	/// </summary>
	Vector3 _newAcceleration;
	public bool disableRotation = false;
	public float maximumPitch = 1.0f;
	public float maximumVisualPitchSpeed = 4.0f; // radians per second
	public const float MINIMUM_VISUAL_PITCH_CHANGE = 0.002f;
	/// <summary>
	/// Folded into the range -PI/2 to PI/2 and negated, so negative values mean the acceleration
	/// points upward, whichever way the vehicle moves horizontally.
	/// </summary>
	protected float _pitch = 0.0f; // radians
	/// <summary>
	/// Rate-limited follower of _pitch, clamped to plus or minus maximumPitch and used for the
	/// drawn rotation.
	/// </summary>
	protected float _visualPitch = 0.0f;
	public float accelerationTimeForTurn = 0.25f; // seconds
	/// <summary>
	/// Time for which the acceleration has pointed against the facing; reset whenever it stops
	/// doing so or a turn starts.
	/// </summary>
	float _accelerationTurnCount = 0.0f;
	
	public float turnTime = 0.25f; // seconds
	bool _isTurning = false;
	/// <summary>
	/// Pitch in degrees used while turning; it blends toward _turnTargetPitch first and then back
	/// toward the visual pitch.
	/// </summary>
	float _turnPitch = 0.0f;
	float _turnTargetPitch = 0.0f;
	float _dampedVelocityTurnPitch = 0.0f;
	bool _isTurningRight = true;
	float _dampedVelocityYaw = 0.0f;
	/// <summary>
	/// 90 faces right and 270 faces left; a turn damps it from one value toward the other.
	/// </summary>
	protected float _yaw = 90.0f; // degrees
	float _yawTarget = 0.0f;
	
	protected float _roll = 0.0f;
	float _dampedVelocityRoll = 0.0f;
	public bool rollWithPitch = true;
	public float pitchToRollMultiplier = 0.2f;
	
	public bool steeringEnabled = true;
    const float WRONG_LOCATION_TIME = 2.0f;
	/// <summary>
	/// Counts down only while a vehicle is alive outside its preferred medium; it is reset to
	/// WRONG_LOCATION_TIME when the surface is crossed.
	/// </summary>
	float wrongLocationTimer;

	//Steering section
	List<AISteering> _steerings;
	/// <summary>
	/// Index i holds the tick and last force of Steerings[i]; the Behaviour setter rebuilds both
	/// lists together so the indices stay paired.
	/// </summary>
	protected List<SteeringState> _steeringStates; // cached data to avoid garbage creation (performance)
    /// <summary>
    /// Per-steering cache: the tick throttles how often the force is recomputed, and weightedForce
    /// keeps being added between ticks.
    /// </summary>
    protected class SteeringState {
        public Vector3 weightedForce = Vector3.zero;
        public AITick tick = new AITick();
    }

	public Transform behaviourTarget;
	[System.NonSerialized, HideInInspector]
	public bool flowfieldXNegate;
	[System.NonSerialized, HideInInspector]
	public float flowfieldXSign;
	[System.NonSerialized, HideInInspector]
	public bool flowfieldYNegate;
	[System.NonSerialized, HideInInspector]
	public float flowfieldYSign;

    /// <summary>
    /// AIBehaviour on the same GameObject, used when a state assigns a null behaviour.
    /// </summary>
    private AIBehaviour _localBehaviour;

	//Path state section
	public AIBehaviour swimBehaviour;
	public AIBehaviour pathBehaviour;
	public CRPath path;
    public Actor.PlayerTriggers pathTrigger = Actor.PlayerTriggers.None;
    public AIBehaviour pathPreTriggerBehaviour;
	public float pathDisplacementRange = 5.0f;
	const float PATH_CORRECTION_MULTIPLIER = 1.5f;
	/// <summary>
	/// Distance travelled along the path, kept between zero and pathLength by the overflow handling
	/// in FixedUpdateStatePath.
	/// </summary>
	float _pathDistance;
	bool _pathForwards;
	public float pathTriggerDistance = 5.0f;

    //Stalk&Chase&Attack section
	public AIBehaviour stalkBehaviour;
	public AIBehaviour chaseBehaviour;
	public float chaseRange = 6.0f;
	/// <summary>
	/// Exit threshold factor for chase and attack, giving hysteresis; with chaseRange 6 and Radius
	/// 1, chase starts under 7 but ends only past 10.
	/// </summary>
	public const float CHASE_RANGE_EXIT_MULTIPLIER = 1.5f;
	public AIBehaviour attackBehaviour;
	public float attackRange = 2.0f;
	public float attackTime = 2.0f;
	
	//Retreat state section
	public AIBehaviour retreatBehaviour;
	public float retreatTime = 3.0f;
	
	//Scared state section
	public AIBehaviour frightBehaviour;
	public AIBehaviour scaredBehaviour;
	public float scaredDistance = 2.0f;
	public float scaredFrightTime = 0.3f;
	public float scaredTime = 3.0f;
	/// <summary>
	/// Interval between player-distance checks while swimming, flying, or scared inside a group.
	/// </summary>
	const float SCARED_CHECK_PLAYER_TIMER = 0.2f;
	const float SCARED_TURN_TIME = 0.1f;
	
	//Fly state section
	public AIBehaviour flyBehaviour;

    //Current state section
	AIBehaviour _behaviour;
	private FTControlState<AIVehicle.States, AIVehicle.SubStates> _controlState = new FTControlState<AIVehicle.States, AIVehicle.SubStates>(AIVehicle.States.Max);
	/// <summary>
	/// Shared by states: scare polling in Swim and Fly, attack duration, retreat duration and scare
	/// timing; each enter handler sets it up again.
	/// </summary>
	private AITick _timer = new AITick();
	private AIGroup _aiGroup;

	//AI Descriptors
	public Vector3 incidentalCenter;
	public float incidentalDrag = 1.5f;
	public float incidentalRadius = 1.0f;
	/// <summary>
	/// Set by RecalculateDescriptors and added to every distance threshold in the state handlers.
	/// </summary>
	float _radius;
	Vector3 _center;

	protected Attack _killer = null;

	public float Pitch
	{
		get
		{
			return _pitch;
		}
	}
	public float VisualPitch
	{
		get
		{
			return _visualPitch;
		}
	}

	//Visual state
	public bool IsFacingRight
	{
		get
		{
			// Yaw 0 to 180 inclusive, or 360 and above, counts as right; so 90 is right and 270 is
			// left.
			return ((_yaw >= 0 && _yaw <= 180) || (_yaw >= 360));
		}
	}
	public bool IsFacingLeft
	{
		get
		{
			return !IsFacingRight;
		}
	}
	public bool IsMovingRight
	{
		get
		{
			// Zero horizontal velocity counts as moving right.
			return Velocity.x >= 0;
		}
	}
	public bool IsMovingLeft
	{
		get
		{
			return !IsMovingRight;
		}
	}
	/// <summary>
	/// During a turn this becomes true once yaw crosses 180 into the side being turned toward;
	/// turning right from 270, it is true once yaw drops to 180.
	/// </summary>
	public bool IsTurningInFacing
	{
		get
		{
			return _isTurningRight == IsFacingRight;
		}
	}
	public bool IsTurning
	{
		get
		{
			return _isTurning;
		}
	}

	public override Vector3 Velocity
	{
		get
		{
			// A non-kinematic Rigidbody owns its velocity; otherwise the cached _velocity,
			// integrated by FixedUpdate, is used.
			return (Rigidbody && !Rigidbody.isKinematic) ? Rigidbody.velocity : _velocity;
		}
		set
		{
            // A single NaN or infinite component replaces the whole vector with zero, so a bad
            // steering result stops the vehicle instead of spreading into physics.
            for (int i = 0; i < 3; i++)
            {
                if (float.IsInfinity(value[i]) || float.IsNaN(value[i]))
                {
                    value = new Vector3(0,0,0);
                }
            }


            if (Rigidbody && !Rigidbody.isKinematic)
            {
                Rigidbody.velocity = value;
            }
            _velocity = value;
            Speed = value.magnitude;
		}
	}
	public override Vector3 Position
	{
		get
		{
			// Reads and writes go to the Rigidbody only when it is non-kinematic; kinematic and
			// body-less vehicles use the Transform.
			return (Rigidbody && !Rigidbody.isKinematic) ? Rigidbody.position : Transform.position;
		}
		set
		{
			if (Rigidbody && !Rigidbody.isKinematic) {
				Rigidbody.position = value;
			} else {
				Transform.position = value;
			}
		}
	}
	public Vector3 PositionCentered
    {
        get
        {
            // Center is already scaled to world units by RecalculateDescriptors.
            return Position + Center;
        }
    }
	public override Quaternion Rotation
	{
		get
		{
			return (Rigidbody && !Rigidbody.isKinematic) ? Rigidbody.rotation : Transform.rotation;
		}
		set
		{
			if (Rigidbody && !Rigidbody.isKinematic) {
				Rigidbody.rotation = value;
			} else {
				Transform.rotation = value;
			}
		}
	}
	public override float Speed
	{
		get
		{
			return _speed;
		}
		set
		{
			_speed = value;
		}
	}

	public bool SteeringEnabled
	{
		get
		{
			return steeringEnabled;
		}
		set
		{
            steeringEnabled = value;
		}
	}

	public List<AISteering> Steerings
	{
		get
		{
			return _steerings;
		}
	}
	public Transform BehaviourTarget
	{
		get
		{
			// Falls back to the player's transform when no target is assigned.
			return behaviourTarget ? behaviourTarget : GameManager.Instance.Player.Transform;
		}
		set
		{
			behaviourTarget = value;
		}
	}
    public bool PathTriggered
    {
        get
        {
            return pathTrigger != PlayerTriggers.None;
        }
        // Any assigned value clears the trigger to None, so assigning true also clears it.
        set
        {
            pathTrigger = PlayerTriggers.None;
        }
    }
    AIBehaviour Behaviour
	{
		get
		{
			return _behaviour;
		}
		set
		{
            // A null assignment reuses the local behaviour, or else re-runs setup for the current
            // one, which redraws acceleration and tick start times.
            if (!value)
            {
                if (_localBehaviour)
                {
                    value = _localBehaviour;
                }
                else
                {
                    value = _behaviour;
                }
            }

			if (value != null)
            {
                if (_steeringStates == null)
                {
                    // The list is reused across behaviour changes to avoid allocations.
                    _steeringStates = new List<SteeringState>(4);
                }
                else
                {
                    _steeringStates.Clear();
                }

                // Start up
                _behaviour = value;

				_steerings = _behaviour.Steerings;
				if (_behaviour.acceleration != 0) 
				{
					_acceleration = _behaviour.acceleration;
					// With acceleration 10 and accelerationVariation 0.2, the result falls between
					// 10 and 12.
					_acceleration += UnityEngine.Random.Range(0, _acceleration * _behaviour.accelerationVariation);
				}

                int steeringCount = _steerings.Count;
                // Tick settings are copied from each steering so each vehicle keeps its own
                // schedule.
                for (int i = 0; i < steeringCount; ++i)
                {
                    _steeringStates.Add(new SteeringState());
                    _steeringStates[i].tick.tickTime = Steerings[i].Tick.tickTime;
					_steeringStates[i].tick.randomRange = Steerings[i].Tick.randomRange;
					// A random start spreads steering evaluations across frames instead of running
					// every vehicle on the same one.
					_steeringStates[i].tick.RandomStartTime();
				}
			}
			else
            {
                // Reached only when both the value and the fallback are null; clearing the states
                // leaves SupportMiscGetForce with no behaviour and zero force.
                if (_steeringStates != null)
                {
                    _steeringStates.Clear();
                }

				_behaviour = value;
			}
        }
	}

	/// <summary>
	/// Notices when the surface is crossed, flips locationType, switches gravity for
	/// underwater-preferring vehicles, and arms the wrong-location countdown.
	/// </summary>
	void SupportCheckWaterSurface()
	{
		if (Rigidbody == null)
		{
			return;
		}
		if (GameManager.Instance == null)
		{
			return;
		}
		
		float ws = GameManager.Instance.WaterSurface;
		if (IsUnderwater && Position.y > ws)
		{
			locationType = Actor.LocationTypes.Air;
			if (_preferredLocationType == Actor.LocationTypes.Underwater) {
				Rigidbody.useGravity = true;
                wrongLocationTimer = WRONG_LOCATION_TIME;
				// A state change is skipped while following a path and for vehicles that have a
				// stalk behaviour, so those keep their state across the surface.
				if (IsAlive==true && State != States.Path && stalkBehaviour == false){				
					State = States.InAir;
				}
			}
		}
		else if (!IsUnderwater && Position.y <= ws)
		{
			locationType = Actor.LocationTypes.Underwater;
            if (_preferredLocationType == Actor.LocationTypes.Underwater)
            {
                Rigidbody.useGravity = false;
				// Re-entering water returns to Swim under the same exclusions, which also ends an
				// InAir fall.
				if (IsAlive==true && State != States.Path && stalkBehaviour == false){
				    State = States.Swim;
				}
            } else if (_preferredLocationType == Actor.LocationTypes.Air)
            {
                // An air-preferring vehicle that lands in water starts its countdown and keeps its
                // gravity setting.
                wrongLocationTimer = WRONG_LOCATION_TIME;
            }
        }
	}

	/// <summary>
	/// Flying uses the same steering integration as swimming.
	/// </summary>
	void SupportMovementFly()
    {
        SupportMovementSwim();
	}

    void FixedUpdate()
    {
        // Refreshed before the state handlers so they see this step's speed, including any
        // velocity change from physics.
        Speed = Velocity.magnitude;

        ControlState.FixedUpdate();
		
		// Speeds over 100 are clamped, keeping the direction.
		if (Speed > 100) {
			Velocity = Vector3.ClampMagnitude(Velocity, 100);
		}
		
		if (Rigidbody) {
			// Kinematic bodies are moved by hand from the computed velocity; non-kinematic ones
			// are moved by the physics engine.
			if (Rigidbody.isKinematic) {
				Rigidbody.MovePosition(Position + (Velocity * Time.deltaTime));
			}
		} else {
			// incidental drag
			float dragLength = Speed * incidentalDrag;
			Vector3 drag = dragLength * Velocity.normalized;
			Velocity -= drag * Time.deltaTime;
			Position += Velocity * Time.deltaTime;
		}
    }

	/// <summary>
	/// Adds up the weighted force of every enabled steering of the current behaviour; the
	/// truncation is applied afterwards by SupportMovementSwim.
	/// </summary>
	Vector3 SupportMiscGetForce()
    {
        Vector3 force = Vector3.zero;
		// weighted-truncated-sum method
		if (SteeringEnabled && Behaviour) {
            for (int i = 0, count = Steerings.Count; i < count; ++i)
            {
				AISteering s = Steerings[i];

				if (s.enabled)
				{
					SteeringState ss = _steeringStates[i];

					// Check tick
					if (ss.tick.ShouldTick())
					{
						// Vehicle is set only for the duration of the WeightedForce read and
						// cleared right after.
						s.Vehicle = this;
                        ss.weightedForce = s.WeightedForce;
                        s.Vehicle = null;
					}

					force += ss.weightedForce;
				}
			}
		}
		return force;
	}
	
	/// <summary>
	/// Turns the steering force into velocity: the summed force is truncated to length 1 and
	/// multiplied by _acceleration, so steering never exceeds the behaviour's acceleration.
	/// </summary>
	void SupportMovementSwim(bool add_to_acceleration = false)
	{
		Vector3 force = SupportMiscGetForce();
		// By default steering replaces the acceleration. With true, which the path state passes, a
		// group blends the path acceleration by pathWeight (0.7 keeps 70% path, 30% steering), and
		// without a group steering is added on top.
		if (add_to_acceleration == false) {
			_newAcceleration = Vector3.ClampMagnitude(force, 1) * _acceleration;
		} else if (AIGroup) {
			// With path.
			_newAcceleration = (_newAcceleration * AIGroup.pathWeight) + (Vector3.ClampMagnitude(force, 1) * _acceleration * (1 - AIGroup.pathWeight));
		} else {
			_newAcceleration += Vector3.ClampMagnitude(force, 1) * _acceleration;
		}
		
		Vector3 currVel = Velocity;
		Vector3 newVel = currVel + _newAcceleration * Time.fixedDeltaTime;
		
		// Account for the distance they will move in the next frame.
		if (_newAcceleration.magnitude < _acceleration * MINIMUM_ACCELERATION && newVel.magnitude < MINIMUM_VELOCITY)
		{
			// Keeps a nearly idle vehicle drifting: the push follows the facing direction and the
			// current pitch, at a quarter of the acceleration.
			Vector3 newAcceleration = new Vector2(IsFacingRight ? Mathf.Cos(_pitch) : -Mathf.Cos(_pitch), -Mathf.Sin(_pitch));
			newAcceleration *= _acceleration * MINIMUM_ACCELERATION;
			newVel = currVel + newAcceleration * Time.fixedDeltaTime;
		}
			
		Velocity = newVel;
	}
	
	/// <summary>
	/// Sets the orientation from _newAcceleration; it must run after the acceleration for the step
	/// is final, which is why each state calls it after SupportMovementSwim.
	/// </summary>
	void SupportMovementPitchYawRoll()
	{
		//Check if has to start turn
		if (!_isTurning) {
			// A turn starts only after the horizontal acceleration has opposed the facing for
			// longer than accelerationTimeForTurn, or at once while Scared.
			if ((_newAcceleration.x > 0.0f && IsFacingLeft) || (_newAcceleration.x < 0.0f && IsFacingRight))
			{
				_accelerationTurnCount += Time.deltaTime;
				
				if (_accelerationTurnCount > accelerationTimeForTurn || _controlState.State == States.Scared) {
					_accelerationTurnCount = 0.0f;
					_isTurning = true;
					_isTurningRight = _newAcceleration.x > 0 ? true : false;
					
					if (_isTurningRight) {
						// Yaw is set to the exact opposite-side value so the damped turn always
						// sweeps from 270 to 90 or back.
						_yaw = 270.0f;
						_yawTarget = 90.0f;
					} else {
						_yaw = 90.0f;
						_yawTarget = 270.0f;
					}
					
					_dampedVelocityYaw = 0.0f;
					_dampedVelocityRoll = 0.0f;
					_dampedVelocityTurnPitch = 0.0f;
					
					//calculate ending pitch
					_turnPitch = _visualPitch * Mathf.Rad2Deg;
					// The end pitch keeps the clamped pitch's share of a right angle; a pitch of
					// 0.5 rad with maximumPitch 1 gives 0.318 of 90, about 28.6 degrees, signed
					// like the current visual pitch.
					float clampedPitch = Mathf.Clamp(_pitch, -maximumPitch, maximumPitch);
					float targetPitchScale = Mathf.Abs(clampedPitch) / (Mathf.PI * 0.5f);
					_turnTargetPitch = (_turnPitch < 0.0f ? -90.0f : 90.0f) * targetPitchScale;
				}
				
			}
			else 
			{
				_accelerationTurnCount = 0.0f;
			}
		}
		
		// Calculate Pitch	
		_pitch = Mathf.Atan2(_newAcceleration.y, _newAcceleration.x);
		// Leftward accelerations are mirrored into the right half-plane: (-1, 1) gives 3PI/4,
		// folded to PI/4 and then negated to -PI/4.
		if (Mathf.Abs(_pitch) > (Mathf.PI * 0.5f)) {
			_pitch = -_pitch + (_pitch >= 0.0f ? Mathf.PI : -Mathf.PI);
		}
		_pitch = -_pitch; 
		
		//Calculate visual pitch
		float currvisualpitch = (_pitch * maximumPitch) / (Mathf.PI * 0.5f);
		// The raw pitch is scaled so PI/2 maps to maximumPitch; for example -PI/4 with
		// maximumPitch 1 gives -0.5.
		float visualpitchchange = currvisualpitch - _visualPitch;
		// With maximumVisualPitchSpeed 4 and a 0.02 s step, visual pitch moves at most 0.08 rad
		// per step.
		float maxvisualpitchchange = maximumVisualPitchSpeed * Time.deltaTime;
		visualpitchchange = Mathf.Clamp(visualpitchchange, -maxvisualpitchchange, maxvisualpitchchange);
		
		// Steps under MINIMUM_VISUAL_PITCH_CHANGE are dropped so the drawn pitch does not jitter
		// around its target.
		if (Mathf.Abs(visualpitchchange) > MINIMUM_VISUAL_PITCH_CHANGE)
		{
			_visualPitch = Mathf.Clamp(_visualPitch + visualpitchchange, -maximumPitch, maximumPitch);	
		}
		
		//Calculate roll
		float currRoll = 0.0f;
		// Roll follows visual pitch, mirrored when facing left so the lean matches the facing
		// side.
		if (rollWithPitch) {
			if (IsFacingRight) {
				currRoll = _visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
			} else {
				currRoll = -_visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
			}
		}
		
		//Calculate yaw if not turning
		if (!_isTurning) {
			_roll = currRoll;	
		} else {
			// Scared vehicles turn in SCARED_TURN_TIME instead of turnTime, and roll and pitch
			// settle in half that time.
			float turntimeUsed = _controlState.State == States.Scared ? SCARED_TURN_TIME : turnTime;
			_yaw = Mathf.SmoothDamp(_yaw, _yawTarget, ref _dampedVelocityYaw, turntimeUsed);
			
			//Calculate roll
			if (rollWithPitch) {
				// Until yaw crosses into the new side, roll eases to zero and pitch goes to the
				// precomputed target; after that, both follow the live values.
				if (IsTurningInFacing) {
					_roll = Mathf.SmoothDamp(_roll, currRoll, ref _dampedVelocityRoll, turntimeUsed * 0.5f);
				} else {
					_roll = Mathf.SmoothDamp(_roll, 0.0f, ref _dampedVelocityRoll, turntimeUsed * 0.5f);
				}
			}
			
			//Calculate pitch while turning
			if (IsTurningInFacing) {
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _visualPitch * Mathf.Rad2Deg, ref _dampedVelocityTurnPitch, turntimeUsed * 0.5f);
			} else {
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _turnTargetPitch, ref _dampedVelocityTurnPitch, turntimeUsed * 0.5f);				
			}
				
			//Check if finished
			if (Mathf.Abs(_yaw - _yawTarget) < 2.0f)
			{
				// The turn ends within 2 degrees of the target; yaw snaps to it and the turn pitch
				// becomes the visual pitch so the next step continues without a jump.
				_isTurning = false;
				_yaw = _yawTarget;
				_visualPitch = _turnPitch / Mathf.Rad2Deg;
			}
		}
		
		//Assign rotations
		if (!disableRotation) {
			if (Rigidbody) {
				if (!_isTurning) {
					Rigidbody.MoveRotation(Quaternion.Euler(_visualPitch * Mathf.Rad2Deg, _yaw, rollWithPitch ? _roll : 0));
				} else if (!float.IsInfinity(_turnPitch) && !float.IsNaN(_turnPitch)) {
					Rigidbody.MoveRotation(Quaternion.Euler(_turnPitch, _yaw, rollWithPitch ? _roll : 0));
				}
			} else {
				if (!_isTurning) {
					Rotation = Quaternion.Euler(_visualPitch * Mathf.Rad2Deg, _yaw, rollWithPitch ? _roll : 0);
				} else {
					Rotation = Quaternion.Euler(_turnPitch, _yaw, rollWithPitch ? _roll : 0);
				}
			}
		}
	}
	
    float _underwaterDrag;
    public float DelayDeathMin = 0.5f;
    public float DelayDeathMax = 1.5f;
    protected Collider _collider;

    /// <summary>
    /// Runs the surface check before the state update so state handlers see the current location
    /// type.
    /// </summary>
    void Update()
    {
        Speed = Velocity.magnitude;

        // Speed isn't updated during last frame. FixedUpdate is.
        SupportCheckWaterSurface();

        // These subtypes never die from staying in the wrong medium; any other living vehicle dies
        // when its countdown drops below zero.
        if (subType != Actor.SubTypes.AlienFish &&
            subType != Actor.SubTypes.KillerWhale &&
            subType != Actor.SubTypes.StingRay &&
            subType != Actor.SubTypes.Swordfish &&
            subType != Actor.SubTypes.PufferBlocker &&
            _preferredLocationType != locationType &&
            IsAlive)
        {
			wrongLocationTimer -= Time.deltaTime;
			if(wrongLocationTimer < 0f){
				// Remove from scoreboards
	            ScoreBoardMessage scoreMsg = GetComponent<ScoreBoardMessage>();
	            // Clearing these fields on the scoreboard message removes the destroy graphic for
	            // this death.
	            if(scoreMsg) {
	                scoreMsg.destroy = null;
	                scoreMsg.overrideDestroyGraphic = null;
	            }
	
	            OnDeath();
			}
        }

        // State logic runs on the frame update, while movement runs in the fixed-update handlers.
        ControlState.Update();

        SupportAnimateUpdateAlways();
	}

    public GameObject debugMarker;

    /// <summary>
    /// The attacker is kept for the EntityDestroyed message sent when the Death state exits.
    /// </summary>
    public override void OnDeath(Attack attacker = null)
    {
        _killer = attacker;
        State = States.Death;
    }

    // Called when collider property change
    public void RecalculateDescriptors()
    {
        // Collider descriptors
        Vector3 myScale = Transform.lossyScale;
        // Radius and center for a sphere collider, a box collider, or the incidental values when
        // there is no collider; any other collider type leaves them unchanged.
        if (_collider)
        {
            SphereCollider sc = _collider as SphereCollider;
            if (sc)
            {
                // Only x and y scale are used, since distances in this class are measured in 2D.
                _radius = sc.radius * Mathf.Max(myScale.x,myScale.y);
                _center = Vector3.Scale(sc.center, myScale);
            }
            else
            {
                BoxCollider bc = _collider as BoxCollider;
                if (bc)
                {
                    // Half the larger of the box's x and y sizes; size (2, 4, 1) with scale (1.5,
                    // 1, 1) gives 4 / 2 * 1.5 = 3.
                    _radius = Mathf.Max(bc.size.x,bc.size.y) / 2 * Mathf.Max(myScale.x, myScale.y);
                    _center = Vector3.Scale(bc.center, myScale);
                }
            }
        }
        else
        {
            // Without a collider, the incidental values stand in for one.
            _radius = incidentalRadius * Mathf.Max(myScale.x, myScale.y);
            _center = Vector3.Scale(incidentalCenter, myScale);
        }
        // Mass
        if (Rigidbody)
        {
            // Mass is multiplied rather than set, so repeated calls compound the scale factor.
            Rigidbody.mass *= Mathf.Max(myScale.x,
                Mathf.Max(myScale.y, myScale.z));
        }
    }

    public float Radius
    {
        get
        {
            return _radius;
        }
    }

    public Vector3 Center
    {
        get
        {
            return _center;
        }
    }

    /// <summary>
    /// Resets yaw and pitch so the next orientation update starts level and facing right.
    /// </summary>
    public void SetFaceRight()
    {
        _yaw = 90.0f;
        _pitch = 0.0f;
        _visualPitch = 0.0f;
        if (!disableRotation)
        {
            Transform.forward = new Vector3(1, 0, 0);
        }
    }

    public void SetFaceLeft()
    {
        _yaw = 270.0f;
        _pitch = 0.0f;
        _visualPitch = 0;
        if (!disableRotation)
        {
            Transform.forward = new Vector3(-1f, 0, 0);
        }
    }

    /// <summary>
    /// Finds the collider, registers the state handlers, sets the initial facing and computes the
    /// descriptors; the vehicle stays in Spawn until its update handler chooses a state.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _collider = GetComponent<Collider>();
        if (_collider == null)
        {
            // Falls back to a child named DamageCollider when the root has no collider.
            Transform damageCollider = transform.Find("DamageCollider");
            if (damageCollider != null)
            {
                _collider = damageCollider.GetComponent<Collider>();
            }
        }

		_localBehaviour = GetComponent<AIBehaviour>();

		// Declare state machine
        ControlState.Add(
            null, null, UpdateStateSpawn, null);
        // One Add per state in States order, Spawn first with only an update handler; each later
        // Add gives enter, fixed-update, update and exit handlers in that order.
        ControlState.Add(
            SetStateSwim, FixedUpdateStateSwim, UpdateStateSwim, ExitStateSwim);
        ControlState.Add(
            SetStatePath, FixedUpdateStatePath, UpdateStatePath, ExitStatePath);
		ControlState.Add(
			SetStateStalk, FixedUpdateStateStalk, UpdateStateStalk, ExitStateStalk);
		ControlState.Add(
			SetStateChase, FixedUpdateStateChase, UpdateStateChase, ExitStateChase);
		ControlState.Add(
			SetStateAttack, FixedUpdateStateAttack, UpdateStateAttack, ExitStateAttack);
		ControlState.Add(
			SetStateRetreat, FixedUpdateStateRetreat, UpdateStateRetreat, ExitStateRetreat);
		ControlState.Add(
			SetStateScared, FixedUpdateStateScared, UpdateStateScared, ExitStateScared);
		ControlState.Add(
			SetStateFly, FixedUpdateStateFly, UpdateStateFly, ExitStateFly);
		ControlState.Add(
			SetStateInAir, FixedUpdateStateInAir,UpdateStateInAir, ExitStateInAir);
        ControlState.Add(
            SetStateDeath, FixedUpdateStateDeath, UpdateStateDeath, ExitStateDeath);
        
        // Make right side
        if (spawnFacingRight)
        {
            // SetFaceRight and SetFaceLeft also set the transform's forward unless rotation is
            // disabled.
            SetFaceRight();
        }
        else
        {
            SetFaceLeft();
        }

        // Additional stats
        RecalculateDescriptors();
    }
	
	// State delegates
    void UpdateStateSpawn()
    {
        // Grouped vehicles do not choose a state here; they only clear their own trigger and copy
        // the group's displacement range.
        if (AIGroup == null)
        {
            if (path)
            {
                // Set initial position
                Position = path.GetPoint(0);
                // A triggered path gets a temporary target object at the start point; SetStatePath
                // or ExitStateDeath destroys it.
                if (PathTriggered)
                {
                    // Temporary behaviour target
                    BehaviourTarget = new GameObject().transform;
                    BehaviourTarget.parent = Transform.parent;
                    BehaviourTarget.position = Position;
                    if (Debug.isDebugBuild)
                    {
                        BehaviourTarget.name = "Target for " + BehaviourTarget.name;
                    }
                }
            }
            // Priority is stalk, then an untriggered path, then flying when in air, and swimming
            // last.
            if (behaviourMode == States.Spawn)
            {
                // Choose state according to behaviours available
                if (stalkBehaviour)
                {
                    // Stalk is very different from path, as it doesn't have
                    // path nor trigger. Priority
                    State = States.Stalk;
                }
                else if (path && !PathTriggered)
                {
                    // Path isn't triggered. Priority
                    State = States.Path;
                }
                else if (IsInAir)
                {
                    // Fly + fish. Less priority
                    State = States.Fly;
                }
                else
                {
                    // Likely regular superfish/pufferfish. Least priority
                    State = States.Swim;
                }
            }
            else
            {
                // Explicit choice
                State = behaviourMode;
            }
        }
        else
        {
            // In aigroup. Cancel path triggers, as AIGroup should handle this
            // instead.
            PathTriggered = false;
            pathDisplacementRange = AIGroup.pathDisplacementRange;
        }
    }
	/// <summary>
	/// While a path trigger is pending, an optional pre-trigger behaviour replaces the swim
	/// behaviour.
	/// </summary>
	void SetStateSwim(object data)
	{
		if (!PathTriggered || !pathPreTriggerBehaviour)
        {
            Behaviour = swimBehaviour;
        }
        else
        {
            Behaviour = pathPreTriggerBehaviour;
        }
        normalEyes();

		// Sets up the shared timer to poll the player distance for scaring every 0.2 s, at a
		// random phase.
		_timer.tickTime = SCARED_CHECK_PLAYER_TIMER;
		_timer.RandomStartTime();
	}
	void FixedUpdateStateSwim()
	{
		SupportMovementSwim();
		SupportMovementPitchYawRoll();
	}
	void UpdateStateSwim()
	{
        // Reaching the trigger distance starts the path at once, skipping the eat and scare checks
        // for this frame.
        if (PathTriggered && PlayerDistance(pathTrigger) < pathTriggerDistance+Radius)
        {
            State = States.Path;
            return;
        }
        // Being close enough to eat switches on the input manager's auto-eat flag.
        if (_statsMessage != null && PlayerDistance2D() < eatDistance+Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // In a group the scare is sent to the AIGroup, which handles its members.
        if (scaredBehaviour && _timer.ShouldTick() && PlayerDistance2D() < scaredDistance+Radius)
        {
            if (AIGroup)
            {
                AIGroup.State = States.Scared;
            }
            else
            {
                State = States.Scared;
            }
        }
	}
	bool ExitStateSwim()
	{
		return true;
	}
	
	/// <summary>
	/// Without a path behaviour or path, it falls back to Fly or Swim depending on being in air.
	/// </summary>
	void SetStatePath(object data)
	{
		//invalid situation
		if (!pathBehaviour || !path) {
			if(IsInAir){
				State = States.Fly;
			}else{
				State = States.Swim;
			}
			return;
		}
		
		if (PathTriggered) {
			// A triggered path announces itself and then drops the temporary target created at
			// spawn.
			Messenger<Actor>.Invoke("EntityPathActivated", this);
			
			//destroy behaviour target after using it
			if (behaviourTarget) {
				Destroy(behaviourTarget.gameObject);
				behaviourTarget = null;
			}
		}
        Behaviour = pathBehaviour;
		// Every entry restarts from the path start, moving forwards.
		_pathDistance = 0;
        _pathForwards = true;
        normalEyes();
    }
	/// <summary>
	/// Pulls the vehicle toward the point at _pathDistance and along the path direction, then
	/// advances _pathDistance by the speed made along the path.
	/// </summary>
	void FixedUpdateStatePath()
	{						
		// Distance is converted to a 0 to 1 path parameter, capped at 1.
		float proportionalDistance = Mathf.Min(_pathDistance / path.pathLength, 1);
		if (debugMarker) {
			debugMarker.transform.position = path.GetPointD(proportionalDistance);
		}
		
		Vector3 displacementVector = path.GetPointD(proportionalDistance) - Position;
		// Displacement ignores z, measuring distance in the x-y plane.
		float displacement = ((Vector2)displacementVector).magnitude;
		
		// With range 5 and displacement 2: 0.4 of the range, correction 0.6 and path factor 0.6;
		// at 5 or more, correction reaches 1.5 and the path factor is 0.
		float percentDisplacement = Mathf.Min(displacement / pathDisplacementRange, 1);
		float correctionFactor = Mathf.Min((displacement * PATH_CORRECTION_MULTIPLIER) / pathDisplacementRange, PATH_CORRECTION_MULTIPLIER);
		float pathFactor = 1 - percentDisplacement;
		
		Vector3 pathDirection = path.GetVelocityD(proportionalDistance).normalized;
		if (!_pathForwards) {
			pathDirection = -pathDirection;
		}
		
		Vector3 forceDisplacement = displacementVector.normalized * (correctionFactor * _acceleration);
		Vector3 forcePath = pathDirection * (pathFactor * _acceleration);
		
		// Written before SupportMovementSwim(true) so steering is blended into this path
		// acceleration instead of replacing it.
		_newAcceleration = forceDisplacement + forcePath;
		
		SupportMovementSwim(true);
		SupportMovementPitchYawRoll();
		
		// Progress along the path counts only while within range, so a vehicle pushed far off
		// waits to be pulled back before it moves on.
		if (displacement < pathDisplacementRange) {		
			//Speed
			float angle = Vector3.Angle(Velocity, pathDirection) * Mathf.Deg2Rad;
			float speed = Mathf.Abs(Speed * Mathf.Cos(angle));
			_pathDistance += (_pathForwards ? speed : -speed) * Time.deltaTime;
		}
		
		//Manage overflow
		if (_pathDistance >= path.pathLength) {
			// Past the end: closed loops wrap, a triggered path runs once and then ends the
			// trigger, and an open untriggered path reverses direction.
			if (_pathForwards) {
				if (path.closedLoop) {
					_pathDistance -= path.pathLength;
				}
				else if (PathTriggered) {
					if (_preferredLocationType == locationType) {
						PathTriggered = false;
						
						//standardPath
						if(IsInAir)
						{
							State = States.Fly;
						}else{
							State = States.Swim;
						}
						
						return;
					} else {
						// A triggered run that ends in the wrong medium holds at the end point
						// until the location type matches.
						_pathDistance = path.pathLength;
					}
				} else {
					_pathDistance = path.pathLength;
					_pathForwards = !_pathForwards;
				}
			} else {
				// Moving backwards past the end only clamps the distance.
				_pathDistance = path.pathLength;
			}	
		}
		else if(_pathDistance <= 0)
		{
			// At the start an open path moving backwards reverses, a closed loop wraps, and
			// otherwise the distance is clamped to zero.
			if (!path.closedLoop && !_pathForwards) {
				_pathDistance = 0;
				_pathForwards = !_pathForwards;
			} else if (path.closedLoop) {
				_pathDistance += path.pathLength;
			} else {
				_pathDistance = 0;		
			}
		}
    }
	void UpdateStatePath()
	{
		if (_statsMessage != null && PlayerDistance2D() < eatDistance+Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
    }
	bool ExitStatePath()
	{
		return true;
	}

	/// <summary>
	/// Stalk moves the vehicle with its behaviour until the player comes within chase range.
	/// </summary>
	void SetStateStalk(object data)
	{
        Behaviour = stalkBehaviour;
        normalEyes();
    }
	void FixedUpdateStateStalk()
	{
		SupportMovementSwim();
		SupportMovementPitchYawRoll();
	}
	void UpdateStateStalk()
	{
		if (_statsMessage != null && PlayerDistance2D() < eatDistance+Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // Chasing needs an attack behaviour; without one the vehicle stalks indefinitely.
        if (attackBehaviour && PlayerDistance2D() < chaseRange+Radius)
        {
            State = States.Chase;
        }
	}
	bool ExitStateStalk()
	{
		return true;
	}
	
	void SetStateChase(object data)
	{
        Behaviour = chaseBehaviour;
        normalEyes();
    }
	void FixedUpdateStateChase()
	{
		SupportMovementSwim();
		SupportMovementPitchYawRoll();
	}
	void UpdateStateChase()
	{
		if (_statsMessage != null && PlayerDistance2D() < eatDistance+Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // Attack is entered at attackRange + Radius; otherwise chase drops back to stalk past the
        // widened exit range.
        if (attackBehaviour && PlayerDistance2D() < attackRange+Radius)
        {
            State = States.Attack;
        }
		else if(PlayerDistance2D() > chaseRange*CHASE_RANGE_EXIT_MULTIPLIER+Radius)
		{
			State = States.Stalk;	
		}
	}
	bool ExitStateChase()
	{
		return true;
	}

    public AudioClip MouthCloseSound;
    public AudioClip MouthOpenSound;

	/// <summary>
	/// Sets the attack to last attackTime, opens the mouth, plays the attack clip with a camera
	/// shake and a mouth sound, and opens the eyes.
	/// </summary>
	void SetStateAttack(object data) {
		Behaviour = attackBehaviour;
		// The shared timer becomes the attack duration, checked in UpdateStateAttack.
		_timer.NextTickTime = attackTime;

        if (_modelAnimation["MouthOpen"] && !_modelAnimation["MouthOpen"].enabled)
        {
            _modelAnimation["MouthOpen"].enabled = true;
            _modelAnimation.Play("MouthOpen");
        }

        if (_modelAnimation["Attack"])
        {
			_modelAnimation["Attack"].speed = 1;
            _modelAnimation.Play("Attack");

			GameManager.Instance.GameCamera.ShakeCam(0.7f, 0.4f);
        }

        if (MouthOpenSound != null)
        {
            AudioSource audio = GameManager.Instance.Player.AudioPlaySingleVol(MouthOpenSound, 0.5f);
            audio.maxDistance = 0.5f;
        }

        openedEyes();
    }
    void FixedUpdateStateAttack()
    {
        SupportMovementSwim();
        SupportMovementPitchYawRoll();
    }
    void UpdateStateAttack()
    {
        if (_statsMessage != null && PlayerDistance2D() < eatDistance + Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // Attack ends after attackTime or once the player is beyond attackRange times the exit
        // multiplier plus Radius, and always leads to Retreat.
        if (_timer.ShouldTick() ||  PlayerDistance2D() > attackRange * CHASE_RANGE_EXIT_MULTIPLIER+Radius)
        {
            // Ran out of steam. Or too far
            State = States.Retreat;
        }
    }
    /// <summary>
    /// Closes the mouth and reverses the attack clip, then returns to the swim animation.
    /// </summary>
    bool ExitStateAttack()
    {
        if (_modelAnimation["MouthClose"] && !_modelAnimation["MouthClose"].enabled)
        {
            if (MouthCloseSound != null)
            {
                AudioSource audio = GameManager.Instance.Player.AudioPlaySingleVol(MouthCloseSound, 0.5f);
                audio.maxDistance = 0.5f;
            }

            _modelAnimation["MouthClose"].enabled = true;
            // The close clip is placed at its end and frozen with zero speed, showing the closed
            // pose at once.
            _modelAnimation["MouthClose"].normalizedTime = 1f;
            _modelAnimation["MouthClose"].speed = 0.0f;
            _modelAnimation["MouthOpen"].enabled = false;

            _modelAnimation.PlayQueued("Swim", QueueMode.CompleteOthers);
            normalEyes();
        }

        if (_modelAnimation["Attack"])
        {
			// Speed -1 plays the attack clip backwards from where it is.
			_modelAnimation["Attack"].speed = -1;
            _modelAnimation.Play("Attack");

            _modelAnimation.CrossFade("Swim");

            normalEyes();
        }
        return true;
    }

    /// <summary>
    /// Switches the MouthClose clip off once it has reached its end.
    /// </summary>
    void SupportAnimateUpdateAlways()
    {
        if (_modelAnimation["MouthClose"] && _modelAnimation["MouthClose"].enabled && _modelAnimation["MouthClose"].normalizedTime >= 1)
        {
            _modelAnimation["MouthClose"].enabled = false;
        }
    }

    /// <summary>
    /// Switches the MouthClose clip off whatever its progress.
    /// </summary>
    void SupportAnimateStopAlways()
    {
        if (_modelAnimation["MouthClose"])
        {
            _modelAnimation["MouthClose"].enabled = false;
        }
    }
	
	/// <summary>
	/// Retreat lasts retreatTime on the shared timer.
	/// </summary>
	void SetStateRetreat(object data)
	{
		Behaviour = retreatBehaviour;
        normalEyes();
		_timer.NextTickTime = retreatTime;
	}
	void FixedUpdateStateRetreat()
	{
		SupportMovementSwim();
		SupportMovementPitchYawRoll();
	}
	void UpdateStateRetreat()
	{
        if (_statsMessage != null && PlayerDistance2D() < eatDistance + Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // When the retreat time is over, the vehicle chases if the player is within chase range
        // and an attack behaviour exists, and otherwise stalks.
        if (_timer.ShouldTick())
        {
            // Relaxed
            if (attackBehaviour && PlayerDistance2D() < chaseRange+Radius)
            {
                State = States.Chase;
            }
            else
            {
                State = States.Stalk;
            }
        }
	}
	bool ExitStateRetreat()
	{
		return true;
	}
	
	/// <summary>
	/// Starts with a short Fright phase when a fright behaviour exists, otherwise goes straight to
	/// Scared, with timing split between the vehicle and its group.
	/// </summary>
	void SetStateScared(object data)
	{
		// During level completion the handler returns before assigning any behaviour, timer or
		// animation.
		if (GameManager.Instance.State == GameManager.States.PreLevelComplete || GameManager.Instance.State == GameManager.States.LevelComplete)
		{
			return;
		}
		
		//Some of them may not have a fright behaviour
		if (frightBehaviour != null)
		{
			// Fright lasts scaredFrightTime on the shared timer.
			SubState = SubStates.Fright;
			Behaviour = frightBehaviour;
			
			_timer.tickTime = scaredFrightTime;
			_timer.NextTickTime = _timer.tickTime;
			
			//pause for the group
			if (AIGroup) {
				// The group timer is pushed far ahead so the group does not end the scare while
				// members are frightened.
				AIGroup.Timer.NextTickTime = 100000;
			}
		}
		else {
			SubState = SubStates.Scared;
			
			Behaviour = scaredBehaviour;
			
			//individual case
			if (AIGroup != null) {
				// In a group, the group timer sets the scare length and the vehicle polls the
				// player every 0.2 s; alone, its own timer sets the length.
				_timer.tickTime = SCARED_CHECK_PLAYER_TIMER;
				_timer.NextTickTime = _timer.tickTime;
			
				AIGroup.Timer.tickTime = scaredTime;
				AIGroup.Timer.NextTickTime = AIGroup.Timer.tickTime;
			}else{
				_timer.tickTime = scaredTime;
				_timer.NextTickTime = _timer.tickTime;	
			}
		}

        //Play animation if necessary
        if (_modelAnimation["Scared"] && !_modelAnimation["Scared"].enabled) {
            _modelAnimation.CrossFade("Scared", SCARED_TURN_TIME);
        }

        openedEyes();
    }
	void FixedUpdateStateScared()
	{
		SupportMovementSwim();
		SupportMovementPitchYawRoll();
	}
	void UpdateStateScared()
	{
        if (_statsMessage != null && PlayerDistance2D() < eatDistance + Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // At the end of Fright, the vehicle moves to the Scared sub-state if a scared behaviour
        // exists, otherwise back to Swim through the group if it has one.
        if (SubState == SubStates.Fright) {
			if (_timer.ShouldTick()) {
				if (scaredBehaviour) {
					SubState = SubStates.Scared;
					
					Behaviour = scaredBehaviour;
					
					if (AIGroup != null) {
						_timer.tickTime = SCARED_CHECK_PLAYER_TIMER;
						_timer.NextTickTime = _timer.tickTime;
			
						AIGroup.Timer.tickTime = scaredTime;
						AIGroup.Timer.NextTickTime = AIGroup.Timer.tickTime;
					}else{
						_timer.tickTime = scaredTime;
						_timer.NextTickTime = _timer.tickTime;
					}
				}else{
					//resume swim for the group
					if (AIGroup) {
						AIGroup.State = States.Swim;		
					} else {
						State = States.Swim;
					}
				}
			}
		} else if (AIGroup) {
			// A member that still sees the player nearby resets the group timer to its full
			// length, extending the group's scare.
			if (_timer.ShouldTick() && PlayerDistance2D() < scaredDistance + Radius) {
				AIGroup.Timer.NextTickTime = AIGroup.Timer.tickTime;
			}
		} else {
			// Alone, the vehicle checks once every scaredTime and returns to Swim only when the
			// player is at least scaredDistance + Radius away.
			if (_timer.ShouldTick() && PlayerDistance2D() >= scaredDistance + Radius) {
				State = States.Swim;
			}
		}
	}
	/// <summary>
	/// Cross-fades back to the swim animation and resets the eyes.
	/// </summary>
	bool ExitStateScared()
	{
        if (_modelAnimation["Swim"] && !_modelAnimation["Swim"].enabled)
        {
            _modelAnimation.CrossFade("Swim", SCARED_TURN_TIME);
        }
        normalEyes();
        return true;
	}
	
	/// <summary>
	/// Same behaviour choice as swimming, with the fly behaviour.
	/// </summary>
	void SetStateFly(object data)
	{
		if (!PathTriggered || !pathPreTriggerBehaviour)
        {
            Behaviour = flyBehaviour;
        }
        else
        {
            Behaviour = pathPreTriggerBehaviour;
        }
	}
	void FixedUpdateStateFly()
	{
		SupportMovementSwim();
		SupportMovementPitchYawRoll();	
	}
	void UpdateStateFly()
	{
		if (PathTriggered && PlayerDistance(pathTrigger) < pathTriggerDistance + Radius)
        {
            State = States.Path;
            return;
        }
        if (_statsMessage != null && PlayerDistance2D() < eatDistance+Radius)
        {
            InputManager.Instance.AutoEat = true;
        }
        // Flying vehicles are scared only when the player is also in the air.
        if (scaredBehaviour && _timer.ShouldTick() && GameManager.Instance.Player.IsInAir && PlayerDistance2D() < scaredDistance+Radius)
        {
            if (AIGroup)
            {
                AIGroup.State = States.Scared;
            }
            else
            {
                State = States.Scared;
            }
        }
	}
	bool ExitStateFly()
	{
		return true;
	}
	/// <summary>
	/// No behaviour is assigned, so no steering runs; physics, with gravity switched on by the
	/// surface check, moves the vehicle until it re-enters water.
	/// </summary>
	void SetStateInAir(object data)
	{
		//do nothing
	}
	/// <summary>
	/// Orientation keeps updating from the last acceleration while falling.
	/// </summary>
	void FixedUpdateStateInAir()
	{		
		SupportMovementPitchYawRoll();
	}
	void UpdateStateInAir()
	{
		//do nothing
	}
	bool ExitStateInAir()
	{
		return true;
	}

    /// <summary>
    /// Time at which a delayed death completes, in FTCore time.
    /// </summary>
    protected float _reportDeathTime = 0.0f;
    public bool DelayDeath = false;
    /// <summary>
    /// Without DelayDeath the vehicle is removed at once; otherwise removal waits a random
    /// DelayDeathMin to DelayDeathMax seconds.
    /// </summary>
    void SetStateDeath(object data)
    {
        if (!DelayDeath)
        {
            ExitStateDeath();
            return;
        }

        _reportDeathTime = FTCore.Instance.Time + Random.Range(DelayDeathMin, DelayDeathMax);
    }
    void FixedUpdateStateDeath()
    {
    }
    void UpdateStateDeath()
    {
        // Checked each frame until the delay has passed.
        if (DelayDeath && FTCore.Instance.Time > _reportDeathTime)
        {
            ExitStateDeath();
        }
    }
    /// <summary>
    /// Removes the vehicle from its group, destroys a leftover trigger target, announces the
    /// destruction with the killer and target, and destroys the object.
    /// </summary>
    bool ExitStateDeath()
    {
        //exit from the group, so when I die I leave new free places for anothers
        if (AIGroup != null) {
            AIGroup.RemoveUnit(this);
        }

        if (PathTriggered && behaviourTarget) {
            Destroy(behaviourTarget.gameObject);
            behaviourTarget = null;
        }

        Messenger<Attack, Target>.Invoke("EntityDestroyed", _killer, Target);
        DestroyQuick();

        return true;
    }

    public FTControlState<AIVehicle.States, AIVehicle.SubStates> ControlState
    {
        get { return _controlState; }
    }
    public AIVehicle.States State
    {
        get { return _controlState.State; }
        // Assigning State goes through FTControlState.Set, which runs the exit and enter handlers
        // instead of only storing the value.
        set { _controlState.Set(value); }
    }
    public AIVehicle.SubStates SubState
    {
        get { return _controlState.SubState; }
        set { _controlState.SubState = value; }
    }
    /// <summary>
    /// Vehicles cannot be hurt while spawning or dying.
    /// </summary>
    public override bool IsInvulnerable
    {
        get
        {
            switch (State)
            {
                case States.Spawn:
                case States.Death:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
    }
	public AIGroup AIGroup
	{
		get
		{
			return _aiGroup;
		}
		set
		{
			_aiGroup = value;
			// The group's steering box is taken over whenever a group is assigned.
			_steeringBox = AIGroup.SteeringBox;
		}
	}
    
}
