/*
 * Runs a spray-can level as a per-frame state machine driven by FTCore time. An intro plays
 * underwater ambience and sends PlayerLeaveWater, then PlayerEnterWater. The player then pushes
 * the nozzle below TriggerY to spray, and each spray's length is added to a running total when the
 * nozzle rises above ReturnY. Once the total reaches SprayTimeTilDisaster, the level is saved as
 * complete and a camera move plays. The sun then changes material twice around an off-screen
 * explosion, and the game moves to the next level.
 */
using UnityEngine;

public class SprayCanNozzle : MonoBehaviour
{
    public float TriggerY = 1.9f;
    public float ReturnY = 2.0f;
    public float ButtonActionDelay = 0.25f;
    public float SprayTimeTilDisaster = 2f;
    public float SprayTimeTilChuckOff = 1f;
    public float MaxBloomIntensity = 0.8f;
    public float SunScaleFactor = 0.01f;
    public float EndTime = 6.5f;
    public GameObject Sun;
    public GameObject SprayEffect;
    public GameObject WarmingCam;
    public GameObject AnimationHolder;
    public Material[] SunStates;
    public AudioClip NozzlePress;
    public AudioClip NozzleSpray;
    public AudioClip NozzleRelease;
    public AudioClip OffScreenExplosion;

    private AudioSource _spraySource;
    private float _disasterAniDuration;
    private float _endTime;
    private float _targetTime;
    /// <summary>
    /// Total seconds sprayed so far, added only when a spray ends.
    /// </summary>
    private float _sprayTime;
    private float _currSprayStart;
    private float _currSprayEnd;
    private int _introAudioChannel;

    public enum ButtonState
    {
        IntroBegin,
        IntroBelowWaterStart,
        IntroAboveWater,
        IntroBelowWater,
        Normal,
        Pressed,
        Returning,
        Complete,
        ExplosionSound,
        AnimationIn,
        AnimationPlaying,
        Exiting,
    }

    private ButtonState _state;
    private float _startX;

    private void Awake()
    {
        _sprayTime = 0f;
        _state = ButtonState.IntroBegin;
    }

