/*
 * Drives a level's scripted sequence as a state machine advanced in Update. A timed intro plays
 * above-water ambience, then signals PlayerEnterWater. After that, each mine fish release is
 * judged by CheckSuccess. A miss kills the fish and queues a respawn RetryTime seconds later. A
 * hit saves level completion and starts the end spline camera; after PollutionTimeOut it enables
 * the pollution boards and frees the boat, and after EndTimeOut it moves the game to the next
 * level.
 */
using UnityEngine;

 public class ContainerDisaster : MonoBehaviour
{
	public CameraHint EndCameraHint;
	
	public GameObject OriginalMineFish; //saving for respawn just in case
	public GameObject MinefishRespawn;
	
	public SimpleSprite MinefishContainerExplosion;

	public GameObject mfCounterObject;
	public SpriteText mfCounterText;
	public GameObject mfMinefishFollower;
	public GameObject mfFollowHint;
		
	//explode quest section
	public GameObject PollutionBoards;
	public AudioClip ExplosionSounds;
	
	public Rigidbody BoatRB;
	
	//state tracking
	public enum DisasterState
	{
		IntroBegin,
		IntroAboveWater,
		IntroBelowWater,
		Normal,
		ToxicExplosion,
		PollutionSpreading,
		Exiting,
	}
	
	private float _disasterAniDuration;
	
	//timeouts
	public float EndTimeOut = 6f;
	public float PollutionTimeOut = 4f;
	public float RetryTime = 2f;
	
	private float _endTime;
	private float _pollutionTime;
	private float _retryTime;
	
	private bool _timeToRetry;
	private Vector3 _mineFishPosition;  //set in start so editor doesnt try and edit it!
	private int _introAudioChannel;
	private float _targetTime;
	
	/// <summary>
	/// Start sets IntroBegin and Update moves it forward; MineSuccess jumps it from Normal to
	/// ToxicExplosion.
	/// </summary>
	private ContainerDisaster.DisasterState _state;

	// Use this for initialization
	void Start ()
	{
		_mineFishPosition = OriginalMineFish.transform.position;
		_state = DisasterState.IntroBegin;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_state == DisasterState.IntroBegin)
		{
			// Intro timeline: 0.2 s passes before the above-water loop starts, then 3.4 s of the
			// loop plays before its channel is stopped and the player enters the water.
			_targetTime = FTCore.Instance.Time + 0.2f;
			_state = DisasterState.IntroAboveWater;
		}
		else if(_state == DisasterState.IntroAboveWater)
		{
			if(FTCore.Instance.Time >= _targetTime)
			{
				AudioMessage audio = GameManager.Instance.AudioManager.Play(GameManager.Instance.Player.AudioGalmevia.AboveWaterAmbience, transform.position, 1f, 1f, true);
				// The channel id is kept so the looping ambience can be stopped in the next state.
				_introAudioChannel = audio.ChannelId;
	        	
				_state = DisasterState.IntroBelowWater;
				_targetTime = FTCore.Instance.Time + 3.4f;
			}
		}
		else if(_state == DisasterState.IntroBelowWater)
		{
			if(FTCore.Instance.Time >= _targetTime)
			{
				GameManager.Instance.AudioManager.StopChannel(_introAudioChannel);
				
				Messenger.Invoke("PlayerEnterWater");
				_state = DisasterState.Normal;
			}
		}
		else if(_state == DisasterState.Normal)
		{
			// The retry fires only after its delay has passed. Clearing the flag gives one respawn
			// per miss.
			if (FTCore.Instance.Time > _retryTime && _timeToRetry)
			{
				tryAgain();
				_timeToRetry = false;
			}
		}
		else if(FTCore.Instance.Time > _pollutionTime && _state == DisasterState.ToxicExplosion)
		{
			// Reached only in ToxicExplosion once PollutionTimeOut has elapsed. With the defaults,
			// pollution spreads 4 s after success and the level ends 6 s after it, both timed from
			// MineSuccess.
			PollutionBoards.SetActiveRecursively(true); //dynamic tanks added to either side
			
			_state = DisasterState.PollutionSpreading;
			
			BoatRB.constraints = RigidbodyConstraints.None;
		}
		else if(FTCore.Instance.Time > _endTime && _state == DisasterState.PollutionSpreading)
		{
			// Exiting has no branch, so the next-level request is made once.
			GameManager.Instance.State = GameManager.States.NextLevel;
			_state = DisasterState.Exiting;
		}
	}
	
	//success or fail depends on location of minefish on release
	public void CheckSuccess(ActorMineFish mineFish)
    {
		mfFollowHint.GetComponent<CameraHint>().Activated = false;
		
		// The success box uses strict bounds. A release at (50, 20) succeeds; one at exactly x 35
		// or y 36 fails.
		if(mineFish.transform.position.x > 35 && 
			mineFish.transform.position.x < 65 && 
				mineFish.transform.position.y > 16 && 
					mineFish.transform.position.y < 36)
		{
			MineSuccess(mineFish);
		}
		else 
		{
			MineFail(mineFish);
		}
    }
	
	private void MineFail(ActorMineFish mineFish)
    {
		// Points are set before OnDeath, so a miss scores 20 against 500 for a success.
		mineFish.gameObject.GetComponent<StatsMessage>().points = 20;
		mineFish.OnDeath(null);
		mineFish.resetCounter();
		
		_timeToRetry = true;
		_retryTime = FTCore.Instance.Time + RetryTime;
    }
	
	private void tryAgain()
    {
		// The respawned fish goes to the start position captured in Start. It gets this component
		// as its containerDisaster plus the shared counter, follower and follow hint.
		GameObject fish = Object.Instantiate(MinefishRespawn);
		fish.transform.position = _mineFishPosition;
		
		ActorMineFish child_mf = fish.GetComponent<ActorMineFish>();
		child_mf.containerDisaster = this;
		child_mf.counterObject = mfCounterObject;
		child_mf.counterText = mfCounterText;
		child_mf.minefishFollower = mfMinefishFollower;
		child_mf.followHint = mfFollowHint;
		
		child_mf.RespawnFx(_mineFishPosition);
		
		mfFollowHint.GetComponent<CameraHint>().Activated = false;
		mfFollowHint.GetComponent<CameraHint>().target = child_mf.transform;
		
		// Camera and player return to player follow and swimming for the next attempt.
		GameManager.Instance.GameCamera.Mode = GameCamera.Modes.Player;
		GameManager.Instance.GameCamera.ResetPlayerCamera();
		
		GameManager.Instance.Player.ControlState.Set(ActorPlayer.States.Swim);
    }
	
	public void MineSuccess(ActorMineFish mineFish)
    {
		StatsManager.Instance.LevelCompleteSave(GameManager.Instance.LevelSettings.levelId);
		mineFish.followHint.active = false;
		
		mineFish.gameObject.GetComponent<StatsMessage>().points = 500;
		
		// Both timers start from the same moment, so EndTimeOut should exceed PollutionTimeOut for
		// pollution to show before the level ends.
		_pollutionTime = FTCore.Instance.Time + (PollutionTimeOut);
		_endTime = FTCore.Instance.Time + (EndTimeOut);
		//enable final SplineCam
		EndCameraHint.startSplineCam();
		
		_state = DisasterState.ToxicExplosion;
    }

	public void PlayExplosionSound()
	{
		GameManager.Instance.AudioManager.Play(ExplosionSounds, transform.position);
	}
}
