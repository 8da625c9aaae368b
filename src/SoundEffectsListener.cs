/*
 * Plays sound effects in response to broadcast entity, collectible and player events while the
 * component is enabled. Entity and collectible sounds come from SoundEffectMessage clip arrays on
 * the object in the event and are played through the game audio manager at the user's effects
 * volume. Player sounds go through the cached ActorPlayer, and three looping sounds (ambience,
 * swim and boost) are tracked as source-and-channel pairs so a later event can stop them. Swim and
 * boost stop each other before starting, and entering or leaving water swaps one ambience loop for
 * another.
 */
using System;
using UnityEngine;

public class SoundEffectsListener : MonoBehaviour
{
	private ActorPlayer _player;

	/// <summary>
	/// Each source/id pair comes from one AudioMessage; the id is set to -1 once the channel has
	/// been stopped so it is not stopped twice.
	/// </summary>
	private AudioSource _swimSource;
	private int _swimId;
	private AudioSource _boostSource;
	private int _boostId;

	private AudioSource _ambienceSource;
	private int _ambId;

    private void OnEnable()
    {
        Messenger<Actor>.AddListener(MessageTypes.ENTITY_SFX_IDLE, OnEntitySfxIdle);
        Messenger<Actor>.AddListener(MessageTypes.ENTITY_ATTACK, OnEntityAttack);
        Messenger<Attack, Target>.AddListener(MessageTypes.ENTITY_HIT, OnEntityHit);
        Messenger<Attack, Target>.AddListener(MessageTypes.ENTITY_DESTROYED, OnEntityDestroyed);
        Messenger<Collectible>.AddListener(MessageTypes.COLLECTIBLE_HIT, OnCollectible);
        Messenger<bool>.AddListener(MessageTypes.PLAYER_TURN, onPlayerTurn);
        Messenger.AddListener(MessageTypes.PLAYER_BURP, onPlayerBurp);
        Messenger.AddListener(MessageTypes.PLAYER_LEAVE_WATER, onEntityLeaveWater);
        Messenger.AddListener(MessageTypes.PLAYER_ENTER_WATER, onEntityEnterWater);
        Messenger.AddListener(MessageTypes.PLAYER_GAME_START, onPlayerGameStart);
        Messenger.AddListener(MessageTypes.PLAYER_HURT, onPlayerHit);
        // Hurt and stunned share one handler, so both play the same hit sound.
        Messenger.AddListener(MessageTypes.PLAYER_STUNNED, onPlayerHit);
        Messenger.AddListener(MessageTypes.PLAYER_START_SWIM, onPlayerSwim);
        Messenger.AddListener(MessageTypes.PLAYER_STOP_SWIM, onPlayerSwimStop);
        Messenger<float>.AddListener(MessageTypes.PLAYER_START_BOOST, onPlayerBoost);
        Messenger.AddListener(MessageTypes.PLAYER_STOP_BOOST, onPlayerBoostStop);
    }

    private void OnDisable()
    {
        Messenger<Actor>.RemoveListener(MessageTypes.ENTITY_SFX_IDLE, OnEntitySfxIdle);
        Messenger<Actor>.RemoveListener(MessageTypes.ENTITY_ATTACK, OnEntityAttack);
        Messenger<Attack, Target>.RemoveListener(MessageTypes.ENTITY_HIT, OnEntityHit);
        Messenger<Attack, Target>.RemoveListener(MessageTypes.ENTITY_DESTROYED, OnEntityDestroyed);
        Messenger<Collectible>.RemoveListener(MessageTypes.COLLECTIBLE_HIT, OnCollectible);
        Messenger<bool>.RemoveListener(MessageTypes.PLAYER_TURN, onPlayerTurn);
        Messenger.RemoveListener(MessageTypes.PLAYER_BURP, onPlayerBurp);
        Messenger.RemoveListener(MessageTypes.PLAYER_LEAVE_WATER, onEntityLeaveWater);
        Messenger.RemoveListener(MessageTypes.PLAYER_ENTER_WATER, onEntityEnterWater);
        Messenger.RemoveListener(MessageTypes.PLAYER_GAME_START, onPlayerGameStart);
        Messenger.RemoveListener(MessageTypes.PLAYER_HURT, onPlayerHit);
        Messenger.RemoveListener(MessageTypes.PLAYER_STUNNED, onPlayerHit);
        Messenger.RemoveListener(MessageTypes.PLAYER_START_SWIM, onPlayerSwim);
        Messenger.RemoveListener(MessageTypes.PLAYER_STOP_SWIM, onPlayerSwimStop);
        Messenger<float>.RemoveListener(MessageTypes.PLAYER_START_BOOST, onPlayerBoost);
        Messenger.RemoveListener(MessageTypes.PLAYER_STOP_BOOST, onPlayerBoostStop);
    }

