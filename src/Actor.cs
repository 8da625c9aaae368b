/*
 * Common base for the game's actors. Awake caches the transform, rigidbody, a Target on the object
 * or its children, and the spawn pose. It then maps subType to one of four base types, finds model
 * parts by renderer name and configures animations. Position, Rotation and Velocity use the
 * rigidbody when it is non-kinematic and the transform otherwise. Sleeping deactivates the active
 * child objects and records them so waking reactivates exactly that set, while OnActorAwaken and
 * OnActorSleep keep a counter that gates sleep. OnDeath either destroys the actor or sleeps it and
 * schedules ReSpawnObject, which spawns a fresh copy at the stored pose.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Base class for the 3 main 'actor' classes - Player, Creature, Vehicle
 */

public class Actor : FTObject
{
	/// <summary>
	/// Where the actor moves; IsUnderwater, IsFloating, IsOnGround and IsInAir each test
	/// locationType against one of these values.
	/// </summary>
	public  enum LocationTypes
	{
		Underwater,
		UNUSED01,		// was Beached
		Floating,
		Ground,
		Air
	}

	public enum DefaultEyes
	{
		Normal,
		Open,
		Closed
	}
	
	public enum PlayerTriggers
	{
		None,
		Player2D,
		PlayerX,
		PlayerY,
		Player3D
	}


	/// <summary>
	/// Coarse category read through BaseType and the IsPlayer, IsCreature, IsVehicle and IsMisc
	/// properties.
	/// </summary>
	public  enum BaseTypes {Misc, Player, Creature, Vehicle}
	/// <summary>
	/// Unity serializes enum fields by their numeric value, so reordering entries would silently
	/// change the subtype of actors already set up in scenes and prefabs.
	/// </summary>
	public  enum SubTypes {
		Uninitialised,
		PowerUp,
		Galmevia,
		
		// NOTE : Do not add any more creatures - use ActorAlien instead
		TestCreature,
		AlienFish,			// only used in debugging?? 
		Cod,
		Crab,
		Crocodile,
		DeepSeaFish1,		// only used in debugging?? 
		DeepSeaFish2,		// only used in debugging?? 
		Diver,
		Dolphin,
		ElectricEel,
		Fisherman,
		Flamingo,
		JellyFish,
		KillerWhale,
		Kraken,
		LionFish,
		Lobster,
		Minefish,			// only used in debugging?? 
		Narwhal,
		Octopus,
		Penguin,
		Piranha,
		PolarBear,			// only used in debugging?? 
		PufferFish,
		SeaTurtle,
		Sheep,				// only used in debugging?? 
		StingRay,
		Surfer,				// only used in debugging?? 
		Swimmer,			// only used in debugging?? 
		Swordfish,
		Tourist,			// only used in debugging?? 
		TrafficLightFish,
		TriangleFish,
		Tuna,
		Walrus,
		Seagull,
		Goose,
		Unused03,				// was stingray, but that's in a different enum now

		Airplane,
		RescueHelicopter,
		Boat1,
		Boat2,
		Boat3,
		LobsterBoat,
		Tanker,
		Car,
		NuclearSubmarine,
		ScientificSubmarine,
		Unused04,			// was Speedboat

		SceneryDamage,
		Explosion,
		Island,
		Block,

		// NEW ones appended at end to avoid changing other values
		StarFish,
		TreasureChest,
		Hoop,
		Buoy,
		Barrel,
		PufferBlocker
		}
		/// <summary>
		/// Set only by the switch in Awake.
		/// </summary>
		protected BaseTypes _baseType;

    /// <summary>
    /// Set in the inspector (subclasses preset it in Reset) and read once in Awake to derive
    /// _baseType; changing it afterwards does not update the base type.
    /// </summary>
    public SubTypes subType;
    public LocationTypes locationType;
	protected LocationTypes _preferredLocationType;		// used to set locationType back from sleeping which sets it to Floating (sometimes?!)
	
	public DefaultEyes defaultEyes;