    private void Update()
    {
        switch (_state)
        {
            case ButtonState.IntroBegin:
                _targetTime = FTCore.Instance.Time + 0.2f;
                _state = ButtonState.IntroBelowWaterStart;
                break;
            case ButtonState.IntroBelowWaterStart:
                if (FTCore.Instance.Time >= _targetTime)
                {
                    // The ambience loops, so its channel id is kept; IntroAboveWater uses it to
                    // stop the sound 1.3 s later.
                    AudioMessage msg = GameManager.Instance.AudioManager.Play(GameManager.Instance.Player.AudioGalmevia.UnderWaterAmbience, transform.position, 1.0f, 1.0f, true);
                    _introAudioChannel = msg.ChannelId;
                    _state = ButtonState.IntroAboveWater;                   
                    _targetTime = FTCore.Instance.Time + 1.3f;
                }
                break;
            case ButtonState.IntroAboveWater:
                if (FTCore.Instance.Time >= _targetTime)
                {
                    GameManager.Instance.AudioManager.StopChannel(_introAudioChannel);
                    Messenger.Invoke("PlayerLeaveWater");
                    _state = ButtonState.IntroBelowWater;
                    _targetTime = FTCore.Instance.Time + 0.6f;
                }
                break;
            case ButtonState.IntroBelowWater:
                if (FTCore.Instance.Time >= _targetTime)
                {
                    Messenger.Invoke("PlayerEnterWater");
                    _state = ButtonState.Normal;
                    _targetTime = FTCore.Instance.Time + 3.4f;
                }
                break;

            case ButtonState.Normal:
                // The nozzle counts as pressed once something pushes it below TriggerY (1.9 by
                // default).
                if (transform.position.y < TriggerY)
                {                     
                    _state = ButtonState.Pressed;
                }
                break;
            case ButtonState.Pressed:
                     // Pressed lasts a single frame: the spray starts and its start time is
                     // recorded before the state moves to Returning.
                     SprayNozzle();   
                    _currSprayStart = FTCore.Instance.Time;
                    _state = ButtonState.Returning;
                break;
            case ButtonState.Returning:
                    float sprayTimeDiff = FTCore.Instance.Time - _currSprayStart;
                    // Once a spray has run for SprayTimeTilChuckOff seconds, a nozzle still held
                    // below ReturnY is pushed up 1 unit in one step. With the defaults, a nozzle
                    // held at 1.85 jumps to 2.85 after just over 1 s, which ends the spray in that
                    // same frame.
                    if (transform.position.y < ReturnY && sprayTimeDiff > SprayTimeTilChuckOff)
                    {
                        Vector3 newPosition = transform.position;
                        newPosition.y++;
                        transform.position = newPosition;
                    }
                
                if (_sprayTime >= SprayTimeTilDisaster)
                {
                    EndDisaster();
                    _state = ButtonState.Complete;                   
                }
                else
                {                   
                    if (transform.position.y > ReturnY)
                    {
                        // Spray time is only added when a spray ends; e.g. two 1.1 s sprays reach
                        // 2.2 s, past the 2 s default, and the state stays here so the disaster
                        // starts on the next frame.
                        _sprayTime += sprayTimeDiff;
                        StopSpray();
                        // Below the limit, the nozzle goes back to Normal and waits for another
                        // press.
                        _state = (_sprayTime >= SprayTimeTilDisaster) ? ButtonState.Returning : ButtonState.Normal;                      
                    }

                    // The sun grows by SunScaleFactor on x and y on every frame that reaches this
                    // line; at 0.01 and 60 frames per second that is 0.6 per second, so the growth
                    // rate depends on frame rate.
                    Sun.transform.localScale += new Vector3(SunScaleFactor,SunScaleFactor,0.0f);
                
                }
                break;

            case ButtonState.Complete:
                // With the default EndTime of 6.5 s, the sun's second material and the explosion
                // come 4.5 s after completion, and the level ends 2 s after that.
                if (FTCore.Instance.Time > _endTime - 2)
                {
                    Sun.GetComponent<Renderer>().material = SunStates[1];
                    GameManager.Instance.AudioManager.Play(OffScreenExplosion,transform.position);
                    GameManager.Instance.GameCamera.ShakeCam(2f,0.2f);
                    _state = ButtonState.ExplosionSound;
                }
                break;
            case ButtonState.ExplosionSound:
                if (FTCore.Instance.Time > _endTime)
                {
                                       
                    GameManager.Instance.State = GameManager.States.NextLevel;
                    // Exiting has no case, so the nozzle does nothing further.
                    _state = ButtonState.Exiting;
                 }            
                break;
		}
	}

    private void EndDisaster()
    {
        // SunStates needs at least two materials: index 0 is used here and index 1 two seconds
        // before the end.
        Sun.GetComponent<Renderer>().material = SunStates[0];
        StatsManager.Instance.LevelCompleteSave(GameManager.Instance.LevelSettings.levelId);  
        _endTime = FTCore.Instance.Time + EndTime;
        // Starts the warming camera's spline move, which runs during the EndTime wait.
        WarmingCam.active = true;
        WarmingCam.GetComponent<CameraHint>().startSplineCam();
    }

    //======================================= NOZZLE SPRAY
    private void SprayNozzle()
    {
        SprayEffect.GetComponent<ParticleEmitter>().emit = true;
        GameManager.Instance.AudioManager.Play(NozzlePress,transform.position);
        // The looped spray sound starts only when none is playing, so repeated presses do not
        // stack loops.
        if (_spraySource == null || !_spraySource.isPlaying)
        {
            AudioMessage msg = GameManager.Instance.AudioManager.Play(NozzleSpray,transform.position, 1.0f, 1.0f, true);
            _spraySource = msg.SoundSource;
        }
    }

    //======================================= NOZZLE RETURN
    private void StopSpray()
    {
        SprayEffect.GetComponent<ParticleEmitter>().emit = false;
        // _spraySource was set by SprayNozzle on the press that began this spray.
        _spraySource.Stop();
        GameManager.Instance.AudioManager.Play(NozzleRelease,transform.position);
    }
}
