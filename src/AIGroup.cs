using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("AI/AIGroup")]
[RequireComponent(typeof(AISpawner))]

/// <summary>
/// Controls and instantiates a group of AIVehicles.
/// </summary>
public class AIGroup : FTObject
{	
	public int shoalSize = 15;
	public float spawnDensity = 1f; // the spread/boundary of the vehicles (higher numbers mean a higher spread)
	public float entityTypeRatio = 1f; // for when there are 2 entities: this controls the ratio of entites in entityType1 versus entityType2
	public float minScale = 1f; // a random scale applied to each unit when spawned
	public float maxScale = 1f; // note: the object scale is set to this number instead of multiplied: best used with 1 value
	public AIVehicle entityType1;
	public AIVehicle entityType2;
	public bool spawnDensityIgnoreY; // when true, the y axis boundary is ignored in spawn density
	public bool aggressive; // when true, the starting state is stalk instead of swim or fly
	public float pathWeight = 0.5f; // relative to other behaviors, how approriate does the AIPath behavior get (use a number higher than 1 to make it prioritized)
	public CRPath path;
	public float pathDisplacementRange = 20f; // how far away should AI avoid veering off path before correcting?
	public GameObject defaultTarget; // when assigned, eanbefore spawning will target this object and apply AISteerings to it
	private GameObject _target;
	public float scaredPitch = 1f;
	public float deathPitch = 1f;
	private int _origShoalSize;
	private List<AIVehicle> _vehicles;
	// AIGroup would support per-Vehicle sounds but there is nice random pitching code already in the vehicles and hacking that up
	// for a scared and death sound is pretty simple
	public AudioClip[] scaredSounds;
	public AudioClip[] deathSounds;
	AudioSource _scaredSource;
	public bool spawnFacingRight; // cannot distinguish between spawning left or right right now and state Scared would flip out
	const int SPAWN_PER_FRAME_MAX = 2; // when spawning a group, this many Vehicles will pop in before incurring a frame delay
	const float SPAWN_FRAME_DELAY = 1f/60f; // how long did we wait for each frame delay? (1/60 is frame rate)

	// for internal use
	bool _spawning; // are we spawning in Vehicles currently?
	int _spawnFrameCount; // how many Vehicles have spawned this frame?
	AITick _timer = new AITick(); // for internal use, manages state duration
	int _activateCount; // how many things are activating our group: we don't turn off until all things are asleep
	bool _groupActive; // is the group active?
	bool _hasAISpawner; // when true, expects a gameObject with an AISpawner to respawn groups
	BoxCollider _steeringBox; // a unique instance of our steering box: used for optimized AISteering boundrary checking
	AIVehicle.States _state;
	Transform _transform; // cached for performance
	
	// internal-use accessors
	
	public int OriginalShoalSize
	{
		get { return _origShoalSize; }
	}	
	public List<AIVehicle> Vehicles
	{
		get { return _vehicles; }
	}
	public AIVehicle Leader
	{
		// Throws when the list is empty, for example before spawning or after a reset.
		get { return _vehicles[0]; }
	}
	/// <summary>
    /// Access this member to determine the relative transform of our unit's SteeringBox.
	/// </summary>
	public BoxCollider SteeringBox
	{
		get { return _steeringBox; }
	}
	public AIVehicle.States State
	{
		get { return _state; }
		set {
			_state = value;
			// Setting Scared plays a scared sound every time it is assigned, even when the state
			// was already Scared.
			if (_state == AIVehicle.States.Scared && scaredSounds.Length > 0) {
				_scaredSource = GameManager.Instance.Player.AudioPlayRandomVol(scaredSounds, 0.8f * StatsManager.Instance.SfxLevel);
				_scaredSource.pitch = scaredPitch;
			}
			// forcibly alert all fish that we have changed scare
			foreach (AIVehicle vehicle in Vehicles) {
				if (vehicle.IsAlive) {
					vehicle.ControlState.Set(value);
				}
			}
		}
	}
	public AITick Timer
	{
		get { return _timer; }
	}
	
	// internal functions
	
