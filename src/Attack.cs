/*
 * Base attack component. It finds its owning Actor on this object or the nearest ancestor, and
 * gives Target the damage a hit deals. Subclasses override GetDamage and the two Report hooks.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/Attack")]
public class Attack : MonoBehaviour
{
	public enum AttackTypes
	{
		Generic,
		Nothing,
		
		Explosion,
		
		PlayerBasicShort,
		PlayerBasicLong,
		PlayerDashDeath,
		PlayerSkyDive,
		PlayerRearFear,
		PlayerTerminalTwister,
		PlayerZagZag,
		PlayerPainWave,
		PlayerViolenceVortex,
		PlayerEatEight,
		PlayerFeintDeath,
		PlayerExample4,
	}
	
	public AttackTypes attackType;
	
	public float damage;
	public const float IGNORE_ATTACK = -1.0f;
	
    protected Actor _actor;
    public Actor Actor
    {
        get { return _actor; }
        set { this._actor = value; }
    }
	
    protected virtual void Awake()
    {
		_actor = GetComponent<Actor>();
		if (!_actor)
		{
			// Walks up the parents until an Actor is found or the root is passed. If no ancestor
			// has an Actor, _actor stays null.
			for (Transform parent = transform.parent; (!_actor) && parent; parent = parent.parent)
			{
				_actor = parent.GetComponent<Actor>();
			}
		}
	}
	
    protected Collider _collider;
    public virtual float GetDamage(Target target)
    {
		if (attackType == AttackTypes.Explosion)
		{
			if (!_collider)
				_collider = GetComponent<Collider>();
			
			Vector2 v1 = target.transform.position;
			Vector2 v2 = _collider.bounds.center;
			
			float distance = Vector2.Distance(v1, v2);
			
			ActorExplosion explosion = (ActorExplosion)Actor;
			
			// Falloff uses 2D distance from the collider's bounds centre; z is ignored. With
			// DamageRadius 4 and distance 1, pct is 0.75 and the hit deals 0.775 of damage; at the
			// edge it deals 0.1. Beyond the radius it returns IGNORE_ATTACK, and Target drops that
			// hit silently.
			float pct = 1.0f - (distance / explosion.DamageRadius);
			
			if (pct < 0.0f) return IGNORE_ATTACK;
			
			return damage * (0.1f + (pct * 0.9f));
		}
		
		return damage;
	}
	
	public virtual void ReportHit(Target target, float damage_amount) {}
	public virtual void ReportDestroy(Target target) {}
}