	/// <summary>
	/// Chooses in OnDeath between destroying the actor and sleeping it until ReSpawnObject runs
	/// reSpawnTime seconds later.
	/// </summary>
	public bool reSpawn;
	public float reSpawnTime = 2.0f;
	/// <summary>
	/// Cached in Awake; when present, Update turns on automatic eating as the player comes near.
	/// </summary>
	protected  StatsMessage	_statsMessage;

	/// <summary>
	/// Added to _collectibleRadius in Update: with the defaults of 2 and 2, auto eat switches on
	/// once the player is under 4 units away in the x-y plane.
	/// </summary>
	public float eatDistance = 2.0f;
	float _collectibleRadius = 2f;
	
	public BaseTypes BaseType				{ get { return _baseType; } }

	public bool		 IsPlayer				{ get { return (_baseType == BaseTypes.Player); } }
	public bool		 IsCreature				{ get { return (_baseType == BaseTypes.Creature); } } 
	public bool		 IsVehicle				{ get { return (_baseType == BaseTypes.Vehicle); } } 
	public bool		 IsMisc					{ get { return (_baseType == BaseTypes.Misc); } } 

	public bool		 IsUnderwater			{ get { return (locationType == LocationTypes.Underwater); } }
	public bool		 IsFloating				{ get { return (locationType == LocationTypes.Floating); } }
	public bool		 IsOnGround				{ get { return (locationType == LocationTypes.Ground); } }
	public bool		 IsInAir				{ get { return (locationType == LocationTypes.Air); } }
	
	/// <summary>
	/// Runs each frame and only ever sets AutoEat to true; this method never sets it back to false.
	/// </summary>
	void Update()
	{
		if (_statsMessage != null && PlayerDistance2D() < eatDistance + _collectibleRadius) {
			InputManager.Instance.AutoEat = true;
		}

	}

	/// <summary>
	/// Group the actor belongs to; OnDeath removes the actor from it when a Target is present.
	/// </summary>
	private ActorGroup _actorGroup;

	public ActorGroup ActorGroup
	{
		get { return _actorGroup; }
		set { this._actorGroup = value; }
	}

	/// <summary>
	/// Called by name through Invoke from OnDeath. The actor is woken before Instantiate so the
	/// clone is copied from an active hierarchy, the name is restored because Instantiate appends
	/// "(Clone)", and only then is this object destroyed.
	/// </summary>
	public void ReSpawnObject ()
	{
		RespawnFx(_originalPos);
		ActorAwaken();
		Actor clone = Object.Instantiate(this, _originalPos, _originalRot) as Actor;
		clone.name = this.name;
		Destroy(gameObject);
	}

	/// <summary>
	/// Uses the ParticleEffectMessage on this object: its destroy effects if there are any,
	/// otherwise its hit effects, then tints the result with damageColour. Does nothing without
	/// that component.
	/// </summary>
	public void RespawnFx (Vector3 respawnPos)
	{
		ParticleEffectMessage effects = GetComponent<ParticleEffectMessage>();
		if (effects) {
			PFXController pfx = ReSpawnParticles(respawnPos, effects.destroy.Length <= 0 ? effects.hit : effects.destroy);
			if (pfx) {
				pfx.Recolour(effects.damageColour);
			}
		}
	}

	/// <summary>
	/// Picks one prefab at random (Random.Range with int bounds excludes the upper bound, giving 0
	/// to Length-1), passes GameManager.Instance.ParticleEffects to Create, places the effect at
	/// spawnPos and scales it to twice this actor's world scale. Returns null for an empty array.
	/// </summary>
	private PFXController ReSpawnParticles (Vector3 spawnPos, PFXController[] effect)
	{
		if (effect.Length > 0) {

			PFXController c = Create(effect[Random.Range(0, effect.Length)].gameObject, GameManager.Instance.ParticleEffects, true).GetComponent<PFXController>();
			c.transform.position = spawnPos;
			c.InitialisePFX();
			c.Rescale(this.transform.lossyScale * 2f);
			if (Debug.isDebugBuild) {
				c.name = c.name + " (" + name + ")";
			}
			return c;
		}
		return null;
	}




