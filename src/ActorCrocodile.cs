using UnityEngine;

/*
 * Crocodile has two colliders - the main collider causes damage, the other one - biteCollider.
 * When the player is within range of the crocodile, the countdown starts (time to bite).
 * Once the time is finished the crocodile bites - opens its mouth and deactivates the biteCollider.
 * After biteTime the mouth closes and the biteCollider is active again.
 */

public class ActorCrocodile : AISimple
{
	#region Constants
	public float range = 3.0f;
	public float timeBeforeBite = 2.0f;
	public float animMouthOpenSpeed = 0.5f;
	public float animMouthCloseSpeed = 0.5f;
	#endregion
			
	public GameObject biteCollider;
	public float biteTime = 1.0f;
	public AudioClip biteSound;
	float _countdown = 0f;
	bool _activated = false;
	bool _biting = false;
	float _closeMouthTime;

	void Reset()
	{
		subType = SubTypes.Crocodile;
	}
	
	public override void ActorAwaken()
	{
		base.ActorAwaken();
		// Crocodile mouth clip settings are reapplied on every wake, after the base wake has
		// turned its objects back on.
		SetUpCrocAnimations();
	}


    // Do nothing - this just overrides FTObject.Start
    protected override void Start() { }
	
	protected override void Update()
	{
		base.Update();
		
		if (_activated) {
			if (!_biting) {
				// Counts down in frame time, while the mouth close time uses FTCore time.
				_countdown -= Time.deltaTime;
				if(_countdown <= 0)
				{
					Bite();
					_biting = true;
				}
			} else {
				// After the mouth closes the cycle resets, and the next bite needs the player in
				// range again; default timing gives a 2 second wait then a 1 second open mouth.
				if(FTCore.Instance.Time > _closeMouthTime){
					closeMouth();
					// The bite sound plays from the player's audio source at half volume with a
					// low pitch.
					AudioSource biteAudio = GameManager.Instance.Player.AudioPlaySingleVol(biteSound, 0.5f);
					biteAudio.maxDistance = 1;
					biteAudio.pitch = 0.4f;
					_biting = false;
					_activated = false;
				}
			}
		} else if(PlayerDistance2D() < range + Radius) {
            _countdown = timeBeforeBite;
			_activated = true;
        }	
	}
	
    void SetUpCrocAnimations()
    {
        if (_modelAnimation["MouthOpen"] != null)
        {
            _modelAnimation["MouthOpen"].layer = 1;
            _modelAnimation["MouthOpen"].weight = 1.0f;
            _modelAnimation["MouthOpen"].speed = 1.0f;
            _modelAnimation["MouthOpen"].wrapMode = WrapMode.ClampForever;
            _modelAnimation["MouthOpen"].blendMode = AnimationBlendMode.Additive;
        }

        if (_modelAnimation["MouthClose"] != null)
        {
            _modelAnimation["MouthClose"].layer = 1;
            _modelAnimation["MouthClose"].weight = 1.0f;
            _modelAnimation["MouthClose"].speed = 1.0f;
            _modelAnimation["MouthClose"].wrapMode = WrapMode.ClampForever;
            _modelAnimation["MouthClose"].blendMode = AnimationBlendMode.Additive;
        }
    }

	private void Bite()
	{
		_closeMouthTime = FTCore.Instance.Time + biteTime;
		openMouth();
	}

    void openMouth()
    {
		openedEyes();
        // The bite collider is off while the mouth is open and back on once it closes.
        biteCollider.active = false;
        _modelAnimation["MouthClose"].enabled = false;
        _modelAnimation["MouthOpen"].enabled = true;
        _modelAnimation["MouthOpen"].time = 0;
        _modelAnimation["MouthOpen"].speed = animMouthOpenSpeed;
    }

    void closeMouth()
    {
		normalEyes();
        biteCollider.active = true;
        _modelAnimation["MouthOpen"].enabled = false;
        _modelAnimation["MouthClose"].enabled = true;
        _modelAnimation["MouthClose"].time = 0;
        _modelAnimation["MouthClose"].speed = animMouthCloseSpeed;
    }
}
