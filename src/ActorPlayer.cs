/*
 * Drives the player character as a state machine layered on Actor. Awake registers enter,
 * physics-step, frame and exit handlers for each value of States in a FTControlState, and Unity's
 * FixedUpdate and Update pass control to whichever state is current. Update caches stick and boost
 * input. The physics step turns that input into velocity through the SupportMovement helpers, and
 * the pitch/yaw/roll helpers rotate the rigidbody to match. Each time the body crosses the water
 * surface height, drag, gravity, velocity and the choice between swimming and flying helpers all
 * switch. Health drains over time, and BumpHealth and collisions push the machine into Hurt,
 * Stunned or Death, while eyes, mouth, head look, audio, particles and Messenger events follow the
 * same states.
 */
using UnityEngine;

public class ActorPlayer : Actor
{
	/// <summary>
	/// The ControlState.Add calls in Awake carry no state key and are written in this exact order,
	/// so a new value must be registered at the same position there. Max is passed to the
	/// FTControlState constructor and has no handlers of its own.
	/// </summary>
	public enum States
	{
		Spawn,
		Frozen,
		Swim,
		AttackShort,
		AttackLong,
		LevelIntro,
		PreLevelComplete,
		LevelComplete,
		Stunned,
		Hurt,
		Death,
		DashDeath,
		SkyDive,
		ZagZag,
		ViolenceVortex,
		Max
	}
	
	/// <summary>
	/// Secondary flag on the control state. In this class DashDeath and SkyDive read
	/// SpecialMoveBoost to switch to their boost speed, and LevelComplete reads OffLevel to freeze
	/// the body in place.
	/// </summary>
	public enum SubStates
	{
		None,
		SpecialMoveBoost,
		SpecialMovePause,
		SpecialMoveEnd,
		SpecialMoveEnteredWater,
		OffLevel,
		Max
	}
	
	/// <summary>
	/// Used through RequestedSpecialMove. Each non-None value maps to the States value of the same
	/// name in SupportCheckAttack, and each of those states resets the request to None on entry.
	/// </summary>
	public enum SpecialMoves
	{
		None,
		DashDeath,
		SkyDive,
		ZagZag,
		ViolenceVortex
	}
	
	/// <summary>
	/// Values for ReturnEyeState. returnEyes maps every one of them to a pair of eye objects.
	/// </summary>
	public enum EyeStates
	{
		Normal,
		Opened,
		Closed,
		Ill,
		MegaIll,
		Evil
	}
	
	/// <summary>
	/// Base health drain per second. UpdateHealth scales it by current health: at 800 health the
	/// scale of 1.8 is clamped to 1.5, giving 22.5 per second.
	/// </summary>
	public float healthCostTime = 15.0f;
	
	/// <summary>
	/// Compared against the squared stick magnitude, so any deflection below about 0.224 (the
	/// square root of 0.05) counts as no input.
	/// </summary>
	public float minimumControllerInput = 0.05f;
	
	/// <summary>
	/// Besides being part of the swim acceleration, this caps how fast speed may grow per second
	/// while swimming. It replaces the directional acceleration when swimming against a current,
	/// and it is the horizontal-speed threshold between slow and fast blinking.
	/// </summary>
	public float maximumSwimAcceleration = 16.0f;
	public float maximumBoostSwimAcceleration = 30.5f;
	/// <summary>
	/// With the defaults this sum is 16 + 30.5 = 46.5.
	/// </summary>
	public float MaximumUnderWaterAcceleration { get { return maximumSwimAcceleration + maximumBoostSwimAcceleration; } }
	
	/// <summary>
	/// Acceleration along the chosen swim direction before the speed-gain cap is applied.
	/// SupportMovementSwim swaps it for maximumSwimAcceleration when the direction is more than 90
	/// degrees from the current hint.
	/// </summary>
	public float maximumSwimDirectionalAcceleration = 150.0f;
	
	/// <summary>
	/// In radians. Both swim and visual pitch are clamped to plus or minus this value, and a
	/// falling body noses down until it reaches it.
	/// </summary>
	public float maximumSwimPitch = 1.0f; // 57 degrees
	
	/// <summary>
	/// Radians per second that _swimPitch may move toward the stick angle.
	/// </summary>
	public float maximumSwimPitchSpeed = 8.0f;
	
	/// <summary>
	/// Radians per second that the displayed pitch may move toward its target. A step whose clamped
	/// change is no larger than MINIMUM_VISUAL_PITCH_CHANGE is skipped, so the pitch settles within
	/// that margin instead of creeping.
	/// </summary>
	public float maximumVisualPitchSpeed = 4.0f;
	public const float MINIMUM_VISUAL_PITCH_CHANGE = 0.01f;
	
	/// <summary>
	/// With no stick input, pitch is multiplied by 1 - 4 * deltaTime each step. At a 0.02 step that
	/// is 0.92, so pitch roughly halves in eight steps.
	/// </summary>
	public float pitchDamping = 4.0f;
	
	/// <summary>
	/// SmoothDamp time for yaw during a stick-driven turn. Roll and turn pitch use half of it.
	/// </summary>
	public float turnTime = 0.12f;
	
	/// <summary>
	/// Same role as turnTime, but for turns driven by a special move path.
	/// </summary>
	public float pathTurnTime = 0.2f;
	
	/// <summary>
	/// Degrees. The pitch a turn swings through is raised to at least this magnitude so that
	/// near-level turns still tilt visibly.
	/// </summary>
	public float minimumTurnPitch = 20.0f;
	
	private float _speed;
	/// <summary>
	/// A cached magnitude that is refreshed at the start of FixedUpdate and Update and whenever
	/// Velocity is assigned.
	/// </summary>
	public override float Speed { get { return _speed; } set { _speed = value; } }
	
	private Vector3 _velocity;
	/// <summary>
	/// With a non-kinematic body, the rigidbody's own velocity is read and written. With a
	/// kinematic body, _velocity holds the value and FixedUpdate moves the body by it through
	/// MovePosition. The setter also refreshes Speed.
	/// </summary>
	public override Vector3 Velocity
	{
		get
		{
			if (!Rigidbody)
				return Vector3.zero;
			if (!Rigidbody.isKinematic)
				return Rigidbody.velocity;
			return _velocity;
		}
		set
		{
			if (!Rigidbody.isKinematic)
				Rigidbody.velocity = value;
			_velocity = value;
			Speed = value.magnitude;
		}
	}
	
	private FTControlState<States, SubStates> _controlState = new FTControlState<States, SubStates>(States.Max);
	/// <summary>
	/// Awake fills this with one handler set per state. Setting State goes through Set, while
	/// SubState is written straight through.
	/// </summary>
	public FTControlState<States, SubStates> ControlState { get { return _controlState; } }
	
	public States State { get { return _controlState.State; } set { _controlState.Set(value); } }
	public SubStates SubState { get { return _controlState.SubState; } set { _controlState.SubState = value; } }
	
	private bool _swimming = false;
	/// <summary>
	/// Events fire only when the value changes, so calling this every physics step sends one start
	/// and one stop per swim stretch. There is no getter; _swimming only remembers what was last
	/// broadcast.
	/// </summary>
	private bool Swimming
	{
		set
		{
			if (_swimming != value)
			{
				_swimming = value;
				if (value)
					Messenger.Invoke("PlayerStartSwim");
				else
					Messenger.Invoke("PlayerStopSwim");
			}
		}
	}
	private float _boost = 0.0f;
	/// <summary>
	/// Events fire on change only. Because any change to a positive value sends PlayerStartBoost
	/// with the new amount, a trigger moving from 0.3 to 0.5 sends it twice. A value of 0 sends
	/// PlayerStopBoost.
	/// </summary>
	public float Boost
	{
		get { return _boost; }
		set
		{
			if (_boost != value)
			{
				_boost = value;
				if (_boost > 0.0f)
					Messenger<float>.Invoke("PlayerStartBoost", value);
				else
					Messenger.Invoke("PlayerStopBoost");
			}
		}
	}
	
	/// <summary>
	/// Yaw between 0 and 180, or at 360 and above, counts as facing right. Yaw only moves between
	/// 90 and 270, so during a turn the facing flips when the damped yaw crosses 180; turning left
	/// from 90, it reads left from about 181 onward.
	/// </summary>
	public bool IsFacingRight { get { return ((_yaw >= 0.0f && _yaw <= 180.0f) || _yaw >= 360.0f); } }
	public bool IsFacingLeft { get { return !IsFacingRight; } }
	/// <summary>
	/// A velocity x of exactly zero counts as moving right.
	/// </summary>
	public bool IsMovingRight { get { return Velocity.x >= 0.0f; } }
	public bool IsMovingLeft { get { return !IsMovingRight; } }
	
	private float _yaw = 90.0f; // horizontal euler angle -180.0f to 180.0f, or fabulous clockwise
	/// <summary>
	/// Direction of the current or most recent turn. IsTurningInFacing becomes true once yaw passes
	/// 180 partway through a turn, and the pitch/yaw/roll helpers switch blending targets at that
	/// moment.
	/// </summary>
	private bool _isTurningRight = true;
	public bool IsTurningInFacing { get { return _isTurningRight == IsFacingRight; } }
	
	/// <summary>
	/// _swimPitch steers movement and _visualPitch is what the body shows, both in radians.
	/// Positive values point the direction downward, because movement uses -sin(pitch) for y.
	/// </summary>
	private float _swimPitch;
	private float _visualPitch;
	/// <summary>
	/// State of an in-progress turn. _turnPitch is in degrees and is shown in place of _visualPitch
	/// until yaw arrives within 2 degrees of _yawTarget. The damped velocities are SmoothDamp's ref
	/// state, reset to zero whenever a turn starts.
	/// </summary>
	private bool _isTurning;
	private float _turnPitch;
	private float _turnTargetPitch;
	private float _dampedVelocityTurnPitch;
	private float _dampedVelocityYaw;
	private float _yawTarget;
	private float _roll;
	private float _dampedVelocityRoll;
	
	/// <summary>
	/// Example: a visual pitch of 0.5 rad is 28.6 degrees, which times 0.2 gives about 5.7 degrees
	/// of roll. The sign is flipped when facing left.
	/// </summary>
	public float pitchToRollMultiplier = 0.2f; // Multiplier for converting visual pitch in radians to euler z rotation in degrees
	
	/// <summary>
	/// Start finds these twelve objects by child name. changeEyes keeps only the requested pair
	/// active.
	/// </summary>
	protected GameObject _rightEyeNormal;
	protected GameObject _rightEyeOpen;
	protected GameObject _rightEyeClosed;
	protected GameObject _rightEyeIll;
	protected GameObject _rightEyeMegaIll;
	protected GameObject _rightEyeEvil;
	
	protected GameObject _leftEyeNormal;
	protected GameObject _leftEyeOpen;
	protected GameObject _leftEyeClosed;
	protected GameObject _leftEyeIll;
	protected GameObject _leftEyeMegaIll;
	protected GameObject _leftEyeEvil; 
	
	/// <summary>
	/// When set, its waterCurrent vector is applied as an acceleration and used to weaken swimming
	/// or boosting aimed more than 90 degrees against it. When unset, a Perlin current from
	/// GameManager may apply instead.
	/// </summary>
	private PlayerHint _waterCurrentHint;
	public PlayerHint WaterCurrentHint { set { _waterCurrentHint = value; } get { return _waterCurrentHint; } }
	
	/// <summary>
	/// The head and jaw act as mixing transforms for the mouth and look animations. The shadow is
	/// re-rotated every LateUpdate.
	/// </summary>
	private Transform _modelHead;
	private Transform _modelMouth;
	
	private Transform _modelShark;
	public Transform ModelShark { get { return _modelShark; } }
	
	private Transform _shadow;
	
	/// <summary>
	/// On leaving the water, vertical velocity is multiplied by 1.25 and clamped to 10..35. YMin is
	/// also the lowest speed kept when falling back into the water.
	/// </summary>
	public float surfaceJumpVelocityYMin = 10.0f;
	public float surfaceJumpVelocityYMax = 35f;
	public float surfaceJumpVelocityMultiplier = 1.25f;
	
	/// <summary>
	/// Extra vertical acceleration applied each step while flying. It is also part of the gravity
	/// used to time the launch pitch.
	/// </summary>
	public float flyingAdditionalGravity = 0.0f;
	public float flyingAccelerationX = 20.0f;
	public float landfallAccelerationX = 10.0f;
	public float landfallVelocityXMax = 5.0f;
	/// <summary>
	/// Radians. On a launch from the water or an air bite, visual pitch is forced to at most -0.4,
	/// which is nose up.
	/// </summary>
	public float flyingMinimumLaunchAngle = 0.4f;
	/// <summary>
	/// Radians per second at which a rising body levels its pitch, computed at launch so that the
	/// pitch reaches zero about when the climb ends.
	/// </summary>
	private float _flyingAngularVelocity = 0.0f;
	public float fallingAngularVelocity = 2.25f;
	
	/// <summary>
	/// Set when the body touches the top of something while airborne, which enables ground-style
	/// horizontal control. It is cleared on leaving the water, on an air bite, or once vertical
	/// speed exceeds 3.
	/// </summary>
	private bool _madeLandfall = false;
	/// <summary>
	/// On entering the water, speed becomes speed * 0.5 clamped to surfaceJumpVelocityYMin..20.
	/// Example: 50 becomes 20, 30 becomes 15, and 10 becomes 5 raised to 10.
	/// </summary>
	public float flyingHitWaterVelocityMulti = 0.5f;
	public float flyingHitWaterVelocityMax = 20f;
	
	/// <summary>
	/// Even when true, stick input while airborne can only brake horizontal velocity toward zero.
	/// It never accelerates it.
	/// </summary>
	public bool canControlFlight = true;
	
	/// <summary>
	/// Acceleration along the frozen finishing direction during PreLevelComplete and LevelComplete.
	/// </summary>
	public float levelCompleteAcceleration = 25.0f;

	/// <summary>
	/// Multiplier for a boost aimed more than 90 degrees against the current hint. A 40 boost
	/// becomes 10.
	/// </summary>
	public float waterCurrentAntiBoost = 0.25f;
	
	/// <summary>
	/// Seconds left on a speed pickup. While it is non-zero, FixedUpdate forces a boost every step
	/// and the boost cap becomes pickupSpeedBoost.
	/// </summary>
	private float _speedBoostTimer;
	/// <summary>
	/// True during an underwater long bite and during special moves. While it is set, collisions
	/// can throw the player into Stunned.
	/// </summary>
	private bool _stunnable = false;
	
	/// <summary>
	/// Health lives on Target, so every change here writes through to it.
	/// </summary>
	public float Health { get { return Target.Health; } set { Target.Health = value; } }
	public float MaxHealth { get { return Target.maxHealth; } }
	
	/// <summary>
	/// BumpHealth compares gains against this exact value, so a pickup that fills health does not
	/// also send PlayerEatHealthFull.
	/// </summary>
	public float pickupHealth = 500f;
	public float pickupSpeedBoostTime = 0.3f;
	public float pickupSpeedBoost = 40f;

	/// <summary>
	/// Short bite tuning. The speed boost is added to current speed but capped by MaxSpeed. Braking
	/// is speed lost per second while the bite lasts. OpenTime is how long the mouth is held after
	/// the open animation finishes.
	/// </summary>
	public float attackShortSpeedBoost = 5f;
	public float attackShortDamage = 1f;
	public float attackShortOpenTime = 0.025f;
	public float attackShortMaxSpeed = 15.0f;
	public float attackShortBraking = 15.0f;
	
	/// <summary>
	/// Long bite tuning, with the same meaning as the short bite values. Underwater it also makes
	/// the player stunnable.
	/// </summary>
	public float attackLongSpeedBoost = 15f;
	public float attackLongDamage = 1f;
	public float attackLongOpenTime = 0.2f;
	public float attackLongMaxSpeed = 30.0f;
	public float attackLongBraking = 12.0f;
	
	/// <summary>
	/// For a long bite in the air: x is the minimum horizontal speed toward the facing, y is the
	/// vertical push, and attackLongFlyingVelocityMaxY caps the result unless the body is already
	/// rising faster.
	/// </summary>
	public Vector2 attackLongFlyingVelocityMin = new Vector2(5f, 10f);
	public float attackLongFlyingVelocityMaxY = 25f;
	
	/// <summary>
	/// The setter broadcasts PlayerAttack on every assignment, even when the value is unchanged.
	/// </summary>
	public Attack.AttackTypes AttackType { set { _attackType = value; Messenger<Attack.AttackTypes>.Invoke("PlayerAttack", value); } get { return _attackType; } }

	/// <summary>
	/// Radians per second at which visual pitch follows the path direction during special moves.
	/// </summary>
	public float attackSpecialVisualPitchSpeed = 12f;

	/// <summary>
	/// DashDeath tuning. Speed is the minimum speed held along the path, EndMultiSpeed scales
	/// velocity when the path ends, and BoostSpeed is used while the SpecialMoveBoost sub-state is
	/// set.
	/// </summary>
	public float attackDashDeathSpeed = 50f;
	public float attackDashDeathDamage = 1f;
	public float attackDashDeathEndMultiSpeed = 0.25f;
	public float attackDashDeathBoostSpeed = 40f;
	
