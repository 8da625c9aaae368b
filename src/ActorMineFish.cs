/*
 * A mine actor that arms when the player comes within its range plus radius, then counts down from
 * timer. During the countdown a label following it shows the current whole second and plays a tick
 * at each change. At the end it spawns an explosion and calls OnDeath. Before arming, Update only
 * checks player distance. If containerDisaster or nuclearComplex is assigned, each gets
 * CheckSuccess once, at different moments near the end of the countdown.
 */
using UnityEngine;

public class ActorMineFish : AISimple {
    public float range = 3.0f;
    public float timer = 1.0f;
    public ActorExplosion explosion;
    public GameObject counterObject;
    public SpriteText counterText;
    public GameObject hintToRemove;
    public GameObject followHint;
    public GameObject minefishFollower;
    public ContainerDisaster containerDisaster;
    public NuclearComplex nuclearComplex;
    public Rigidbody loseContraintObject;

    public RigidbodyConstraints newConstraints;

    public AudioClip tickAudio;
   
    float _countdown;
    bool _activated;
    bool _containerChecked;
    bool _followHintActive;
    bool _hasExploded;
    int _activatedCount;

    protected override void Update () {
        base.Update();
        if (_activated) {
            _countdown -= Time.deltaTime;
            minefishFollower.transform.position = transform.position;
            Vector3 counterPosition = transform.position;
            // The label sits 7.5 units above the mine with a containerDisaster, 3 with a
            // nuclearComplex and 0.5 otherwise.
            if(containerDisaster != null) {
                 counterPosition.y += 7.5f;
            } else if(nuclearComplex != null) {
                 counterPosition.y += 3;
            }
            else{
                 counterPosition.y += 0.5f;
            }
            counterObject.transform.position = counterPosition;
            // Each band shows the next whole second up, e.g. a countdown of 4.3 shows "5".
            // Comparing against the current text makes the tick play once per change rather than
            // every frame. A timer below 10 simply starts the label at a lower number.
            if (_countdown > 9.0f) {
                if (counterText.Text != "10") {
                    counterText.Text = "10";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 8.0f) {
                if (counterText.Text != "9") {
                    counterText.Text = "9";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 7.0f) {
                if (counterText.Text != "8") {
                    counterText.Text = "8";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 6.0f) {
                if (counterText.Text != "7") {
                    counterText.Text = "7";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 5.0f) {
                if (counterText.Text != "6") {
                    counterText.Text = "6";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 4.0f) {
                if (counterText.Text != "5") {
                    counterText.Text = "5";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 3.0f) {
                if (counterText.Text != "4") {
                    counterText.Text = "4";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 2.0f) {
                // Without a containerDisaster the camera hint starts once, partway through the "3"
                // band.
                if (followHint != null && containerDisaster == null && _countdown < 2.9f && !_followHintActive) {
                    activateFollowHint();
                }
                if (counterText.Text != "3") {
                    counterText.Text = "3";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 1.0f) {
                if (counterText.Text != "2") { 
                    counterText.Text = "2";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            } else if (_countdown > 0.1f) {
                if (counterText.Text != "1") {
                    counterText.Text = "1";
                    GameManager.Instance.Player.AudioPlaySingle(tickAudio);
                }
            }
            else if(_countdown > -0.25f) {
                if (containerDisaster != null && !_containerChecked){
                    containerDisaster.CheckSuccess(this);
                    _containerChecked = true;
                }
            }
            else if (_countdown <= -0.7f && !_hasExploded) {
                // _containerChecked is shared by both checks, so whichever runs first sets it.
                if (nuclearComplex != null && !_containerChecked){
                    nuclearComplex.CheckSuccess(this);
                    _containerChecked = true;
                }
                if (counterText.Text != "") {
                    counterText.Text = "";
                }
                GameObject explosionObject = Create(explosion.gameObject, GameManager.Instance.Effects, true);
                explosionObject.transform.position = Transform.position; 
                if (loseContraintObject != null){
                    Object.Destroy(loseContraintObject.gameObject);
                } 
                if (containerDisaster != null && !_hasExploded) {
                    containerDisaster.PlayExplosionSound();
                }
                // The flag stops the explosion from being created again on later frames.
                _hasExploded = true;               
                OnDeath(null);
                
            }
           // After arming, range checks continue only with a containerDisaster, which also drives
           // the position-based camera hint.
           if (containerDisaster != null) {
                checkPlayerInRange();
            }
        } else {
            checkPlayerInRange();
        }

   }

   void activateFollowHint() {
        followHint.GetComponent<CameraHint>().startTargetCam();
        _followHintActive = true;
   }

   void checkPlayerInRange() {
        // The camera hint fires once the mine has passed x = 22, and only after it has armed.
        if (followHint != null && containerDisaster != null && !_followHintActive && _activatedCount > 0) {
            if(transform.position.x > 22) {
                   activateFollowHint();
            }
        }
        if (PlayerDistance2D() < (range + Radius)) {
            // Only the first in-range frame starts the countdown; later in-range frames just raise
            // the count and do not restart it.
            if (_activatedCount == 0) {
                _countdown = timer;
                _activated = true;
            }
            _activatedCount++;
        }
    }

   public void resetCounter() {
        counterText.Text = "";
   }
}