    void Awake() {		
		_transform = transform;		
		// Capacity only; shoalSize can later shrink as units die.
		_vehicles = new List<AIVehicle>(shoalSize);

        if (GetComponent<AISpawner>()) {
            _hasAISpawner = true;
			// With a spawner present the group starts disabled and is enabled again by
			// OnGroupAwaken.
			enabled = false;
        }
		_steeringBox = GetComponent<BoxCollider>();
		_origShoalSize = shoalSize;
	}
    void Update() {
		// A count of zero means every awaken has been matched by a sleep; the group is only torn
		// down from here, never inside OnGroupSleep.
		if (_activateCount == 0) {
			if (_spawning) {
				// Vehicles are still being added by the coroutine, so clearing the list now would
				// leave later spawns untracked.
				return; // don't remove groups while spawning
			}
			else if (_groupActive) {
				bool alive_visible_vehicle_found = false;
				foreach (AIVehicle vehicle in Vehicles) {
					if (vehicle.Visible && vehicle.IsAlive) {
						alive_visible_vehicle_found = true;
                        break;
					}
				}
				// Teardown only happens once no vehicle is both alive and visible, so a group
				// never vanishes on screen.
				if (!alive_visible_vehicle_found) {
					_groupActive = false;
					if (_hasAISpawner) {
						enabled = false;
					}
					// clean up any Vehicle that is still alive (sounds will no longer play for removed Vehicles)
					// (Vehicles that are not alive have already removed themselves from this list)
					foreach (AIVehicle vehicle in Vehicles) {
						if (vehicle.IsAlive) {
							vehicle.DestroyQuick();
						}
					}
					// Dead vehicles have already removed themselves through RemoveUnit, so after
					// the loop the list holds only destroyed leftovers.
					Vehicles.Clear();
					return;
				}
			}
		}
		else if (!_groupActive) {
			// Spawning starts on the first awaken after an inactive period; repeated awakens only
			// raise the count.
			_groupActive = true;
			_spawning = true;
			StartCoroutine(Spawn());
			return;
		}
		// each state is controlled by an autonomous state change
		switch (State) {
		case AIVehicle.States.Scared:				
			// Scared lasts until the timer ticks, then falls back to Fly or Swim depending on
			// whether the first entity type is airborne.
			if (Timer.ShouldTick()) {
				if (entityType1.IsInAir) {
					State = AIVehicle.States.Fly;
				}
				else {
					State = AIVehicle.States.Swim;
				}
			}
		break;
		}
    }

	/// <summary>
    /// Removes all Vehicles from this group.
	/// </summary>
	public void Reset()
	{
		// Restores the size counted down by deaths so the next spawn produces a full shoal.
		shoalSize = _origShoalSize;
		foreach (AIVehicle vehicle in Vehicles) {
			if (vehicle.IsAlive) {
				vehicle.DestroyQuick();
			}	
		}
		// A spawn still running would add vehicles after the clear.
		StopAllCoroutines();
		_spawning = false;
		Vehicles.Clear();
		_groupActive = false;
		_activateCount = 0;
	}
	public void OnGroupAwaken() {
		_activateCount++;
		if (!enabled) {
			enabled = true;
		}
	}
	public void OnGroupSleep() {
		// No lower bound: an unmatched sleep makes the count negative, and then Update treats the
		// group as awake.
		_activateCount--;
		// vehicle-checking removal of group is delegated to update
	}
		
	protected virtual IEnumerator Spawn()
    {
		if (defaultTarget)
        {
			_target = defaultTarget.gameObject;
		}
		// Edge grows with the square root of the count, so area grows linearly: 16 units at
		// density 1 gives an edge of 4, meaning offsets in the range -4 to 4.
		float edge_size_h = Mathf.Sqrt(shoalSize) * spawnDensity;
		float edge_size_v = edge_size_h;
		if (spawnDensityIgnoreY)
        {
         	edge_size_v = 0f;   
        }
		Vector3 boundary = new Vector3(edge_size_h, edge_size_v, 0f);
		// Reset here so the per-frame budget carries across both SpawnUnits calls.
		_spawnFrameCount = SPAWN_PER_FRAME_MAX; // limit how many entities we will spawn before yielding a frame
		if (entityType2) {
			// Truncates toward zero: 15 units at ratio 0.5 gives 7 of type 1 and 8 of type 2.
			int count1 = (int)(shoalSize * entityTypeRatio);
			int count2 = shoalSize - count1;
			yield return StartCoroutine(SpawnUnits(entityType1.gameObject, count1, boundary));
            yield return StartCoroutine(SpawnUnits(entityType2.gameObject, count2, boundary));
		}
		else {
			yield return StartCoroutine(SpawnUnits(entityType1.gameObject, shoalSize, boundary));
		}
		// Cleared before the state is assigned so the State setter reaches every spawned vehicle.
		_spawning = false;
		if (aggressive) {
			State = AIVehicle.States.Stalk;
		}
		else if (path) {
			State = AIVehicle.States.Path;
		}
		else if (entityType1.IsInAir) {
			State = AIVehicle.States.Fly;
		}
		else {
			State = AIVehicle.States.Swim;
		}
	}
	