	/// <summary>
	/// SkyDive tuning, with the same roles as the DashDeath values.
	/// </summary>
	public float attackSkyDiveSpeed = 30f;
	public float attackSkyDiveDamage = 1f;
	public float attackSkyDiveEndMultiSpeed = 0.25f;
	public float attackSkyDiveBoostSpeed = 40f;
	
	public float attackZagZagSpeed = 30f;
	/// <summary>
	/// Replaces biteCollider.size for the length of the move. The size saved in Awake is put back
	/// on exit.
	/// </summary>
	public Vector3 attackZagZagBiteSize = new Vector3(2.5f, 2.5f, 2.5f);
	public float attackZagZagDamage = 1f;
	public float attackZagZagEndMultiSpeed = 0.25f;
	
	public float attackViolenceVortexSpeed = 30f;
	public Vector3 attackViolenceVortexBiteSize = new Vector3(2.5f, 2.5f, 2.5f);
	public float attackViolenceVortexDamage = 1f;
	public float attackViolenceVortexEndMultiSpeed = 0.25f;
	
	/// <summary>
	/// Awake saves this collider's size as the normal bite size.
	/// </summary>
	public BoxCollider biteCollider;
	
	private Attack.AttackTypes _attackType;
	/// <summary>
	/// Gates the long bite out of water. It is set on leaving the water or on landing on top of
	/// something, and cleared when an air bite uses it.
	/// </summary>
	private bool _attackLongAvailable = false;
	
	/// <summary>
	/// _attackBite is the child tagged Bite, found in Start. _attack refers to it only while a bite
	/// or special move is active and is nulled by every exit handler.
	/// </summary>
	private AttackPlayer _attackBite;
	private AttackPlayer _attack;
	private SpecialMoves _requestedSpecialMove;
	/// <summary>
	/// Assigning re-runs SupportCheckAttack at once, so a non-None move switches state inside the
	/// setter. Assigning None also passes through that button check.
	/// </summary>
	public SpecialMoves RequestedSpecialMove
	{
		set { _requestedSpecialMove = value; SupportCheckAttack(); }
		get { return _requestedSpecialMove; }
	}
	
	/// <summary>
	/// Seconds of Swim below speed 1 before _idle becomes true. Being idle is a precondition for
	/// winking.
	/// </summary>
	public float idleDelay = 4f;
	private bool _idle = false;
	private bool _stopping = false;
	
	/// <summary>
	/// SupportAnimateSwim maps speed 0..25 onto swim animation speed 0.6..4.0. Example: speed 12.5
	/// gives 0.6 + 3.4 * 0.5 = 2.3.
	/// </summary>
	public float animSwimLowSpeed = 0.6f;
	public float animSwimTopSpeed = 4.0f;
	public float maximumAnimSwimSpeed = 25.0f;
	public float headLook = 0.75f;
	
	/// <summary>
	/// Body, mouth and head animations sit on separate layers, so mouth and head-look poses blend
	/// over the swim cycle.
	/// </summary>
	private const int ANIM_LAYER_BODY = 0;
	private const int ANIM_LAYER_MOUTH = 1;
	private const int ANIM_LAYER_HEAD = 2;
	
	public float animMouthOpenSpeed = 1.5f;
	public float animMouthCloseSpeed = 1.5f;
	
	/// <summary>
	/// One countdown shared by bites (mouth hold time), Stunned, Hurt and Death. Each of those
	/// enter handlers sets it afresh.
	/// </summary>
	private float _timer;
	
	/// <summary>
	/// Captured when a special move starts. _cachedSpeed is the speed held along the path,
	/// _cachedPitch rotates the path to the entry heading, _lastPathVelocityX tracks sign changes
	/// for turns, and _cacheWasFacingRight mirrors the path.
	/// </summary>
	private float _cachedSpeed;
	private float _cachedPitch;
	private float _lastPathVelocityX;
	private bool _cacheWasFacingRight;
	
	/// <summary>
	/// Written in Update and read in the physics step, so movement always uses the most recent
	/// frame's input.
	/// </summary>
	private float _cachedControlStickMagnitude;
	private float _cachedControlBoost;
	private Vector2 _cachedControlSwim = Vector2.zero;
	
	/// <summary>
	/// The drag taken from the rigidbody in Awake. It is restored on entering the water because
	/// leaving the water sets drag to 0.
	/// </summary>
	private float _underwaterDrag;
	
	/// <summary>
	/// Restored by the ZagZag and ViolenceVortex exits, which enlarge the bite box.
	/// </summary>
	private Vector3 _normalBiteSize;
	
	private InputManager _inputManager;
	
	/// <summary>
	/// Distance travelled along the special move path. It ends the move once it passes the path
	/// length.
	/// </summary>
	private CRPath _path;
	private float _pathDistance;
	
	//PlayerAudio
	private PlayerAudio _audioGalmevia;
	private AudioSource _hurtAudioSource;
	/// <summary>
	/// Channel of the looping special move sound, started on entry and stopped on exit of each
	/// special move.
	/// </summary>
	private int _specialMoveAudioChannel;
	/// <summary>
	/// Kept so winkEyes does not start a second wink sound while one is playing. InstantReset
	/// clears it.
	/// </summary>
	private AudioSource _winkSound;
	
	/// <summary>
	/// Trail spawned when a special move starts and told to EndFollow when it exits.
	/// </summary>
	private PFXController _specialMovePFX;
	
	//Restart
	private int _restartCount = 0;
	/// <summary>
	/// Restart pose. InstantResetPosition returns here, and InstantReset does so from its second
	/// call onward.
	/// </summary>
	private Vector3 _startPos;
	private Quaternion _startRot;
	
	public Vector3 StartPos {
		get { return _startPos;}
		set { _startPos = value; }
	}
	
	public Quaternion StartRot {
		get { return _startRot;}
		set { _startRot = value; }
	}

	/// <summary>
	/// base.Awake runs first so the base class is set up before this method reads Rigidbody.drag
	/// and captures the start pose.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// One specific level name gets a fixed start position in place of where the object was
		// placed.
		if (Application.loadedLevelName == "4.7")
			StartPos = new Vector3(136, 126, 11);
		else
			StartPos = transform.position;
		
		StartRot = transform.rotation;
		
		// Captured before any special move can resize the collider.
		_normalBiteSize = biteCollider.size;
		
		_audioGalmevia = GetComponent<PlayerAudio>();
		_inputManager = FTCore.Instance.InputManager;
		
		_underwaterDrag = Rigidbody.drag;
		
