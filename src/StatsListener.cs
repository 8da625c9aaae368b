/*
 * Turns destruction and collection events into score, counters, camera shake, combo messages and
 * special-move requests. Entity destruction reads points and pickup data from the target's
 * StatsMessage, multiplies the score when the player kills during a special-move state, and shakes
 * the camera in proportion to points. Collectible hits decrement the remaining star and hoop
 * counts and apply health boosts while the player is alive. Shoal destruction awards original
 * shoal size times per-member points, but only in Normal levels.
 */
using UnityEngine;

public class StatsListener : MonoBehaviour
{
	/// <summary>
	/// Divides an entity's points to get its shake strength: 50 points at 100 gives 0.5. Float
	/// division means a value of 0 gives infinity rather than an error.
	/// </summary>
	public int ShakeDivFactor = 100;

    private void OnEnable()
    {
        Messenger<Attack, Target>.AddListener(MessageTypes.ENTITY_DESTROYED, OnEntityDestroyed);
        Messenger<Collectible>.AddListener(MessageTypes.COLLECTIBLE_HIT, OnCollectible);
        Messenger<AIGroup>.AddListener(MessageTypes.ENTITY_SHOAL_DESTROYED, OnShoalDestroyed);
        Messenger<AISimpleGroup>.AddListener(MessageTypes.ENTITY_SIMPLESHOAL_DESTROYED, OnSimpleShoalDestroyed);
    }

    private void OnDisable()
    {
        Messenger<Attack, Target>.RemoveListener(MessageTypes.ENTITY_DESTROYED, OnEntityDestroyed);
        Messenger<Collectible>.RemoveListener(MessageTypes.COLLECTIBLE_HIT, OnCollectible);
        Messenger<AIGroup>.RemoveListener(MessageTypes.ENTITY_SHOAL_DESTROYED, OnShoalDestroyed);
        Messenger<AISimpleGroup>.RemoveListener(MessageTypes.ENTITY_SIMPLESHOAL_DESTROYED, OnSimpleShoalDestroyed);
    }

    private void OnEntityDestroyed(Attack attack, Target target)
    {
        //disabling null errors, these can occur when two attackees hit the same thing at the same time
        if(target == null)
        {
        	return;
        }
        
        StatsMessage con = target.GetComponent<StatsMessage>();
        if(con != null)
        {
        	GameManager gm = GameManager.Instance;
        	
			//disabling null errors, these can occur when two attackees hit the same thing at the same time
			if(attack != null)
			{
	            // Base points are added once here; the combo bonus below adds only the extra
	            // multiples.
	            StatsManager.Instance.Score += con.points;
				// Pickups shake at a fixed 0.7 whatever their points; other targets scale with
				// points.
				if(con.pickup == StatsMessage.PickupType.None)
				{
			        float val = (float)con.points / (float)ShakeDivFactor;
					gm.GameCamera.ShakeCam(val, 0.1f);
				}
				else
				{
					gm.GameCamera.ShakeCam(0.7f, 0.15f);
				}
				
	            // Kills and combo bonuses count only when the attacker is on the Player layer.
	            if(attack.gameObject.layer == LayerMask.NameToLayer("Player"))
	            {
		            StatsManager.Instance.Kills ++;
		            
		            //check for Combo FX messages
		            int multiplier = 0;
		            string message = string.Empty;
		            switch (gm.Player.State)
		            {
		                case ActorPlayer.States.DashDeath:
		                	message = Locale.Text(Locale.L.SPECIAL_DASHDEATH);
		                    multiplier = 4;
		                    break;
		                case ActorPlayer.States.SkyDive:
		                	message = Locale.Text(Locale.L.SPECIAL_SKYDIVE);
		                    multiplier = 6;
		                    break;
		                case ActorPlayer.States.ZagZag:
		                	message = Locale.Text(Locale.L.SPECIAL_ZAGZAG);
		                    multiplier = 8;
		                    break;
		                case ActorPlayer.States.ViolenceVortex:
		                	message = Locale.Text(Locale.L.SPECIAL_VORTEX);
		                    multiplier = 10;
		                    break;
		                default:
		                    break;
		            }
		            // The switch leaves multiplier at 0 for any other player state, so no combo
		            // message or bonus appears.
		            if(multiplier != 0)
		            {
	            		HudManager.Instance.ShowComboMessage(message, Color.white, multiplier, true);
		           		// Adding (multiplier - 1) times the points on top of the base makes the
		           		// total multiplier times points: 100 points during ZagZag gives 100 + 700
		           		// = 800.
		           		StatsManager.Instance.Score += ((multiplier-1) * con.points);
		        	}
		        }
			}
			else if(gm.LevelSettings.levelType == GameManager.LevelType.Disaster)
			{
				gm.GameCamera.ShakeCam((float)con.points / (float)ShakeDivFactor, 0.1f);
			}
			
			//check for pickup type & action accordingly
			if(con.pickup == StatsMessage.PickupType.SpecialMove && con.SpecialMove != ActorPlayer.SpecialMoves.None)
			{
				gm.GameCamera.SetSpecialMoveCam();
				gm.Player.RequestedSpecialMove = con.SpecialMove;
			}
        }
    }

