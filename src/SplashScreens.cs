/*
 * Shows the splash objects one after another, timed by splashTimes in seconds, then loads
 * nextScene or opens MainMenu at menuDeepLink. StartShowSplash activates a splash and sets its
 * timers; Update checks them every frame, starting a fade just before the end and calling
 * ShowNextMovie when time runs out or an allowed button press skips ahead. A controller notice is
 * skipped when a controller is present, and a save notice waits on StatsManager's first-load state
 * before picking its own duration. PauseMovie freezes and restores the remaining time of animated
 * splashes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreens : MonoBehaviour
{
    public GameObject[] splashes;
    public float[] splashTimes;

    private int _currentSplash;

    public string nextScene;
    public string menuDeepLink;
    public ButtonPrompts SkipPrompt;

    public MovieFade movieFade;
    public GameObject BindChoice;

    public GameObject DarkBg;

    private bool _disableInput;

    /// <summary>
    /// One flag per splash: _fadeTimeExpired makes the fade-out start once, and _timerExpired marks
    /// that the splash's time has run out.
    /// </summary>
    private bool[] _fadeTimeExpired;
    private bool[] _timerExpired;

    private float _splashChangeTime;
    private float _splashFadeTime;
    private float _pausedTime;

    private InputManager _inputManager;
    private bool _isSaveNotificationScreen;
    StatsManager.FirstLoadState _firstLoadState;
    private const float FADE_OUT_TIME = 0.6f;
    public const float XMB_MOVIE_PAUSE_OFFSET = 1.0f;

    public bool DisableInput
    {
        get { return _disableInput; }
        set { _disableInput = value; }
    }

    public void Awake()
    {
        _inputManager = FTCore.Instance.InputManager;
        _isSaveNotificationScreen = false;

        foreach (GameObject go in splashes)
        {
            go.SetActiveRecursively(false);
        }

        // Only the first splash starts active; Start then runs StartShowSplash for it.
        splashes[0].SetActiveRecursively(true);
        _currentSplash = 0;

        _fadeTimeExpired = new bool[splashes.Length];
        _timerExpired = new bool[splashes.Length];
    }

    public void Update()
    {
        // After the last splash _currentSplash equals splashes.Length, so this guard stops all
        // further indexing.
        if (_currentSplash >= splashes.Length)
        {
            return;
        }

        // Fade-out starts FADE_OUT_TIME before the change: a 5 s splash shown at t = 10 fades at
        // 14.4 and changes at 15.
        if (Time.time >= _splashFadeTime && !_fadeTimeExpired[_currentSplash])
        {
            FadeOutMovie();
            _fadeTimeExpired[_currentSplash] = true;
        }

        if (Time.time >= _splashChangeTime)
        {
            _timerExpired[_currentSplash] = true;
        }
        if (_currentSplash < splashes.Length)
        {
            // The save notification screen ignores input and waits for StatsManager to report a
            // load state other than NoSaveFound.
            if (_isSaveNotificationScreen)
            {
                StatsManager statsManager = StatsManager.Instance;
                _firstLoadState = statsManager.CheckFirstLoadState;

                if (_firstLoadState != StatsManager.FirstLoadState.NoSaveFound)
                {
                    // A time of 0 means this screen's duration is still unset: first load gets 8 s
                    // and other states 1 s, and writing it back makes this run once; Bind leaves
                    // it at 0 and resets the state to UnKnown, so unless that state changes again
                    // a later frame takes the last branch.
                    if (splashTimes[_currentSplash] == 0)
                    {
                        if (_firstLoadState == StatsManager.FirstLoadState.Bind)
                        {
                            BindChoice.SetActiveRecursively(true);
                            BindChoice.GetComponent<BindMenu>().OnScreenActivated();
                            statsManager.CheckFirstLoadState = StatsManager.FirstLoadState.UnKnown;
                        }
                        else if (_firstLoadState ==  StatsManager.FirstLoadState.FirstLoad)
                        {
                            splashTimes[_currentSplash] = 8;
                            _timerExpired[_currentSplash] = false;
                        }
                        else
                        {
                            splashTimes[_currentSplash] = 1;
                            _timerExpired[_currentSplash] = false;
                        }
                        Countdown();
                    }

                    // Moves on only once the time is up and the stats have loaded.
                    if (_timerExpired[_currentSplash] && statsManager.HaveLoadedStats)
                    {
                        ShowNextMovie();
                    }
                }
            }
            else if (_timerExpired[_currentSplash] || (_inputManager.GetButtonDown(InputManager.Controls.UISelect) && !_disableInput) ||
                     _inputManager.GetButtonDown(InputManager.Controls.UICancel))
            {
                Debug.Log("splash name >> "+splashes[_currentSplash].name);
				// UISelect counts only while DisableInput is false, UICancel regardless; input
				// cannot cut short the first splash outside the End scene, the End movie before it
				// has been watched, or any splash on a first load, and in those cases only an
				// expired timer gets past.
				if (Application.loadedLevelName != "End" && _currentSplash == 0 && !_timerExpired[_currentSplash])
				{
					return;
				}
                else if (Application.loadedLevelName == "End" && !StatsManager.Instance.HasWatchedEndMovie && !_timerExpired[_currentSplash])
                {
                    return;
                }
				if (StatsManager.Instance.CheckFirstLoadState == StatsManager.FirstLoadState.FirstLoad && !_timerExpired[_currentSplash])
				{
					return;
				}
				
                GalmeviaAni galmeviaAni = splashes[_currentSplash].GetComponent<GalmeviaAni>();
                if (galmeviaAni != null)
                {
                    galmeviaAni.StopAnimation();
                }
                
                ShowNextMovie();
            }
        }
    }
    
    public void Start()
    {
        StartShowSplash();
    }

    
    void StartShowSplash()
    {

        if (Application.loadedLevelName == "End" && StatsManager.Instance.HasWatchedEndMovie)
        {
            SkipPrompt.SetPrompts(ButtonPrompts.PromptStates.Skip);
        }
        // The splash kind comes from its components: a ControllerNotification, a SaveNotification,
        // or anything else.
        ControllerNotification notification = splashes[_currentSplash].gameObject.GetComponent<ControllerNotification>();
        SaveNotification saveNotification = splashes[_currentSplash].gameObject.GetComponent<SaveNotification>();
        if (notification != null)
        {
            // With a controller connected the controller notice is skipped at once; ShowNextMovie
            // calls back into StartShowSplash for the following splash.
            if (InputManager.Instance.haveController())
            {
                Debug.Log("StartShowSplash haveController");
                ShowNextMovie();
                return;
            }
            else
            {
                Debug.Log("StartShowSplash NO haveController");
                splashes[_currentSplash].SetActiveRecursively(true);
            }

            _isSaveNotificationScreen = false;
            Countdown();
            FadeOutCountdown();
        }
        else if (saveNotification != null)
        {
            splashes[_currentSplash].SetActiveRecursively(true);
            saveNotification.StartSaveLoad();
            // The save screen gets no Countdown here; its duration is set in Update once the load
            // state is known.
            _isSaveNotificationScreen = true;
        }
        else
        {
            splashes[_currentSplash].SetActiveRecursively(true);
            GalmeviaAni galmeviaAni = splashes[_currentSplash].gameObject.GetComponent<GalmeviaAni>();
            
            if (galmeviaAni != null)
            {
                // The first Intro splash hides the fade overlay instead of fading in from it.
                if (Application.loadedLevelName == "Intro" && _currentSplash == 0)
                {
                    if (movieFade != null)
                    {
                        movieFade.HideFade();    
                    }
                }
                else
                {
                    FadeInMovie();    
                }
                SubtitleManager subtitleManager = splashes[_currentSplash].gameObject.GetComponent<SubtitleManager>();
                if (subtitleManager != null)
                {
                    subtitleManager.StartSubtitles();
                }
            }
                
            
            _isSaveNotificationScreen = false;
            Countdown();
            FadeOutCountdown();
        }
    }

    void HideDarkBg()
    {
        if (DarkBg != null)
        {
            DarkBg.SetActive(false);
        }
    }

    void ShowNextMovie()
    {
        splashes[_currentSplash].SetActiveRecursively(false);
        _currentSplash++;
        // The skip prompt appears on Intro from the third splash on a repeat load; _firstLoadState
        // is only refreshed while the save screen is showing.
        if (Application.loadedLevelName == "Intro" && SkipPrompt != null && _currentSplash >= 2 && _firstLoadState == StatsManager.FirstLoadState.RepeatLoad)
        {
            SkipPrompt.SetPrompts(ButtonPrompts.PromptStates.Skip);
        }
        if (_currentSplash < splashes.Length)
        {
            StartShowSplash();
            // Sign-in starts when the Intro moves to its second splash; FindObjectOfType returns
            // null if no MobileLeaderBoard exists, so one must already be loaded.
            if (_currentSplash == 1)
            {

                if (SceneManager.GetActiveScene().name == "Intro")
                {
                    FindObjectOfType<MobileLeaderBoard>().InitSocial();
                }
            }
        }
        else
        {
            // With nextScene empty nothing is loaded after the last splash.
            if (nextScene != string.Empty)
            {
                if (SkipPrompt != null)
                {
                    SkipPrompt.gameObject.SetActiveRecursively(false);
                }
                // _currentSplash now equals splashes.Length, so the last splash is at one less.
                GalmeviaAni galmeviaAni = splashes[_currentSplash-1].GetComponent<GalmeviaAni>();
                if (galmeviaAni != null)
                {
                    galmeviaAni.StopAnimation();
                }
                
                StartCoroutine(FTScreenManager.Instance.Pop(true, true));

                if (menuDeepLink != string.Empty)
                {
                    MenuMessage menuParams = new MenuMessage();
                    // A deep link of "Credits" opens the credits menu; any other non-empty value
                    // is passed as the level to open in the Play menu.
                    if (menuDeepLink == "Credits")
                    {
                        menuParams.NextLevel = null;
                        menuParams.NextMenuState = MainMenuManager.MenuStates.Credits;
                    }
                    else
                    {
                        menuParams.NextLevel = menuDeepLink;
                        menuParams.NextMenuState = MainMenuManager.MenuStates.Play;
                    }
                    FTCore.Instance.LoadScene("MainMenu",menuParams);
                }
                else
                {
                    FTCore.Instance.LoadScene(nextScene, null);
                }
                if (Camera.main != null)
                {
                    Camera.main.depth = 0;    
                }

            }
        }
    }

    void Countdown()
    {
        _splashChangeTime = Time.time + splashTimes[_currentSplash];
    }

    void FadeOutCountdown()
    {
        // Uses the same start time as Countdown, so the fade begins FADE_OUT_TIME (0.6 s) before
        // the splash changes.
        _splashFadeTime = Time.time + splashTimes[_currentSplash] - FADE_OUT_TIME;
    }
    void FadeOutMovie()
    {
        if (movieFade != null)
        {
            movieFade.FadeUp();
        }
    }
    void FadeInMovie()
    {
        if (movieFade != null)
        {
            movieFade.FadeDown();
        }
    }
    //Runs a checks to see if the current spash can be paused (i.e its a movie)
    public void PauseMovie( bool shouldPause)
    {
        // Only GalmeviaAni splashes pause. Other splashes keep counting down.
        GalmeviaAni galmeviaAni = splashes[_currentSplash].GetComponent<GalmeviaAni>();
        if (galmeviaAni != null)
        {
            if (shouldPause == true)
            {
                // Stores the time left minus XMB_MOVIE_PAUSE_OFFSET: with the change due at 20 and
                // a pause at 15 it keeps 4, and resuming at 30 moves the change to 34 and the fade
                // to 33.4.
                _pausedTime = _splashChangeTime - (Time.time + XMB_MOVIE_PAUSE_OFFSET);
            }
            else
            {
                _splashChangeTime = Time.time + _pausedTime;
                _splashFadeTime = _splashChangeTime - FADE_OUT_TIME;
            }

            SubtitleManager subtitleManager = splashes[_currentSplash].gameObject.GetComponent<SubtitleManager>();
            if (subtitleManager != null)
            {
                subtitleManager.PauseSubtitles(shouldPause);
            }


            galmeviaAni.PauseAnimation(shouldPause);
        }
    }
}