	protected BoxCollider   _steeringBox;
	
	protected Transform     _modelBody;
	protected Animation     _modelAnimation;
	protected GameObject    _modelEyesNormal;
	protected GameObject    _modelEyesOpen;
	protected GameObject    _modelEyesClosed;

	protected GameObject    _modelMouthScared;
	protected GameObject    _modelMouthSmile;

	/// <summary>
	/// Objects deactivated by ActorSleep, including this object itself since
	/// GetComponentsInChildren includes the root.
	/// </summary>
	List<GameObject>   _sleepingGameObjects;
	bool          _sleeping;
	Transform     _transform;
    Rigidbody     _rigidbody;
    Target		  _target;
	Vector3       _originalPos;
	Quaternion    _originalRot;

	public BoxCollider SteeringBox						{ get { return _steeringBox; }
														  set { _steeringBox = value; }  }
	
	/// <summary>
	/// Defers to the Target found in Awake; an actor without one counts as alive.
	/// </summary>
	public virtual bool IsAlive		         { get { 
	
		if (_target) {
			return _target.IsAlive;
		}
		return true;
	} }


	public virtual bool IsInvulnerable		 { get { 
		
		return false;
	}}
	
	public virtual bool IsTargetable		 { get { 

		// An invulnerable actor cannot be targeted; any other actor can.
		if (IsInvulnerable) {
			return false;
		}
			
			return true;
	} }
	

	
	/// <summary>
	/// Reads and writes go through the rigidbody only when it is non-kinematic; a kinematic body
	/// reports zero and ignores writes.
	/// </summary>
	public virtual Vector3 Velocity		     { 
		get { 
		if (!Rigidbody.isKinematic)
		{
			return Rigidbody.velocity;
		}
		return Vector3.zero;
		
	} set {
			if (!Rigidbody.isKinematic)
		{
			Rigidbody.velocity = value; 
		}
	} }
	/// <summary>
	/// The setter ignores its value; speed only follows from Velocity.
	/// </summary>
	public virtual float   Speed		     { get { return this.Velocity.magnitude; } set { } }
	/// <summary>
	/// A missing or kinematic rigidbody means the transform is used; a dynamic body is read and
	/// moved through Rigidbody.position.
	/// </summary>
	public virtual Vector3 Position	         { get { 
		
		if (Rigidbody != null && !Rigidbody.isKinematic)
		{
			return Rigidbody.position;
		}
		return Transform.position;
		
	} set {
			if (Rigidbody != null) 
		{
			if (!Rigidbody.isKinematic)
			{
				Rigidbody.position = value;
			}
			else
			{
				Transform.position = value;

			}
		} else {
			Transform.position = value;
			
		}
		
	} }
	/// <summary>
	/// Same rule as Velocity, falling back to the transform for a kinematic body.
	/// </summary>
	public virtual Quaternion  Rotation	     { 
		get 
		{ 
			
			if (!Rigidbody.isKinematic)
			{
				return Rigidbody.rotation;
			}
			return  Transform.rotation;
			
		} 
		
		set 
		{
			if (!Rigidbody.isKinematic)
			{
				Rigidbody.rotation = value;
			}
			else
			{
				Transform.rotation = value;
			}
		} 
	}

	bool _visible   = true;
	public bool      Visible			     { get { return _visible; } set { _visible = value; } }
	public Transform Transform			     { get { return _transform; } }
	public Rigidbody    Rigidbody			     { get { return _rigidbody; } }
	public Target    Target			     { get { return _target; } }
	
	/// <summary>
	/// Raised by OnActorAwaken and lowered by OnActorSleep; the ActivateCount setter lets callers
	/// overwrite it.
	/// </summary>
	protected int _activateCount;
	
	public int      ActivateCount			     { set { _activateCount = value; } }
	
