using UnityEngine;

public class PFXController : FTObject
{
	/// <summary>
	/// Each animator's colour keys are replaced by Recolour, keeping only their alpha.
	/// </summary>
	public ParticleAnimator[] _fxToRecolour;		//  the array of affected animators
	public Transform[] _fxToScale;					//	the array of affected transforms
	public ParticleEmitter[] _constantEmitters;
	
	public bool followPlayer;			//	followPlayer takes precedence over followTarget, if both are on.
	public bool followTarget;			//	how the particle should track stuff/target emitters to their target
	public float objectFollowTime = 1.0f;		//	the time for how long itll stick around
	
	private GameObject _followObject;			//	the object being followed when followTarget is on
	private float _followTime = 0.0f;			//	time at which the particle will end following the player
	private float _destroyTime = 0.0f;			//	time at which the particle will destroy itself
	private Vector3 _originOffset;		//	if there is an object then save the offset from it
	private bool _isFollowing = false;			//	used to determine if the prefab is currently following a gameobject
	public bool pfxDestroyOnComplete = true;
	
	
	
//	--------------------GETTERS/SETTERS--------------------
	public GameObject FollowObject
	{
		get { return _followObject; }
		set
		{
			_followObject = value;
			// The offset is taken at assignment time, so the object keeps its starting distance
			// from the target; assigning null throws here.
			_originOffset  = transform.position - _followObject.transform.position;
		}
	}
	
//	--------------------UNITY FUNCS--------------------
	// Update is called once per frame
	void Update()
	{				
		//	used to keep the particle following the player
		if(followPlayer)
		{
			//	keep following the player
			if(FTCore.Instance.Time < _followTime)
			{
				transform.position = GameManager.Instance.Player.transform.position;
								
				//	deal with if there are constant emitters, ie. limited/unlimited emitters that are continually spawning particles while the object is alive
				foreach(ParticleEmitter pe in _constantEmitters)
				{
					pe.Emit();
				}
			}
			else if(FTCore.Instance.Time > _destroyTime)
				Destroy();
		}
		else if(followTarget && _followObject != null)
		{
			transform.position = _followObject.transform.position + _originOffset;
			_isFollowing = true;
			
			foreach(ParticleEmitter pe in _constantEmitters)
			{
				pe.Emit();
			}
		}
		else if(followTarget && _followObject == null && _isFollowing)
		{
			Destroy();
		}
		
		// Check if this pfx has completed its animation and destroy it, otherwise this may never be garbage collected.
		if ( pfxDestroyOnComplete )
		{
			// Destroys once no ParticleAnimator remains anywhere under this object, which is how
			// finished one-shot effects clean themselves up.
			if ( !GetComponentInChildren<ParticleAnimator>() )
			{
				Destroy();
			}
		}
	}
	
//	--------------------FUNCTIONS--------------------
	public void EndFollow()
	{
		// Cuts following short; the destroy time set in InitialisePFX is left as it is.
		_followTime = FTCore.Instance.Time;
	}
	
	public void InitialisePFX()
	{
		InitialisePFX(null);
	}
	
	/// <summary>
	/// The data argument is ignored; both overloads only set the timers from objectFollowTime.
	/// </summary>
	public void InitialisePFX(object data)
	{
		_followTime = FTCore.Instance.Time + objectFollowTime;
		_destroyTime = _followTime + objectFollowTime;
	}
		
	public void Recolour(Color recolour)
	{
		foreach(ParticleAnimator pfxAnimator in _fxToRecolour)
		{
			Color[] arrayfxcolours = pfxAnimator.colorAnimation;
			// Every colour key gets the same RGB, but each keeps its own alpha so the fade over
			// the particle's life is preserved.
			for (int i = arrayfxcolours.Length - 1; i >= 0; --i)
			{
				recolour.a = arrayfxcolours[i].a;
				arrayfxcolours[i] = recolour;
			}
			// Written back because the array must be reassigned for the animator to take the
			// change.
			pfxAnimator.colorAnimation = arrayfxcolours;
		}
	}
	
	public void Rescale(Vector3 scale)
	{
		foreach(Transform t in _fxToScale)
		{
			t.localScale = scale;
		}
	}
	
	public void Rotate(Quaternion rotAmount)
	{
		this.transform.localRotation = rotAmount;		
	}
	
	//	 use localVelocity to lock the particle to the direction it needs to travel in, so it doesnt follow the rotation of the player
	public void SetLocalVelocity(Vector3 localVel)
	{
		foreach(ParticleEmitter pfxEmitter in _constantEmitters)
		{
			pfxEmitter.localVelocity = localVel;
		}
	}
}
