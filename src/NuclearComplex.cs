/*
 * Runs a three-dome level. Each mine fish release is judged by CheckSuccess against an x window
 * that moves outward as domes fall, and a hit passes the active fish to the current
 * NuclearStation's BombDome. The station calls back StartTryAgainDelay, StartTryAgainBombDelay or
 * StartEndCountdown. A queued retry makes Update spawn a fish sized for the next dome once the
 * delay ends. StartEndCountdown saves completion, enables the pollution objects and requests the
 * next level after AnimationInTime.
 */
using UnityEngine;
 
public class NuclearComplex : MonoBehaviour
{
	public GameObject AnimationHolder;
	private float _disasterAniDuration;
	private float _endSceneTime;
	private GalmeviaAni _disasterAni;
	
	public GameObject mfCounterObject;
	public SpriteText mfCounterText;
	public GameObject mfMinefishFollower;
	public GameObject mfFollowHint;
	
	public CameraHint EndCameraHint;
	
	public float AnimationInTime = 4f;
	
	public GameObject OriginalMineFish; //saving for respawn just in case
	public GameObject MinefishRespawn;
	private Vector3 _mineFishPosition;
	
	//reactor ticking
	public NuclearStation DomeOne;
	public NuclearStation DomeTwo;
	public NuclearStation DomeThree;
	
	public AudioClip ExplosionSounds;
	
	//state tracking
	public enum DomeDestruction
    {
    	None,
    	Dome1,
    	Dome2,
    	Dome3,
    	Max
    }
	
	public enum DisasterState
    {
		IntroBegin,
        Normal,
		NuclearExplosion,
		AnimationIn,
		AnimationPlaying,
		Exiting,
    }
	/// <summary>
	/// Start overrides this with IntroBegin, so the first Update starts the underwater ambience
	/// once.
	/// </summary>
	private DisasterState _state = DisasterState.Normal;
	
	//timeouts
	private float _endTime;
	private float _retryTime;
	public float RetryTime = 1.0f;
	public float BombRetryTime = 2.5f;
	public float EndTimeOut = 5f;
	
	private bool _timeToRetry;
	
	/// <summary>
	/// NuclearStation advances this when a dome is destroyed. It selects the target window, the
	/// respawn size and which dome MineSuccess bombs.
	/// </summary>
	public DomeDestruction DomeDestructionState;
	
	/// <summary>
	/// The fish MineSuccess hands to BombDome. It starts as the scene's fish and is replaced by
	/// each respawn.
	/// </summary>
	private GameObject _activeMineFish;
	
	public GameObject Pollutions;

