/*
 * An explosion that pushes rigidbodies entering its trigger and then removes itself in three timed
 * phases. Awake takes the blast radius from the SphereCollider. Update ages the explosion and
 * removes the collider after damagePeriod, so later arrivals are not pushed. After lifetimePeriod
 * it calls OnDeath.
 */
using UnityEngine;

/*
 * Simple explosion effect for bombs
 */
public class ActorExplosion: Actor
{
	#region Constants
	public float  damageRadiusMultiplier  = 0.5f;
	public float  blastStrength           = 70.0f;
	public float  expandingPeriod         =  0.25f;
	public float  damagePeriod            =  0.4f;
	public float  lifetimePeriod          =  0.75f;
	#endregion
			
	public enum ExplosionTypes { Basic }
	
			
	
	public ExplosionTypes	explosionType;
	public float  			blastUpwardsModifier;

	float           _age;
	float           _blastRadius;

	enum States { Expanding, Static, Dissipating }
	States 			_state;

	public float BlastRadius
	{
		get{ return _blastRadius; }
	}

	/// <summary>
	/// With the default multiplier of 0.5, a collider radius of 4 gives 2.
	/// </summary>
	public float DamageRadius
	{
		get{ return _blastRadius * damageRadiusMultiplier; }
	}
	

	 void Reset()
	{
		subType = SubTypes.Explosion;
	}
	
	
	protected override void Awake()
	{
		base.Awake();
	
		// The cast needs the collider to be a SphereCollider.
		_blastRadius = ((SphereCollider) GetComponent<Collider>()).radius;
	}

	void Update()
	{
		_age += Time.deltaTime;
		
		switch (_state)
		{	
		case States.Expanding:
			
			// Each phase compares total age since spawn: with the defaults the collider goes at
			// 0.4 s and OnDeath runs at 0.75 s.
			if (_age > expandingPeriod)
			{
				_state = States.Static;
				
			}
			break;
			
		case States.Static:
			
			if (_age > damagePeriod)
			{
				Destroy(GetComponent<Collider>());
				_state = States.Dissipating;
				
			}
			break;
			
		case States.Dissipating:
			
			if (_age > lifetimePeriod)
			{
				OnDeath();
			}
			break;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		Rigidbody body = other.attachedRigidbody;
		
		if (body)
		{
			body.AddExplosionForce(blastStrength, this.Transform.position, _blastRadius, blastUpwardsModifier);
		}
		
		// Tagged bodies have their constraints replaced by a z position freeze after the push.
		if (body && other.gameObject.tag == "ExplosionConstrained")
		{
			body.constraints = RigidbodyConstraints.FreezePositionZ;
		}
	}
}
