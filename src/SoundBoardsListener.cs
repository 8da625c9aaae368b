/*
 * Reacts to broadcast game events by showing sound-board graphics and shaking the game camera. Its
 * handlers are registered in OnEnable and removed in OnDisable, so events reach it only while the
 * component is enabled. Entity and collectible handlers read optional SoundBoardMessage or
 * SoundBoardMessageEnemy components from the object named in the event and do nothing if they are
 * absent. Player stun and hurt handlers use the player cached in Start and the two sound boards
 * assigned in the inspector.
 */
using UnityEngine;
using DG.Tweening;

public class SoundBoardsListener : MonoBehaviour
{
	public SoundBoard playerStunSoundBoard;
	public SoundBoard playerHurtSoundBoard;
	
	private ActorPlayer _player;
	
	private void Start ()
	{
		_player = GameManager.Instance.Player;
	}
	
    /// <summary>
    /// Every AddListener here is paired with a RemoveListener in OnDisable using the same key and
    /// method, so both lists must be changed together.
    /// </summary>
    private void OnEnable()
    {
        Messenger<Attack, Target>.AddListener(MessageTypes.ENTITY_SPECIAL_HIT, OnEntitySpecialHit);
        Messenger<Attack, Target>.AddListener(MessageTypes.ENTITY_DESTROYED, OnEntityDestroyed);
        Messenger<Collectible>.AddListener(MessageTypes.COLLECTIBLE_HIT, OnCollectible);
        Messenger.AddListener(MessageTypes.PLAYER_STUNNED, OnPlayerStunned);
        Messenger.AddListener(MessageTypes.PLAYER_HURT, OnPlayerHurt);
    }

    private void OnDisable()
    {
        Messenger<Attack, Target>.RemoveListener(MessageTypes.ENTITY_SPECIAL_HIT, OnEntitySpecialHit);
        Messenger<Attack, Target>.RemoveListener(MessageTypes.ENTITY_DESTROYED, OnEntityDestroyed);
        Messenger<Collectible>.RemoveListener(MessageTypes.COLLECTIBLE_HIT, OnCollectible);
        Messenger.RemoveListener(MessageTypes.PLAYER_STUNNED, OnPlayerStunned);
        Messenger.RemoveListener(MessageTypes.PLAYER_HURT, OnPlayerHurt);
    }

    private void OnEntitySpecialHit(Attack attack, Target attacked)
    {
        SoundBoardMessage con = attacked.GetComponent<SoundBoardMessage>();
        // Unity's object truth test is false for a missing component and for an unassigned board
        // alike, so either case skips the board.
        if(con && con.specialHit)
        {
        	con.specialHit.InitialiseSoundBoard(attacked.transform.position, con.overrideSpecialHitGraphic);
        }
    }

    private void OnEntityDestroyed(Attack attack, Target target)
    {
        SoundBoardMessage con1 = target.GetComponent<SoundBoardMessage>();
        // An entity with SoundBoardMessage takes this path only; the enemy path runs solely when
        // that component is missing.
        if(con1)
        {
            if(con1 && con1.destroy)
            {
            	con1.destroy.InitialiseSoundBoard(target.transform.position, con1.overrideDestroyGraphic);
            }
            if(con1 && con1.galmeviaBoard)
            {
            	// The prefab is instantiated with no position argument, unlike the boards above,
            	// which are placed at the target.
            	GameObject.Instantiate(con1.galmeviaBoard);
            }
        }
        else
        {   //Enemy destroyed only happens in boss level
            SoundBoardMessageEnemy con = target.GetComponent<SoundBoardMessageEnemy>();
            if(con)
            {
                //make sure kill floor gets turned off when the boss is destroyed
                GameObject enemyBounds = GameObject.FindWithTag("EnemyBounds");
                enemyBounds.SetActiveRecursively(false);

                // Explosions are placed at the destroyed target and use the explosion object and
                // death camera set on its SoundBoardMessageEnemy.
                con.enemyExplosions.ShowExplosions(target.transform.position, con.explosionObject, con.enemyDeathCam);
            }
        }        
    }
    
    private void OnPlayerStunned()
    {
    	// Stun shakes with smaller values (0.4, 0.08) than hurt below (0.8, 0.1).
    	GameManager.Instance.GameCamera.ShakeCam(0.4f, 0.08f);
    	playerStunSoundBoard.InitialiseSoundBoard(_player.Position, null);
    }
    
    private void OnPlayerHurt()
    {
    	GameManager.Instance.GameCamera.ShakeCam(0.8f, 0.1f);
    	playerHurtSoundBoard.InitialiseSoundBoard(_player.Position, null);
    }

    private void OnCollectible(Collectible collectible)
    {
        // Hoops get a strong shake and other collectibles a barely visible one, both only on the
        // first hit before the item is marked collected.
        if(collectible.CollectibleType == Collectible.CollectType.Hoop)
        {
        	if(!collectible.IsCollected)
        	{
		        GameManager.Instance.GameCamera.ShakeCam(0.8f, 0.16f);
        	}
        }
        else
        {
        	if(!collectible.IsCollected)
        	{
                GameManager.Instance.GameCamera.ShakeCam(0.001f, 0.001f);
        	}
        }
        
        // The destroy board plays on every hit, collected or not.
        SoundBoardMessage con = collectible.GetComponent<SoundBoardMessage>();
    	if(con && con.destroy)
    	{
        	con.destroy.InitialiseSoundBoard(collectible.transform.position, con.overrideDestroyGraphic);
        }
    }
}
