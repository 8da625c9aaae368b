/*
 * Spawns particle effects in response to messenger events for idle actors, attacks, hits,
 * destructions, collectibles and the player entering or leaving water. Each handler reads arrays
 * of effect prefabs from a ParticleEffectMessage or WaterEffectMessage on the source and skips
 * sources that have neither. It passes the array to Spawn, which places a randomly chosen prefab
 * on the source, and most handlers then recolour the returned effect.
 */
using UnityEngine;

public class ParticleEffectsListener : MonoBehaviour
{
	void OnEnable()
	{
		Messenger<Actor>.AddListener("EntityPfxIdle", OnEntityPfxIdle);
		Messenger<Actor>.AddListener("EntityAttack", OnEntityAttack);
		Messenger<Attack, Target>.AddListener("EntityHit", OnEntityHit);
		Messenger<Attack, Target>.AddListener("EntityDestroyed", OnEntityDestroyed);
		Messenger<Collectible>.AddListener("CollectibleHit", OnCollectible);
		Messenger.AddListener("PlayerLeaveWater", onEntityLeaveWater);
		Messenger.AddListener("PlayerEnterWater", onEntityEnterWater);
		
	}
	
	void OnDisable()
	{
		Messenger<Actor>.RemoveListener("EntityPfxIdle", OnEntityPfxIdle);
		Messenger<Actor>.RemoveListener("EntityAttack", OnEntityAttack);
		Messenger<Attack, Target>.RemoveListener("EntityHit", OnEntityHit);
		Messenger<Attack, Target>.RemoveListener("EntityDestroyed", OnEntityDestroyed);
		Messenger<Collectible>.RemoveListener("CollectibleHit", OnCollectible);
		Messenger.RemoveListener ("PlayerLeaveWater", onEntityLeaveWater);
		Messenger.RemoveListener ("PlayerEnterWater", onEntityEnterWater);
	}

	PFXController Spawn(MonoBehaviour source, PFXController[] effect)
	{
		// An empty array yields null, so callers check the result before using it.
		if(effect.Length > 0)
		{
			// Random.Range with integer bounds excludes the upper bound, so any index from 0 to
			// Length - 1 can be picked; the effect is created under GameManager's ParticleEffects
			// object.
			PFXController pfx = FTObject.Create(effect[Random.Range(0, effect.Length)].gameObject, GameManager.Instance.ParticleEffects, true).GetComponent<PFXController>();
			
			pfx.transform.position = source.transform.position;
			pfx.InitialisePFX();
			// The effect takes the source's world scale, so larger sources get larger effects.
			pfx.Rescale(source.transform.lossyScale);
			// Only an object named exactly Collectible_Hoop passes its rotation on to the effect.
			if(source.gameObject.name == "Collectible_Hoop")
			{
				pfx.Rotate(source.transform.rotation);
			}
			
			if(Debug.isDebugBuild)
			{
				// In development builds, the listener's name is appended to the effect's name.
				pfx.name += " (" + this.name + ")";
			}
			
			return pfx;
		}
		
		return null;
	}
	
	void onEntityLeaveWater()
	{
		ActorPlayer player = GameManager.Instance.Player;
		WaterEffectMessage waterEffect = player.GetComponent<WaterEffectMessage>();
		
		if(waterEffect)
		{
			PFXController pfx = Spawn(player, waterEffect.leaveWater);
			
			if(pfx)
			{
				// Leaving the water uses effectSkyColour, while entering it uses effectColour.
				pfx.Recolour(waterEffect.effectSkyColour);
			}
		}
	}
	
	void onEntityEnterWater()
	{
		ActorPlayer player = GameManager.Instance.Player;
		WaterEffectMessage waterEffect = player.GetComponent<WaterEffectMessage>();
		
		if(waterEffect)
		{
			PFXController pfx = Spawn(player, waterEffect.enterWater);
			
			if(pfx)
			{
				pfx.Recolour(waterEffect.effectColour);
			}
		}
	}
	
	void OnEntityPfxIdle(Actor source)
	{
		ParticleEffectMessage message = source.GetComponent<ParticleEffectMessage>();
		
		if(message)
		{
			Spawn(source, message.idle);
		}
	}
	
	void OnEntityAttack(Actor source)
	{
		ParticleEffectMessage message = source.GetComponent<ParticleEffectMessage>();
		
		if(message)
		{
			Spawn(source, message.attack);
		}
	}
	
	void OnEntityHit(Attack attack, Target target)
	{
		ParticleEffectMessage message = target.GetComponent<ParticleEffectMessage>();
		
		if(message)
		{
			PFXController pfx = Spawn(target, message.hit);
			
			if(pfx)
			{
				// A spawned hit effect also shakes the camera, and effects flagged followTarget
				// stay attached to the hit object.
				GameManager.Instance.GameCamera.ShakeCam(1.6f,0.2f);
				
				if(pfx.followTarget)
				{
					pfx.FollowObject = target.gameObject;
				}
				
				pfx.Recolour(message.damageColour);
			}
		}
	}
	
	void OnEntityDestroyed(Attack attack, Target target)
	{
		ParticleEffectMessage message = target.GetComponent<ParticleEffectMessage>();
		if(message)
		{
			// If the destroy array is empty, the hit effects are used instead.
			PFXController pfx = Spawn(target, message.destroy.Length > 0 ? message.destroy : message.hit);
			if(pfx)
			{	
				pfx.Recolour(message.damageColour);
			}
		}
	}

	void OnCollectible(Collectible collectible)
	{
		ParticleEffectMessage message = collectible.GetComponent<ParticleEffectMessage>();
		if(message)
		{
			PFXController pfx = Spawn(collectible, message.destroy.Length > 0 ? message.destroy : message.hit);
			if(pfx)
			{	
				pfx.Recolour(message.damageColour);
			}
		}
	}
}