	/// <summary>
	/// Order matters here. The original pose is captured before anything moves the actor, and
	/// _preferredLocationType keeps the inspector value of locationType. InitialiseModels runs
	/// before SetupAnimations because the turn clips need _modelBody as a mixing transform.
	/// </summary>
	protected virtual void Awake()
	{
		_statsMessage = GetComponent<StatsMessage>();
		_transform = base.transform;
		_rigidbody = GetComponent<Rigidbody>();
		_target = GetComponent<Target>();
		// Falls back to the first Target on a child when the root has none.
		if (_target == null)
		{
			_target = GetComponentInChildren<Target>();
		}
		
		_originalPos = transform.position;
		_originalRot = transform.rotation;
		
		// Subtypes not listed (Uninitialised and the Unused placeholders) leave _baseType at its
		// default value, Misc.
		switch (subType)
		{
		case SubTypes.Galmevia: 			_baseType = BaseTypes.Player; break;
			
			// NOTE : Do not add any more creatures - use ActorAlien instead
			case SubTypes.PowerUp:
			case SubTypes.TestCreature:
			case SubTypes.AlienFish: 
			case SubTypes.Cod: 
			case SubTypes.Crab: 
			case SubTypes.Crocodile: 
			case SubTypes.DeepSeaFish1: 
			case SubTypes.DeepSeaFish2: 
			case SubTypes.Diver: 
			case SubTypes.Dolphin: 
			case SubTypes.ElectricEel: 
			case SubTypes.Fisherman: 
			case SubTypes.Flamingo: 
			case SubTypes.JellyFish: 
			case SubTypes.KillerWhale: 
			case SubTypes.Kraken: 
			case SubTypes.LionFish: 
			case SubTypes.Lobster: 
			case SubTypes.Minefish: 
			case SubTypes.Narwhal: 
			case SubTypes.Octopus: 
			case SubTypes.Penguin: 
			case SubTypes.Piranha: 
			case SubTypes.PolarBear: 
			case SubTypes.PufferFish: 
			case SubTypes.SeaTurtle: 
			case SubTypes.Sheep: 
			case SubTypes.StingRay: 
			case SubTypes.Surfer: 
			case SubTypes.Swimmer: 
			case SubTypes.Swordfish: 
			case SubTypes.Tourist: 
			case SubTypes.TrafficLightFish: 
			case SubTypes.TriangleFish: 
			case SubTypes.Tuna: 
			case SubTypes.Walrus: 
			case SubTypes.Seagull: 
			case SubTypes.Goose: 
			case SubTypes.StarFish: 
		    case SubTypes.TreasureChest:
		    case SubTypes.Hoop:
			case SubTypes.PufferBlocker:
				_baseType = BaseTypes.Creature; break;

			case SubTypes.Airplane: 
			case SubTypes.RescueHelicopter: 
			case SubTypes.Boat1: 
			case SubTypes.Boat2: 
			case SubTypes.Boat3: 
			case SubTypes.LobsterBoat: 
			case SubTypes.Tanker: 
			case SubTypes.Car: 
			case SubTypes.NuclearSubmarine: 
			case SubTypes.ScientificSubmarine:
				_baseType = BaseTypes.Vehicle; break;

			// NEW stuff
			case SubTypes.SceneryDamage: 
			case SubTypes.Explosion: 
			case SubTypes.Island: 
			case SubTypes.Block: 
		    case SubTypes.Buoy:
			case SubTypes.Barrel:
				_baseType = BaseTypes.Misc; break;
		}

		_preferredLocationType = locationType;		// used to set locationType back from sleeping which sets it to Floating (sometimes?!)
		
		InitialiseModels();
		SetupAnimations();
		
	
	}

