/*
 * Receives hits. On trigger with an Attack from a different Actor, it decides whether damage
 * applies, passes it to its owning Actor and reports the outcome back to the attack. Repeat hits
 * from the same Attack are blocked for REPEAT_ATTACK_TIME, or for explosions until another
 * attacker hits. Update restores the default material after that window. Health starts at
 * maxHealth in Awake.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/Target")]
public class Target : MonoBehaviour
{
    protected Actor _actor;
    public Actor Actor
    {
        get { return _actor; }
    }

    public Attack.AttackTypes susceptibleTo;
    public bool stunsPlayer;
	public float reflectedDamage;
	
	public Material hitMaterial;
	public Material defaultMaterial;
	public GameObject hitObject;
	
	public float maxHealth = 1f;

    protected float _health = 1f;
    public float Health
    {
        get { return _health; }
        set { _health = value; }
    }
    public bool IsAlive
    {
        get { return _health > 0; }
    }

	protected Attack _lastAttacker;
	protected float _lastAttackerEnableTime;
	
	protected const float REPEAT_ATTACK_TIME = 0.5f;	// This works for the explosion as well.
	public const float IGNORE_REPEAT_ATTACK = -1.0f;

    protected virtual void Awake()
    {
		_actor = GetComponent<Actor>();
		if (!_actor)
		{
			for (Transform parent = transform.parent; (!_actor) && parent; parent = parent.parent)
			{
				_actor = parent.GetComponent<Actor>();
			}
		}

		_health = maxHealth;
    }

	public virtual void OnTriggerEnter(Collider other)
	{
		Attack attack = other.GetComponent<Attack>();
		
		if (attack && IsAlive && attack.Actor != this.Actor)
		{
			float damage;
			
			// If it is the exact same attacker hitting this target
			// then don't re-allow damage until _lastAttacker time is zero
			// which has an expiration equal to REPEAT_ATTACK_TIME
			if (_lastAttacker == attack && (_lastAttackerEnableTime > FTCore.Instance.Time || _lastAttackerEnableTime == IGNORE_REPEAT_ATTACK))
			{
				damage = IGNORE_REPEAT_ATTACK;
			}
			else
			{
				// An attack of the wrong type does no damage. A player attacker may take
				// reflectedDamage back, and the hit is still reported as undamaged below.
				if (!SusceptibleTo(attack))
				{
					damage = 0;
					if(reflectedDamage!=0 && attack.Actor.IsPlayer)
					{
						((ActorPlayer)attack.Actor).InflictReflectedDamage(this, reflectedDamage);
					}
				}
				else
				{
					damage = attack.GetDamage(this);
				}
			}
			
			// IGNORE_REPEAT_ATTACK and Attack.IGNORE_ATTACK are both -1. A blocked repeat and an
			// out-of-range explosion both return here with no report and no message.
			if (damage == IGNORE_REPEAT_ATTACK)
			{
				return;	// So it shows nothing
			}
			else if (damage == 0 || Actor.IsInvulnerable)
			{
				// Zero damage or an invulnerable Actor reports the hit with no damage and
				// broadcasts EntityHitNoDamage.
				attack.ReportHit(this, damage);
				Messenger<Attack, Target>.Invoke("EntityHitNoDamage", attack, this);
				Actor.OnNotHurt(attack);
			}
			else
			{
				// A true result from InflictDamage is treated as a kill: the attack gets
				// ReportDestroy, the Actor dies, and no repeat window is set.
				if (Actor.InflictDamage(attack, this, damage))
				{
					attack.ReportDestroy(this);
					Actor.OnDeath(attack);
				}
				else
				{
					_lastAttacker = attack;
					// An explosion's window never expires. _lastAttackerEnableTime stays -1 until
					// another attacker replaces it, so one explosion damages a given target once.
					if(attack.attackType != Attack.AttackTypes.Explosion)
					{
						_lastAttackerEnableTime = FTCore.Instance.Time + REPEAT_ATTACK_TIME;
					}
					else
					{
						_lastAttackerEnableTime = IGNORE_REPEAT_ATTACK;
					}
					
					
					if (hitObject != null && hitMaterial != null)
						hitObject.GetComponent<Renderer>().sharedMaterial = hitMaterial;
					
					attack.ReportHit(this, damage);
					Messenger<Attack, Target>.Invoke("EntityHit", attack, this);
				}
			}
		}
	}
	
	public void Update()
	{
		// Restores defaultMaterial once the repeat window has passed; a time of zero means no
		// damaging hit has been recorded.
		if (defaultMaterial != null && hitObject != null)
		if (hitObject.GetComponent<Renderer>().sharedMaterial != defaultMaterial)
		if (_lastAttackerEnableTime != 0 && _lastAttackerEnableTime < FTCore.Instance.Time)
		{
			hitObject.GetComponent<Renderer>().sharedMaterial = defaultMaterial;
		}
	}
	
	public bool SusceptibleTo(Attack attacker)
	{
		// A Generic target takes every attack type; any other target takes only its matching type.
		return (susceptibleTo == Attack.AttackTypes.Generic || susceptibleTo == attacker.attackType);
	}
}
