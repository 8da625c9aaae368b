using UnityEngine;

/// <summary>
/// The trigger callbacks below need this collider; Reset also sizes it and sets it as a trigger.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Galmevia/PlayerHint")]
public class PlayerHint : MonoBehaviour
{
	// What type of "hint" this is.
	public enum HintTypes
	{
		LevelComplete,
		WaterCurrent,
		PreLevelComplete,
	}
	
	public HintTypes hintType;					// The type of hint this is.
	
	// The rest:
	// LevelComplete	- Do cool fire stuff.
	public bool ignoreAutoWaterBubbles;
	public ParticleEmitter bubbleEmitter;
	public ParticleAnimator bubbleAnimator;
	public Color bubbleColor;
	
	public GameObject endExplosions;
	public bool removeOnExit;	// Remove script on exit.
	public bool deactivateOnExit;	// Deactivate on exit
	public AudioClip endExplosionAudio;
	public AudioClip endWhooshAudio;
	
	// WaterCurrent		- Push the player along
	public Vector2 waterCurrent = new Vector2(30, 0);
	
	void Start( )
	{
		// Modify the bubble emitter if we need to.
		if (hintType == HintTypes.WaterCurrent && bubbleEmitter)
		{
			// Do automatic modify?
			if (!ignoreAutoWaterBubbles)
			{
				// Bubbles drift with the current at a tenth of its strength plus the emitter's
				// random velocity; a current of (30, 0) with random (2, 1) gives (5, 1).
				Vector3 v = bubbleEmitter.worldVelocity;
				v.x = waterCurrent.x / 10 + bubbleEmitter.rndVelocity.x;
				v.y = waterCurrent.y / 10 + bubbleEmitter.rndVelocity.y;
				bubbleEmitter.worldVelocity = v;
			}

			// Modify bubble colour.
			Color[] arrayfxcolours = bubbleAnimator.colorAnimation;
			for (int i = arrayfxcolours.Length - 1; i >= 0; --i)
			{
				bubbleColor.a = arrayfxcolours[i].a;
				arrayfxcolours[i] = bubbleColor;
			}
			bubbleAnimator.colorAnimation = arrayfxcolours;
		}
	}
	
	// Reset values
	// WARNING! This is not called in play mode.
	void Reset()
	{
		// Ensure we are on player trigger layer and game object layer.
		gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
		
		// Ensure trigger collider of right proportions.
		BoxCollider c = GetComponent<BoxCollider>();
		c.size = new Vector3(20, 20, 2);
		c.isTrigger = true;
	}
	
	// OnTriggerEnter event
	//
	// We need to tell the player it's entering a hint.
	void OnTriggerEnter(Collider other)
	{
		// Only objects on the "Player" layer trigger hints; the actual player is then taken from
		// GameManager, not from the collider.
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			ActorPlayer player = GameManager.Instance.Player;
			switch(hintType)
			{
			// Pre Level Complete hint.
			case HintTypes.PreLevelComplete:
				// Make fire explody while giving the player control...

				// Don't continue if player is already in pre-lvcomplete state.
				if (player.State == ActorPlayer.States.PreLevelComplete)
					return;
				
				// Trigger endlevel animation.
				endExplosions.SetActiveRecursively(true);
				AudioSource audioSource = GameManager.Instance.Player.AudioPlaySingle(endExplosionAudio);
				audioSource.pitch = 0.8f;
				GameManager.Instance.GameCamera.ShakeCam(0.8f, 0.2f);
				
				GameManager.Instance.FadeOutGameMusic();
				GameManager.Instance.StartPreLevelComplete();
				
				// Removing the whole object means this hint fires only once per level load.
				Destroy(gameObject);
				
				break;
			
			// Level Complete hint.
			case HintTypes.LevelComplete:
				// Tell player they have entered the end of the level.
				
				// Don't do anything if player is already in this state.
				if (player.State == ActorPlayer.States.LevelComplete)
					return;
				
				// Ends the pre-complete phase before the complete sequence starts.
				player.endPreLevelState();
				
				AudioSource audioSource1 = GameManager.Instance.Player.AudioPlaySingle(endWhooshAudio);
				audioSource1.pitch = 0.8f;
				
				GameManager.Instance.StartLevelComplete();

				break;
			
			// Water Current hint.
			case HintTypes.WaterCurrent:
				// Tell player they are inside a current with a specific value.
				player.WaterCurrentHint = this;
				break;
			} // switch
		}
	}
	
	// OnTriggerExit event
	//
	// We need to tell the player it is exiting a hint.
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			ActorPlayer player = GameManager.Instance.Player;
			// When the player is dead, neither the hint state nor the deactivate or remove options
			// are applied.
			if (!player.IsAlive) // Don't continue if player is dead.
				return;
			switch(hintType)
			{
			// Level Complete hint.
			case HintTypes.LevelComplete:
				
				// Stop player from moving.
				if (player.State == ActorPlayer.States.LevelComplete)
				{
					player.Velocity = Vector3.zero;
					player.SubState = ActorPlayer.SubStates.OffLevel;
				}
				break;
			
			// Water Current hint.
			case HintTypes.WaterCurrent:
				// Tell player they are no longer inside a current.
				if (player.WaterCurrentHint == this)
					player.WaterCurrentHint = null;
				break;
			} // switch
			
			// Deactivate the object or destroy this script.
			if (deactivateOnExit)
			{
				gameObject.SetActiveRecursively(false);
			}
			else if (removeOnExit)
			{
				Destroy(this);
			}
		}
	}
}