	// Use this for initialization
	void Start ()
	{
		_state = DisasterState.IntroBegin;
		_mineFishPosition = OriginalMineFish.transform.position;
		_activeMineFish = OriginalMineFish;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_state == DisasterState.IntroBegin)
		{
			GameManager.Instance.Player.AudioPlaySingleVolLoop(GameManager.Instance.Player.AudioGalmevia.UnderWaterAmbience, 1f);
			
			_state = DisasterState.Normal;
		}
		else if (_state == DisasterState.NuclearExplosion)
		{
			if(FTCore.Instance.Time > _endSceneTime)
			{
				GameManager.Instance.State = GameManager.States.NextLevel;
				_state = DisasterState.Exiting;
			}
		}
		else if (_state == DisasterState.Normal)
		{
			if(FTCore.Instance.Time > _retryTime && _timeToRetry)
			{
				tryAgain();
				_timeToRetry = false;
			}
		}
	}
	
	public void CheckSuccess(ActorMineFish mineFish)
    {
		
		// Pushes the player toward negative x on every release, hit or miss.
		GameManager.Instance.Player.GetComponent<Rigidbody>().AddForce(new Vector3(-200f, 0, 0));
		
		int min_range = 0;
		int max_range = 0;
		
		// Each state gives an exclusive x window; with no dome destroyed, a release at x 40
		// succeeds and one at 42 fails. Dome3 and Max leave both bounds at 0, so no position
		// passes and the release counts as a miss.
		switch(DomeDestructionState)
		{
		case DomeDestruction.None:
			min_range = 35;
			max_range = 42;
			break;
		case DomeDestruction.Dome1:
			min_range = 49;
			max_range = 59;
			break;
		case DomeDestruction.Dome2:
			min_range = 67;
			max_range = 81;
			break;
		default:
			break;
		}
		
		if(mineFish.transform.position.x > min_range)
		if(mineFish.transform.position.x < max_range)
		{
			MineSuccess(mineFish);
			return;
		}
		
		MineFail(mineFish);
    }
	
	private void MineFail(ActorMineFish mineFish)
    {
		// A miss here keeps the fish alive, scores 20, and queues a respawn after RetryTime.
		mineFish.gameObject.GetComponent<StatsMessage>().points = 20;
		
		StartTryAgainDelay();
    }
	
	/// <summary>
	/// This longer delay is used after a non-reactor dome is destroyed. A dome hit that does not
	/// destroy it uses RetryTime instead.
	/// </summary>
	public void StartTryAgainBombDelay()
	{
		_timeToRetry = true;
		_retryTime = FTCore.Instance.Time + BombRetryTime;
	}
	
	public void StartTryAgainDelay()
    {
		_timeToRetry = true;
		_retryTime = FTCore.Instance.Time + RetryTime;
    }
	
	private void tryAgain()
    {
		GameObject fish = Object.Instantiate(MinefishRespawn);
		
		ActorMineFish child_mf = fish.GetComponent<ActorMineFish>();
		
		//changes to accomodate for scale
		float scale = 1.3f;
		// Later domes get a larger, lighter fish spawned higher. The y is written into
		// _mineFishPosition, so it carries over to later respawns. With no dome down, the scale
		// stays 1.3 at the original position.
		switch(DomeDestructionState)
		{
		case DomeDestruction.Dome1:
			child_mf.range *= 1f;
			scale = 1.9f;
			
			_mineFishPosition.y = 1.4f;
			
			fish.GetComponent<Rigidbody>().mass = 0.14f;
			break;
		case DomeDestruction.Dome2:
			child_mf.range *= 2f;
			scale = 3f;
			
			_mineFishPosition.y = 2.2f;
			
			fish.GetComponent<Rigidbody>().mass = 0.1f;
			break;
		default:
			break;
		}
		
		fish.transform.position = _mineFishPosition;

		fish.transform.localScale = new Vector3(scale, scale, scale);
		
		Rigidbody fishBody = fish.GetComponent<Rigidbody>();
		// Zeroes linear and angular velocity; the body ends this step non-kinematic.
		fishBody.velocity = fishBody.angularVelocity = Vector3.zero;
		fishBody.isKinematic = true;
		fishBody.isKinematic = false;
		
		// Hands this component and the shared counter, follower and follow hint to the new fish.
		child_mf.nuclearComplex = this;
		child_mf.counterObject = mfCounterObject;
		child_mf.counterText = mfCounterText;
		child_mf.minefishFollower = mfMinefishFollower;
		child_mf.followHint = mfFollowHint;
		
		child_mf.RespawnFx(child_mf.transform.position);
		
		mfFollowHint.GetComponent<CameraHint>().Activated = false;
		mfFollowHint.GetComponent<CameraHint>().target = child_mf.transform;
		
		GameManager.Instance.GameCamera.Mode = GameCamera.Modes.Player;
		GameManager.Instance.GameCamera.ResetPlayerCamera();
		
		// The player is frozen and made kinematic, then ResetPlayer in the same call sets Swim,
		// calls ForceEndTouch and clears kinematic again.
		GameManager.Instance.Player.ControlState.Set(ActorPlayer.States.Frozen);
		
		Rigidbody player = GameManager.Instance.Player.Rigidbody;
		player.isKinematic = true;
		
		_activeMineFish = fish;
		
		ResetPlayer();
    }
	
	private void ResetPlayer()
	{
		GameManager.Instance.Player.ControlState.Set(ActorPlayer.States.Swim);
		FTCore.Instance.InputManager.ForceEndTouch();
		
		GameManager.Instance.Player.Rigidbody.isKinematic = false;
	}
 	
	public void MineSuccess(ActorMineFish mineFish)
    {
		// Bombs with _activeMineFish rather than the parameter, so effects are placed at the most
		// recently spawned fish.
		switch(DomeDestructionState)
		{
		case DomeDestruction.None:
			DomeOne.BombDome(_activeMineFish);
			break;
		case DomeDestruction.Dome1:
			DomeTwo.BombDome(_activeMineFish);
			break;
		case DomeDestruction.Dome2:
			DomeThree.BombDome(_activeMineFish);
			break;
		default:
			break;
		}
		
		mineFish.gameObject.GetComponent<StatsMessage>().points = 500;
    }
	
	public void StartEndCountdown()
	{
		StatsManager.Instance.LevelCompleteSave(GameManager.Instance.LevelSettings.levelId);
		
		// Update requests NextLevel only after AnimationInTime (4 s by default) in the
		// NuclearExplosion state.
		_endSceneTime = FTCore.Instance.Time + (AnimationInTime);
		_state = DisasterState.NuclearExplosion;
		
		GameManager.Instance.AudioManager.Play(ExplosionSounds, transform.position);
		
		Pollutions.SetActiveRecursively(true);
	}
	
}  
