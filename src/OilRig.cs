/*
 * Runs a level's oil-rig sequence as a per-frame state machine driven by FTCore time. A short
 * intro plays above-water ambience and then sends PlayerEnterWater. ButtonPress, called from
 * OilRigButton, picks one of two branches from the mine fish's x position. One is a drill
 * demonstration that lowers, spins and returns the drill and goes back to Normal. The other is a
 * blow-up chain that detonates the mine fish, frees the rig's physics, spills oil, saves level
 * completion and moves the game to the next level. Each timed step stores a deadline in a field,
 * and the matching state waits for FTCore time to pass it.
 */
using UnityEngine;
using System.Collections;

public class OilRig : MonoBehaviour
{
    /// <summary>
    /// Delays for the blow-up chain, in seconds; each is added to the time of the frame that starts
    /// the chain, so all of them are measured from the same moment, not from the previous step.
    /// </summary>
    public float MineDelay;
    public float ExplosionDelay;
    public float CollapsingDelay;
    public float SpillDelay;
    public float AnimationDelay;
    public float ExplosionCamDelay;
    public float ExplosionBoardDelay;

    /// <summary>
    /// DrillLowerTime is the wait after the press, DrillBeginLowerTime the spin before lowering,
    /// DrillSpinTime the spin while lowered and DrillReturnTime the slower spin while rising.
    /// </summary>
    public float DrillLowerTime = 1.0f;
    public float DrillBeginLowerTime = 0.8f;
    public float DrillSpinTime = 2.0f;
    public float DrillReturnTime = 1.0f;

    public GameObject Drill;
    public GameObject ExplosionCamera;
    public GameObject DrillCamera;
    public GameObject DrillExplosionCamera;
    public GameObject MineFish;
    public GameObject MineFishExplosion;
    public GameObject OilRigExplosions;
    public GameObject OilPollutions;
    public GameObject AnimationHolder;
    public GameObject MinefishCourse;
    public MeshCollider DrillBitCollider;

    public AudioClip DrillLoop;
    public AudioClip ExplosionSounds;

    /// <summary>
    /// Checked before each play, so a second drill loop is not started while one is still playing.
    /// </summary>
    private AudioSource _drillLoopSource;
    /// <summary>
    /// World y of the drill at Start; LowerDrill moves the drill 2 units below it and ReturnDrill
    /// moves it back.
    /// </summary>
    private float _drillY;

    /// <summary>
    /// States with no case in Update, such as Normal and Done, leave the rig idle until ButtonPress
    /// sets a new state.
    /// </summary>
    public enum DisasterState
    {
        Normal,
        IntroBegin,
        IntroAboveWater,
        IntroBelowWater,
        ShowDrill,
        DrillShowing,
        DrillSpinning,
        DrillReturning,
        BlowUp,
        Destroyed,
        Collapsing,
        OilSpill,
        AnimationIn,
        AnimationPlaying,
        Exiting,
        Done
    }

    private DisasterState _state;
    private float _targetTime;
    private float _mineTime;
    private float _collapsingTime;
    private float _animationTime;
    private float _spillTime;
    private float _explosionCamTime;
    private float _explosionBoardTime;
    private float _disasterAniDuration;
    private float _disasterAniFadedOut;

    /// <summary>
    /// In the blow-up chain each flag arms the next stage when the previous one fires, so the
    /// stages run strictly in order.
    /// </summary>
    private bool _blowUpRigTimer;
    private bool _blowUpMineTimer;
    private bool _blowUpRig;
    private bool _explosionCamTimer;
    private bool _explosionBoardTimer;

    private int _introAudioChannel;

    private void Start()
    {
        _drillY = Drill.transform.position.y;
        // Begins at IntroAboveWater, skipping IntroBegin, with _targetTime still at its default of
        // zero.
        _state = DisasterState.IntroAboveWater;
    }

