/// <summary>
/// Provides the names of event messages that can be sent via the Messenger system.
/// To avoid code breakage due to misspellings, constants should be used whenever accessing message types.
/// </summary>
public class MessageTypes
{
    // Entity messages
    public const string ENTITY_PFX_IDLE = "EntityPfxIdle";
    /// <summary>
    /// Each value is a message key; sender and listener must use the same string and the same
    /// argument types, so refer to these constants, not literals.
    /// </summary>
    public const string ENTITY_SFX_IDLE = "EntitySfxIdle";
    /// <summary>
    /// SoundEffectsListener registers this key with a single Actor argument and plays that actor's
    /// attack clips.
    /// </summary>
    public const string ENTITY_ATTACK = "EntityAttack";
    public const string ENTITY_HIT_NO_DAMAGE = "EntityHitNoDamage";
    /// <summary>
    /// Listeners here register ENTITY_HIT with (Attack, Target); only SoundEffectsListener uses it,
    /// for the target's hit clips.
    /// </summary>
    public const string ENTITY_HIT = "EntityHit";
    /// <summary>
    /// SoundBoardsListener, SoundEffectsListener and StatsListener all take this with one
    /// Collectible argument and read its IsCollected flag to treat repeat hits differently.
    /// </summary>
    public const string COLLECTIBLE_HIT = "CollectibleHit";
    /// <summary>
    /// Only SoundBoardsListener subscribes here, with (Attack, Target), to show the target's
    /// special-hit sound board.
    /// </summary>
    public const string ENTITY_SPECIAL_HIT = "EntitySpecialHit";
    /// <summary>
    /// Three listeners share this key with (Attack, Target); StatsListener allows either argument
    /// to be null.
    /// </summary>
    public const string ENTITY_DESTROYED = "EntityDestroyed";
    public const string ENTITY_MINE_ACTIVATED = "EntityMineActivated";
    public const string ENTITY_MINE_EXPLODED = "EntityMineExploded";
    /// <summary>
    /// StatsListener takes an AIGroup here and an AISimpleGroup on the next key, so the two shoal
    /// kinds need separate keys.
    /// </summary>
    public const string ENTITY_SHOAL_DESTROYED = "EntityShoalDestroyed";
    public const string ENTITY_SIMPLESHOAL_DESTROYED = "EntitySimpleShoalDestroyed";
    public const string ENTITY_PATH_ACTIVATED = "EntityPathActivated";

    // Motion messages
    public const string CAMERA_MOTION_START = "CameraMotionStart";
    public const string CAMERA_MOTION_PAUSED = "CameraMotionPaused";
    public const string CAMERA_MOTION_COMPLETE = "CameraMotionComplete";

    // GameManager messages
    public const string STATS_POINTS_GIVEN = "StatsPointsGiven";
    public const string STARS_POINTS_GIVEN = "StarsPointsGiven";
    public const string HOOPS_POINTS_GIVEN = "HoopsPointsGiven";
    public const string STATS_MEDAL_GIVEN = "StatsMedalGiven";

    // Player messages
    public const string PLAYER_HEALTH_CHANGED = "PlayerHealthChanged";
    public const string PLAYER_PICKUP_HEALTH = "PlayerPickupHealth";
    public const string PLAYER_PICKUP_SPEED = "PlayerPickupSpeed";
    public const string PLAYER_EAT_HEALTH_FULL = "PlayerEatHealthFull";
    public const string PLAYER_ATTACK_KILL = "PlayerAttackKill";
    public const string PLAYER_ENTER_WATER = "PlayerEnterWater";
    public const string PLAYER_LEAVE_WATER = "PlayerLeaveWater";
    public const string PLAYER_GAME_START = "PlayerGameStart";
    public const string PLAYER_ATTACK = "PlayerAttack";
    /// <summary>
    /// Sent with no arguments; stunned and hurt both reach the same onPlayerHit sound in
    /// SoundEffectsListener.
    /// </summary>
    public const string PLAYER_STUNNED = "PlayerStunned";
    public const string PLAYER_HURT = "PlayerHurt";
    public const string PLAYER_DIED = "PlayerDied";
    public const string PLAYER_START_SWIM = "PlayerStartSwim";
    public const string PLAYER_STOP_SWIM = "PlayerStopSwim";
    /// <summary>
    /// The start key carries a float boost amount while the stop key carries nothing, so the two
    /// are registered through different Messenger overloads.
    /// </summary>
    public const string PLAYER_START_BOOST = "PlayerStartBoost";
    public const string PLAYER_STOP_BOOST = "PlayerStopBoost";
    /// <summary>
    /// Carries a bool for turning right, which the current turn handler does not read.
    /// </summary>
    public const string PLAYER_TURN = "PlayerTurn";
    public const string PLAYER_COLLISION_SCENERY = "PlayerCollisionScenery";
    public const string PLAYER_COLLISION_MAJOR = "PlayerCollisionMajor";
    public const string PLAYER_COLLISION_MINOR = "PlayerCollisionMinor";
    public const string PLAYER_REFLECTED_DAMAGE = "PlayerReflectedDamage";
    public const string PLAYER_JUMP_AIR = "PlayerJumpAir";
    public const string PLAYER_BURP = "PlayerBurp";
}
