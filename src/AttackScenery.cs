/*
 * Attack placed on scenery that damages only the player. Reset sets up a trigger box on the
 * PlayerTrigger layer.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/SceneryDamage")]
[RequireComponent(typeof(BoxCollider))]
public class AttackScenery : Attack
{
    protected override void Awake()
    {
		base.Awake();
	}
	
	/// <summary>
	/// Reset runs when the component is added or reset in the editor. It sizes the box to 0.4 by
	/// 0.4 by 2 and makes it a trigger.
	/// </summary>
	private void Reset()
	{
		gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
		BoxCollider collider = GetComponent<BoxCollider>();
		collider.size = new Vector3(0.4f, 0.4f, 2.0f);
		collider.isTrigger = true;
	}
	
	public override float GetDamage(Target target)
	{
		if (!target.Actor.IsPlayer) return IGNORE_ATTACK;
		return damage;
	}
}
