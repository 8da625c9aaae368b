/*
 * Turns touch and mouse input into game controls through a static Instance. Instance is set in
 * Awake and is null before that. Once per frame, FixedUpdate (or Update, when the frame has no
 * fixed step) reads mouse button 0 presses and releases into four swipe flags. GetAxis reports
 * those flags on the UI pad axes, and GetButtonDown checks them before it treats a tap as select.
 * The swim axes and Boost come from the first touch. GetRadialDirection tracks that touch's start
 * and current positions, and MidShot turns the drag into an angle and a length and moves two
 * on-screen indicators. GetAxis then maps the angle and length to a direction and a boost amount.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// GetButton and GetButtonUp use these values as indexes into _controlsTable; Max equals the
    /// number of mapped entries before it.
    /// </summary>
    public enum Controls : int
    {
        SwimHorizontal,
        SwimVertical,
        Attack1,
        Attack2,
        Boost,
        Pause,
        UISelect,
        UICancel,
        UIHorizontal,
        UIVertical,
        UIHorizontalPad,
        UIVerticalPad,
        L1,
        R1,
        L2,
        // Add new mapped inputs here

        Max
    }

    /// <summary>
    /// State of the single-touch drag that GetRadialDirection tracks.
    /// </summary>
    public enum InputState
    {
        Idle,
        FirstTouch,
        Drag,
        Release
    }

    private float inputX, inputY;
    private Vector2 touchDeltaPosition;

    // Input pausing system
    private bool _isPaused;

    // XBox 360 controller support
    private int _method;
    private string[] _controlsTable;
    /// <summary>
    /// MethodCount reports this array's length, which is 1.
    /// </summary>
    private string[] _methods = { "A" };
    private string _platform;
    private bool _autoEat;

    private static InputManager _instance;

    // Touch methods support
    GameObject _touchIndicator;
    GameObject _touchDirIndicator;
    float tiltSpeed = 1000;

    const float SWIPE_BLOCK_TIME = 0.1f;
    Vector2 _touchStart;
    Vector2 _touchEnd;
    /// <summary>
    /// Time.time until which FixedUpdate leaves the swipe flags unchanged.
    /// </summary>
    float _swipeBlock = 0;
    /// <summary>
    /// Time.frameCount of the last swipe read, so swipes are read at most once per frame.
    /// </summary>
    int _swipeFrame = -1;
    bool _leftSwipeDetected;
    bool _rightSwipeDetected;
    bool _upSwipeDetected;
    bool _downSwipeDetected;

    Vector2 touchStart;
    Vector2 touchMoving;
    Vector2 touchEnd;

    InputState _inputState = InputState.Idle;
    /// <summary>
    /// Drag angle in degrees from Atan2, in -180..180: 0 means a drag to the right and 90 a drag
    /// up.
    /// </summary>
    float _newAngle;
    bool swimRight = true;
    /// <summary>
    /// Pixel length of the current drag, set in MidShot.
    /// </summary>
    float _dragMagnitude;

    public bool haveController()
    {
        return false;
    }
    public int MethodCount
    {
        get { return _methods.Length; }
    }

    public int Method
    {
        get { return _method; }
        set { _method = value; }
    }

    public string Platform
    {
        get { return _platform; }
    }

    public bool AutoEat
    {
        get { return _autoEat; }
        set { _autoEat = value; }
    }

    public static InputManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awakened instance
        // becomes Instance.
        _instance = this;

    }

    void FindTouchIndicators()
    {
        // Called from GetRadialDirection only while the indicator reference is null.
        _touchIndicator = GameObject.Find("TouchPoint");
        _touchDirIndicator = GameObject.Find("TouchDirPoint");
    }


    //----------------------------------------APIs------------------------------------------------------
    public bool GetButton(Controls control)
    {
        return Input.GetButton(_controlsTable[(int)control]);
    }

    public bool GetButtonDown(Controls control)
    {
        bool result = false;
        // Touch rules apply only while a touch exists; UISelect, Attack2 and Pause can only return
        // true from this block.
        if (Input.touchCount > 0)
        {
            if (control == InputManager.Controls.UISelect)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // A single tap counts as select only when it was not also read as a swipe this
                    // frame.
                    if (Input.GetTouch(0).tapCount == 1 && !_leftSwipeDetected && !_rightSwipeDetected && !_upSwipeDetected && !_downSwipeDetected)
                    {
                        return true;
                    }
                }
            }
            else if(control == InputManager.Controls.Attack2)
            {
                // With two or more touches, a second finger beginning this frame fires Attack2;
                // otherwise the end of a tapped first touch fires it.
                if (Input.touchCount > 1)
                {
                    if (Input.GetTouch(1).phase == TouchPhase.Began)
                    {
                        return true;
                    }
                }
                else
                {
                    // Any touch counts
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        if (Input.GetTouch(0).tapCount > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (control == InputManager.Controls.Pause)
            {
                // 3 fingers to pause
                if (Input.touchCount >= 3)
                {
                    return true;
                }
            }

            result = false;
        }

        // The device's back key comes as Unity's "Cancel" button.
        if (control == InputManager.Controls.UICancel)
        {
            return Input.GetButtonDown("Cancel");
        }

        // AutoEat works once: the first Attack1 query after it is set returns true and clears it.
        if (control == InputManager.Controls.Attack1 && _autoEat)
        {
            _autoEat = false;
            return true;
        }

        return result;
    }

    public bool GetButtonUp(Controls control)
    {
        return Input.GetButtonUp(_controlsTable[(int)control]);
    }

    public float GetAxis(Controls control)
    {
        // Swipe results
        float result = 0;
        // A left swipe gives +1 and a right swipe -1 on UIHorizontalPad; an up swipe gives +1 and
        // a down swipe -1 on UIVerticalPad. Any nonzero result is returned before the swim logic
        // runs.
        switch (control)
        {
            case Controls.UIHorizontalPad:                
                if (_leftSwipeDetected)
                {
                    result = 1;
                }
                else if (_rightSwipeDetected)
                {
                    result = -1;
                }
                break;
            case Controls.UIVerticalPad:
                if (_upSwipeDetected)
                {
                    result = 1;
                }
                else if(_downSwipeDetected)
                {
                    result = -1;
                }
                break;
        }

        if (result != 0)
        {
            return result;
        }

        //-------------Swim Mode--------------------
        if(control == Controls.SwimHorizontal || control == Controls.SwimVertical || control == Controls.Boost)
        {
            // Each swim or Boost query first advances the drag state from the current first touch.
            GetRadialDirection(control);


            // A drag shorter than about 22.4 pixels (squared length under 500) gives no swim
            // input.
            if ((touchMoving - touchStart).sqrMagnitude < 500)
            {
                return 0;
            }

            // Adding 90 puts drags toward the right half in 0..180. For example, _newAngle 0
            // becomes 90 and swims right, and _newAngle 180 becomes 270 and swims left; straight
            // up and straight down both count as right.
            float newAngle = _newAngle + 90;
            if(newAngle < 0)
            {
                newAngle = 360 + newAngle;
            }

            if(newAngle <= 180)
            {
                swimRight = true;
            }
            else
            {
                swimRight = false;
            }

            // Traced through both branches, inputY is 0 for a horizontal drag, -1 for a drag
            // straight up (_newAngle 90) and +1 for one straight down (_newAngle -90), changing
            // linearly in between. For example, _newAngle 45 takes the else branch: newAngle1 is
            // 135, so inputY is -0.5.
            float newAngle1 = _newAngle - 90;
            float inputY = 0;
            if (newAngle1 < 0)
            {
                newAngle1 = 360 + newAngle1;
            }

            if(newAngle1 <=180)
            {
                inputY = newAngle1 / 90 - 1;

            }
            else
            {
                newAngle1 = _newAngle + 90;
                if(newAngle1 > 360)
                {
                    newAngle1 = 360 - newAngle1;
                }

                inputY = newAngle1 / 90 - 1;
                inputY *= -1;
            }
           
           
            // x is always ±1 and y is twice inputY, so any nonzero y makes the vector longer than
            // 1 and it is normalized. For example, inputY -0.5 gives (1, -1), about (0.71, -0.71).
            Vector3 manForce = Vector3.zero;
            manForce.x = swimRight ? 1 : -1;
            manForce.y = inputY * 2;
            if (manForce.sqrMagnitude > 1)
            {
                manForce.Normalize();
            }

            if(control == Controls.SwimHorizontal)
            {
                return manForce.x;
            }
            else if(control == Controls.SwimVertical)
            {
                return manForce.y;
            }
            else if(control == Controls.Boost)
            {
                // Boost rises linearly from 0 at 100 pixels of drag to 1 at 300 pixels and stays
                // at 1 beyond that; 200 pixels gives 0.5.
                if(_dragMagnitude > 100)
                {
                    float result1 = (_dragMagnitude - 100) / 200;
                    result1 = Mathf.Min(result1, 1);
                    return result1;
                }

                return 0;
            }
        
        }

        return 0;
    }

    public bool LeftSwipeDetected
    {
        get { return _leftSwipeDetected; }
    }

    public bool RightSwipeDetected
    {
        get { return _rightSwipeDetected; }
    }

    public bool UpSwipeDetected
    {
        get { return _upSwipeDetected; }
    }

    public bool DownSwipeDetected
    {
        get { return _downSwipeDetected; }
    }

    /// <summary>
    /// A frame with no fixed step still reads the press or release it saw.
    /// </summary>
    void Update()
    {
        if (_swipeFrame != Time.frameCount)
        {
            FixedUpdate();
        }
    }

    /// <summary>
    /// Swipes are read from mouse button 0 down/up, which last one frame, so once a frame: in its
    /// first step, before any Update, or in Update when the frame has no step. Flags are reset each
    /// frame unless still inside the block time.
    /// </summary>
    void FixedUpdate()
    {
        if (_swipeFrame == Time.frameCount)
        {
            return;
        }
        _swipeFrame = Time.frameCount;

        // While blocked, the flags of the detected swipe stay set, so the swipe is reported for
        // 0.1 s of frames. Any mouse press or release in that window is not read.
        if (Time.time < _swipeBlock)
        {
            return;
        }

        _rightSwipeDetected = _leftSwipeDetected = _upSwipeDetected = _downSwipeDetected = false;
        if (Input.GetMouseButtonDown(0))
        {
             _touchStart = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        }
        else if (Input.GetMouseButtonUp(0))
        {
            _touchEnd = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            Vector2 deltaV = _touchEnd - _touchStart;
            // The release must be more than 10 pixels from the press. The horizontal test wins
            // whenever |x| is over 10, so a (12, 50) drag is a right swipe, not an up swipe.
            if (deltaV.sqrMagnitude > 100)
            {
                // X swipe
                if (Mathf.Abs(deltaV.x) > 10)
                {
                    if (_touchEnd.x - _touchStart.x < 0)
                    {
                        // The swipe also sets swimRight, though swim queries in GetAxis recompute
                        // swimRight from the drag angle.
                        swimRight = false;
                        _leftSwipeDetected = true;

                    }
                    else
                    {
                        swimRight = true;
                        _rightSwipeDetected = true;

                    }
                }
                else if (Mathf.Abs(deltaV.y) > 10)
                {
                    if (_touchEnd.y - _touchStart.y < 0)
                    {
                        _downSwipeDetected = true;
                    }
                    else
                    {
                        _upSwipeDetected = true;
                    }
                }
                
            }

        }

        if (_leftSwipeDetected || _rightSwipeDetected || _upSwipeDetected || _downSwipeDetected)
        {
            _swipeBlock = Time.time + SWIPE_BLOCK_TIME;
        }
    }

    void GetRadialDirection(Controls control)
    {
        if(_touchIndicator == null)
        {
            FindTouchIndicators();
        }
        // Single touch only
        if(Input.touches.Length > 0)
        {
            Touch touch = Input.touches[0];
            switch(touch.phase)
            {
                case TouchPhase.Began:
                    // Touch starts
                    {
                        Vector3 pos = touch.position;
                        _touchIndicator.transform.position = pos;
                        touchStart = touchMoving = touchEnd = touch.position;
                        
                        _inputState = InputState.FirstTouch;
                        StartShot();
                        break;
                    }
                case TouchPhase.Moved:
                    {

                        // The first Moved event only switches to Drag, so touchMoving and the
                        // indicators update from the second movement on.
                        if (_inputState == InputState.FirstTouch)
                        {
                            // A delta to detach the swipe event, no hit move
                            _inputState = InputState.Drag;
                        }
                        else if(_inputState == InputState.Drag)
                        {
                            touchMoving = touch.position;
                            MidShot(control);
                        }
                        break;
                    }
                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    {
                        if (_inputState == InputState.Drag)
                        {
                            touchEnd = touch.position;
                            _inputState = InputState.Idle;
                            EndShot();
                        }
                        else
                        {
                            _inputState = InputState.Idle;
                        }
                        break;
                    }
            }
        }
    }

    void StartShot()
    {
        _touchIndicator.SetActive(true);
        _touchDirIndicator.SetActive(true);
    }

    void MidShot(Controls control)
    {
        // Drag vector from the touch start to its current position.
        Vector2 v = touchMoving - touchStart;
        _dragMagnitude = v.magnitude;
        _newAngle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

        // The direction indicator's distance grows with drag length up to 350 pixels, from at
        // least 5 to at most 140 units. For example, 175 pixels gives 0.5 and a radius of 70.
        float magnitude = _dragMagnitude / 350;
        magnitude = Mathf.Min(magnitude, 1.0f);

        // Place the dir point seperately
        float radius = magnitude * 140;
        radius = Mathf.Max(5, radius);
        PlacePointOnCircle(radius);
 
    }

    void PlacePointOnCircle(float radius)
    {
        // Since sin(a+90) is cos a and -cos(a+90) is sin a, the point lands along the drag
        // direction. For example, _newAngle 0 gives dir 90, an offset of (radius, 0) to the right.
        float dir = _newAngle;
        if (dir < 0)
        {
            dir = 360 + dir;
        }
        dir += 90;
        if (dir > 360)
        {
            dir -= 360;
        }
        Vector3 origin = _touchIndicator.transform.position;
        Vector3 newP;
        newP.x = origin.x + radius * Mathf.Sin(dir * Mathf.Deg2Rad);
        newP.y = origin.y + radius * (Mathf.Cos(dir * Mathf.Deg2Rad) * -1);
        newP.z = origin.z;
        _touchDirIndicator.transform.position = newP;
    }

    void EndShot()
    {
        _touchIndicator.SetActive(false);
        _touchDirIndicator.SetActive(false);
    }

    public void ForceEndTouch()
    {
        _inputState = InputState.Idle;
        // Setting both positions to touchEnd makes the distance check in GetAxis return 0 until a
        // new drag starts.
        touchMoving = touchStart = touchEnd;
        EndShot();
    }
}