		// Each Add takes, in order, an enter handler receiving an object, a physics-step handler,
		// a frame handler and an exit handler returning bool; null leaves a slot empty.
		// AttackShort and AttackLong share handlers that read State to tell them apart.
		// LevelComplete's exit returns false, while every other registered exit returns true.
		ControlState.Add(null, null,
			UpdateStateSpawn, null); // Spawn
		ControlState.Add(SetStateFrozen, FixedUpdateStateFrozen,
			UpdateStateFrozen, ExitStateFrozen); // Frozen
		ControlState.Add(SetStateSwim, FixedUpdateStateSwim,
			UpdateStateSwim, null); // Swim
		ControlState.Add(SetStateAttackBasic, FixedUpdateStateAttackBasic,
			UpdateStateAttackBasic, ExitStateAttackBasic); // AttackShort
		ControlState.Add(SetStateAttackBasic, FixedUpdateStateAttackBasic,
			UpdateStateAttackBasic, ExitStateAttackBasic); // AttackLong
		ControlState.Add(SetStateLevelIntro, FixedUpdateStateLevelIntro,
			UpdateStateLevelIntro, ExitStateLevelIntro); // LevelIntro
		ControlState.Add(SetStatePreLevelComplete, FixedUpdateStatePreLevelComplete,
			UpdateStatePreLevelComplete, ExitStatePreLevelComplete); // PreLevelComplete
		ControlState.Add(SetStateLevelComplete, FixedUpdateStateLevelComplete,
			UpdateStateLevelComplete, ExitStateLevelComplete); // LevelComplete
		ControlState.Add(SetStateStunned, FixedUpdateStateStunned,
			UpdateStateStunned, ExitStateStunned); // Stunned
		ControlState.Add(SetStateHurt, FixedUpdateStateHurt,
			UpdateStateHurt, ExitStateHurt); // Hurt
		ControlState.Add(SetStateDeath, FixedUpdateStateDeath,
			UpdateStateDeath, ExitStateDeath); // Death
		ControlState.Add(SetStateDashDeath, FixedUpdateStateDashDeath,
			UpdateStateDashDeath, ExitStateDashDeath); // DashDeath
		ControlState.Add(SetStateSkyDive, FixedUpdateStateSkyDive,
			UpdateStateSkyDive, ExitStateSkyDive); // SkyDive
		ControlState.Add(SetStateZagZag, FixedUpdateStateZagZag,
			UpdateStateZagZag, ExitStateZagZag); // ZagZag
		ControlState.Add(SetStateViolenceVortex, FixedUpdateStateViolenceVortex,
			UpdateStateViolenceVortex, ExitStateViolenceVortex); // ViolenceVortex
	}
	
	/// <summary>
	/// Unity editor callback, so this value is only filled in when the component is added or reset
	/// in the editor.
	/// </summary>
	void Reset()
	{
		subType = SubTypes.Galmevia;
	}
	
	public void InstantResetPosition()
	{
		transform.position = StartPos;
        transform.rotation = StartRot;
	}
	
	/// <summary>
	/// Puts the player back to spawn condition. It clears movement, turning, boost and cached
	/// input, refills health, resets the eyes, and ends in Spawn.
	/// </summary>
	public void InstantReset()
	{
		// Cleared first. Its setter calls SupportCheckAttack, which would otherwise still see a
		// pending move.
		RequestedSpecialMove = SpecialMoves.None;
		
		// Called directly rather than through State, so this only stops swimming, zeroes velocity
		// and resets animation; the actual state change is the assignment to Spawn at the end.
		SetStateFrozen(null);
		
		// Speed levels rest on evil eyes and every other level type on normal eyes. returnEyes
		// applies the choice right away.
		if (GameManager.Instance.levelType == GameManager.LevelType.Speed)
			ReturnEyeState = EyeStates.Evil;
		else
			ReturnEyeState = EyeStates.Normal;
		
		returnEyes();
		Health = MaxHealth;
		
		Velocity = Vector3.zero;
		Speed = 0.0f;
		
		// Yaw 90 faces right. The target and damped velocity are reset too so no turn resumes.
		_yaw = 90.0f;
		_yawTarget = 90.0f;
		_dampedVelocityYaw = 0.0f;
		
		_roll = 0.0f;
		_dampedVelocityRoll = 0.0f;
		
		_swimPitch = 0.0f;
		_visualPitch = 0.0f;
		
		_isTurning = false;
		_isTurningRight = false;
		
		_turnPitch = 0.0f;
		_turnTargetPitch = 0.0f;
		_dampedVelocityTurnPitch = 0.0f;
		
		// The field is written directly, skipping the Boost setter, so no PlayerStopBoost event is
		// sent.
		_boost = 0.0f;
		
		_cachedControlSwim = Vector2.zero;
		
		_cachedSpeed = 0f;
		_cachedPitch = 0f;
		_cacheWasFacingRight = true;
		_lastPathVelocityX = 0.0f;
		
		_cachedControlStickMagnitude = 0.0f;
		_cachedControlBoost = 0.0f;
		
		// for when player skips to a section with a level restart
        if (_restartCount > 0)
        {
			// The first call (count 0) leaves the body where it is. Later calls move it to the
			// start pose and restore underwater drag, which is 0 if the body was last in the air.
			InstantResetPosition();
			Rigidbody.drag = _underwaterDrag;
		}

		if (!_modelAnimation["Swim"].enabled)
            _modelAnimation.CrossFade("Swim", 0.1f);
		
		// Set on the rigidbody directly as well as through Velocity, so a kinematic body's physics
		// velocities are also cleared.
		Rigidbody.velocity = Vector3.zero;
        Rigidbody.angularVelocity = Vector3.zero; 			
		Rigidbody.useGravity = false;
		
		_winkSound = null;
		
		// UpdateStateSpawn holds here until the game enters its LevelIntro state. The counter that
		// follows is what makes the next call also reset position.
		State = States.Spawn;
		_restartCount++;
	}
	
	/// <summary>
	/// Walks every child, including inactive ones, matching exact names. If a name repeats, the
	/// last match wins. The anchors are needed by the animation setup below and by changeEyes.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		
		Transform[] ts = GetComponentsInChildren<Transform>(true);
		foreach (Transform t in ts)
		{
			if (t.name == "Head_1")
				_modelHead = t;
			else if (t.name == "Jaw")
				_modelMouth = t;
			else if (t.name == "Shark")
				_modelShark = t;
			else if (t.name == "Shadow")
				_shadow = t;
			else if (t.name == "RightNormal")
				_rightEyeNormal = t.gameObject;
			else if (t.name == "RightClosed")
				_rightEyeClosed = t.gameObject;
			else if (t.name == "RightEvil")
				_rightEyeEvil = t.gameObject;
			else if (t.name == "RightIll")
				_rightEyeIll = t.gameObject;
			else if (t.name == "RightMegaIll")
				_rightEyeMegaIll = t.gameObject;
			else if (t.name == "RightOpen")
				_rightEyeOpen = t.gameObject;
			else if (t.name == "LeftNormal")
				_leftEyeNormal = t.gameObject;
			else if (t.name == "LeftClosed")
				_leftEyeClosed = t.gameObject;
			else if (t.name == "LeftEvil")
				_leftEyeEvil = t.gameObject;
			else if (t.name == "LeftIll")
				_leftEyeIll = t.gameObject;
			else if (t.name == "LeftMegaIll")
				_leftEyeMegaIll = t.gameObject;
			else if (t.name == "LeftOpen")
				_leftEyeOpen = t.gameObject;
			else if (t.CompareTag("Bite"))
			{
				_attackBite = t.GetComponent<AttackPlayer>();
			}
		}
		
		// Same eye choice as InstantReset, made before the first frame.
		if (GameManager.Instance.levelType == GameManager.LevelType.Speed)
			ReturnEyeState = EyeStates.Evil;
		else
			ReturnEyeState = EyeStates.Normal;
		
		returnEyes();

		// A flying start marks the body as airborne from the outset.
		if (GameManager.Instance.LevelSettings.isFlyingStart) {
			locationType = LocationTypes.Air;	
		}
		
		// The bite stays disabled until an attack state enables it.
		_attackBite.gameObject.active = false;
		
		// Idle sits on the body layer at speed 0, so it holds a single pose.
		_modelAnimation["Idle"].layer = ANIM_LAYER_BODY;
		_modelAnimation["Idle"].weight = 1.0f;
		_modelAnimation["Idle"].speed = 0.0f;
		
		_modelAnimation["Swim"].layer = ANIM_LAYER_BODY;
		_modelAnimation["Swim"].weight = 1.0f;
		_modelAnimation["Swim"].speed = animSwimLowSpeed;
		_modelAnimation["Swim"].wrapMode = WrapMode.Loop;
		
		// MouthOpen and MouthClose mix only the jaw, while WideOpen and ExtremeOpen mix the whole
		// head. ClampForever holds the last pose, which is what lets normalizedTime >= 1 checks
		// detect completion.
		_modelAnimation["MouthOpen"].layer = ANIM_LAYER_MOUTH;
		_modelAnimation["MouthOpen"].AddMixingTransform(_modelMouth);
		_modelAnimation["MouthOpen"].weight = 1.0f;
		_modelAnimation["MouthOpen"].wrapMode = WrapMode.ClampForever;
		
		_modelAnimation["MouthClose"].layer = ANIM_LAYER_MOUTH;
		_modelAnimation["MouthClose"].AddMixingTransform(_modelMouth);
		_modelAnimation["MouthClose"].weight = 1.0f;
		_modelAnimation["MouthClose"].wrapMode = WrapMode.ClampForever;
		
		_modelAnimation["MouthWideOpen"].layer = ANIM_LAYER_MOUTH;
		_modelAnimation["MouthWideOpen"].weight = 1.0f;
		_modelAnimation["MouthWideOpen"].wrapMode = WrapMode.ClampForever;
		_modelAnimation["MouthWideOpen"].AddMixingTransform(_modelHead);
		
		_modelAnimation["MouthExtremeOpen"].layer = ANIM_LAYER_MOUTH;
		_modelAnimation["MouthExtremeOpen"].weight = 1.0f;
		_modelAnimation["MouthExtremeOpen"].wrapMode = WrapMode.ClampForever;
		_modelAnimation["MouthExtremeOpen"].AddMixingTransform(_modelHead);
		
		// The look animations are additive on the head layer with speed 0. They never play on
		// their own and are posed by writing normalizedTime in SupportAnimateHead, winking and
		// nodding.
		_modelAnimation["LookLeft"].AddMixingTransform(_modelHead);
		_modelAnimation["LookLeft"].layer = ANIM_LAYER_HEAD;
		_modelAnimation["LookLeft"].weight = 1.0f;
		_modelAnimation["LookLeft"].blendMode = AnimationBlendMode.Additive;
		_modelAnimation["LookLeft"].enabled = true;
		_modelAnimation["LookLeft"].speed = 0;
		
		_modelAnimation["LookRight"].AddMixingTransform(_modelHead);
		_modelAnimation["LookRight"].layer = ANIM_LAYER_HEAD;
		_modelAnimation["LookRight"].weight = 1.0f;
		_modelAnimation["LookRight"].blendMode = AnimationBlendMode.Additive;
		_modelAnimation["LookRight"].enabled = true;
		_modelAnimation["LookRight"].speed = 0;
		
		_modelAnimation["LookDown"].AddMixingTransform(_modelHead);
		_modelAnimation["LookDown"].layer = ANIM_LAYER_HEAD;
		_modelAnimation["LookDown"].weight = 1.0f;
		_modelAnimation["LookDown"].blendMode = AnimationBlendMode.Additive;
		_modelAnimation["LookDown"].enabled = true;
		_modelAnimation["LookDown"].speed = 0;
		
		_modelAnimation["LookUp"].AddMixingTransform(_modelHead);
		_modelAnimation["LookUp"].layer = ANIM_LAYER_HEAD;
		_modelAnimation["LookUp"].weight = 1.0f;
		_modelAnimation["LookUp"].blendMode = AnimationBlendMode.Additive;
		_modelAnimation["LookUp"].enabled = true;
		_modelAnimation["LookUp"].speed = 0;
		
		SetUpHeadMoves();
	}
	
	private AnimationState _lookLeft;
	private AnimationState _lookRight;
	private AnimationState _lookUp;
	private AnimationState _lookDown;
	
	// one time method for getting a reference to each animation state
	private void SetUpHeadMoves()
	{
		// Cached so the per-frame wink and nod code can skip the string lookups.
		_lookLeft = _modelAnimation["LookLeft"];
		_lookRight = _modelAnimation["LookRight"];
		_lookUp = _modelAnimation["LookUp"];
		_lookDown = _modelAnimation["LookDown"];
	}
	
	/// <summary>
	/// Order per physics step: idle timing, water-surface check, pickup boost, the current state's
	/// handler, a hard speed cap of 100, then the manual move for a kinematic body.
	/// </summary>
	private void FixedUpdate()
	{
		Speed = Velocity.magnitude;
		
		// Treading water cycle
		if (State == States.Swim && Speed < 1.0f)
		{
			// The first slow step schedules _idleTime idleDelay seconds ahead, and _idle turns
			// true once that time passes. Any faster step or any other state resets all three.
			if (!_stopping)
			{
				_idleTime = FTCore.Instance.Time + idleDelay;
				_stopping = true;
			}
			else if (FTCore.Instance.Time >= _idleTime)
				_idle = true;
		}
		else
		{
			_idle = false;
			_idleTime = 0.0f;
			_stopping = false;
		}
		
		// The physics-step check clears and sets its own flag. A crossing found earlier by Update
		// is folded into that flag and then cleared, so the flag covers both sources.
		SupportCheckWaterSurface();
		if (_underwaterStatusChanged)
		{
			if (!_underwaterStatusChangedFixed)
				_underwaterStatusChangedFixed = true;
			_underwaterStatusChanged = false;
		}
		
		// Example: 0.3 seconds at a 0.02 step lasts 15 steps, each pushing speed toward 40 along
		// the facing.
		if (_speedBoostTimer != 0.0f)
		{
			SupportMovementBoostVelocity(pickupSpeedBoost, pickupSpeedBoost);
			_speedBoostTimer = Mathf.Max(0.0f, _speedBoostTimer - Time.deltaTime);
		}
		
		ControlState.FixedUpdate();
		
		// Caps runaway speed from boosts or collisions. Assigning Velocity also refreshes Speed.
		if (Speed > 100)
			Velocity = Vector3.ClampMagnitude(Velocity, 100);
		
		// A kinematic body ignores velocity, so it is moved by hand each step.
		if (Rigidbody.isKinematic)
			Rigidbody.MovePosition(Position + (Velocity * Time.deltaTime));
	}
	
	public bool IsShakeHeadCam {
		get { return _isShakeHeadCam; }
	}
	
	/// <summary>
	/// Order per frame: refresh Speed, check the water surface, cache input, run the state's frame
	/// handler, drain health, tidy the mouth animation, then animate the eyes.
	/// </summary>
	private void Update()
	{
		Speed = Velocity.magnitude;
		
		SupportCheckWaterSurface(false);
		
		// Cached here and read by the physics step, so movement always acts on the latest frame's
		// input.
		_cachedControlSwim = new Vector2(_inputManager.GetAxis(InputManager.Controls.SwimHorizontal), _inputManager.GetAxis(InputManager.Controls.SwimVertical));
		_cachedControlBoost = _inputManager.GetAxis(InputManager.Controls.Boost);
		
		// FTNOTE 9/6: Range on Mac is -1 to 1 by default
		if (InputManager.Instance.Platform == "Mac" && _cachedControlBoost < 0.0f) {
			// A negative trigger reading is treated as no boost on that platform.
			_cachedControlBoost = 0.0f;
		}

		// Clamped to 1 and then squared, so acceleration grows faster than deflection. A
		// half-pushed stick gives 0.25, and anything under 0.05 becomes zero.
		_cachedControlStickMagnitude = Mathf.Min(_cachedControlSwim.magnitude, 1.0f);
		_cachedControlStickMagnitude *= _cachedControlStickMagnitude;
		
		if (_cachedControlStickMagnitude < minimumControllerInput)
			_cachedControlStickMagnitude = 0.0f;
		
		ControlState.Update();
		UpdateHealth();
		SupportAnimateUpdateAlways();

		// Eye animation
		if (State != States.Death)
		{
			// Eye animation is skipped in Death. A wink takes priority over blinking, and burping
			// only advances when no wink is running.
			if (_shouldWink)
				UpdateWinking();
			else
			{
				UpdateBlinking();
				
				if (_shouldBurp)
					UpdateBurping();
			}
		}
	}
	
	
	private void LateUpdate()
	{
		// Resets the shadow every frame after animation so it always points straight down,
		// whatever the body's rotation.
		_shadow.rotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
	}
	
	// eye animation section
	
	// contained variables, these will finish in their own manager class,
	// here for testing only until further notice.
	// member variables that are settable by script do not belong here
	public float BlinkDuration = 0.2f;
	public float SlowBlinkInterval = 2.0f; // if galmevia is moving slower than 1 sec, then blink every slowblinkiterval
	public float FastBlinkInterval = 1.0f; // if galmevia is moving faster than 1 sec then blink every fastblinkinterval
	
	// member functions
	
	// update function for controlling blink
	private bool _isBlinking;
	private float _blinkReturnTime;
	/// <summary>
	/// Rounded second of the last blink. It stops several blinks firing within the same rounded
	/// second.
	/// </summary>
	int lastBlinkTime;
	
	/// <summary>
	/// Burp state: _burpDontBlink defers a burp to the next blink, _shouldBurp requests it, and
	/// _isBurping marks one in progress for _burpTime seconds.
	/// </summary>
	private float _burpTime = 0.5f;
	private bool _isBurping;
	private bool _shouldBurp;
	private bool _burpDontBlink = false;
	private float _burpReturnTime;
	
	/// <summary>
	/// Blinks start only in Swim, on rounded seconds divisible by the interval. The eye-return
	/// check and the wink re-arm below run in every state except Death.
	/// </summary>
	private void UpdateBlinking() {
		
		if (State == States.Swim) {
			
			// The threshold is horizontal speed compared with maximumSwimAcceleration (16 by
			// default): below it blinks are every 2 seconds, otherwise every second.
			float blinkInterval;
			// set slow blink
			if (Mathf.Abs(Velocity.x) < maximumSwimAcceleration)
				blinkInterval = SlowBlinkInterval;
			// set fast blink
			else
				blinkInterval = FastBlinkInterval;
			
			
			// Example with interval 2: at time 3.6 the rounded value is 4, and 4 % 2 is 0, so a
			// blink starts and lastBlinkTime becomes 4. Nothing more fires until the rounded time
			// reaches 6.
			if (!_isBlinking && (Mathf.Round(FTCore.Instance.Time) % blinkInterval) == 0 && (int)Mathf.Round(FTCore.Instance.Time) != lastBlinkTime) {
				lastBlinkTime = (int)Mathf.Round(FTCore.Instance.Time);
				_blinkReturnTime = FTCore.Instance.Time + BlinkDuration;
				_isBlinking = true;
				
				// A blink slot is used for a deferred burp first, then for a wink when idle and
				// allowed (never on Disaster levels), and otherwise for a plain eye close.
				if (_burpDontBlink) {
					Burp();
				} else if (_idle && _canWink && GameManager.Instance.levelType != GameManager.LevelType.Disaster) {
					Wink();
				} else {
					closedEyes();
				}
				
			}
			
		} 
		
		// Returns to the resting eyes BlinkDuration seconds after the blink began.
		if (_isBlinking && FTCore.Instance.Time >= _blinkReturnTime) {
			returnEyes();
			_isBlinking = false;
		}
		
		// Winking is re-armed only after the body has moved faster than speed 1, so each idle
		// stretch gives at most one wink.
		if (Velocity.sqrMagnitude > 1 && !_canWink) {
			_canWink = true;
		}
	}
	
	/// <summary>
	/// Defers the burp until the next blink slot in UpdateBlinking.
	/// </summary>
	public void BurpSoon() {
		_burpDontBlink = true;
	}
	
	/// <summary>
	/// Also cancels any deferred request; the burp itself starts on the next Update.
	/// </summary>
	public void Burp() {
		_shouldBurp = true;
		_burpDontBlink = false;
	}
	
	/// <summary>
	/// Disarms further winks until the body moves again. UpdateWinking takes over the eyes from the
	/// next Update.
	/// </summary>
	public void Wink() {
		_shouldWink = true;
		_canWink = false;
	}
	
	/// <summary>
	/// The first call opens the mouth fully, spawns the burp effect and sends PlayerBurp. Later
	/// calls wait _burpTime seconds and then play MouthClose.
	/// </summary>
	private void UpdateBurping() {
		if (!_isBurping) {
			_isBurping = true;
			
			_modelAnimation["MouthClose"].enabled = false;
			
			// set close variables then open
			_modelAnimation["MouthExtremeOpen"].enabled = true;
			_modelAnimation["MouthExtremeOpen"].time = 0.0f;
			_modelAnimation["MouthExtremeOpen"].speed = animMouthOpenSpeed;
			
			_burpReturnTime = FTCore.Instance.Time + _burpTime;
			
			WaterEffectMessage controller = GetComponent<WaterEffectMessage>();
			// _isBurping is already true at this point, so Spawn gives the effect a forward and
			// upward velocity.
			if (controller)
				Spawn(GameManager.Instance.Player.gameObject, controller.burp);
			
			Messenger.Invoke("PlayerBurp");
		}
		
		if (_isBurping && FTCore.Instance.Time >= _burpReturnTime) {
			_isBurping = false;
			
			// Special move states hold MouthExtremeOpen themselves, so the mouth is left open
			// there and only the burp flag is cleared.
			if (State != States.ViolenceVortex && State != States.DashDeath && State != States.SkyDive && State != States.ZagZag) {
				_modelAnimation["MouthExtremeOpen"].enabled = false;
				
				// set close variables then close
				_modelAnimation["MouthClose"].time = 0.0f;
				_modelAnimation["MouthClose"].speed = animMouthCloseSpeed;
				_modelAnimation["MouthClose"].enabled = true;
			}
			
			_shouldBurp = false;
		}
	}
	
	// camera interaction vars
	public float winkTime = 2f;
	/// <summary>
	/// winkTime is the length of the whole wink sequence. animationTurnTime is the final stretch
	/// spent turning back, and also the SmoothDamp time of TurnToCam.
	/// </summary>
	public float animationTurnTime = 0.4f;
	private bool _isWinking;
	private bool _isShakeHeadCam;
	private bool _shouldWink;
	private bool _canWink = true;
	private float _winkReturnTime;
	/// <summary>
	/// Set for the whole wink so SupportMovementPitchYawRoll does not override the rotation set by
	/// TurnToCam and ReturnFromCam.
	/// </summary>
	private bool _noRotation;
	
	private float _preWinkPitch;
	
	/// <summary>
	/// Four phases keyed on time. The first call zooms the camera, freezes the player and mutes
	/// audio. Until winkTime minus animationTurnTime it faces the camera and shakes the head. In
	/// the last stretch it turns back. At winkTime it restores the camera and returns to Swim.
	/// </summary>
	private void UpdateWinking()
	{
		//get the current zoom out amount due to window
		float zoomAmount = 6 - GameManager.Instance.LevelSettings.playerZoomsOffset;
		
		// Re-enabled on every call, because Frozen's enter handler runs SupportAnimateStopAlways,
		// which disables them.
		_modelAnimation["LookLeft"].enabled = true;
		_modelAnimation["LookRight"].enabled = true;
		_noRotation = true;
		
		if (!_isWinking)
		{
			_modelAnimation["Swim"].enabled = false;
			GameManager.Instance.GameCamera.NearZoom -= zoomAmount;
			
			// The camera pitch is saved here and restored at the end.
			_preWinkPitch = GameManager.Instance.GameCamera.Pitch;
			GameManager.Instance.GameCamera.Pitch = 10f;
			
			State = States.Frozen;
			SupportMovementStopSwimming();
			
			_isWinking = true;
			_isShakeHeadCam = true;
			_winkReturnTime = FTCore.Instance.Time + winkTime;
			
			//fade out not wanted for zooming in
			HudManager.Instance.AudioVolMute(true);
			openedEyes();
		}
		
		if (_isWinking)
		{
			// Final animationTurnTime seconds: the head pose is cleared and ReturnFromCam damps
			// yaw back toward the facing side each frame.
			if (FTCore.Instance.Time >= (_winkReturnTime - animationTurnTime) && FTCore.Instance.Time < _winkReturnTime)
			{
				_isShakeHeadCam = false;
				_lookLeft.normalizedTime = _lookRight.normalizedTime = 0;
				ReturnFromCam();
				HudManager.Instance.AudioVolMute(false);
			}
			
			else if (FTCore.Instance.Time >= _winkReturnTime)
			{
				//set multipler back
				GameManager.Instance.GameCamera.NearZoom += zoomAmount;
				GameManager.Instance.GameCamera.Pitch = _preWinkPitch;
				
				// The swim cycle restarts from its first frame, at animMouthCloseSpeed until a
				// swim handler next sets its speed.
				_modelAnimation["Swim"].time = 0.0f;
				_modelAnimation["Swim"].speed = animMouthCloseSpeed;
				_modelAnimation["Swim"].enabled = true;				
				
				_isWinking = false;
				_shouldWink = false;
				//eventual features would remove the eye rotation method for winking
				normalEyes();
				
				_noRotation = false;
				
				State = States.Swim;
			}			
			else
			{
				// _headNormTime ping-pongs between 0 and 1 in steps of 0.1 per frame, with no
				// deltaTime scaling, so one sweep takes about ten frames. LookLeft gets the
				// negated value.
				TurnToCam();
				_lookLeft.normalizedTime = (_headNormTime * -1);
				_lookRight.normalizedTime = (_headNormTime);
				_headNormTime += (_headShakeSpeed);
				if (_headNormTime >= 1 || _headNormTime <= 0) {
					_headShakeSpeed *= -1;
				}
			}			
		}
	}
	
	//head nod vars
	private float _headNormTime;
	/// <summary>
	/// Shake speed is per frame and nod speed is per second. Both reverse sign at the 0..1 bounds
	/// and share _headNormTime.
	/// </summary>
	private float _headShakeSpeed = 0.1f;
	private float _headNodSpeed = 12;
	
	/// <summary>
	/// Damps the transform's yaw toward 180 over animationTurnTime with zero pitch and the current
	/// roll. It shares _dampedVelocityYaw with the turning code, and _yaw itself is not changed.
	/// </summary>
	public void TurnToCam() {
		Vector3 currentEuler = GetComponent<Rigidbody>().transform.eulerAngles;
		int targetYaw = 180;
		currentEuler.y = Mathf.SmoothDamp(currentEuler.y, targetYaw, ref _dampedVelocityYaw, animationTurnTime);
		Rigidbody.MoveRotation(Quaternion.Euler(0, currentEuler.y, _roll));
		
	}
	
	/// <summary>
	/// Snaps straight to yaw 160 with no damping.
	/// </summary>
	public void ForceFaceCam() {
		int targetYaw = 160;
		Rigidbody.MoveRotation(Quaternion.Euler(0, targetYaw, _roll));
	}
	
	public void ForceFaceRight() {
		int targetYaw = 90;
		Rigidbody.MoveRotation(Quaternion.Euler(0, targetYaw, _roll));
	}
	
	/// <summary>
	/// Aims at 90 or 270 depending on the facing recorded in _yaw, damping three times faster than
	/// TurnToCam (about 0.13 seconds by default).
	/// </summary>
	public void ReturnFromCam() {
		Vector3 currentEuler = GetComponent<Rigidbody>().transform.eulerAngles;
		int targetYaw = 90;
		if (!IsFacingRight) {
			targetYaw = 270;
		}
		currentEuler.y = Mathf.SmoothDamp(currentEuler.y, targetYaw, ref _dampedVelocityYaw, animationTurnTime/3);
		Rigidbody.MoveRotation(Quaternion.Euler(0, currentEuler.y, _roll));
		
	}
	
	// head nod method
	private void UpdateNodding()
	{
		// Runs every frame of PreLevelComplete after SupportAnimateHead, so the nod overrides that
		// frame's up/down look. At 60 frames per second it moves 0.2 per frame, one sweep in about
		// five frames.
		openedEyes();
		_modelAnimation["LookUp"].enabled = true;
		_modelAnimation["LookDown"].enabled = true;
		
		// FTNOTE 9/6: Is this necessary?
		_lookLeft.normalizedTime = _lookRight.normalizedTime = 0;
		
		_lookUp.normalizedTime = (_headNormTime * -1);
		_lookDown.normalizedTime = (_headNormTime);
		_headNormTime += (_headNodSpeed * Time.deltaTime);
		if (_headNormTime >= 1 || _headNormTime <= 0) {
			_headNodSpeed *= -1;
		}		
	}
	
	/// <summary>
	/// Scenery and major entities go through the landing and stun checks and are broadcast. Minor
	/// entities are only broadcast.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		GameObject other = collision.gameObject;
		int layer = collision.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Default"))
		{
			CoreCollisionHandler(collision, false);
			Messenger<GameObject>.Invoke("PlayerCollisionScenery", other);
		}
		else if (layer == LayerMask.NameToLayer("Major Entities"))
		{
			CoreCollisionHandler(collision, false);
			Messenger<GameObject>.Invoke("PlayerCollisionMajor", other);
		}
		else if (layer == LayerMask.NameToLayer("Minor Entities"))
		{
			Messenger<GameObject>.Invoke("PlayerCollisionMinor", other);
		}
	}
	
	/// <summary>
	/// Re-runs the landing and stun checks every physics step while in contact, so resting on a
	/// surface keeps _madeLandfall and the flattened pitch in place.
	/// </summary>
	private void OnCollisionStay(Collision collision)
	{
		int layer = collision.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Default") || layer == LayerMask.NameToLayer("Major Entities"))
			CoreCollisionHandler(collision, true);
	}
	
	/// <summary>
	/// Runs two independent checks: landing on top of something while airborne, then a stun check.
	/// </summary>
	private void CoreCollisionHandler(Collision collision, bool stay = false)
	{
		GameObject other = collision.gameObject;
		
		// landing on top of something while out of the water
		if (IsInAir)
		{
			foreach (ContactPoint contact in collision.contacts)
			{
				// A contact whose normal has positive y counts as landing on a top surface. One
				// such contact is enough to flatten pitch, re-arm the air bite and allow
				// ground-style control.
				if (contact.normal.y > 0.0f)
				{
					_swimPitch = _visualPitch = 0.0f;
					_attackLongAvailable = true;
					_madeLandfall = true;
					break;
				}
			}
		}
		
		// While stunnable, any scenery or major contact stuns unless a bite is active. During a
		// bite, it stuns only when the object has no Target, or has one that stuns players and is
		// not susceptible to this attack.
		if (_stunnable)
		{
			if (IsAttacking)
			{
				Target target = other.GetComponent<Target>();
				if (!target || (target.stunsPlayer && !target.SusceptibleTo(_attack)))
					State = States.Stunned;
			}
			else
				State = States.Stunned;
		}
	}
	
	/*
	 * management of eyes
	 */
	
	// accessor method for setting switching all off besides one pair
	// was used before variable assignment.
	public void changeEyes(GameObject ignoreEye1, GameObject ignoreEye2)
	{
		// make sure these eyes are on
		ignoreEye1.active = true;
		// Both requested objects are switched on first. Each block below switches off one of the
		// twelve eye objects unless it is one of the two requested, so only that pair stays
		// visible.
		ignoreEye2.active = true;
		
		if (ignoreEye1 != _leftEyeNormal && ignoreEye2 != _leftEyeNormal)
		{
			_leftEyeNormal.active = false;
		}

		if (ignoreEye1 != _rightEyeNormal && ignoreEye2 != _rightEyeNormal)
		{
			_rightEyeNormal.active = false;
		}

		if (ignoreEye1 != _rightEyeOpen && ignoreEye2 != _rightEyeOpen)
		{
			_rightEyeOpen.active = false;
		}

		if (ignoreEye1 != _leftEyeOpen && ignoreEye2 != _leftEyeOpen)
		{
			_leftEyeOpen.active = false;
		}
		
		if (ignoreEye1 != _leftEyeEvil && ignoreEye2 != _leftEyeEvil)
		{
			_leftEyeEvil.active = false;
		}
		
		if (ignoreEye1 != _rightEyeEvil && ignoreEye2 != _rightEyeEvil)
		{
			_rightEyeEvil.active = false;
		}
		
		if (ignoreEye1 != _leftEyeIll && ignoreEye2 != _leftEyeIll)
		{
			_leftEyeIll.active = false;
		}
		
		if (ignoreEye1 != _rightEyeIll && ignoreEye2 != _rightEyeIll)
		{
			_rightEyeIll.active = false;
		}

		if (ignoreEye1 != _rightEyeMegaIll && ignoreEye2 != _rightEyeMegaIll)
		{
			_rightEyeMegaIll.active = false;
		}
		
		if (ignoreEye1 != _leftEyeMegaIll && ignoreEye2 != _leftEyeMegaIll)
		{
			_leftEyeMegaIll.active = false;
		}

		if (ignoreEye1 != _rightEyeClosed && ignoreEye2 != _rightEyeClosed)
		{
			_rightEyeClosed.active = false;
		}
		
		if (ignoreEye1 != _leftEyeClosed && ignoreEye2 != _leftEyeClosed)
		{
			_leftEyeClosed.active = false;
		}
	}
	
	// accessor methods for common eyes
	public void openedEyes()
	{
		changeEyes(_leftEyeOpen, _rightEyeOpen);
	}
	
	public void closedEyes()
	{
		changeEyes(_leftEyeClosed, _rightEyeClosed);
	}
	
	public void normalEyes()
	{
		changeEyes(_leftEyeNormal, _rightEyeNormal);
	}
	
	/// <summary>
	/// The resting look that returnEyes restores after blinks, bites, special moves and winks.
	/// </summary>
	private EyeStates _returnEyeState = EyeStates.Normal;
	public EyeStates ReturnEyeState {
		get {
			return _returnEyeState;
		}
		set {
			_returnEyeState = value;
		}
	}
	
	public void returnEyes() {
		switch (_returnEyeState) {
		case EyeStates.Normal:
			normalEyes();
			break;
		case EyeStates.Evil:
			evilEyes();
			break;
		case EyeStates.Ill:
			illEyes();
			break;
		case EyeStates.MegaIll:
			megaIllEyes();
			break;
		case EyeStates.Closed:
			closedEyes();
			break;
		case EyeStates.Opened:
			openedEyes();
			break;
		}
	}
	
	public void evilEyes()
	{
		changeEyes(_leftEyeEvil, _rightEyeEvil);
	}
	
	public void illEyes()
	{
		changeEyes(_leftEyeIll, _rightEyeIll);
	}
	
	public void megaIllEyes()
	{
		changeEyes(_leftEyeMegaIll, _rightEyeMegaIll);
	}
	
	public void winkEyes()
	{
		// A new wink sound starts only when none has been played yet or the last one has finished.
		if (_winkSound == null || ! _winkSound.isPlaying) { // FTNOTE 9/7 was previously causing sound listener bugs
			_winkSound = AudioPlaySingleVol(_audioGalmevia.Wink, 0.1f);	
		}
		
		// Closes the eye on one side: facing right, the right eye closes and the left stays normal
		// or evil; facing left, the sides are mirrored.
		if (IsFacingRight)
		{
			if (_returnEyeState == EyeStates.Evil) {
				changeEyes(_leftEyeEvil, _rightEyeClosed);
			} else {
				changeEyes(_leftEyeNormal, _rightEyeClosed);
			}
		}
		else
		{
			if (_returnEyeState == EyeStates.Evil) {
				changeEyes(_leftEyeClosed, _rightEyeEvil);
			} else {
				changeEyes(_leftEyeClosed, _rightEyeNormal);
			}
		}
	}

	//Death logic
	//Logic moved from Player Controller
	public override void OnDeath(Attack attacker)
	{
	}
	
	/// <summary>
	/// Health pickups add pickupHealth without entering Hurt. Speed pickups are refused during
	/// special moves; otherwise they start a 0.3 second forced boost that FixedUpdate applies.
	/// </summary>
	public void ProcessPickup(StatsMessage.PickupType pickup)
	{
		switch (pickup)
		{
		case StatsMessage.PickupType.Health:
			BumpHealth(pickupHealth, false);
			Messenger.Invoke("PlayerPickupHealth");
			break;

		case StatsMessage.PickupType.Speed:
			if (CanUseSpeedPickup)
			{
				_speedBoostTimer = pickupSpeedBoostTime;
				Messenger.Invoke("PlayerPickupSpeed");
			}
			break;
		}
	}
	
	/// <summary>
	/// Health is clamped at 0, so reaching it is exact and the equality test is reliable. On levels
	/// that are not normal, BumpHealth leaves health alone and stuns, so this returns false unless
	/// health was already 0.
	/// </summary>
	public override bool InflictDamage(Attack attacker, Target target, float value)
	{
		BumpHealth(-value, true);
		
		if (Health == 0)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Same as InflictDamage but also broadcasts who reflected the damage and how much.
	/// </summary>
	public bool InflictReflectedDamage(Target target, float value)
	{
		BumpHealth(-value, true);
		Messenger<Target, float>.Invoke("PlayerReflectedDamage", target, value);
		
		if (Health == 0)
			return true;

		return false;
	}
	
	/// <summary>
	/// The drain scales with current health and is clamped to 0.3..1.5 times healthCostTime.
	/// Example: 400 health gives 0.9, or 13.5 per second; 100 health gives 0.225, raised to 0.3, or
	/// 4.5 per second. No message is sent, so PlayerHealthChanged does not fire every frame.
	/// </summary>
	private void UpdateHealth()
	{
		if (!IsInvulnerable)
		{
			float health_scalar = (Health/800f)*1.8f;//800 is the normal health amount
			health_scalar = Mathf.Clamp(health_scalar, 0.3f, 1.5f);//Prevents the health drain from producing odd results in unforseen circumstances
			float healthDrain = healthCostTime * health_scalar * -1;
			BumpHealth(healthDrain * Time.deltaTime, false, false);
		}
	}
	
	/// <summary>
	/// On levels that are not normal, health never changes and damage with hurtstate only stuns.
	/// Otherwise health is clamped to 0..MaxHealth, and then one of three things may happen: Death
	/// at zero, Hurt with a camera shake on damage, or a full-health event.
	/// </summary>
	public void BumpHealth(float value, bool hurtstate = false, bool message = true)
	{
		if (!GameManager.Instance.IsNormalLevel)
		{
			if (value < 0 && hurtstate)
				State = States.Stunned;
			return;
		}
		
		Health = Mathf.Clamp(Health + value, 0, MaxHealth);
		
		// Debug infinite health refills at zero before the death check, so Death is never reached.
		if (GameManager.Instance.LevelSettings.DebugInfiniteHealth && Health == 0)
			Health = MaxHealth;
		
		if (Health == 0 && GameManager.Instance.IsNormalLevel)
		{
			State = States.Death;
		}
		else if (value < 0 && hurtstate)
		{
			State = States.Hurt;
			GameManager.Instance.GameCamera.ShakeCam(0.6f, 0.2f);
		}
		else if (value > 0 && value != pickupHealth && Health == MaxHealth)
		{
			Messenger.Invoke("PlayerEatHealthFull");
		}
		
		// Carries the new health and the signed change. UpdateHealth passes false here.
		if (message)
			Messenger<float, float>.Invoke("PlayerHealthChanged", Health, value);
	}
	
	/// <summary>
	/// Swim, Stunned, Hurt and both basic bites take damage and health drain. Every other state is
	/// immune, and UpdateHealth stops draining in them.
	/// </summary>
	public override bool IsInvulnerable
	{
		get
		{
			switch(State)
			{
			case States.Spawn:
			case States.Frozen:
			case States.LevelIntro:
			case States.PreLevelComplete:
			case States.LevelComplete:
			case States.Death:
			case States.DashDeath:
			case States.SkyDive:
			case States.ZagZag:
			case States.ViolenceVortex:
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Hurt keeps the player damageable but not targetable.
	/// </summary>
	public override bool IsTargetable
	{
		get
		{
			if (IsInvulnerable)
				return false;
			switch(State)
			{
			case States.Hurt:
				return false;
			}
			return true;
		}
	}
	
	public bool IsAttacking
	{
		get
		{
			switch(State)
			{
			case States.DashDeath:
			case States.SkyDive:
			case States.ZagZag:
			case States.ViolenceVortex:
			case States.AttackShort:
			case States.AttackLong:
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Special moves refuse speed pickups, which would otherwise fight the speed they hold along
	/// their path.
	/// </summary>
	public bool CanUseSpeedPickup
	{
		get
		{
			switch(State)
			{
			case States.DashDeath:
			case States.SkyDive:
			case States.ZagZag:
			case States.ViolenceVortex:
				return false;
			}
			return true;
		}
	}

	public PlayerAudio AudioGalmevia {
		get {
			return _audioGalmevia;
		}
	}
	
	//Input logic moved here from Player Controller
	private bool SupportCheckAttack()
	{
		// Priority order: a short bite (only with no special move pending), then a long bite
		// (underwater, or after a launch or landing), then the pending special move. Only the
		// bites return the result of Set; a special move returns false, so UpdateStateSwim keeps
		// animating that frame.
		if (_inputManager.GetButtonDown(InputManager.Controls.Attack1) && RequestedSpecialMove == SpecialMoves.None)
		{
			return ControlState.Set(States.AttackShort);
		}
		else if ((IsUnderwater || _attackLongAvailable) && _inputManager.GetButtonDown(InputManager.Controls.Attack2))
		{
			InputManager.Instance.AutoEat = false;
			return ControlState.Set(States.AttackLong);
		}
		else
		{
			switch (RequestedSpecialMove)
			{
				case SpecialMoves.DashDeath:
					State = States.DashDeath;
					break;
				
				case SpecialMoves.SkyDive:
					State = States.SkyDive;
					break;

				case SpecialMoves.ZagZag:
					State = States.ZagZag;
					break;
				
				case SpecialMoves.ViolenceVortex:
					State = States.ViolenceVortex;
					break;
			}
			
			// A pending special move switches AutoEat off, as the long bite does.
			if (RequestedSpecialMove != SpecialMoves.None)
			{
				InputManager.Instance.AutoEat = false;
			}
		}
		return false;
	}
	
	private bool _underwaterStatusChangedFixed;
	private bool _underwaterStatusChanged;
	/// <summary>
	/// A height exactly equal to WaterSurface counts as underwater. The physics step and the frame
	/// each record a crossing in their own flag, so neither call erases what the other found.
	/// </summary>
	private void SupportCheckWaterSurface(bool fixed_update = true)
	{
		if (fixed_update)
			_underwaterStatusChangedFixed = false;
		else
			_underwaterStatusChanged = false;
		bool oldStatus = IsUnderwater;
		
		float waterSurface = GameManager.Instance.WaterSurface;
		
		if (IsUnderwater)
		{
			// leaving the water
			if (Position.y > waterSurface)
				SupportSetUnderwater(false);
		}
		else
		{
			// entering the water
			if (Position.y <= waterSurface)
				SupportSetUnderwater(true);
		}
		
		if (oldStatus != IsUnderwater)
		{
			if (fixed_update)
				_underwaterStatusChangedFixed = true;
			else
				_underwaterStatusChanged = true;
		}
	}
	
	/// <summary>
	/// Entering the water restores drag, turns off gravity and rescales speed. Leaving it stops
	/// swimming, removes drag, turns on gravity and sets up a launch.
	/// </summary>
	private void SupportSetUnderwater(bool value)
	{
		if (value)
		{
			locationType = LocationTypes.Underwater;
			Rigidbody.drag = _underwaterDrag;
			Rigidbody.useGravity = false;

			// A zero velocity stays zero because normalized returns zero. Otherwise, example:
			// speed 30 becomes 15 in the same direction.
			Velocity = Velocity.normalized * Mathf.Clamp(Speed * flyingHitWaterVelocityMulti, surfaceJumpVelocityYMin, flyingHitWaterVelocityMax);
			Messenger.Invoke("PlayerEnterWater");
		}
		else
		{
			SupportMovementStopSwimming();
			locationType = LocationTypes.Air;

			// Air has no drag, so gravity alone shapes the arc.
			Rigidbody.drag = 0f;
			Rigidbody.useGravity = true;

			// Vertical speed is always launched upward: 12 becomes 15, 2 becomes 2.5 and is raised
			// to 10, and even -5 becomes 10.
			Vector3 velocity = Velocity;
			velocity.y *= surfaceJumpVelocityMultiplier;
			velocity.y = Mathf.Clamp(velocity.y, surfaceJumpVelocityYMin, surfaceJumpVelocityYMax);
			Velocity = velocity;
			
			// Forces at least 0.4 rad of nose-up pitch, because negative pitch points upward.
			_visualPitch = Mathf.Min(_visualPitch, -flyingMinimumLaunchAngle);
			_swimPitch = _visualPitch;
			
			// Chosen so that pitch reaches zero at the top of the arc. Example: pitch -0.4, vy 20,
			// gravity -9.81 gives vy/g of about -2.04 seconds and a rate of about 0.196 rad/s, so
			// pitch climbs from -0.4 to 0 in the roughly 2.04 seconds the rise takes.
			_flyingAngularVelocity = _visualPitch / (velocity.y / (Physics.gravity.y + flyingAdditionalGravity));
			
			// A fresh launch re-arms the air bite and clears any earlier landing.
			_attackLongAvailable = true;
			_madeLandfall = false;
			
			Messenger.Invoke("PlayerLeaveWater");

		}
	}
	
	/// <summary>
	/// Goes through the Swimming and Boost setters so the stop events fire. It also cancels any
	/// pickup boost.
	/// </summary>
	public void SupportMovementStopSwimming()
	{
		Swimming = false;
		Boost = 0f;
		
		_speedBoostTimer = 0f;
	}
	
	/// <summary>
	/// Points velocity along the current visual pitch and facing, with magnitude Speed + boost,
	/// capped at max(max_speed, Speed). A boost therefore never slows the body down, but it may
	/// redirect it.
	/// </summary>
	private void SupportMovementBoostVelocity(float velocity_boost, float max_speed = 0.0f)
	{
		// An active pickup overrides the cap with pickupSpeedBoost. A cap of 0 means the cap
		// equals the boost itself, which makes special moves hold at least their cached speed.
		if (_speedBoostTimer != 0f)
		{
			max_speed = pickupSpeedBoost;
		}
		else if (max_speed == 0.0f)
			max_speed = velocity_boost;
		
		Vector2 boostDirection = new Vector2(IsFacingRight ? Mathf.Cos(_visualPitch) : -Mathf.Cos(_visualPitch), -Mathf.Sin(_visualPitch));
		boostDirection.Normalize();
		bool antiBoost = false;
		// Example: a 40 boost aimed more than 90 degrees against the current shrinks to 10 with
		// the default multiplier.
		if (WaterCurrentHint && Vector2.Angle(boostDirection, WaterCurrentHint.waterCurrent) > 90.0f)
			antiBoost = true;
		
		if (antiBoost)
			velocity_boost *= waterCurrentAntiBoost;
		
		// Example: speed 10 with the short bite's 5 boost and cap 15 gives 15. At speed 20 the sum
		// of 25 is capped at max(15, 20) = 20, so only the direction changes.
		boostDirection *= velocity_boost + Speed;
		boostDirection = Vector2.ClampMagnitude(boostDirection, Mathf.Max(max_speed, Speed));
		Velocity = (Vector3)boostDirection;
	}
	
	/// <summary>
	/// A current hint always applies. Without one, a Perlin current applies only when the caller
	/// allows user control and the stick is idle.
	/// </summary>
	private void SupportMovementCurrents(bool user_controlled = true)
	{
		if (WaterCurrentHint)
			Rigidbody.AddForce(WaterCurrentHint.waterCurrent, ForceMode.Acceleration);
		else if (user_controlled && _cachedControlStickMagnitude == 0.0f)
			Rigidbody.AddForce(GameManager.Instance.PerlinCurrent(Position, Velocity), ForceMode.Acceleration);

	}
	
	private void SupportMovementSwim()
	{
		bool? impulseRight = null;
		// Stays null without input, so SupportMovementTurning starts no turn.
		if (_cachedControlStickMagnitude > 0.0f)
		{
			// The stick angle is mirrored into the right half plane, and the half it came from
			// decides the turn direction. Example: 150 degrees (2.618 rad) becomes 0.524, impulse
			// left; -150 degrees becomes -0.524.
			float pitch = Mathf.Atan2(_cachedControlSwim.y, _cachedControlSwim.x);
		
			if (Mathf.Abs(pitch) <= Mathf.PI * 0.5f) // up to +/- 90 degrees
			{
				impulseRight = true;
			}
			else
			{
				impulseRight = false;
				pitch = -pitch + (pitch >= 0.0f ? Mathf.PI : -Mathf.PI); // +90 degrees to 359/180 degrees
			}
		
			// Clamped to plus or minus maximumSwimPitch, then moved toward at no more than
			// maximumSwimPitchSpeed per second.
			pitch = Mathf.Clamp(pitch, -maximumSwimPitch, maximumSwimPitch);
			
			float deltaPitch = pitch - _swimPitch;
			float pitchSpeed = maximumSwimPitchSpeed * Time.deltaTime;
			deltaPitch = Mathf.Clamp(deltaPitch, -pitchSpeed, pitchSpeed);
			_swimPitch += deltaPitch;
		}
		
		// Must set here because of path bug
		SupportMovementTurning(impulseRight);
		
		// _isTurning and _isTurningRight already include any turn started by the
		// SupportMovementTurning call above. The direction below follows the turn, not the facing,
		// which only flips halfway through.
		if (_cachedControlStickMagnitude > 0.0f)
		{
			Swimming = true;
			
			Vector2 swimDirection = Vector3.zero;
			// Must use !_isTurning because of path bug
			if ((!_isTurning && IsFacingRight) || (_isTurning && _isTurningRight))
				swimDirection.x = Mathf.Cos(_swimPitch);
			else
				swimDirection.x = -Mathf.Cos(_swimPitch);
			swimDirection.y = -Mathf.Sin(_swimPitch);
			swimDirection.Normalize();
			
			// More than 90 degrees against the current hint, directional acceleration drops from
			// 150 to 16.
			float maximumSwimAccelerationDirectional = maximumSwimDirectionalAcceleration;
			if (WaterCurrentHint && Vector2.Angle(swimDirection, WaterCurrentHint.waterCurrent) > 90.0f)
				maximumSwimAccelerationDirectional = maximumSwimAcceleration;
			
			// The boost trigger both sets Boost, which broadcasts on change, and scales the extra
			// acceleration.
			Boost = _cachedControlBoost;
			float maximumSwimAccelerationBoost = maximumBoostSwimAcceleration * _cachedControlBoost;
			
			// Example with full stick, no boost and a 0.02 step: 150 * 1 * 0.02 = 3 units of
			// velocity added along the swim direction.
			float swimAcceleration = (maximumSwimAccelerationDirectional + maximumSwimAccelerationBoost) * _cachedControlStickMagnitude * Time.deltaTime;
			
			Vector3 velocity = Velocity;
			velocity += (Vector3)swimDirection * swimAcceleration;
			float withinSpeed = velocity.magnitude;
			// Direction may change freely, but speed may grow by at most (16 + 30.5 * boost) *
			// deltaTime per step. Example: speed 10 plus 3 gives 13, and it is cut back to 10.32
			// at a 0.02 step without boost.
			if (withinSpeed > Speed)
			{
				velocity.Normalize();
				float exceededSpeed = Mathf.Min(withinSpeed - Speed, (maximumSwimAcceleration + maximumSwimAccelerationBoost) * Time.deltaTime);
				velocity *= Speed + exceededSpeed;
			}
			Velocity = velocity;
		}
		else
		{
			// With no input, steering pitch decays toward level and the stop event fires once.
			_swimPitch *= 1.0f - pitchDamping * Time.deltaTime;
			Swimming = false;
		}
	}
	
	/// <summary>
	/// Airborne movement: stick x can only brake horizontal speed, it starts turns, and after a
	/// landing it gives limited walking-style control. Extra gravity is added last.
	/// </summary>
	private void SupportMovementFlying(bool user_controlled = true)
	{
		Vector3 velocity = Velocity;
		if (user_controlled && _cachedControlStickMagnitude > 0)
		{
			if (canControlFlight) {
				float xAcceleration = flyingAccelerationX;
				xAcceleration *= _cachedControlSwim.x * Time.deltaTime;
				// Braking never crosses zero: vx 8 with stick -1 at a 0.02 step becomes 7.6, and
				// pushing the same way as the motion changes nothing.
				if (velocity.x > 0 && xAcceleration < 0) {
					velocity.x += xAcceleration;
					if (velocity.x < 0)
						velocity.x = 0;
				}
				else if (velocity.x < 0 && xAcceleration > 0) {
					velocity.x += xAcceleration;
					if (velocity.x > 0)
						velocity.x = 0;
				}
			}
			
			bool? impulseRight = null;
			if (_cachedControlSwim.x > 0)
				impulseRight = true;
			else if (_cachedControlSwim.x < 0)
				impulseRight = false;
			
			SupportMovementTurning(impulseRight);
		}
		
		// Moving up or down faster than 3 ends the landed state. While landed and not turning,
		// stick x accelerates toward the facing up to landfallVelocityXMax.
		if (_madeLandfall)
		{
			if (Mathf.Abs(velocity.y) > 3) // Quick cheat to allow user control to be disabled if peaking jumping to fix level 2A atmosphere transition and zag intro visual bugs
				_madeLandfall = false;
			else if (user_controlled && !_isTurning)
			{
				float xAcceleration = landfallAccelerationX;
				xAcceleration *= _cachedControlSwim.x * Time.deltaTime;
				// Example: facing right, vx 4.9 and stick 1 at a 0.02 step give min(5.1, 5) = 5.
				if (IsFacingRight && xAcceleration > 0 && velocity.x < landfallVelocityXMax)
					velocity.x = Mathf.Min(velocity.x + xAcceleration, landfallVelocityXMax);
				else if (IsFacingLeft && xAcceleration < 0 && velocity.x > -landfallVelocityXMax)
					velocity.x = Mathf.Max(velocity.x + xAcceleration, -landfallVelocityXMax);
			}
		}
		
		Velocity = velocity;
		
		if (flyingAdditionalGravity != 0.0f)
			Rigidbody.AddForce(new Vector3(0.0f, (flyingAdditionalGravity), 0.0f), ForceMode.Acceleration);
	}
	
	/// <summary>
	/// Starts a turn only when none is running and the stick asks for the side opposite the current
	/// facing. Yaw jumps to the current side's value and damps toward the other.
	/// </summary>
	private void SupportMovementTurning(bool? impulse_right)
	{
		if (!_isTurning && impulse_right != null && (impulse_right != IsFacingRight || impulse_right == null))
		{
			_isTurning = true;
			_isTurningRight = (bool)impulse_right;
			
			if (_isTurningRight)
			{
				_yaw = 270.0f;
				_yawTarget = 90.0f;
			}
			else
			{
				_yaw = 90.0f;
				_yawTarget = 270.0f;
			}
			
			_dampedVelocityYaw = 0.0f;
			_dampedVelocityRoll = 0.0f;
			_dampedVelocityTurnPitch = 0.0f;
			
			// The turn begins from the current visual pitch converted to degrees.
			_turnPitch = _visualPitch * Mathf.Rad2Deg;
			
			// The target works out to the clamped pitch in degrees, since 90 * |p| / (PI / 2)
			// equals |p| in degrees, raised to at least minimumTurnPitch. Example: 0.1 rad (5.7
			// degrees) becomes 20, -0.1 becomes -20, and -0.01 (-0.57) becomes +20 because it is
			// not below -1.
			float visualPitch = Mathf.Clamp(_visualPitch, -maximumSwimPitch, maximumSwimPitch);
			float awayFromHorizontal = Mathf.Abs(visualPitch) / (Mathf.PI * 0.5f);
			_turnTargetPitch = (_turnPitch < 0.0f ? -90.0f : 90.0f) * awayFromHorizontal;
			
			if (Mathf.Abs(_turnTargetPitch) < minimumTurnPitch)
			{
				if (_turnTargetPitch < -1.0f)
					_turnTargetPitch = -minimumTurnPitch;
				else
					_turnTargetPitch = minimumTurnPitch;
			}
			
			Messenger<bool>.Invoke("PlayerTurn", _isTurningRight);
		}
	}
	
	/// <summary>
	/// Path-driven version of the turn start. It fires whenever the sign of the path's x differs
	/// from the previous call, even in the middle of a turn, and sends no event. Mathf.Sign returns
	/// 1 for zero, so x = 0 counts as rightward.
	/// </summary>
	private void SupportMovementSpecialTurning(Vector3 path_velocity)
	{
		if (Mathf.Sign(path_velocity.x) != Mathf.Sign(_lastPathVelocityX))
		{
			_isTurning = true;
			_isTurningRight = path_velocity.x > 0.0f ? true : false;
			
			if (_isTurningRight)
			{
				_yaw = 270.0f;
				_yawTarget = 90.0f;
			}
			else
			{
				_yaw = 90.0f;
				_yawTarget = 270.0f;
			}
			
			_dampedVelocityYaw = 0.0f;
			_dampedVelocityRoll = 0.0f;
			_dampedVelocityTurnPitch = 0.0f;
			
			_turnPitch = _visualPitch * Mathf.Rad2Deg;
			
			float visualPitch = Mathf.Clamp(_visualPitch, -maximumSwimPitch, maximumSwimPitch);
			float awayFromHorizontal = Mathf.Abs(visualPitch) / (Mathf.PI * 0.5f);
			_turnTargetPitch = (_turnPitch < 0.0f ? -90.0f : 90.0f) * awayFromHorizontal;
			
			if (Mathf.Abs(_turnTargetPitch) < minimumTurnPitch)
			{
				if (_turnTargetPitch < -1.0f)
					_turnTargetPitch = -minimumTurnPitch;
				else
					_turnTargetPitch = minimumTurnPitch;
			}
		}
		_lastPathVelocityX = path_velocity.x;
	}
	
	// this needs to unravel and become more parameterised
	// most of this needs to land in several different functions
	private void SupportMovementPitchYawRoll(bool user_controlled = true)
	{
		// Pitch target: with input it is the travel direction's pitch, except that the stick angle
		// wins when the two lie on opposite sides of the current visual pitch, so the stick can
		// pull against momentum. Without input, pitch decays toward level.
		float swimPitch;
		if (user_controlled && _cachedControlStickMagnitude > 0)
		{
			// FTNOTE: Problem when looking down exactly when moving to picking a pitching 90deg twice (times / overshoot?)
			// No idea how to fix. Cam bug?
			float pitch = Mathf.Atan2(_cachedControlSwim.y, _cachedControlSwim.x);
			bool impulseRight = true;
		
			if (Mathf.Abs(pitch) > Mathf.PI * 0.5f)
			{
				impulseRight = false;
				pitch = -pitch + (pitch >= 0.0f ? Mathf.PI : -Mathf.PI);
			}
			
			// The velocity angle is mirrored into the right half plane and negated to match the
			// pitch sign.
			swimPitch = Mathf.Atan2(Velocity.y, Velocity.x);
			if (Mathf.Abs(swimPitch) > Mathf.PI * 0.5f)
				swimPitch = -swimPitch + (swimPitch >= 0.0f ? Mathf.PI : -Mathf.PI);
			
			swimPitch = -swimPitch;
			
			// Skipped mid-turn when the stick points the other way from the turn.
			if (!_isTurning || _isTurningRight == impulseRight)
				if ((swimPitch > _visualPitch && pitch <= _visualPitch) ||
					(swimPitch < _visualPitch && pitch >= _visualPitch))
					swimPitch = pitch;
		}
		else
		{
			_visualPitch *= 1.0f - pitchDamping * Time.deltaTime;
			_swimPitch = _visualPitch;
			swimPitch = _visualPitch;
		}
		
		// Mid-turn, visual pitch is frozen until the facing has flipped, and the turn pitch is
		// shown instead.
		if (!_isTurning || IsTurningInFacing)
		{
			float deltaVisualPitch = swimPitch - _visualPitch;
			float visualPitchSpeed = maximumVisualPitchSpeed * Time.deltaTime;
			deltaVisualPitch = Mathf.Clamp(deltaVisualPitch, -visualPitchSpeed, visualPitchSpeed);
			
			if (Mathf.Abs(deltaVisualPitch) > MINIMUM_VISUAL_PITCH_CHANGE)
			{
				_visualPitch += deltaVisualPitch;
				_visualPitch = Mathf.Clamp(_visualPitch, -maximumSwimPitch, maximumSwimPitch);
			}
		}
		
		// Roll follows pitch, mirrored by facing.
		float visualRoll;
		if (IsFacingRight)
			visualRoll = _visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
		else
			visualRoll = -_visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
		
		if (!_isTurning)
			_roll = visualRoll;
		else
		{
			// During a turn, yaw damps toward its target. Before the facing flips, roll damps to 0
			// and the turn pitch swings toward _turnTargetPitch; after it flips, both follow the
			// visual pitch again.
			_yaw = Mathf.SmoothDamp(_yaw, _yawTarget, ref _dampedVelocityYaw, turnTime);
			if (IsTurningInFacing)
			{
				_roll = Mathf.SmoothDamp(_roll, visualRoll, ref _dampedVelocityRoll, turnTime * 0.5f);
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _visualPitch * Mathf.Rad2Deg, ref _dampedVelocityTurnPitch, turnTime * 0.5f);
			}
			else
			{
				_roll = Mathf.SmoothDamp(_roll, 0.0f, ref _dampedVelocityRoll, turnTime * 0.5f);
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _turnTargetPitch, ref _dampedVelocityTurnPitch, turnTime * 0.5f);
			}
			
			// The turn ends within 2 degrees of the target. Yaw snaps to it and visual pitch takes
			// over from the turn pitch, converted back to radians.
			if (Mathf.Abs(_yaw - _yawTarget) < 2.0f)
			{
				_isTurning = false;
				_yaw = _yawTarget;
				_visualPitch = _turnPitch / Mathf.Rad2Deg;
			}
		}
			
		// Skipped during a wink, leaving the rotation to the camera-facing code.
		if (!_noRotation) {
			if (!_isTurning)
				Rigidbody.MoveRotation(Quaternion.Euler(_visualPitch * Mathf.Rad2Deg, _yaw, _roll));
			else
				Rigidbody.MoveRotation(Quaternion.Euler(_turnPitch, _yaw, _roll));
		}
		
	}
	
	/// <summary>
	/// Airborne pitch ignores the stick. Rising, a nose-up pitch levels at _flyingAngularVelocity.
	/// Falling, the nose drops at fallingAngularVelocity until maximumSwimPitch. After a landing
	/// pitch is left alone. The turn blending matches SupportMovementPitchYawRoll, but no
	/// _noRotation check is made.
	/// </summary>
	private void SupportMovementFlyingPitchYawRoll(bool user_controlled = true)
	{
		// calculate pitch
		if (!_madeLandfall)
		{
			if (Velocity.y > 0.0f)
			{
				if (_swimPitch < 0.0f)
					_swimPitch = Mathf.Min(_swimPitch + (_flyingAngularVelocity * Time.deltaTime), 0.0f);
			}
			else
				_swimPitch = Mathf.Min(_swimPitch + (fallingAngularVelocity * Time.deltaTime), maximumSwimPitch);
		}
		_visualPitch = _swimPitch;
		
		float visualRoll;
		if (IsFacingRight)
			visualRoll = _visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
		else
			visualRoll = -_visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
		
		if (!_isTurning)
			_roll = visualRoll;
		else
		{
			_yaw = Mathf.SmoothDamp(_yaw, _yawTarget, ref _dampedVelocityYaw, turnTime);
			if (IsTurningInFacing)
			{
				_roll = Mathf.SmoothDamp(_roll, visualRoll, ref _dampedVelocityRoll, turnTime * 0.5f);
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _visualPitch * Mathf.Rad2Deg, ref _dampedVelocityTurnPitch, turnTime * 0.5f);
			}
			else
			{
				_roll = Mathf.SmoothDamp(_roll, 0.0f, ref _dampedVelocityRoll, turnTime * 0.5f);
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _turnTargetPitch, ref _dampedVelocityTurnPitch, turnTime * 0.5f);
			}
			
			if (Mathf.Abs(_yaw - _yawTarget) < 2.0f)
			{
				_isTurning = false;
				_yaw = _yawTarget;
				_visualPitch = _turnPitch / Mathf.Rad2Deg;
			}
		}
		
		if (!_isTurning)
			Rigidbody.MoveRotation(Quaternion.Euler(_visualPitch * Mathf.Rad2Deg, _yaw, _roll));
		else
			Rigidbody.MoveRotation(Quaternion.Euler(_turnPitch, _yaw, _roll));
	}
	
	/// <summary>
	/// Pitch follows the velocity direction at attackSpecialVisualPitchSpeed. Example: travel up
	/// and to the left at 135 degrees is mirrored to 45 and negated, giving -0.785 (nose up). Turns
	/// blend over pathTurnTime.
	/// </summary>
	private void SupportMovementSpecialPitchYawRoll(bool turning_enabled)
	{
		_swimPitch = Mathf.Atan2(Velocity.y, Velocity.x);
		if (Mathf.Abs(_swimPitch) > Mathf.PI * 0.5f)
			_swimPitch = -_swimPitch + (_swimPitch >= 0.0f ? Mathf.PI : -Mathf.PI);
		_swimPitch = -_swimPitch;
		
		float deltaVisualPitch = _swimPitch - _visualPitch;
		float visualPitchSpeed = attackSpecialVisualPitchSpeed * Time.deltaTime;
		deltaVisualPitch = Mathf.Clamp(deltaVisualPitch, -visualPitchSpeed, visualPitchSpeed);
		
		if (Mathf.Abs(deltaVisualPitch) > MINIMUM_VISUAL_PITCH_CHANGE)
		{
			_visualPitch += deltaVisualPitch;
			// With turning disabled (SkyDive) pitch may reach plus or minus PI, letting the body
			// point straight down or flip. Otherwise it is clamped like normal swimming.
			if (turning_enabled)
				_visualPitch = Mathf.Clamp(_visualPitch, -maximumSwimPitch, maximumSwimPitch);
			else
				_visualPitch = Mathf.Clamp(_visualPitch, -Mathf.PI, Mathf.PI);
		}
		
		float visualRoll;
		if (IsFacingRight)
			visualRoll = _visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
		else
			visualRoll = -_visualPitch * Mathf.Rad2Deg * pitchToRollMultiplier;
		
		if (!_isTurning)
		{
			_roll = visualRoll;
		}
		else
		{
			_yaw = Mathf.SmoothDamp(_yaw, _yawTarget, ref _dampedVelocityYaw, pathTurnTime);
			if (IsTurningInFacing)
			{
				_roll = Mathf.SmoothDamp(_roll, visualRoll, ref _dampedVelocityRoll, pathTurnTime * 0.5f);
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _visualPitch * Mathf.Rad2Deg, ref _dampedVelocityTurnPitch, pathTurnTime * 0.5f);
			}
			else
			{
				_roll = Mathf.SmoothDamp(_roll, 0.0f, ref _dampedVelocityRoll, pathTurnTime * 0.5f);
				_turnPitch = Mathf.SmoothDamp(_turnPitch, _turnTargetPitch, ref _dampedVelocityTurnPitch, pathTurnTime * 0.5f);
			}
			
			if (Mathf.Abs(_yaw - _yawTarget) < 2.0f)
			{
				_isTurning = false;
				_yaw = _yawTarget;
				_visualPitch = _turnPitch / Mathf.Rad2Deg;
			}
		}
		
		if (!_isTurning)
		{
			Rigidbody.MoveRotation(Quaternion.Euler(_visualPitch * Mathf.Rad2Deg, _yaw, _roll));
		}
		else
		{
			Rigidbody.MoveRotation(Quaternion.Euler(_turnPitch, _yaw, _roll));
		}
	}
	
	/// <summary>
	/// MouthClose holds its last pose forever, so it is switched off once finished, leaving the
	/// mouth layer free.
	/// </summary>
	private void SupportAnimateUpdateAlways()
	{
		if (_modelAnimation["MouthClose"].enabled && _modelAnimation["MouthClose"].normalizedTime >= 1.0f)
			_modelAnimation["MouthClose"].enabled = false;
	}
	
	/// <summary>
	/// Zeroes the look poses, applies them with Sample, and then disables them, so the head is left
	/// neutral rather than frozen mid-look.
	/// </summary>
	private void SupportAnimateStopAlways()
	{
		_modelAnimation["MouthClose"].enabled = false;
		// FTNOTE 9/6: Might not be necessary anymore since swimming animations now do not exist. Not sure what these calls are for exactly so keeping them for now.
		_modelAnimation["LookUp"].normalizedTime = 0.0f;
		_modelAnimation["LookDown"].normalizedTime = 0.0f;
		_modelAnimation["LookLeft"].normalizedTime = 0.0f;
		_modelAnimation["LookRight"].normalizedTime = 0.0f;
		_modelAnimation.Sample();
		_modelAnimation["LookUp"].enabled = false;
		_modelAnimation["LookDown"].enabled = false;
		_modelAnimation["LookLeft"].enabled = false;
		_modelAnimation["LookRight"].enabled = false;
	}
	
	/// <summary>
	/// Only stick y drives the head: negative y poses LookUp at -y * headLook, positive y poses
	/// LookDown at y * headLook, and zero clears both. Example: y = -1 gives LookUp 0.75. Sample
	/// applies the pose before the enabled flags change.
	/// </summary>
	private void SupportAnimateHead()
	{
		if (Mathf.Abs(_cachedControlSwim.y) == 0)
		{
			_modelAnimation["LookUp"].normalizedTime = 0.0f;
			_modelAnimation["LookDown"].normalizedTime = 0.0f;
			_modelAnimation.Sample();
			_modelAnimation["LookUp"].enabled = false;
			_modelAnimation["LookDown"].enabled = false;
		}
		else if (_cachedControlSwim.y < 0)
		{
			_modelAnimation["LookUp"].normalizedTime = -_cachedControlSwim.y * headLook;
			_modelAnimation["LookDown"].normalizedTime = 0.0f;
			_modelAnimation.Sample();
			_modelAnimation["LookUp"].enabled = true;
			_modelAnimation["LookDown"].enabled = false;
		}
		else
		{
			_modelAnimation["LookUp"].normalizedTime = 0.0f;
			_modelAnimation["LookDown"].normalizedTime = _cachedControlSwim.y * headLook;
			_modelAnimation.Sample();
			_modelAnimation["LookUp"].enabled = false;
			_modelAnimation["LookDown"].enabled = true;
		}
	}
	
	private void SupportAnimateSwim()
	{
		// Example: speed 30 is capped at 25, giving a full 3.4 on top of 0.6, for 4.0.
		float animSwimSpeed = (animSwimTopSpeed - animSwimLowSpeed) * (Mathf.Min(Speed, maximumAnimSwimSpeed) / maximumAnimSwimSpeed);
		_modelAnimation["Swim"].speed = animSwimLowSpeed + animSwimSpeed;
	}
	
	/// <summary>
	/// Holds a single swim frame while airborne.
	/// </summary>
	private void SupportAnimateFlying()
	{
		_modelAnimation["Swim"].speed = 0;
		_modelAnimation["Swim"].normalizedTime = 0.37f;
	}
	
	/// <summary>
	/// Waits in place until the game manager reports its LevelIntro state.
	/// </summary>
	private void UpdateStateSpawn()
	{
		if (GameManager.Instance.State == GameManager.States.LevelIntro)
			State = States.LevelIntro;
	}
	
	private void SetStateFrozen(object data)
	{
		SupportMovementStopSwimming();
		
		Velocity = Vector3.zero;
		
		if (!_modelAnimation["Swim"].enabled)
			_modelAnimation.CrossFade("Swim", 0.1f);
		SupportAnimateStopAlways();
	}
	
	/// <summary>
	/// No player control: underwater only rotation runs, and in the air gravity and pitch still
	/// act.
	/// </summary>
	private void FixedUpdateStateFrozen()
	{
		if (IsUnderwater)
		{
			SupportMovementPitchYawRoll(false);
		}
		else
		{
			SupportMovementFlying(false);
			SupportMovementFlyingPitchYawRoll(false);
		}
		
	}
	
	private void UpdateStateFrozen()
	{

	}
	
	private bool ExitStateFrozen()
	{
		return true;
	}
	
	private void SetStateSwim(object data)
	{	
		if (!_modelAnimation["Swim"].enabled)
			_modelAnimation.CrossFade("Swim", 0.1f);
	}
	
	private void FixedUpdateStateSwim()
	{
		if (IsUnderwater)
		{
			SupportMovementSwim();
			SupportMovementPitchYawRoll();
			SupportMovementCurrents();
		}
		else
		{
			SupportMovementFlying();
			SupportMovementFlyingPitchYawRoll();
			SupportMovementCurrents();
		}
	}
	
	/// <summary>
	/// An attack or special move started here replaces this state, so the rest of the frame is
	/// skipped.
	/// </summary>
	private void UpdateStateSwim()
	{
		// we check to see if any input is being given
		if (SupportCheckAttack())
			return;
		
		SupportAnimateHead();
		
		
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
		else
		{
			SupportAnimateFlying();
		}
	}
	
	/// <summary>
	/// Reads State, which is already the new bite state. It sets the attack type, applies the
	/// movement for the medium, arms the bite, opens the mouth and plays a bite sound.
	/// </summary>
	private void SetStateAttackBasic(object data)
	{
		if (State == States.AttackShort)
		{
			AttackType = Attack.AttackTypes.PlayerBasicShort;
			
			if (IsUnderwater)
				SupportMovementBoostVelocity(attackShortSpeedBoost, attackShortMaxSpeed);
		}
		else
		{
			AttackType = Attack.AttackTypes.PlayerBasicLong;
			
			if (IsUnderwater)
			{
				SupportMovementBoostVelocity(attackLongSpeedBoost, attackLongMaxSpeed);
				// Only the underwater long bite can be stunned by scenery.
				_stunnable = true;
			}
			else
			{
				// An air bite consumes the air-bite allowance. Vertical speed gets +10, floored at
				// 10 and capped at max(current, 25): vy 5 gives 15, vy -8 gives 10, and vy 30
				// stays 30.
				_attackLongAvailable = false;
				Vector3 velocity = Velocity;
				float flyingMaxY = Mathf.Max(velocity.y, attackLongFlyingVelocityMaxY);
				velocity.y = Mathf.Clamp(velocity.y + attackLongFlyingVelocityMin.y, attackLongFlyingVelocityMin.y, flyingMaxY);
				
				// Horizontal speed below attackLongFlyingVelocityMin.x, or pointing against the
				// facing, is replaced by that minimum toward the facing or turn direction. Facing
				// right, vx 2 or -7 becomes 5, while vx 9 is kept.
				_madeLandfall = false;
				// cancels directional velocity
				bool shouldCancelX = (IsFacingRight && velocity.x < 0.0f) || (IsFacingLeft && velocity.x > 0.0f);
				if (_madeLandfall)
				{
					if (shouldCancelX)
						velocity.x = 0.0f;
					velocity.x += (!_isTurning && IsFacingRight) || (_isTurning && _isTurningRight) ? attackLongFlyingVelocityMin.x : -attackLongFlyingVelocityMin.x;
				}
				else if (Mathf.Abs(velocity.x) < attackLongFlyingVelocityMin.x || shouldCancelX)
					velocity.x = (!_isTurning && IsFacingRight) || (_isTurning && _isTurningRight) ? attackLongFlyingVelocityMin.x : -attackLongFlyingVelocityMin.x;
				Velocity = velocity;
				
				// Same nose-up launch and levelling rate as leaving the water.
				_visualPitch = Mathf.Min(_visualPitch, -flyingMinimumLaunchAngle);
				_swimPitch = _visualPitch;
				_flyingAngularVelocity = _visualPitch / (velocity.y / (Physics.gravity.y + flyingAdditionalGravity));
				
				Messenger.Invoke("PlayerJumpAir");
			}
		}
		
		// The shared bite object is armed with this attack's type and damage. ExitStateAttackBasic
		// disarms it.
		_attack = _attackBite;
		_attack.attackType = AttackType;
		_attack.gameObject.active = true;
		
		_attack.damage = State == States.AttackShort ? attackShortDamage : attackLongDamage;

		
		// Zero means the mouth is still opening. UpdateStateAttackBasic uses it as the first of
		// its three phases.
		_timer = 0.0f;
		
		_modelAnimation["MouthClose"].enabled = false;
		
		if (State == States.AttackShort) {
			_modelAnimation["MouthWideOpen"].enabled = true;
			_modelAnimation["MouthWideOpen"].time = 0.0f;
			_modelAnimation["MouthWideOpen"].speed = animMouthOpenSpeed;
			// Random pitch between 0.8 and 1.2 so repeated bites do not sound identical.
			AudioSource audioSpeaker = AudioPlayRandomVol(_audioGalmevia.NormalBite, 0.3f);
			audioSpeaker.pitch = Random.Range(0.8f, 1.2f);
		} else {
			openedEyes();
			_modelAnimation["MouthWideOpen"].enabled = true;
			_modelAnimation["MouthWideOpen"].time = 0.0f;
			_modelAnimation["MouthWideOpen"].speed = animMouthOpenSpeed;
			AudioSource audioSpeaker = AudioPlayRandomVol(_audioGalmevia.LongBite, 0.5f);
			audioSpeaker.pitch = Random.Range(0.8f, 1.2f);
		}
	}
	
	/// <summary>
	/// Underwater, velocity is braked before normal swimming is applied. Example: speed 20 with
	/// short braking 15 at a 0.02 step becomes 19.7.
	/// </summary>
	private void FixedUpdateStateAttackBasic()
	{
		if (IsUnderwater)
		{
			bool antiBoost = false;
			if (WaterCurrentHint && Vector2.Angle(Velocity, WaterCurrentHint.waterCurrent) < 90.0f)
				antiBoost = true;
			// Braking is skipped only when travelling with the current (within 90 degrees) while a
			// pickup boost is active.
			if (!antiBoost || _speedBoostTimer == 0.0f)
			{
				Vector3 velocity = Velocity;
				velocity.Normalize();
				float velocityBraking = State == States.AttackShort ? attackShortBraking : attackLongBraking;
				velocity *= Mathf.Max(0.0f, Speed - velocityBraking * Time.deltaTime);
				Velocity = velocity;
			}
			SupportMovementSwim();
			SupportMovementPitchYawRoll();
			SupportMovementCurrents();
		}
		else
		{
			SupportMovementFlying();
			SupportMovementFlyingPitchYawRoll();
			SupportMovementCurrents();
		}
	}
	
	/// <summary>
	/// Three phases on _timer. At zero with the mouth opening, it waits for the animation to end
	/// and then sets the hold time. While positive it counts down and then plays MouthClose. Once
	/// zero with the mouth closed, it returns to Swim on the next frame.
	/// </summary>
	private void UpdateStateAttackBasic()
	{
		SupportAnimateHead();
		
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
		else
		{
			SupportAnimateFlying();
		}
		
		if (_modelAnimation["MouthWideOpen"].enabled && _timer == 0)
		{
			if (_modelAnimation["MouthWideOpen"].normalizedTime >= 1.0f)
			{
				_timer = State == States.AttackLong ? attackLongOpenTime : attackShortOpenTime;
			}
		}
		else if (_timer > 0)
		{
			_timer -= Time.deltaTime;
			
			if (_timer <= 0.0f)
			{
				_timer = 0.0f;
				
				_modelAnimation["MouthWideOpen"].enabled = false;
				
				_modelAnimation["MouthClose"].time = 0.0f;
				_modelAnimation["MouthClose"].speed = animMouthCloseSpeed;
				_modelAnimation["MouthClose"].enabled = true;
				
				
			}
		
		}
		else
			State = States.Swim;
	}
	
	/// <summary>
	/// Always disarms the bite, clears stun and restores the resting eyes, however the bite ended.
	/// </summary>
	private bool ExitStateAttackBasic()
	{
		_modelAnimation["MouthWideOpen"].enabled = false;
		returnEyes();
		if (_attack)
			_attack.gameObject.active = false;
		_attack = null;
		_stunnable = false;
		return true;
	}
	
	/// <summary>
	/// Stops swimming and ensures the swim cycle is playing. The physics step only animates until
	/// the game reaches Playing.
	/// </summary>
	private void SetStateLevelIntro(object data)
	{
		SupportMovementStopSwimming();
		
		if (!_modelAnimation["Swim"].enabled)
			_modelAnimation.CrossFade("Swim", 0.1f);
	}
	
	private void FixedUpdateStateLevelIntro()
	{
		SupportAnimateSwim();
	}
	
	private void UpdateStateLevelIntro()
	{
		if (GameManager.Instance.State == GameManager.States.Playing)
			State = States.Swim;
	}
	
	private bool ExitStateLevelIntro()
	{
		return true;
	}
	
	/// <summary>
	/// Clears HUD alerts and tips, freezes the swim pose and head looks, and keeps the current
	/// pitch as the finishing direction.
	/// </summary>
	private void SetStatePreLevelComplete(object data)
	{
		HudManager.Instance.StopAlertSounds();
		HudManager.Instance.HideAlertMessage();
		HudManager.Instance.HideComboMessage(true);
		GameManager.Instance.HideTip();
		
		SupportMovementStopSwimming();
		
		if (!_modelAnimation["Swim"].enabled)
			_modelAnimation.CrossFade("Swim", 0.1f);
		
		_modelAnimation["Swim"].speed = 0.0f;
		_modelAnimation["Swim"].normalizedTime = 0.37f;
		SupportAnimateStopAlways();
		_swimPitch = _visualPitch;
				
		// Finishing while facing the opposite of the expected direction (left on a normal finish,
		// right on a reversed one) unlocks a trophy, with separate trophies for water and air.
		if (!IsFacingRight && !GameManager.Instance.LevelSettings.isReverseFinish ||
			IsFacingRight && GameManager.Instance.LevelSettings.isReverseFinish)
		{
			if (IsUnderwater)
				TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.ReverseFinish);
			else
				TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.ReverseFinishInAir);
		}
	}
	
	private void FixedUpdateStatePreLevelComplete()
	{
		if (IsUnderwater)
		{
			// Accelerates along the stored pitch, mirrored on reversed finishes, with no speed cap
			// in this method. SupportMovementPitchYawRoll(false) decays the visual pitch and
			// copies it into _swimPitch each step, so the push direction levels out toward
			// horizontal.
			Vector2 swimDirection = Vector3.zero;
			swimDirection.x = Mathf.Cos(_swimPitch);
			if (GameManager.Instance.LevelSettings.isReverseFinish)
				swimDirection.x *= -1;
			swimDirection.y = -Mathf.Sin(_swimPitch);
			swimDirection.Normalize();
			
			Vector3 velocity = Velocity;
			velocity += (Vector3)swimDirection * (levelCompleteAcceleration * Time.deltaTime);
			Velocity = velocity;

			
			SupportMovementPitchYawRoll(false);
			SupportMovementCurrents(false);
		}
		else
		{
			SupportMovementFlying(false);
			SupportMovementFlyingPitchYawRoll(false);
		}
	}
	
	/// <summary>
	/// SupportAnimateHead runs before UpdateNodding, so the nod wins each frame.
	/// </summary>
	private void UpdateStatePreLevelComplete()
	{
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
		else
		{
			SupportAnimateFlying();
		}
		SupportAnimateHead();
		UpdateNodding();
	}
	
	/// <summary>
	/// Public way for other code to end the pre-complete sequence.
	/// </summary>
	public void endPreLevelState () {
		State = States.Swim;
	}
	
	private bool ExitStatePreLevelComplete()
	{
		return true;
	}
	
	/// <summary>
	/// Same freeze as PreLevelComplete, without the HUD changes or trophy check.
	/// </summary>
	private void SetStateLevelComplete(object data)
	{
		SupportMovementStopSwimming();
		
		if (!_modelAnimation["Swim"].enabled)
			_modelAnimation.CrossFade("Swim", 0.1f);
		_modelAnimation["Swim"].speed = 0.0f;
		_modelAnimation["Swim"].normalizedTime = 0.37f;
		
		SupportAnimateStopAlways();
		_swimPitch = _visualPitch;

	}
	
	private void FixedUpdateStateLevelComplete()
	{
		if (IsUnderwater)
		{
			Vector2 swimDirection = Vector3.zero;
			swimDirection.x = Mathf.Cos(_swimPitch);
			if (GameManager.Instance.LevelSettings.isReverseFinish)
				swimDirection.x *= -1;
			swimDirection.y = -Mathf.Sin(_swimPitch);
			swimDirection.Normalize();
			
			Vector3 velocity = Velocity;
			velocity += (Vector3)swimDirection * (levelCompleteAcceleration * Time.deltaTime);
			Velocity = velocity;

			SupportMovementPitchYawRoll(false);
			SupportMovementCurrents(false);
		}
		else
		{
			SupportMovementFlying(false);
			SupportMovementFlyingPitchYawRoll(false);
		}
	}
	
	/// <summary>
	/// The OffLevel sub-state stops all movement and freezes every rigidbody axis.
	/// </summary>
	private void UpdateStateLevelComplete()
	{
		if (SubState == SubStates.OffLevel)
		{
			SupportMovementStopSwimming();
			Velocity = Vector3.zero;
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			return;
		}
		
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
		else
		{
			SupportAnimateFlying();
		}
	}
	
	/// <summary>
	/// The only registered exit handler that returns false.
	/// </summary>
	private bool ExitStateLevelComplete()
	{
		return false;
	}
	
	/// <summary>
	/// Game time at which a slow Swim counts as idle.
	/// </summary>
	private float _idleTime = 0;
	
	/// <summary>
	/// Stops swimming, plays the ill animation with mega-ill eyes, and counts down 0.05 seconds.
	/// </summary>
	private void SetStateStunned(object data)
	{
		SupportMovementStopSwimming();
		
		if (!_modelAnimation["Ill"].enabled)
			_modelAnimation.CrossFade("Ill", 0.1f);
		megaIllEyes();
		SupportAnimateStopAlways();
		
		_timer = 0.05f; // cosmetic time for idiot proofing attack clashes
		
		Messenger.Invoke("PlayerStunned");
	}
	
	private void FixedUpdateStateStunned()
	{
		if (IsUnderwater)
		{
			SupportMovementPitchYawRoll(false);
			SupportMovementCurrents(false);
		}
		else
		{
			SupportMovementFlying(false);
			SupportMovementFlyingPitchYawRoll(false);
		}
	}
	
	/// <summary>
	/// About four frames at 60 frames per second before returning to Swim.
	/// </summary>
	private void UpdateStateStunned()
	{
		_timer -= Time.deltaTime;
		if (_timer < 0.0f)
			State = States.Swim;
	}
	
	/// <summary>
	/// Puts the camera back if a special move had changed it.
	/// </summary>
	private bool ExitStateStunned()
	{
		GameCamera camera = GameManager.Instance.GameCamera;
		if (camera.IsSpecialMoveCam)
			camera.RestoreCamValues();
		return true;
	}
	
	/// <summary>
	/// Shows the hurt HUD message, plays the hurt sound, opens the eyes, and stays for 0.4 seconds
	/// before returning to Swim.
	/// </summary>
	private void SetStateHurt(object data)
	{
		HudManager.Instance.ShowHurtMessage();

		_hurtAudioSource = AudioPlaySingle(_audioGalmevia.Hurt);

		openedEyes();
		SupportMovementStopSwimming();
		
		if (!_modelAnimation["Ill"].enabled)
			_modelAnimation.CrossFade("Ill", 0.1f);
		SupportAnimateStopAlways();
		
		_timer = 0.4f;
		
		Messenger.Invoke("PlayerHurt");
	}
	
	private void FixedUpdateStateHurt()
	{
		if (IsUnderwater)
		{
			SupportMovementPitchYawRoll(false);
			SupportMovementCurrents(false);
		}
		else
		{
			SupportMovementFlying(false);
			SupportMovementFlyingPitchYawRoll(false);
		}
	}
	
	private void UpdateStateHurt()
	{
		_timer -= Time.deltaTime;
		if (_timer < 0.0f)
			State = States.Swim;
	}
	
	private bool ExitStateHurt()
	{
		HudManager.Instance.HideHurtMessageWithDelay();
		
		GameCamera camera = GameManager.Instance.GameCamera;
		if (camera.IsSpecialMoveCam)
			camera.RestoreCamValues();
		
		return true;
	}
	
	
	/// <summary>
	/// Freezes the swim pose, plays the ill animation with closed eyes, zooms the camera in by 7
	/// minus the level offset, fades the music, and restarts the level after 3 seconds.
	/// </summary>
	private void SetStateDeath(object data)
	{
		SupportMovementStopSwimming();
		
		if (!_modelAnimation["Swim"].enabled)
			_modelAnimation.CrossFade("Swim", 0.1f);
		_modelAnimation["Swim"].speed = 0.0f;
		_modelAnimation["Swim"].normalizedTime = 0.37f;
		
		if (!_modelAnimation["Ill"].enabled)
			_modelAnimation.CrossFade("Ill", 0.2f);
		closedEyes();
		SupportAnimateStopAlways();
		
		_timer = 3f;		
		
		float zoomAmount = 7 - GameManager.Instance.LevelSettings.playerZoomsOffset;
		
		GameManager.Instance.GameCamera.NearZoom -= zoomAmount;
		
		GameManager.Instance.FadeOutGameMusic();
		GameManager.Instance.HideTip();
		AudioPlaySingle(_audioGalmevia.Death);
		
		Messenger.Invoke("PlayerDied");
	}
	
	private void FixedUpdateStateDeath()
	{
	}
	
	private void UpdateStateDeath()
	{
		// Rolls 1.2 degrees per frame about the local x axis until euler z reads within 2 degrees
		// of 180. The rate is per frame, not per second.
		if (Mathf.Abs(Transform.eulerAngles.z - 180.0f) > 2.0f)
			transform.Rotate(Vector3.right * 1.2f ,Space.Self);
		
		// Underwater the body rises 0.05 units per frame.
		if (IsUnderwater)
		{
			transform.position = new Vector3(
				transform.position.x,
				transform.position.y + 0.05f,
				transform.position.z);
		}
		
		// When the 3 seconds run out, the game manager restarts the level.
		_timer -= Time.deltaTime;
		if (_timer < 0.0f)
			GameManager.Instance.InstantRestart();
	}
	
	private bool ExitStateDeath()
	{
		return true;
	}
	
	/// <summary>
	/// Picks a random prefab from the array, creates it under the particle root, and matches the
	/// source's position and world scale. Returns null for an empty array.
	/// </summary>
	private PFXController Spawn(GameObject source, PFXController[] effect)
	{
		if (effect.Length > 0)
		{
			PFXController controller = FTObject.Create(
				effect[Random.Range(0, effect.Length)].gameObject,
				GameManager.Instance.ParticleEffects, true).GetComponent<PFXController>();
			
			controller.transform.position = source.transform.position;
			controller.InitialisePFX();
			controller.Rescale(source.transform.lossyScale);
			// During a burp the effect drifts 5 units ahead of the body's horizontal speed, toward
			// the facing side, and 2 units upward.
			if (_isBurping) {
				if (IsFacingRight) {
					controller.SetLocalVelocity(new Vector3(Velocity.x + 5f, 2, 0));
				} else {
					controller.SetLocalVelocity(new Vector3(Velocity.x - 5f, 2, 0));
				}
			}
				
			// Debug builds tag the effect with the owner's name.
			if (Debug.isDebugBuild)
				controller.name += " (" + name + ")";
			return controller;
		}
		return null;
	}
	
	/// <summary>
	/// Plays a random clip from the array at this position at the global SFX level. It returns the
	/// played sound's source, or the instance created at the top when the array is empty.
	/// </summary>
	public AudioSource AudioPlayRandom(AudioClip[] sfx)
	{
		AudioSource audioSource = new AudioSource();
		if (sfx.Length > 0)
		{
			float sfxLevel = StatsManager.Instance.SfxLevel;
			AudioMessage audioMessage = GameManager.Instance.AudioManager.Play(sfx[Random.Range(0, sfx.Length)], transform.position, sfxLevel, 1.0f, false);
			audioSource = audioMessage.SoundSource;
		}
		return audioSource;
	}
	
	/// <summary>
	/// The volume is multiplied by the global SFX level. Example: 0.3 at an SFX level of 0.5 plays
	/// at 0.15.
	/// </summary>
	public AudioSource AudioPlayRandomVol(AudioClip[] sfx, float volLevel)
	{
		volLevel *= StatsManager.Instance.SfxLevel;
		AudioSource audioSource = new AudioSource();
		if (sfx.Length > 0)
		{
			AudioMessage audioMessage = GameManager.Instance.AudioManager.Play(sfx[Random.Range(0, sfx.Length)], transform.position, volLevel, 1.0f, false);
			audioSource = audioMessage.SoundSource;
		}
		return audioSource;
	}
	
	/// <summary>
	/// Single-clip form of AudioPlayRandom. A missing clip returns the instance created at the top.
	/// </summary>
	public AudioSource AudioPlaySingle(AudioClip sfx)
	{
		AudioSource audioSource = new AudioSource();
		if (sfx)
		{
			float sfxLevel = StatsManager.Instance.SfxLevel;
			AudioMessage audioMessage = GameManager.Instance.AudioManager.Play(sfx, transform.position, sfxLevel, 1.0f, false);
			audioSource = audioMessage.SoundSource;
		}
		return audioSource;
	}
	
	public AudioSource AudioPlaySingleVol(AudioClip sfx, float volLevel)
	{
		volLevel *= StatsManager.Instance.SfxLevel;
		AudioSource audioSource = new AudioSource();
		if (sfx)
		{
			AudioMessage audioMessage = GameManager.Instance.AudioManager.Play(sfx, transform.position, volLevel, 1.0f, false);
			audioSource = audioMessage.SoundSource;
		}
		return audioSource;
	}
	
	/// <summary>
	/// Looping playback. The two ambience clips on level id 5 play at the object named OilRig;
	/// everything else plays at the player.
	/// </summary>
	public AudioMessage AudioPlaySingleVolLoop(AudioClip sfx, float volLevel)
	{
		volLevel *= StatsManager.Instance.SfxLevel;
		AudioMessage audioMessage = new AudioMessage();
		
		//hack for oil rig level
		//quick fix since ambience path finding was complexising issues
		if (sfx == AudioGalmevia.UnderWaterAmbience || sfx == AudioGalmevia.AboveWaterAmbience) {
			if (GameManager.Instance.LevelSettings.levelId == 5) {
				GameObject oilRigObject = GameObject.Find("OilRig");
				audioMessage = GameManager.Instance.AudioManager.Play(sfx, oilRigObject.transform.position, volLevel, 1.0f, true);
			} else if (sfx) {	
				audioMessage = GameManager.Instance.AudioManager.Play(sfx, transform.position, volLevel, 1.0f, true);
			}
		} else if (sfx) {
			
			audioMessage = GameManager.Instance.AudioManager.Play(sfx, transform.position, volLevel, 1.0f, true);
		}
		
		return audioMessage;
	}
	
	/// <summary>
	/// Looping playback that starts at a random point within the clip, so repeated ambience does
	/// not start in sync.
	/// </summary>
	public AudioMessage AudioPlaySingleVolLoopRndStart(AudioClip sfx, float volLevel)
	{
		volLevel *= StatsManager.Instance.SfxLevel;
		AudioMessage audioMessage = new AudioMessage();
		AudioSource audioSource = new AudioSource(); //Some levels might not have ambience assigned
		
		if (sfx)
		{
			audioMessage = GameManager.Instance.AudioManager.Play(sfx, transform.position, volLevel, 1.0f, true);
			audioSource = audioMessage.SoundSource;
			audioSource.time = Random.Range(0f, sfx.length);
		}
		
		return audioMessage;
	}
	
	public void AudioStop(int channelId)
	{
		GameManager.Instance.AudioManager.StopChannel(channelId);
	}
	
	/// <summary>
	/// Starts the looping sound, clears the pending request, arms an enlarged bite, holds the mouth
	/// fully open, caches speed, pitch and facing for the path, and spawns a trail.
	/// </summary>
	private void SetStateZagZag(object data)
	{
		AudioMessage audioMessage = AudioPlaySingleVolLoop(_audioGalmevia.SpecialMove, 1.0f);
		_specialMoveAudioChannel = audioMessage.ChannelId;
		
		RequestedSpecialMove = SpecialMoves.None;
		openedEyes();
		SupportMovementStopSwimming();
		_stunnable = true;
		AttackType = Attack.AttackTypes.PlayerZagZag;
		_path = CRPath.GetPath("ZagZag");
		_pathDistance = 0.0f;
		
		// Keeps the faster of the current speed and 30.
		_cachedSpeed = Mathf.Max(Speed, attackZagZagSpeed);
		_cachedPitch = _swimPitch;
		// Seeds the sign tracking with the entry facing, so only a real path reversal starts a
		// turn.
		_lastPathVelocityX = IsFacingRight ? 1.0f : -1.0f;
		_cacheWasFacingRight = IsFacingRight;
		SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		_attack = _attackBite;
		// The larger bite box lasts until ExitStateZagZag restores _normalBiteSize.
		biteCollider.size = attackZagZagBiteSize;
		_attack.attackType = AttackType;
		_attack.gameObject.active = true;
		_attack.damage = attackZagZagDamage;

		
		_modelAnimation["MouthExtremeOpen"].enabled = true;
		_modelAnimation["MouthExtremeOpen"].normalizedTime = 1f;
		_modelAnimation["MouthExtremeOpen"].speed = 0f;
		
		WaterEffectMessage controller = GetComponent<WaterEffectMessage>();
		// Passing the Player component rather than its GameObject selects the MonoBehaviour
		// overload of Spawn, which adds no burp drift.
		_specialMovePFX = Spawn(GameManager.Instance.Player, controller.moveTrail);
	}
	
	private void FixedUpdateStateZagZag()
	{
		// Leaving the water cancels the move and restores the camera.
		if (IsInAir)
		{
			GameManager.Instance.GameCamera.RestoreCamValues();
			State = States.Swim;
			return;
		}
		
		// Mostly sets the magnitude: Velocity's setter refreshes Speed, and the direction is
		// replaced by the path a few lines below.
		SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		// update path
		_pathDistance += Speed * Time.deltaTime;
		// Progress along the path, capped at 1 so sampling never runs past the end.
		float normalisedDistance = Mathf.Min(_pathDistance / _path.pathLength, 1.0f);
		
		Vector3 pathVelocity = _path.GetVelocityD(normalisedDistance);
		// Rotates the path direction by the entry pitch. Example: pitch 0.5 turns (1, 0) into
		// (0.878, -0.479), the same direction normal swimming uses at that pitch facing right.
		float newx = (pathVelocity.x * Mathf.Cos(_cachedPitch)) + (pathVelocity.y * Mathf.Sin(_cachedPitch));
		float newy = -(pathVelocity.x * Mathf.Sin(_cachedPitch)) + (pathVelocity.y * Mathf.Cos(_cachedPitch));
		pathVelocity.x = newx;
		pathVelocity.y = newy;
		pathVelocity = pathVelocity.normalized;
		// Mirrors the path for a move started facing left.
		if (!_cacheWasFacingRight)
			pathVelocity.x = -pathVelocity.x;
		
		SupportMovementSpecialTurning(pathVelocity);
		
		Velocity = pathVelocity * Speed;
		SupportMovementSpecialPitchYawRoll(true);
		SupportMovementCurrents(false);
		
		// Past the end, speed is scaled down and Swim takes over, which runs the exit handler.
		if (_pathDistance > _path.pathLength)
		{
			Velocity = Velocity * attackZagZagEndMultiSpeed;
			State = States.Swim;
			GameManager.Instance.GameCamera.RestoreCamValues();
		}
	}
	
	private void UpdateStateZagZag()
	{
		SupportAnimateHead();
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
	}
	
	/// <summary>
	/// Stops the loop sound, closes the mouth, disarms and restores the bite box, resets stun and
	/// eyes, and releases the trail.
	/// </summary>
	private bool ExitStateZagZag()
	{
		AudioStop(_specialMoveAudioChannel);
		
		_modelAnimation["MouthExtremeOpen"].enabled = false;
		if (_attack)
			_attack.gameObject.active = false;
		_attack = null;
		biteCollider.size = _normalBiteSize;
		_stunnable = false;
		returnEyes();
		
		_specialMovePFX.EndFollow();
		
		return true;
	}
	
	/// <summary>
	/// Same setup as ZagZag with a 50 minimum speed and no bite enlargement.
	/// </summary>
	private void SetStateDashDeath(object data)
	{
		AudioMessage audioMessage = AudioPlaySingleVolLoop(_audioGalmevia.SpecialMove, 1.0f);
		_specialMoveAudioChannel = audioMessage.ChannelId;
		
		RequestedSpecialMove = SpecialMoves.None;
		openedEyes();
		SupportMovementStopSwimming();
		_stunnable = true;
		AttackType = Attack.AttackTypes.PlayerDashDeath;
		_path = CRPath.GetPath("DashDeath");
		_pathDistance = 0.0f;
		
		_cachedSpeed = Mathf.Max(Speed, attackDashDeathSpeed);
		_cachedPitch = _swimPitch;
		_lastPathVelocityX = IsFacingRight ? 1.0f : -1.0f;
		_cacheWasFacingRight = IsFacingRight;
		SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		_attack = _attackBite;
		_attack.attackType = AttackType;
		_attack.gameObject.active = true;
		_attack.damage = attackDashDeathDamage;
		
		_modelAnimation["MouthExtremeOpen"].enabled = true;
		_modelAnimation["MouthExtremeOpen"].normalizedTime = 1f;
		_modelAnimation["MouthExtremeOpen"].speed = 0f;
		
		WaterEffectMessage controller = GetComponent<WaterEffectMessage>();
		_specialMovePFX = Spawn(GameManager.Instance.Player, controller.moveTrail);
	}
	
	private void FixedUpdateStateDashDeath()
	{
		if (IsInAir)
		{
			GameManager.Instance.GameCamera.RestoreCamValues();
			State = States.Swim;
			return;
		}
		
		// While the SpecialMoveBoost sub-state is set, the boost speed replaces the cached speed.
		if (SubState == SubStates.SpecialMoveBoost)
			SupportMovementBoostVelocity(attackDashDeathBoostSpeed, 0.0f);
		else
			SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		// update path
		_pathDistance += Speed * Time.deltaTime;
		float normalisedDistance = Mathf.Min(_pathDistance / _path.pathLength, 1.0f);
		
		Vector3 pathVelocity = _path.GetVelocityD(normalisedDistance);
		float newx = (pathVelocity.x * Mathf.Cos(_cachedPitch)) + (pathVelocity.y * Mathf.Sin(_cachedPitch));
		float newy = -(pathVelocity.x * Mathf.Sin(_cachedPitch)) + (pathVelocity.y * Mathf.Cos(_cachedPitch));
		pathVelocity.x = newx;
		pathVelocity.y = newy;
		pathVelocity = pathVelocity.normalized;
		if (!_cacheWasFacingRight)
			pathVelocity.x = -pathVelocity.x;
		
		SupportMovementSpecialTurning(pathVelocity);
		
		Velocity = pathVelocity * Speed;
		SupportMovementSpecialPitchYawRoll(true);
		SupportMovementCurrents(false);
		
		// Adds a spin about z of 1200 degrees per second on top of the rotation set through the
		// rigidbody.
		transform.Rotate(transform.localRotation.x, transform.localRotation.y, 1200f * Time.deltaTime);
		
		if (_pathDistance > _path.pathLength)
		{
			_modelAnimation["MouthClose"].enabled = true;
			_modelAnimation["MouthClose"].time = 0.0f;
			_modelAnimation["MouthClose"].speed = animMouthCloseSpeed;
			
			Velocity = Velocity * attackDashDeathEndMultiSpeed;
			State = States.Swim;
			GameManager.Instance.GameCamera.RestoreCamValues();
		}
	}
	
	private void UpdateStateDashDeath()
	{
		SupportAnimateHead();
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
	}
	
	private bool ExitStateDashDeath()
	{
		AudioStop(_specialMoveAudioChannel);
		
		_modelAnimation["MouthExtremeOpen"].enabled = false;
		if (_attack)
			_attack.gameObject.active = false;
		returnEyes();
		_attack = null;
		_stunnable = false;
		
		_specialMovePFX.EndFollow();
		
		return true;
	}
	
	/// <summary>
	/// Unlike the other special moves it caches no pitch or facing and does not change the eyes.
	/// Its path is mirrored by the live facing each step and is not rotated.
	/// </summary>
	private void SetStateSkyDive(object data)
	{
		AudioMessage audioMessage = AudioPlaySingleVolLoop(_audioGalmevia.SpecialMove, 1.0f);
		_specialMoveAudioChannel = audioMessage.ChannelId;
		
		RequestedSpecialMove = SpecialMoves.None;
		SupportMovementStopSwimming();
		_stunnable = true;
		AttackType = Attack.AttackTypes.PlayerSkyDive;
		_path = CRPath.GetPath("SkyDive");
		_pathDistance = 0.0f;
		
		_cachedSpeed = Mathf.Max(Speed, attackSkyDiveSpeed);
		SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		_attack = _attackBite;
		_attack.attackType = AttackType;
		_attack.gameObject.active = true;
		_attack.damage = attackSkyDiveDamage;

		_modelAnimation["MouthExtremeOpen"].enabled = true;
		_modelAnimation["MouthExtremeOpen"].normalizedTime = 1f;
		_modelAnimation["MouthExtremeOpen"].speed = 0f;

		WaterEffectMessage controller = GetComponent<WaterEffectMessage>();
		_specialMovePFX = Spawn(GameManager.Instance.Player, controller.moveTrail);
	}
	
	/// <summary>
	/// Unlike ZagZag, DashDeath and ViolenceVortex, this handler has no air check, so the move
	/// continues out of the water.
	/// </summary>
	private void FixedUpdateStateSkyDive()
	{
		if (SubState == SubStates.SpecialMoveBoost)
			SupportMovementBoostVelocity(attackSkyDiveBoostSpeed, 0.0f);
		else
			SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		// update path
		_pathDistance += Speed * Time.deltaTime;
		float normalisedDistance = Mathf.Min(_pathDistance / _path.pathLength, 1.0f);
		
		Vector3 pathVelocity = _path.GetVelocityD(normalisedDistance);
		pathVelocity = pathVelocity.normalized;
		if (IsFacingLeft)
			pathVelocity.x = -pathVelocity.x;
		
		Velocity = pathVelocity * Speed;
		// Turning is disabled, so pitch may swing up to plus or minus PI along the path.
		SupportMovementSpecialPitchYawRoll(false);
		SupportMovementCurrents(false);
		
		if (_pathDistance > _path.pathLength)
		{
			_modelAnimation["MouthClose"].enabled = true;
			_modelAnimation["MouthClose"].time = 0.0f;
			_modelAnimation["MouthClose"].speed = animMouthCloseSpeed;
			
			Velocity = Velocity * attackSkyDiveEndMultiSpeed;
			State = States.Swim;
			GameManager.Instance.GameCamera.RestoreCamValues();
		}
	}
	
	private void UpdateStateSkyDive()
	{
		SupportAnimateHead();
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
	}
	
	/// <summary>
	/// Restores only what its enter handler changed: the sound, the mouth, the bite and stun. Eyes
	/// and bite size are untouched.
	/// </summary>
	private bool ExitStateSkyDive()
	{
		AudioStop(_specialMoveAudioChannel);
		
		_modelAnimation["MouthExtremeOpen"].enabled = false;
		if (_attack)
			_attack.gameObject.active = false;
		_attack = null;
		_stunnable = false;
		
		_specialMovePFX.EndFollow();
		
		return true;
	}
	
	/// <summary>
	/// Same setup as ZagZag with its own path and bite size.
	/// </summary>
	private void SetStateViolenceVortex(object data)
	{
		AudioMessage audioMessage = AudioPlaySingleVolLoop(_audioGalmevia.SpecialMove, 1.0f);
		_specialMoveAudioChannel = audioMessage.ChannelId;
		
		RequestedSpecialMove = SpecialMoves.None;
		openedEyes();
		SupportMovementStopSwimming();
		_stunnable = true;
		AttackType = Attack.AttackTypes.PlayerViolenceVortex;
		_path = CRPath.GetPath("ViolenceVortex");
		_pathDistance = 0.0f;
		
		_cachedSpeed = Mathf.Max(Speed, attackViolenceVortexSpeed);
		_cachedPitch = _swimPitch;
		_lastPathVelocityX = IsFacingRight ? 1.0f : -1.0f;
		_cacheWasFacingRight = IsFacingRight;
		SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		_attack = _attackBite;
		biteCollider.size = attackViolenceVortexBiteSize;
		_attack.attackType = AttackType;
		_attack.gameObject.active = true;
		_attack.damage = attackViolenceVortexDamage;

		_modelAnimation["MouthExtremeOpen"].enabled = true;
		_modelAnimation["MouthExtremeOpen"].normalizedTime = 1f;
		_modelAnimation["MouthExtremeOpen"].speed = 0f;
		
		WaterEffectMessage controller = GetComponent<WaterEffectMessage>();
		_specialMovePFX = Spawn(GameManager.Instance.Player, controller.moveTrail);
	}
	
	/// <summary>
	/// Same as the GameObject overload, without the burp drift.
	/// </summary>
	private PFXController Spawn(MonoBehaviour source, PFXController[] effect)
	{
		if (effect.Length > 0)
		{
			PFXController controller = FTObject.Create(
				effect[Random.Range(0, effect.Length)].gameObject,
				GameManager.Instance.ParticleEffects, true).GetComponent<PFXController>();
			
			controller.transform.position = source.transform.position;
			controller.InitialisePFX();
			controller.Rescale(source.transform.lossyScale);
			
			if (Debug.isDebugBuild)
				controller.name += " (" + name + ")";
			return controller;
		}
		return null;
	}
	
	/// <summary>
	/// Same path-following step as ZagZag, using this move's cached speed and end multiplier.
	/// </summary>
	private void FixedUpdateStateViolenceVortex()
	{
		if (IsInAir)
		{
			GameManager.Instance.GameCamera.RestoreCamValues();
			State = States.Swim;
			return;
		}
		
		SupportMovementBoostVelocity(_cachedSpeed, 0.0f);
		
		// update path
		_pathDistance += Speed * Time.deltaTime;
		float normalisedDistance = Mathf.Min(_pathDistance / _path.pathLength, 1.0f);
		
		Vector3 pathVelocity = _path.GetVelocityD(normalisedDistance);
		float newx = (pathVelocity.x * Mathf.Cos(_cachedPitch)) + (pathVelocity.y * Mathf.Sin(_cachedPitch));
		float newy = -(pathVelocity.x * Mathf.Sin(_cachedPitch)) + (pathVelocity.y * Mathf.Cos(_cachedPitch));
		pathVelocity.x = newx;
		pathVelocity.y = newy;
		pathVelocity = pathVelocity.normalized;
		if (!_cacheWasFacingRight)
			pathVelocity.x = -pathVelocity.x;
		
		SupportMovementSpecialTurning(pathVelocity);
		
		Velocity = pathVelocity * Speed;
		SupportMovementSpecialPitchYawRoll(true);
		SupportMovementCurrents(false);
		
		if (_pathDistance > _path.pathLength)
		{
			Velocity = Velocity * attackViolenceVortexEndMultiSpeed;
			State = States.Swim;
			GameManager.Instance.GameCamera.RestoreCamValues();
		}
	}
	
	private void UpdateStateViolenceVortex()
	{
		SupportAnimateHead();
		if (IsUnderwater)
		{
			SupportAnimateSwim();
		}
	}
	
	/// <summary>
	/// Mirrors ZagZag's exit, restoring the bite box that this move enlarged.
	/// </summary>
	private bool ExitStateViolenceVortex()
	{
		AudioStop(_specialMoveAudioChannel);
		
		_modelAnimation["MouthExtremeOpen"].enabled = false;
		if (_attack)
			_attack.gameObject.active = false;
		_attack = null;
		biteCollider.size = _normalBiteSize;
		_stunnable = false;
		returnEyes();
		
		_specialMovePFX.EndFollow();
		
		return true;
	}
}