    /// <summary>
    /// Matches child renderers by name. An exact "Body" sets _modelBody directly, and names
    /// containing an eye or mouth marker fill those slots. "Root" or names containing root, Root,
    /// body or Body become the fallback, with the last such renderer winning. For example
    /// "BodyMesh" is only a fallback, and is used only when no renderer is named exactly "Body".
    /// </summary>
    void InitialiseModels()
    {
        Renderer[] models = GetComponentsInChildren<Renderer>();
		Renderer fallbackRoot = null;

		foreach (Renderer m in models) {
			if(m.name == "Body") {
				_modelBody = m.transform;
			} else if(m.name.Contains("EyesClosed")) {
				_modelEyesClosed = m.gameObject;
			} else if(m.name.Contains("EyesOpen")) {
				_modelEyesOpen = m.gameObject;
			} else if(m.name.Contains("EyesNormal")) {
				_modelEyesNormal = m.gameObject;
		    } else if(m.name.Contains("MouthScared")) {
				_modelMouthScared = m.gameObject;
			} else if(m.name.Contains("MouthSmile")) {
				_modelMouthSmile = m.gameObject;
			} else if(m.name == "Root") {
                // This is here preferably, and can later be overriden.
                // Do not put any new elseif clauses above this!
                fallbackRoot = m;
            } else if(m.name.IndexOf("root") != -1) {
				// Fallback model that finds almost anything else
				fallbackRoot = m;
			} else if(m.name.IndexOf("Root") != -1) {
				// Fallback model that finds almost anything else
				fallbackRoot = m;
			} else if(m.name.IndexOf("body") != -1) {
				// Fallback model that finds almost anything else
				fallbackRoot = m;
			} else if(m.name.IndexOf("Body") != -1) {
				// Fallback model that finds almost anything else
				fallbackRoot = m;
			}
		}
		
		// Set the model body to the fallback model
		if(!_modelBody && fallbackRoot) {
			_modelBody = fallbackRoot.transform;
		}
		
		// Add AIVisible component to model body
		if(_modelBody) {
			// Links the body model back to this actor through the added component's Actor field.
			_modelBody.gameObject.AddComponent<AIVisible>().Actor = this;
		}

        // Eyes and mouth are set up only after the loop, because both read the slots it fills.
        SetUpEyes();
        SetUpMouth();
	}

    /// <summary>
    /// When both mouth models exist, one is hidden at random with roughly even odds, leaving the
    /// other showing; with one or none, nothing changes.
    /// </summary>
    public void SetUpMouth()
    {
        if (_modelMouthSmile && _modelMouthScared)
        {
            if (Random.Range(0, 1.0f) > 0.5f)
            {
                _modelMouthSmile.active = false;
            }
            else
            {
                _modelMouthScared.active = false;
            }
        }
    }

    /// <summary>
    /// Shows the eye model matching defaultEyes and hides the other two, skipping any that were not
    /// found.
    /// </summary>
    public void SetUpEyes()
    {
        switch (defaultEyes)
        {
            case DefaultEyes.Normal:
                if (_modelEyesNormal)
                {
                    _modelEyesNormal.active = true;
                }
                if (_modelEyesClosed)
                {
                    _modelEyesClosed.active = false;
                }
                if (_modelEyesOpen)
                {
                    _modelEyesOpen.active = false;
                }
                break;

            case DefaultEyes.Open:
                if (_modelEyesOpen)
                {
                    _modelEyesOpen.active = true;
                }
                if (_modelEyesClosed)
                {
                    _modelEyesClosed.active = false;
                }
                if (_modelEyesNormal)
                {
                    _modelEyesNormal.active = false;
                }
                break;

            case DefaultEyes.Closed:
                if (_modelEyesClosed)
                {
                    _modelEyesClosed.active = true;
                }
                if (_modelEyesNormal)
                {
                    _modelEyesNormal.active = false;
                }
                if (_modelEyesOpen)
                {
                    _modelEyesOpen.active = false;
                }
                break;

            default:
                break;
        }
    }

