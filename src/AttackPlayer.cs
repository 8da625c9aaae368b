/*
 * On a kill, feeds the target's StatsMessage nutrition and pickup to the player, then broadcasts
 * PlayerAttackKill with this attack type.
 */
using UnityEngine;

public class AttackPlayer : Attack
{
	public override void ReportDestroy(Target target)
	{
		StatsMessage stats = target.GetComponent<StatsMessage>();
		// A target with no StatsMessage still sends the kill message.
		if (stats)
		{
			((ActorPlayer)_actor).BumpHealth(stats.nutrition, false, true);
			if (stats.pickup != 0)
			{
				((ActorPlayer)Actor).ProcessPickup(stats.pickup);
			}
		}
		
		Messenger<Attack.AttackTypes>.Invoke("PlayerAttackKill", attackType);
	}
}