    private void OnCollectible(Collectible collectible)
    {
    	if(!GameManager.Instance.Player.IsAlive)
    	{
    		//return early if player is dead
    		return;
    	}
    	
    	if(collectible.CollectibleType == Collectible.CollectType.Star)
        {
        	// The star count drops only on the first hit, but the health boost is applied on every
        	// hit.
        	if(!collectible.IsCollected)
        	{
	            StatsManager.Instance.Stars--;
	        }
	        if(collectible.HealthBoost != 0)
	        {
	            GameManager.Instance.Player.BumpHealth(collectible.HealthBoost, false, true);
	        }
        }
        else if(collectible.CollectibleType == Collectible.CollectType.Hoop)
        {
        	if(!collectible.IsCollected)
        	{
	            StatsManager.Instance.Hoops--;
	            // The hoop's group id is reported only on the first hit, together with the count
	            // decrement.
	            StatsManager.Instance.HoopCollectedId(collectible.GroupId);
	        }
        }
    }
    
    private void OnShoalDestroyed(AIGroup shoal)
    {
        // The shoal's audio is disabled in every level type, before the Normal-only check below.
        AudioSource source = shoal.GetComponent<AudioSource>();
        if(source != null)
        {
            source.enabled = false;
        }
        
        //only award points in generic modes, not levels with preset frenzy stuff in it
        if(GameManager.Instance.levelType != GameManager.LevelType.Normal)
        	return;
        
        int shoalSize = shoal.OriginalShoalSize;
        int shoalPoints = shoal.entityType1.GetComponent<StatsMessage>().points;
        // A shoal that began with 12 members worth 10 points each awards 120, using the original
        // size rather than the current count.
        int totalPoints = shoalSize * shoalPoints;
        StatsManager.Instance.Score += totalPoints;
        
        AIVehicle e = shoal.entityType1;
        Color c = e.GetComponent<ParticleEffectMessage>().damageColour;
        string mess = Locale.Text(e.GetComponent<StatsMessage>().comboMessage);
        // Shoal combos pass 2 and false, where player kills pass the state multiplier and true.
        HudManager.Instance.ShowComboMessage(mess, c, 2, false);
        
        GameManager.Instance.Player.BurpSoon();
        
        // The trophy check compares the GameObject name exactly, so only objects named exactly
        // Seagull or Goose qualify.
        if(e.name == "Seagull" || e.name == "Goose")
        {
            TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.BirdShoal);
        }
    }
    
    /// <summary>
    /// Same scoring, message and burp as OnShoalDestroyed for the simpler group type, without the
    /// trophy check.
    /// </summary>
    private void OnSimpleShoalDestroyed(AISimpleGroup shoal)
    {
        AudioSource source = shoal.GetComponent<AudioSource>();
        if(source != null)
        {
            source.enabled = false;
        }

        //only award points in generic modes, not levels with preset frenzy stuff in it
        if(GameManager.Instance.levelType != GameManager.LevelType.Normal)
        	return;

        int shoalSize = shoal.OriginalShoalSize;
        int shoalPoints = shoal.entityType1.GetComponent<StatsMessage>().points;
        int totalPoints = shoalSize * shoalPoints;
        StatsManager.Instance.Score += totalPoints;
        
        AISimple e = shoal.entityType1;
        Color c = e.GetComponent<ParticleEffectMessage>().damageColour;
        string mess = Locale.Text(e.GetComponent<StatsMessage>().comboMessage);
        HudManager.Instance.ShowComboMessage(mess, c, 2, false);
        
        GameManager.Instance.Player.BurpSoon();
    }
}