	/// <summary>
	/// Subtracts value from the target's health, clamps at zero and returns true when the hit
	/// kills. Example: Health 5 and value 8 gives -3, clamped to 0, returning true; value 3 leaves
	/// 2 and returns false. The attacker is not used here.
	/// </summary>
	public virtual bool InflictDamage(Attack attacker, Target target, float value)
	{
		target.Health -= value;
		if (target.Health <= 0)
		{
			target.Health = 0;
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Returns early when already sleeping so objects are not recorded twice.
	/// GetComponentsInChildren skips inactive children, so objects that were already inactive are
	/// not recorded and stay inactive after waking.
	/// </summary>
	public void ActorSleep()
	{
		if (_sleeping) return;
		
		if (_sleepingGameObjects == null)
		{
			// Capacity 64 only presizes the list; it grows for larger hierarchies and is reused
			// after Clear.
			_sleepingGameObjects = new List<GameObject>(64);
		}
		
		Transform[] children = GetComponentsInChildren<Transform>();
		
		foreach (Transform child in children)
		{
			child.gameObject.active = false;
			_sleepingGameObjects.Add(child.gameObject);
		}
		
		_sleeping = true;
	}
	
	/// <summary>
	/// Reactivates exactly the recorded objects and empties the list so the next sleep starts
	/// fresh.
	/// </summary>
	public virtual void ActorAwaken()
	{
		if (!_sleeping) return;
		
		if (_sleepingGameObjects != null)
		{
			foreach (GameObject gameObject in _sleepingGameObjects)
			{
				gameObject.active = true;
			}
			
			_sleepingGameObjects.Clear();
		}
		
		_sleeping = false;
	}
	
	/// <summary>
	/// Restores the pose captured in Awake directly on the transform, bypassing the rigidbody
	/// routing of Position.
	/// </summary>
	public void ActorReposition()
	{
		transform.position = _originalPos;
		transform.rotation = _originalRot;
	}
	
	/// <summary>
	/// These distances use both actors' Position properties; the X and Y forms are absolute
	/// differences on a single axis.
	/// </summary>
	public float PlayerDistanceX()
	{
		return Mathf.Abs(GameManager.Instance.Player.Position.x - this.Position.x);
	}
	
	public float PlayerDistanceY()
	{
		return Mathf.Abs(GameManager.Instance.Player.Position.y - this.Position.y);
	}
	
	/// <summary>
	/// Converting to Vector2 drops z: a player at (3,4,10) and an actor at (0,0,0) are 5 apart.
	/// </summary>
	public float PlayerDistance2D()
	{
		return Vector2.Distance(GameManager.Instance.Player.Position, this.Position);
	}

	public float PlayerDistance3D()
	{
		return Vector3.Distance	(GameManager.Instance.Player.Position, this.Position);
	}	

	/// <summary>
	/// None, and any value without its own case, falls back to the 2D distance.
	/// </summary>
	public float PlayerDistance(PlayerTriggers d_trigger)
	{
		switch	(d_trigger) 
		{
		case 	PlayerTriggers.Player2D :	return PlayerDistance2D();
		case 	PlayerTriggers.Player3D :	return PlayerDistance3D();		
		case 	PlayerTriggers.PlayerX :	return PlayerDistanceX();
		case 	PlayerTriggers.PlayerY :	return PlayerDistanceY();		
		default :							return PlayerDistance2D();
		}
	}
	
	public virtual void OnNotHurt(Attack attacker)
	{

	}

	/// <summary>
	/// ReSpawnObject is scheduled by name and the actor sleeps meanwhile. Group removal and the
	/// EntityDestroyed message happen only for actors with a Target, whichever branch was taken.
	/// </summary>
	public virtual void OnDeath(Attack attacker = null)
	{
		if (!reSpawn)
		{
			Destroy();
		}
		else
		{
			Invoke("ReSpawnObject", this.reSpawnTime);
			ActorSleep();
		}

		if (this.Target != null)
		{
			if(this.ActorGroup){
				this.ActorGroup.RemoveUnit(this);
			}

			Messenger<Attack, Target>.Invoke ("EntityDestroyed", attacker, this.Target);
		}
		
	}

	
	/// <summary>
	/// Each call raises the count and wakes the actor if it is sleeping; pair each one with an
	/// OnActorSleep.
	/// </summary>
	public void OnActorAwaken()
	{
		_activateCount++;
		
		if (_sleeping)
		{
			ActorAwaken();
		}
	}
	
	/// <summary>
	/// Sleeps only when the count reaches exactly zero while the actor is alive and awake. Example:
	/// two awaken calls then one sleep call leave 1, so the actor stays awake.
	/// </summary>
	public void OnActorSleep()
	{
		_activateCount--;
		
		if (_activateCount == 0 && IsAlive && !_sleeping)
		{
			ActorSleep();
		}
	}
	
	/// <summary>
	/// Configures only clips that exist. Swim, Scared and Idle play on layer 0 at full weight; Swim
	/// and Scared loop while Idle holds its last frame. The turn clips are limited to _modelBody,
	/// and the mouth clips sit on layer 1, blended additively over the body motion.
	/// </summary>
	void SetupAnimations()
	{
		_modelAnimation = GetComponentInChildren<Animation>();
		
		if (_modelAnimation == null) return;
		
		if (_modelAnimation["Swim"] != null)
		{
			_modelAnimation["Swim"].layer       = 0;
			_modelAnimation["Swim"].weight      = 1.0f;
			_modelAnimation["Swim"].speed       = 1.0f;
			_modelAnimation["Swim"].wrapMode    =  WrapMode.Loop;
		}
		
		if (_modelAnimation["Scared"] != null)
		{
			_modelAnimation["Scared"].layer       = 0;
			_modelAnimation["Scared"].weight      = 1.0f;
			_modelAnimation["Scared"].speed       = 1.0f;
			_modelAnimation["Scared"].wrapMode    =  WrapMode.Loop;
		}

        if (_modelAnimation["Idle"] != null)
        {
            _modelAnimation["Idle"].layer = 0;
            _modelAnimation["Idle"].weight = 1.0f;
            _modelAnimation["Idle"].speed = 1.0f;
            _modelAnimation["Idle"].wrapMode = WrapMode.ClampForever;
        }

        if (_modelAnimation["TurnLeft"] != null && _modelBody != null)
		{	
			_modelAnimation["TurnLeft"].layer          = 0;
			_modelAnimation["TurnLeft"].AddMixingTransform(_modelBody);
			_modelAnimation["TurnLeft"].weight         = 1.0f;
			_modelAnimation["TurnLeft"].wrapMode       = WrapMode.ClampForever;
			
			_modelAnimation["TurnRight"].layer         = 0;
			_modelAnimation["TurnRight"].AddMixingTransform(_modelBody);
			_modelAnimation["TurnRight"].weight        = 1.0f;
			_modelAnimation["TurnRight"].wrapMode      = WrapMode.ClampForever;
		}
		
		if (_modelAnimation["MouthOpen"] != null)
		{	
			_modelAnimation["MouthOpen"].layer          = 1;
			_modelAnimation["MouthOpen"].weight         = 1.0f;
			_modelAnimation["MouthOpen"].blendMode      = AnimationBlendMode.Additive;
			_modelAnimation["MouthOpen"].wrapMode       = WrapMode.ClampForever;

			_modelAnimation["MouthClose"].layer         = 1;
			_modelAnimation["MouthClose"].weight        = 1.0f;
			_modelAnimation["MouthClose"].blendMode     = AnimationBlendMode.Additive;
			_modelAnimation["MouthClose"].wrapMode      = WrapMode.ClampForever;
		}
	}

    /// <summary>
    /// Runtime eye switches for subclasses: each one shows a single eye model and hides the other
    /// two, skipping any that were not found.
    /// </summary>
    protected void openedEyes()
    {
        if (_modelEyesClosed)
        {
            _modelEyesClosed.active = false;
        }
        if (_modelEyesOpen)
        {
            _modelEyesOpen.active = true;
        }
        if (_modelEyesNormal)
        {
            _modelEyesNormal.active = false;
        }
    }

    protected void closedEyes()
    {
        if (_modelEyesClosed)
        {
            _modelEyesClosed.active = true;
        }
        if (_modelEyesOpen)
        {
            _modelEyesOpen.active = false;
        }
        if (_modelEyesNormal)
        {
            _modelEyesNormal.active = false;
        }
    }

    protected void normalEyes()
    {
        if (_modelEyesClosed)
        {
            _modelEyesClosed.active = false;
        }
        if (_modelEyesOpen)
        {
            _modelEyesOpen.active = false;
        }
        if (_modelEyesNormal)
        {
            _modelEyesNormal.active = true;
        }
    }
}
