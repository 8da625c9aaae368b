/*
 * Detects the player pushing a physics button along x, springs the button back and, after a short
 * delay, tells the OilRig to act on the press. Update fires when the button has moved moveLimit
 * past its start x. It then plays a sound, freezes the player and starts an iTween return. The
 * tween's completion callback arms a timer, and when that timer expires OilRig.ButtonPress is
 * called.
 */
using UnityEngine;
using System.Collections;

public class OilRigButton : MonoBehaviour
{
    public GameObject OilRig;
    public AudioClip buttonPress;
    public AudioClip buttonRelease;
    public float moveLimit = 0.5f;
    public float buttonActionDelay = 0.25f;

    private float _targetTime;

    public enum ButtonState
    {
        Normal,
        Pressed,
        Returning,
    }
    private ButtonState _state;
    private float _startX;

    private void Awake()
    {
        _startX = transform.position.x;
        _state = ButtonState.Normal;
    }

    private void Update()
    {
        // With a start x of 10 and moveLimit 0.5, the press counts once x reaches 10.5; the
        // Pressed state stops it from firing again during the spring-back.
        if (transform.position.x - _startX >= moveLimit)
        {
            GameManager.Instance.Player.closedEyes();
            if (_state == ButtonState.Normal)
            {
                GameManager.Instance.AudioManager.Play(buttonRelease, transform.position);
                ReturnButton();
                _state = ButtonState.Pressed;
                GameManager.Instance.Player.State = ActorPlayer.States.Frozen;         
            }
         }
        if (_state == ButtonState.Returning && FTCore.Instance.Time >= _targetTime)
        {
            ShowResults();
        }
     }

    //======================================= BUTTON RETURN

    private void ReturnButton()
    {               
        Hashtable hashTable = new Hashtable();
        hashTable.Add("time", 0.1f);
        hashTable.Add("x", _startX);
        // iTween calls ReactivateButton on this object by name when the move ends, so that method
        // must stay public and keep its name.
        hashTable.Add("oncompletetarget", transform.gameObject);
        hashTable.Add("oncomplete", "ReactivateButton");
        hashTable.Add("easetype", iTween.EaseType.spring); 
        iTween.MoveTo(transform.gameObject, hashTable);
    }

    public void ReactivateButton()
    {
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        transform.position = new Vector3(_startX, transform.position.y, transform.position.z);
        _state = ButtonState.Returning;
        _targetTime = FTCore.Instance.Time + buttonActionDelay;
    }

    public void ShowResults()
    {      
        OilRig.GetComponent<OilRig>().ButtonPress();
        _state = ButtonState.Normal;
    }
  }