	IEnumerator SpawnUnits(GameObject type_go, int count, Vector3 boundary)
    {
		Vector3 start_position;
		if (!path)
        {
			start_position = _transform.position;
		}
		else
        {
			start_position = path.GetPoint(0f);
		}
		Transform target_transform = _transform; // default is self target
		if (_target) {
			target_transform = _target.transform;
		}
		for (int i = count; i > 0; --i) {
			GameObject go = Create(type_go, gameObject, true);
			if (Debug.isDebugBuild) {
				go.name = name+"_"+go.name + i;
			}
			// Offsets apply only on x and y; z keeps the start position.
			go.transform.position = start_position + new Vector3(Random.Range(-boundary.x, boundary.x), Random.Range(-boundary.y, boundary.y), 0f);
			// kind of hacky, but AIGroup cannot distinguish entity type by script yet
			if (go.name.IndexOf("AlienFish") != -1) {
				go.transform.position += new Vector3(40f, 0f, 0f);
			}
			 
			AIVehicle vehicle = go.GetComponent<AIVehicle>();
			vehicle.AIGroup = this;
			// The random scale multiplies the prefab's existing localScale.
			if (minScale != 1f || maxScale != 1f) {
				float scale = Random.Range(minScale, maxScale);
				Vector3 new_scale = go.transform.localScale;
				new_scale.Scale(new Vector3(scale, scale, scale));
				go.transform.localScale = new_scale;
			}
			if (spawnFacingRight) {
				vehicle.SetFaceRight();
			}
			else {
				vehicle.SetFaceLeft();
			}
			if (path)
            {
				vehicle.path = path;
			}
			// Must run after scaling because radius and mass are derived from the lossy scale.
			vehicle.RecalculateDescriptors(); // faster to spawn and then apply scale and modify the mass than spawn a prefab for each mass
			if (_target) {
				vehicle.BehaviourTarget = target_transform;
			}
			Vehicles.Add(vehicle);
			// Pauses after every SPAWN_PER_FRAME_MAX units; with 2 per batch, 15 units take 7
			// waits.
			if (--_spawnFrameCount == 0) {
				_spawnFrameCount = SPAWN_PER_FRAME_MAX;
				yield return new WaitForSeconds(SPAWN_FRAME_DELAY);
			}
		}
	}
	/// <summary>
	/// Used by Vehicles to remove itself from the group; we need to keep track of all Vehicles within a group to Reset() them
	/// </summary>
	public void RemoveUnit(AIVehicle vehicle)
    {
		// Removal is skipped while inactive because Update and Reset clear the whole list instead.
		if (_groupActive) {
			Vehicles.Remove(vehicle);
		}
        // Do not remove the group if all Vehicles are dead, it can cause problems: Vehicles that collide in the FixedUpdate will still
        // be dead but not have time to remove themselves from the Vehicles list during that same frame
        // (which will trigger a null function error).
        // Instead of removing the group once all Vehicles are dead, the remaining Vehicles are destroyed in Update()
        // when all Vehicles are no longer visible
        if (!vehicle.IsAlive) {
			shoalSize--;
			if (deathSounds.Length > 0) {
				_scaredSource = GameManager.Instance.Player.AudioPlayRandomVol(deathSounds, 0.8f * StatsManager.Instance.SfxLevel);
				_scaredSource.pitch = deathPitch;
			}
			// Fires once when the death count reaches zero; a reset restores shoalSize so it can
			// fire again on the next shoal.
			if (shoalSize == 0) {
				Messenger<AIGroup>.Invoke("EntityShoalDestroyed", this);
			}
		}
	}
}