    public void Start()
    {
    	_player = GameManager.Instance.Player;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so three clips give index 0, 1 or 2;
    /// playback uses the effects level as volume and pitch 1.0 without looping.
    /// </summary>
    private void Play(MonoBehaviour source, AudioClip[] sfx)
    {
        if(sfx.Length > 0)
        {
        	GameManager.Instance.AudioManager.Play(sfx[UnityEngine.Random.Range(0, sfx.Length)], source.transform.position, StatsManager.Instance.SfxLevel, 1.0f, false);
        }
    }
    
    /// <summary>
    /// Volume is the effects level scaled by volLevel; an effects level of 0.8 with volLevel 0.5
    /// plays at 0.4.
    /// </summary>
    private void PlayPitchVol(MonoBehaviour source, AudioClip[] sfx, float newPitch, float volLevel)
    {
        if(sfx.Length > 0)
        {
            GameManager.Instance.AudioManager.Play(sfx[UnityEngine.Random.Range(0, sfx.Length)], source.transform.position, StatsManager.Instance.SfxLevel * volLevel, newPitch, false);
        }
    }    

    private void OnEntitySfxIdle(Actor source)
    {
        SoundEffectMessage con = source.GetComponent<SoundEffectMessage>();
        // The component check guards objects without SoundEffectMessage; the length check repeats
        // the one inside Play.
        if(con != null && con.idle.Length > 0)
        {
            Play(source, con.idle);
        }
    }

    private void OnEntityAttack(Actor source)
    {
        SoundEffectMessage con = source.GetComponent<SoundEffectMessage>();
        if(con != null && con.attack.Length > 0)
        {
            Play(source, con.attack);
        }
    }

    private void OnEntityHit(Attack attack, Target target)
    {
        SoundEffectMessage con = target.GetComponent<SoundEffectMessage>();
        if(con != null && con.hit.Length > 0)
        {
            Play(target, con.hit);
        }
    }

    private void OnEntityDestroyed(Attack attack, Target target)
    {
        SoundEffectMessage con = target.GetComponent<SoundEffectMessage>();
        if(con != null && con.destroy.Length > 0)
        {
            Play(target, con.destroy);
        }
    }
    
    /// <summary>
    /// A collectible hit again after collection replays its destroy clips at half pitch and half
    /// volume; the first hit plays them normally.
    /// </summary>
    private void OnCollectible(Collectible collectible)
    {
        SoundEffectMessage con = collectible.GetComponent<SoundEffectMessage>();
        if(con)
        {
        	if(collectible.IsCollected)
        	{
            	PlayPitchVol(collectible, con.destroy, 0.5f, 0.5f);
            }
            else
            {
        		Play(collectible, con.destroy);
        	}
        }
    }
    
	private void onPlayerTurn(bool isTurningRight)
	{
		// The turn direction is ignored; only whether the player is underwater picks the clip set.
		if(_player.IsUnderwater)
		{
			_player.AudioPlayRandom(_player.AudioGalmevia.Turn);
		}
		else
		{
			_player.AudioPlayRandom(_player.AudioGalmevia.TurnInAir);
		}
	}
	
	private void onPlayerBurp()
	{
		var source = _player.AudioPlaySingleVol(_player.AudioGalmevia.Burp, 0.8f);
		// Pitch is set on the returned source after playback starts, giving a float between 0.7
		// and 1.2.
		source.pitch = UnityEngine.Random.Range(0.7f, 1.2f);
	}
	
	private void onEntityLeaveWater()
	{
		_player.AudioPlaySingleVol(_player.AudioGalmevia.SplashOut, 0.4f);
		
        // The current ambience loop is stopped before a new one starts, since only one ambience
        // source and channel are tracked at a time.
        if(_ambienceSource != null)
        {
            if(_ambienceSource.isPlaying && _ambId != -1)
            {
                AudioStop(_ambId);
                _ambId = -1;
            }
        }
		
		// Above-water ambience plays at 0.7 volume against 0.6 underwater, with a random start
		// point in the loop.
		var am = _player.AudioPlaySingleVolLoopRndStart(_player.AudioGalmevia.AboveWaterAmbience, 0.7f);
		_ambienceSource = am.SoundSource;
		_ambId = am.ChannelId;
	}
	
	private void onEntityEnterWater()
	{
		_player.AudioPlaySingleVol(_player.AudioGalmevia.SplashIn, 0.4f);
		
        if(_ambienceSource != null)
        {
            if(_ambienceSource.isPlaying && _ambId != -1)
            {
                AudioStop(_ambId);
                _ambId = -1;
            }
        }
		var am = _player.AudioPlaySingleVolLoopRndStart(_player.AudioGalmevia.UnderWaterAmbience, 0.6f);
		_ambienceSource = am.SoundSource;
		_ambId = am.ChannelId;
	}
	
	/// <summary>
	/// Starts the first ambience loop without stopping any earlier one, choosing the clip by
	/// whether the player begins underwater.
	/// </summary>
	private void onPlayerGameStart()
	{
		AudioMessage am = new AudioMessage();
        if(GameManager.Instance.Player.IsUnderwater)
		{
			am = _player.AudioPlaySingleVolLoopRndStart(_player.AudioGalmevia.UnderWaterAmbience, 0.6f);
			_ambienceSource = am.SoundSource;
			_ambId = am.ChannelId;
		}
		else
		{
			am = _player.AudioPlaySingleVolLoopRndStart(_player.AudioGalmevia.AboveWaterAmbience, 0.7f);
			_ambienceSource = am.SoundSource;
			_ambId = am.ChannelId;
		}
	}
	
	private void onPlayerHit()
	{
		_player.AudioPlaySingle(_player.AudioGalmevia.Hit);
	}
	
	private void onPlayerSwim()
	{
		// Boost is stopped first so swim and boost loops never play together.
		onPlayerBoostStop();
		
		// A new loop starts only when no swim source exists yet or the previous one has stopped; a
		// loop already playing is left running.
		if(_swimSource == null)
		{
			var am = _player.AudioPlaySingleVolLoop(_player.AudioGalmevia.Swim, 1.0f);
			_swimSource = am.SoundSource;
			_swimId = am.ChannelId;
		}
		else
		{
			if(!_swimSource.isPlaying)
			{
				var am = _player.AudioPlaySingleVolLoop(_player.AudioGalmevia.Swim, 1.0f);
				_swimSource = am.SoundSource;
				_swimId = am.ChannelId;
			}
		}
	}
	
	private void onPlayerSwimStop()
	{
		if(_swimSource != null)
		{
			// Requiring both a playing source and a live id keeps repeated stop events from
			// stopping the channel again.
			if(_swimSource.isPlaying && _swimId != -1)
			{
				AudioStop(_swimId);
				_swimId = -1;
			}
		}
	}
	
	private void onPlayerBoost(float boostAmount)
	{
		// Mirror of onPlayerSwim: the swim loop is stopped before the boost loop starts, and the
		// float argument is not used.
		onPlayerSwimStop();
	
		if(_boostSource == null)
		{
			var am = _player.AudioPlaySingleVolLoop(_player.AudioGalmevia.SwimFast, 1.0f);
			_boostSource = am.SoundSource;
			_boostId = am.ChannelId;
		}
		else
		{
			if(!_boostSource.isPlaying)
			{
				var am = _player.AudioPlaySingleVolLoop(_player.AudioGalmevia.SwimFast, 1.0f);
				_boostSource = am.SoundSource;
				_boostId = am.ChannelId;
			}
		}
	}
	
	private void onPlayerBoostStop()
	{
		if(_boostSource != null)
		{
			if(_boostSource.isPlaying && _boostId != -1)
			{
				AudioStop(_boostId);
				_boostId = -1;
			}
		}
	}
	
    /// <summary>
    /// Takes a channel id from an AudioMessage and passes it to the audio manager.
    /// </summary>
    public void AudioStop(int channelId)
    {
        GameManager.Instance.AudioManager.StopChannel(channelId);
    }
}
