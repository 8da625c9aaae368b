/*
 * Attack that damages only the player, and follows TrackRotation's pose each frame when one is
 * set.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/EnemyDamage")]
public class AttackEnemy : Attack
{
	public Transform TrackRotation;
	
    protected override void Awake()
    {
		base.Awake();
    }
	
	private void Reset()
	{
		gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
	}
	
	private void Update()
	{
		if (TrackRotation!=null)
		{
			transform.rotation = TrackRotation.rotation;
			transform.position = TrackRotation.position;
		}
	}
	
	public override float GetDamage(Target target)
	{
		// Any non-player target gets IGNORE_ATTACK, so Target drops the hit silently.
		if (!target.Actor.IsPlayer) return IGNORE_ATTACK;
		return damage;
	}
}
