/*
 * Spawns and retires a shoal of AISimple units around this object's position, driven by a count of
 * camera-trigger activations. OnGroupAwaken and OnGroupSleep adjust that count. Update starts the
 * Spawn coroutine when the count is positive and the group is idle. Once the count returns to zero
 * and no live unit is visible, Update destroys the survivors and clears Vehicles. Spawn splits
 * shoalSize between the two entity types, and SpawnUnits creates them a couple at a time across
 * frames; RemoveUnit shrinks shoalSize as units die and Reset restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This is an AI optimization technique used to optimise X amount of AI units in groups of 1 - X AI units.

[AddComponentMenu("AI/AISimpleGroup")]
[RequireComponent(typeof(AISpawner))]
public class AISimpleGroup : FTObject
{
    public enum SpawnDirections
    {
        NoChange,
        FaceLeft,
        FaceRight,
        LeftOrRight
    }
    
    public AISimple entityType1;
    public AISimple entityType2;
    public AISimpleGroup.SpawnDirections spawnDirection;
    
    /// <summary>
    /// Copy of shoalSize taken in Awake; Reset restores shoalSize from it after RemoveUnit has
    /// counted deaths down.
    /// </summary>
    private int _origShoalSize;
    private List<AISimple> _vehicles;
    public AudioClip[] scaredSounds;
    private AudioSource _scaredSource;

	/// <summary>
	/// Units created before SpawnUnits yields; the counter in _spawnFrameCount is shared by both
	/// SpawnUnits calls of one Spawn.
	/// </summary>
	private const int SPAWN_PER_FRAME_MAX = 2;
    private const float SPAWN_FRAME_DELAY = 1.0f/60.0f;
    
    private bool _spawning;
	private int _spawnFrameCount;
    /// <summary>
    /// Net count of OnGroupAwaken minus OnGroupSleep calls; Update spawns while it is above zero
    /// and only considers despawning at zero.
    /// </summary>
    private int _activateCount;
    private bool _groupActive;
    private bool _hasAISpawner;
    private BoxCollider _steeringBox;
    private AISimple.States _state;

    private Transform _transform;

    // Ratio to spawn between the 2 different AI vehicle.
    public float entityTypeRatio = 1f;

    public int shoalSize = 15;

    // The amount to randomly spawn from the centre point.
    public float spawnDensity = 1f;

    public float minScale = 1f;

    public float maxScale = 1f;

    public float scaredPitch = 1f;

    private AITick _timer = new AITick();

    public int OriginalShoalSize
    {
        get
        {
            return _origShoalSize;
        }
    }

    public List<AISimple> Vehicles
    {
        get
        {
            return _vehicles;
        }
    }

    public AISimple Leader
    {
        get
        {
            // Assumes at least one vehicle; on an empty list, such as before the first spawn or
            // after a despawn, the index throws.
            return _vehicles[0];
        }
    }
    public BoxCollider SteeringBox
    {
        get
        {
            return _steeringBox;
        }
        set
        {
            _steeringBox = value;
        }
    }
    public AISimple.States State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            // Only vehicles alive at the time of the assignment receive the new state.
            foreach (AISimple vehicle in Vehicles)
            {
                if (vehicle.IsAlive)
                {
                    vehicle.ControlState.Set(value);
                }
            }
        }
    }
    public AITick Timer
    {
        get
        {
            return _timer;
        }
    }

    void Awake()
    {
        _transform = this.transform;
        this._vehicles = new List<AISimple>(shoalSize);
        
        if (GetComponent<AISpawner>())
        {
            _hasAISpawner = true;
            // With a spawner present the group stays disabled until OnGroupAwaken re-enables it,
            // so Update does not run before the camera first reaches it.
            enabled = false;
        }

        _steeringBox = GetComponent<BoxCollider>();
        _origShoalSize = shoalSize;
    }

    void Update()
    {
        if (_activateCount == 0)
        {
            // Cleanup waits for the spawn coroutine to finish, so a half-built shoal is not torn
            // down while units are still being added.
            if (_spawning)
                return;

            if (_groupActive)
            {
                // We have created the shoal already. We don't want to manage two groups at once, since they share steering information.
                bool aliveVisibleFound = false;
                foreach(AISimple child in Vehicles)
                {
                    if (child.Visible && child.IsAlive)
                    {
                        aliveVisibleFound = true;
                        break;
                    }
                }

                if (!aliveVisibleFound)
                {
                    // Cleared before the destroy loop, so any RemoveUnit call made meanwhile skips
                    // Vehicles.Remove and the list is not changed while it is being iterated.
                    _groupActive = false;

                    if (_hasAISpawner)
                    {
                        // Disabling stops Update until the spawner's next OnGroupAwaken.
                        enabled = false;
                    }

                    foreach (AISimple child in Vehicles)
                    {
                        if (child.IsAlive)
                        {
                            child.DestroyQuick();
                        }
                    }
                    Vehicles.Clear();
                }
            }
        }else if (!_groupActive)
        {
            _groupActive = true;
            this._spawning = true;
            // _spawning is raised before the coroutine starts, so if the count drops back to zero
            // mid-spawn Update waits instead of clearing a partial shoal.
            StartCoroutine(Spawn());
        }

       
    }
    /// <summary>
    /// Destroys simple group, resets shoalsize.
    /// </summary>
    public void Reset()
    {
        shoalSize = _origShoalSize;

        foreach (AISimple child in Vehicles)
        {
            if (child.IsAlive)
            {
                child.DestroyQuick();
            }
        }
        // A spawn still running would add fish after the clear.
        StopAllCoroutines();
        _spawning = false;
        Vehicles.Clear();

        _groupActive = false;
        // Update will not respawn until the count is raised above zero again.
        _activateCount = 0;
    }
    public void OnGroupAwaken()
    {
        this._activateCount++;
        if (!this.enabled)
        {
            enabled = true;
        }
    }
    public void OnGroupSleep()
    {
        this._activateCount--;
    }
    
    protected virtual IEnumerator Spawn()
    {
        // Density widens only the horizontal spread. Example: shoalSize 16 and spawnDensity 1.5
        // give a half-width of 6 and a half-height of 4, so units land within ±6 by ±4 of the
        // group.
        float edge_size_x = Mathf.Sqrt(shoalSize) * spawnDensity;
        float edge_size_y = Mathf.Sqrt(shoalSize);

        var boundary = new Vector3(edge_size_x, edge_size_y, 0f);

        this._spawnFrameCount = SPAWN_PER_FRAME_MAX;

        if(entityType2 != null)
        {
            // The cast truncates toward zero. Example: shoalSize 15 and ratio 0.6 give 9 of the
            // first type and 6 of the second. With the default ratio 1, all 15 are of the first
            // type. A ratio above 1 makes count2 negative, and SpawnUnits's loop then does not
            // run.
            int count1 = (int)(shoalSize * entityTypeRatio);
            int count2 = shoalSize - count1;
            
            // Yielding on the nested coroutine makes the second type start only after the first
            // type has finished.
            yield return StartCoroutine(SpawnUnits(entityType1.gameObject, count1, boundary));
            yield return StartCoroutine(SpawnUnits(entityType2.gameObject, count2, boundary));
        }
        else
        {
            yield return StartCoroutine(SpawnUnits(entityType1.gameObject, shoalSize, boundary));
        }
        // Reached only after both batches complete; Reset also clears this flag when it stops the
        // coroutine.
        _spawning = false;
    }

    private IEnumerator SpawnUnits(GameObject type_go, int count, Vector3 boundary)
    {
        // Position is sampled once, so every unit of this batch is offset from where the group
        // stood when the batch began.
        var start_position = _transform.position;

        for (int index = count; index > 0; index--)
        {
            var go = FTObject.Create(type_go, gameObject, true);
            if (Debug.isDebugBuild)
            {
                // Index counts down, so the first unit created gets the highest number; renaming
                // happens only in debug builds.
                go.name = name + "_" + go.name + index;
            }

            go.transform.position = start_position + new Vector3(Random.Range(-boundary.x, boundary.x), Random.Range(-boundary.y, boundary.y), 0f);

            var vehicle = go.GetComponent<AISimple>();

            vehicle.AISimpleGroup = this;

            // Spawn direction.
            switch (spawnDirection)
            {
                case AISimpleGroup.SpawnDirections.FaceLeft:
                    vehicle.spawnFacing = AISimple.SpawnFacingOptions.FaceLeft;
                    vehicle.SetDirection();
                    break;
                case AISimpleGroup.SpawnDirections.FaceRight:
                    vehicle.spawnFacing = AISimple.SpawnFacingOptions.FaceRight;
                    vehicle.SetDirection();
                    break;
                case AISimpleGroup.SpawnDirections.LeftOrRight:
                    // Roughly half the units face each way.
                    if (Random.value > 0.5f)
                    {
                        vehicle.spawnFacing = AISimple.SpawnFacingOptions.FaceLeft;
                    }
                    else
                    {
                        vehicle.spawnFacing = AISimple.SpawnFacingOptions.FaceRight;
                    }
                    vehicle.SetDirection();
                    break;
                case AISimpleGroup.SpawnDirections.NoChange:
                    // NoChange skips SetDirection.
                    vehicle.spawnFacing = AISimple.SpawnFacingOptions.NoChange;
                    break;
            }
			
			// Create random scale fish.
			if(minScale != 1f || maxScale != 1f)
			{
				// Skipped when both limits are 1. Otherwise one random factor multiplies all three
				// axes, e.g. factor 1.1 turns a scale of (2,2,2) into (2.2,2.2,2.2).
				float rand = Random.Range(minScale, maxScale);
				Vector3 scale = go.transform.localScale;
				scale.Scale(new Vector3(rand, rand, rand));
				go.transform.localScale = scale;
			}

            vehicle.SteeringBox = SteeringBox;
            vehicle.RecalculateDescriptors();
            AudioSource vehicleAudio = go.GetComponent<AudioSource>();
            if (vehicleAudio)
            {
                // Scales the prefab's volume by the current effects level at spawn time.
                vehicleAudio.volume *= StatsManager.Instance.SfxLevel;
            }

            Vehicles.Add(vehicle);

            // Pre-decrement with a maximum of 2 runs the counter 2→1→0, so the coroutine pauses
            // after every second unit and then resets.
            if (--this._spawnFrameCount == 0)
            {
                _spawnFrameCount = SPAWN_PER_FRAME_MAX;

                // Pump the coroutine every few frames to let mobile cpu relax.
                yield return new WaitForSeconds(SPAWN_FRAME_DELAY);
            }

        }
    }

    public void RemoveUnit(AISimple vehicle)
    {
        // While the group is being torn down the flag is false, and the list is left to the
        // caller's Clear.
        if (this._groupActive)
        {
            Vehicles.Remove(vehicle);
        }

        if (!vehicle.IsAlive)
        {
            // shoalSize counts remaining living units, so the next Spawn after a despawn creates
            // only that many. Example: 15 units with 3 killed leaves 12 to spawn next time.
            shoalSize--;
            if (scaredSounds.Length > 0)
            {
                this._scaredSource = GameManager.Instance.Player.AudioPlayRandomVol(this.scaredSounds, 0.8f * StatsManager.Instance.SfxLevel);
                this._scaredSource.pitch = this.scaredPitch;
            }
            // The message fires when the count reaches exactly zero.
            if (shoalSize == 0)
            {
                Messenger<AISimpleGroup>.Invoke("EntitySimpleShoalDestroyed", this);
            }
        }
    }
}