    private void Update()
    {
        switch (_state)
        {
            case DisasterState.IntroBegin:
                _targetTime = FTCore.Instance.Time + 0.2f;
                _state = DisasterState.IntroAboveWater;
                break;
            case DisasterState.IntroAboveWater:
                if (FTCore.Instance.Time >= _targetTime)
                {
                    // The ambience loops, so its channel id is kept; IntroBelowWater uses it to
                    // stop the sound 3.4 s later, before the player enters the water.
                    AudioMessage msg = GameManager.Instance.AudioManager.Play(GameManager.Instance.Player.AudioGalmevia.AboveWaterAmbience, Drill.transform.position, 0.7f, 1.0f, true);
                    _introAudioChannel = msg.ChannelId;
                    _state = DisasterState.IntroBelowWater;
                    _targetTime = FTCore.Instance.Time + 3.4f;                  
                }
                break;
            case DisasterState.IntroBelowWater:
                if (FTCore.Instance.Time >= _targetTime)
                {
                    GameManager.Instance.AudioManager.StopChannel(_introAudioChannel);
                    Messenger.Invoke("PlayerEnterWater");
                    _state = DisasterState.Normal;
                }
                break;
            //======================================= DRILL SHOWING
            case DisasterState.ShowDrill:
                if (FTCore.Instance.Time >= _targetTime)
                {
                    _targetTime = FTCore.Instance.Time + DrillBeginLowerTime;
                    _state = DisasterState.DrillShowing;
                }
                break;
            case DisasterState.DrillShowing:
                if (_drillLoopSource == null || !_drillLoopSource.isPlaying)
                {
                    AudioMessage msg = GameManager.Instance.AudioManager.Play(DrillLoop, Drill.transform.position);
                    _drillLoopSource = msg.SoundSource;
                }
                // The rotation is scaled by frame time, so the drill turns 400 degrees per second
                // at any frame rate; the return phase uses half that speed.
                Drill.transform.Rotate(new Vector3(0.0f,400.0f,0.0f) * Time.deltaTime);
                if (FTCore.Instance.Time >= _targetTime)
                {
                    _targetTime = FTCore.Instance.Time + DrillSpinTime;
                    // LowerDrill's tween takes 1 s while the spin lasts DrillSpinTime (2 s by
                    // default), so the drill stays lowered for the rest of that time.
                    LowerDrill();
                    _state = DisasterState.DrillSpinning;
                }
                break;
            //======================================= DRILL SPIN / LOWER
            case DisasterState.DrillSpinning:
                Drill.transform.Rotate(new Vector3(0.0f,400.0f,0.0f) * Time.deltaTime);
                if (FTCore.Instance.Time >= _targetTime)
                {
                    _targetTime = FTCore.Instance.Time + DrillReturnTime;
                    _state = DisasterState.DrillReturning;
                    ReturnDrill();
                }
                break;
            //======================================= DRILL RETURN
            case DisasterState.DrillReturning:
                Drill.transform.Rotate(new Vector3(0.0f,200.0f,0.0f) * Time.deltaTime);
                if (FTCore.Instance.Time >= _targetTime)
                {                   
                    _state = DisasterState.Normal;                    
                    // Reaching Normal runs ReturnDrill again, restarting the same tween to _drillY
                    // and calling normalEyes once more.
                    ReturnDrill();                                     
                }
                break;
            //======================================= RIG EXPLIODING
            case DisasterState.BlowUp:
                // The drill keeps spinning with its loop sound throughout the chain; this is
                // skipped only on the setup frame, while _blowUpRig is still set.
                if (_blowUpRig == false)
                {
                    if (_drillLoopSource == null || !_drillLoopSource.isPlaying)
                    {
                        AudioMessage msg = GameManager.Instance.AudioManager.Play(DrillLoop, Drill.transform.position);
                        _drillLoopSource = msg.SoundSource;
                    }
                    Drill.transform.Rotate(new Vector3(0.0f,400.0f,0.0f) * Time.deltaTime);
                }         
                // The if/else-if chain advances at most one stage per frame. With
                // ExplosionCamDelay 1, MineDelay 2, ExplosionBoardDelay 3 and ExplosionDelay 4,
                // the drill lowers at 1 s, the mine blows at 2 s, the rig explosions show at 3 s
                // and the rig breaks apart at 4 s. A stage whose delay is shorter than its
                // predecessor's fires on the frame after it.
                if (_blowUpRig)
                {
                    // set timers
                    _targetTime = FTCore.Instance.Time + ExplosionDelay;
                    _mineTime = FTCore.Instance.Time + MineDelay;
                    _explosionCamTime = FTCore.Instance.Time + ExplosionCamDelay;
                    _collapsingTime = FTCore.Instance.Time + CollapsingDelay;
                    _spillTime = FTCore.Instance.Time + SpillDelay;
                    _animationTime = FTCore.Instance.Time + AnimationDelay;
                    _explosionBoardTime = FTCore.Instance.Time + ExplosionBoardDelay;
                    _explosionCamTimer = true;
                    _blowUpRig = false;

                }
                else if (_explosionCamTimer && FTCore.Instance.Time >= _explosionCamTime)
                {
                    _blowUpMineTimer = true; 
                    _explosionCamTimer = false; 
                    
                    LowerDrill();                                    
                }
                else if (_blowUpMineTimer && FTCore.Instance.Time >= _mineTime)
                {
                    GameManager.Instance.AudioManager.Play(ExplosionSounds, Drill.transform.position);
                    // The mine fish is destroyed here, so ButtonPress returns early from then on.
                    MineFishExplosion.SetActiveRecursively(true);
                    Destroy(MineFish);                  
                    ExplosionCamera.active = true;                      
                    ExplosionCamera.GetComponent<CameraHint>().startSplineCam();
                    _blowUpMineTimer = false;
                    _explosionBoardTimer = true;
                    GameManager.Instance.GameCamera.ShakeCam(1f, 0.1f);
                    
                }
                else if (_explosionBoardTimer && FTCore.Instance.Time >= _explosionBoardTime)
                {
                    OilRigExplosions.SetActiveRecursively(true);
                    _explosionBoardTimer = false;
                    _blowUpRigTimer = true;
                }
                else if (_blowUpRigTimer && FTCore.Instance.Time >= _targetTime)
                {                   
                    _blowUpRigTimer = false;
                    Explode();
                    // The collapse, spill and animation deadlines were set with the others when
                    // the chain started, so the next states wait until those absolute times.
                    _state = DisasterState.Destroyed;
                    GameManager.Instance.GameCamera.ShakeCam(2f, 0.2f);
                }
                break;
            //======================================= DRILL DESTROYED
            case DisasterState.Destroyed:
                if (FTCore.Instance.Time >= _collapsingTime)
                {
                    _state = DisasterState.Collapsing;
                }
                break;
            //======================================= DRILL COLLAPSING
            case DisasterState.Collapsing:
                if (FTCore.Instance.Time >= _spillTime)
                {
                    OilPollutions.SetActiveRecursively(true);
                    _state = DisasterState.OilSpill;                   
                    // Level completion is saved as soon as the spill appears, before OilSpill
                    // hands the game over to the next level.
                    StatsManager.Instance.LevelCompleteSave(GameManager.Instance.LevelSettings.levelId);
                 }
                break;
            //======================================= OIL SPILL
            case DisasterState.OilSpill:               
                if (FTCore.Instance.Time >= _animationTime)
                {
                    GameManager.Instance.State = GameManager.States.NextLevel;                                                      
                    _state =  DisasterState.Done;                
                }
                break;
        }
    }
    //======================================= OIL RIG ACTIONS
    public void ButtonPress()
    {
        // Unity's bool conversion is false for a destroyed object, so presses do nothing once the
        // mine has exploded.
        if (!MineFish) return;

        // A mine fish x from 26 to 32 inclusive starts the blow-up. For example, x = 30 blows up
        // the rig, while x = 20 or x = 33 only shows the drill.
        if (MineFish.transform.position.x <= 32 &&
            MineFish.transform.position.x >= 26)
        {
            DrillExplosionCamera.active = true;
            DrillExplosionCamera.GetComponent<CameraHint>().startSplineCam();
            _blowUpRig = true;

            _state = DisasterState.BlowUp;
         }
        else
        {
            // ShowDrill waits this long with the drill camera running before the drill starts
            // spinning.
            _targetTime = FTCore.Instance.Time + DrillLowerTime;
            DrillCamera.active = true;
            DrillCamera.GetComponent<CameraHint>().startSplineCam();
            _state = DisasterState.ShowDrill;
        }
    }

    private void LowerDrill()
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("time", 1);
        // The iTween move takes the drill to 2 units below the y recorded in Start, over 1 s at
        // linear speed.
        hashTable.Add("y", (_drillY - 2));
        hashTable.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(Drill, hashTable);
    }

    private void ReturnDrill()
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("time", .5);
        hashTable.Add("y", _drillY);
        hashTable.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(Drill, hashTable);

        // Restores the player's eyes, which OilRigButton closes while the button is pushed in.
        GameManager.Instance.Player.normalEyes();
    }

    private void Explode()
    {
        // Unity needs a mesh collider on a non-kinematic rigidbody to be convex, so this is set
        // before the rigidbodies below become dynamic.
        DrillBitCollider.convex = true;

        // Every rigidbody under the rig and under the mine-fish course becomes dynamic with
        // gravity, so the pieces fall and collide.
        Rigidbody[] body = gameObject.GetComponentsInChildren<Rigidbody>();
        
        foreach (Rigidbody rb in body)
        {
            rb.useGravity = true;
            rb.isKinematic = false;            
        }

        Rigidbody[] course = MinefishCourse.GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody rb in course)
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }
    }
}
