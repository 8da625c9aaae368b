/*
 * Keeps a group of Actor instances around this object's position, spawning them while it is
 * signalled awake and removing them once none is left both visible and alive. OnGroupAwaken and
 * OnGroupSleep raise and lower an activation count. Update starts the Spawn coroutine when that
 * count turns nonzero on an inactive group, and tears the group down when the count is zero, no
 * spawn is running and no actor is visible and alive. RemoveUnit lets actors leave the list, and
 * each death shrinks shoalSize for the next spawn until Reset restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("AI/ActorGroup")]
[RequireComponent (typeof(AISpawner))]
public class ActorGroup : FTObject {
    public Actor entityType;
    public int shoalSize = 15;
    public float spawnDensity = 1.0f;
    public float minScale = 1.0f;
    public float maxScale = 1.0f;
    public float scaredPitch = 1.0f;
    public Vector3 rotationVariation = new Vector3(0.0f, 0.0f, 0.0f);

    public AudioClip[] scaredSounds;
    public Actor.DefaultEyes defaultEyes;

    AITick _timer = new AITick();
    int _origShoalSize;
    List<Actor> _vehicles;
    AudioSource _scaredSource;
    const int SPAWN_PER_FRAME_MAX = 2;
    const float SPAWN_FRAME_DELAY = 1.0f/60.0f;
    bool _spawning = false;
    int _spawnFrameCount = 0;
    int _activateCount = 0;
    bool _groupActive = false;
    bool _hasAISpawner = false;
    Transform _transform;

    public int OriginalShoalSize {
        get { return _origShoalSize; } }

    public List<Actor> Vehicles {
        get { return _vehicles; } }
    
    public Actor Leader {
        get { return _vehicles[0]; } }
    
    public AITick Timer {
        get { return _timer; } }

    /// <summary>
    /// With an AISpawner present the component starts disabled, so Update does not run until
    /// OnGroupAwaken enables it again.
    /// </summary>
    void Awake() {
        _transform = transform;
        _vehicles = new List<Actor>(shoalSize);
        if (GetComponent<AISpawner>()) {
            _hasAISpawner = true;
            enabled = false;
        }
        _origShoalSize = shoalSize;
    }   
            
    /// <summary>
    /// While the count is nonzero and the group is already active, nothing happens here; teardown
    /// waits for both a zero count and a finished spawn.
    /// </summary>
    void Update() {
        if (_activateCount == 0) {
            if (_spawning) {
                return;
            } else if (_groupActive) {
                bool aliveVisibleFound = false;
                foreach (Actor vehicle in Vehicles) {
                    if (vehicle.Visible
                    && vehicle.IsAlive) {
                        aliveVisibleFound = true;
                        break;
                    }
                }
                if (!aliveVisibleFound) {
                    _groupActive = false;
                    // Disabling stops these per-frame checks until the next OnGroupAwaken.
                    if (_hasAISpawner) {
                        enabled = false;
                    }
                    foreach (Actor vehicle in Vehicles) {
                        if (vehicle.IsAlive) {
                            vehicle.DestroyQuick();
                        }
                    }
                    Vehicles.Clear();
                    return;
                }
            }
        } else if (!_groupActive) {
            _groupActive = true;
            _spawning = true;
            StartCoroutine(Spawn());
            return;
        }
    }
    
    public void Reset() {
        shoalSize = _origShoalSize;
        foreach (Actor vehicle in Vehicles) {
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
        if (!enabled)
            enabled = true;
    }
    
    public void OnGroupSleep() {
        _activateCount--;
    }

    protected virtual IEnumerator Spawn() {
        // The scatter area is a square whose half-edge grows with the square root of the group
        // size, e.g. shoalSize 16 and spawnDensity 1 give 4, so actors land within ±4 on x and y.
        float edge_size_x = Mathf.Sqrt(shoalSize)*spawnDensity;
        float edge_size_y = Mathf.Sqrt(shoalSize)*spawnDensity;
        Vector3 boundary = new Vector3(edge_size_x, edge_size_y, 0.0f);    
        // Primes the batch counter so SpawnUnits pauses after every second actor.
        _spawnFrameCount = SPAWN_PER_FRAME_MAX;
        yield return StartCoroutine(SpawnUnits(
            entityType.gameObject, shoalSize, boundary));
        _spawning = false;
    }

    IEnumerator SpawnUnits(GameObject type_go, int count, Vector3 boundary) {
        // The start position is read once, so moving the group mid-spawn does not shift actors
        // created later.
        Vector3 start_position = _transform.position;
        for (int i = count; i > 0; i--) {
            GameObject go = Create(type_go, gameObject, true);
            if (Debug.isDebugBuild) {
                go.name = name + "_" + go.name + i;
            }
            go.transform.position = start_position + new Vector3(
                Random.Range(-boundary.x, boundary.x),
                Random.Range(-boundary.y, boundary.y),
                0.0f);
		    Actor vehicle = go.GetComponent<Actor>();
			vehicle.ActorGroup = this;

            Vector3 randRot = new Vector3 (Random.Range(0.0f, rotationVariation.x),
                Random.Range(0.0f, rotationVariation.y),
                Random.Range(0.0f, rotationVariation.z));

            vehicle.transform.Rotate(randRot);

			vehicle.defaultEyes = defaultEyes;
			vehicle.SetUpEyes();
            // Scaling is skipped when both bounds are 1; otherwise the prefab's existing scale is
            // multiplied uniformly by one random factor.
            if (minScale != 1.0f || maxScale != 1.0f) {
                float scaleratio = Random.Range(minScale, maxScale);
                Vector3 sv3 = go.transform.localScale;
                sv3.Scale(new Vector3(scaleratio, scaleratio, scaleratio));
                go.transform.localScale = sv3;
            }
            Vehicles.Add(vehicle);
            // With 15 actors this waits after actors 2, 4, … 14, giving seven 1/60 s pauses.
            if (--_spawnFrameCount == 0) {
                _spawnFrameCount = SPAWN_PER_FRAME_MAX;
                yield return new WaitForSeconds(SPAWN_FRAME_DELAY);
            }
        }
    }
    
    public void RemoveUnit(Actor vehicle) {
        // While the group is inactive the list is left untouched.
        if (_groupActive)
            Vehicles.Remove(vehicle);
        if (!vehicle.IsAlive) {
            // Each death lowers shoalSize, so the next Spawn creates fewer actors.
            shoalSize--;
            if (scaredSounds.Length > 0) {
                _scaredSource = GameManager.Instance.Player.AudioPlayRandomVol(
                    scaredSounds, 0.9f*StatsManager.Instance.SfxLevel);
                // The pitch is set on the source returned by the play call.
                _scaredSource.pitch = scaredPitch;
            }
        }
    }
}
