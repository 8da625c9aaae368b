/*
 * Runs a 3D main menu by using iTween to move one camera object between menu item objects, zoom
 * into sections such as scores, settings and credits, and zoom into a globe for zone and level
 * picking. Two states drive it. MenuState names the current item or open section. MenuPlayState
 * says whether input goes to the top menu (Unselected), to zone or level picking, to an exit
 * prompt, or nowhere during a Transition. Update polls InputManager each frame and detects presses
 * by comparing each axis with the value saved at the end of the previous Update; camera moves hand
 * control back through tween oncomplete callbacks and short coroutines that set the next state.
 * Start can jump straight to credits or to a level from FTCore's menu defaults, and picking a
 * level fades the music and an info screen before loadLevel loads the scene named by the selected
 * dot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Timers;

public class MainMenuManager : MonoBehaviour 
{
	/// <summary>
	/// The first six values follow the order of MenuItems and MenuButtons (0 Play through 5
	/// Credits). Start casts a state to an index, arrivedAtItem casts the index back with
	/// NumToEnum, and Update's cancel check uses MenuState &lt;= Credits to mean one of those six.
	/// The In values mark an opened section, and ScoresInIn a second step inside the scores.
	/// Transition and TransitionJump block selection while the camera moves.
	/// </summary>
	public enum MenuStates
	{
		Play,
		Scores,
		Settings,
		Sos,
		Backers,
		Credits,
		ScoresIn,
		ScoresInIn,
		SettingsIn,
		CreditsIn,
		SosIn,
		BackersIn,
		Transition,
		TransitionJump
	}

	/// <summary>
	/// Unselected hands input to the top menu and its sections, and ZoneSelect and LevelSelect hand
	/// it to the globe. ExitMenu and Transition make Update ignore menu input.
	/// </summary>
	public enum MenuPlayStates
	{
		Transition,
		Unselected,	
		ZoneSelect,
		LevelSelect,
		ExitMenu
	}

	/// <summary>
	/// checkForDotInput only acts on Left, Right, Up and Down, so None and the diagonal values
	/// never match input.
	/// </summary>
	public enum DotDirections
	{
		None,
		Left,
		Right,
		Up,
		Down,
		LeftUp,
		LeftDown,
		RightUp,
		RightDown
	}
		
	/// <summary>
	/// Camera targets, indexed by _index and wrapped by changeToItem; the camera takes each item's
	/// x and y but uses its own zoom z. An empty array makes Start return before any setup.
	/// </summary>
	public GameObject[] MenuItems;             
	
	/// <summary>
	/// Starts as Transition so that a select press is ignored until the first arrivedAtItem sets
	/// the state from _index.
	/// </summary>
	private MenuStates _menuState = MenuStates.Transition;
	
	/// <summary>
	/// Camera z while travelling between items (zoomOutZ) and after settling on one (zoomInZ). The
	/// scores item, index 1, settles at zoomInZ minus 100, which is -700 with these defaults.
	/// </summary>
	public float zoomOutZ = -1200f;            
	public float zoomInZ = -600f;              
	
	/// <summary>
	/// zoomDownTime is the length of every zoom in or out; levelSelectZoom halves and doubles it,
	/// and the zoom coroutines wait it minus 0.2 s. moveAlongTime is the sideways move between
	/// items.
	/// </summary>
	public float zoomDownTime = 0.4f;
	public float moveAlongTime = 1.2f;
	

	public Vector3 CamStartPos;

	/// <summary>
	/// Camera z values: GlobeZoom1 when picking a zone, GlobeZoom2 when picking a level, and one
	/// SectionZoom value per section. x and y mostly come from the current camera or globe
	/// position.
	/// </summary>
	public int GlobeZoom1 = -400;
	public int GlobeZoom2 = -200;
	public int SectionZoomScores = -200;
	public int SectionZoomSettings = -200;
	public int SectionZoomCredits = -200;
	public int SectionZoomSos = -9000;
	public int SectionZoomBackers = -350;
	public GameObject Globe;
	
	/// <summary>
	/// Camera z for the selected-level zoom; moveInfo keeps levInfoScreen moving with the camera
	/// during that zoom.
	/// </summary>
	public int zoomLevelScreen;
	public GameObject levInfoScreen;
	public GameObject MenuCamGo;

	/// <summary>
	/// easeTypeZoomIn is also the ease used for each zoom back out.
	/// </summary>
	public iTween.EaseType easeTypeZoomOut = iTween.EaseType.spring;
	public iTween.EaseType easeTypeMoveAlong = iTween.EaseType.easeInOutQuad;
	public iTween.EaseType easeTypeZoomIn = iTween.EaseType.spring;

	public MenuStates MenuState
	{
		get
		{
			return _menuState;
		}
		set
		{
			_menuState = value;		
		}
	}
	
	/// <summary>
	/// Starts Unselected so the top menu takes input from the first frame.
	/// </summary>
	private MenuPlayStates _menuPlayState = MenuPlayStates.Unselected;
	public MenuPlayStates MenuPlayState
	{
		get
		{
			return _menuPlayState;
		}
		set
		{
			_menuPlayState = value;		
		}
	}
	
	/// <summary>
	/// Looked up by name in Start in MenuStates order, so _index selects both the button and the
	/// item.
	/// </summary>
	private StandardButton[] MenuButtons;
    /// <summary>
    /// Set in Awake; Instance returns whichever MainMenuManager ran Awake last.
    /// </summary>
    private static MainMenuManager _instance = null;
	private GlobeManager _globeManager;
    /// <summary>
    /// Delay before the zoom onto an item after a normal move; jumps from a button click or from
    /// menu defaults use 0.3 s instead.
    /// </summary>
    public float zoomDownDelay;
    /// <summary>
    /// Clip pools; AudioPlayRandom picks one clip per call and skips an empty pool.
    /// </summary>
    public AudioClip[] AudioTransition;
    public AudioClip[] AudioWorldScroll;
    public AudioClip[] AudioLevelScroll;
    public AudioClip AudioZoomIn;
    public AudioClip AudioZoomOut;
    public AudioClip AudioUIBack;
    public AudioClip AudioUISelected;
    public AudioClip AudioUILevelSelected;
    public GameObject AudioManager;
	private InputManager _inputManager;
	public HighScoresManager highScoresManager;
	public CreditsManager creditsManager;
	public SettingsPage settingsPage;
	public ButtonPrompts buttonPrompts;
	public GameObject CompletedStars;

    public static MainMenuManager Instance { get { return _instance; } }

	public ExitGameMenu ExitMenu;
	
	public AudioSource AudioEffectSource;
	public AudioSource MusicSource;
	public HighScoresManager scoresPage;
	public GameObject menuHolder;

	public StandardButton backButton;


	/// <summary>
	/// Axis values from the end of the last Update. A press counts only when the value crosses zero
	/// against this, so holding a direction fires once. A frame that returns early from Update
	/// leaves these at their older values.
	/// </summary>
	private float lastAxisH;
	private float lastAxisV;
	private float lastAxisHPad;
	private float lastAxisVPad;
	
	/// <summary>
	/// Extra tween delay for ZoomInOnZone. It is 0.4 only during the call made in
	/// JumpToLevelRoutine and zero otherwise.
	/// </summary>
	private float _zoneZoomDelay;
	
	/// <summary>
	/// Zone and level parsed by JumpToSelectedLevel. _shouldJump makes the next zoomIn run
	/// JumpToLevelRoutine instead of the normal zoom.
	/// </summary>
	private int _jumpZoneIndex;
	private int _jumpLevelIndex;
	private bool _shouldJump;

	/// <summary>
	/// Jump flags are set by a menu button click or by menu defaults. They are read once the camera
	/// arrives, by zoomIn and arrivedAtItem, which clear the flag they act on.
	/// </summary>
	private bool _jumpIntoCreditsStraight;
	private bool _jumpIntoCredits;
	private bool _jumpIntoPlay;
	private bool _jumpIntoScores;
	private bool _jumpIntoSettings;
	private bool _jumpIntoSos;
	private bool _jumpIntoBackers;
	/// <summary>
	/// Delay for the credits zoom tween. GoToCredits copies it into the tween parameters when
	/// called, so zoomIn can reset it straight afterwards.
	/// </summary>
	private float _creditsDelay;

	/// <summary>
	/// Set by the on-screen back button's listener and read by the next Update that reaches a back
	/// check.
	/// </summary>
	private bool _backButtonDown;
	/// <summary>
	/// Set by a menu button click; the next Update does nothing but clear it.
	/// </summary>
	private bool _navButtonDown;

	/// <summary>
	/// Start hides the buttons and the first arrivedAtItem shows them. JumpToLevelRoutine clears
	/// this flag so the buttons stay hidden on the globe.
	/// </summary>
	private bool _firstArrival = true;

	private int _index;

	/// <summary>
	/// Volumes and disaster patches are applied once, on the first Update after stats have loaded.
	/// </summary>
	private bool _statsApplied;

	/// <summary>
	/// The globe pause blocks zone steps for 0.2 s and level steps for 0.1 s after each step. The
	/// nav pause blocks item changes for 0.5 s. Update lifts each pause once its end time has
	/// passed.
	/// </summary>
	private bool _globeScrollPause;
	private float _globeScrollPauseTime;
	private bool _navScrollPause;
	private float _navScrollPauseTime;

	/// <summary>
	/// One pair of tables per zone, indexed [level, option]: 8 levels with two direction options
	/// each. A Next entry lists the pad directions that step to the next level dot, a Prev entry
	/// the directions that step back, and None leaves an option empty.
	/// </summary>
	private DotDirections[,] _zone1DotNext;
	private DotDirections[,] _zone1DotPrev;
	private DotDirections[,] _zone2DotNext;
	private DotDirections[,] _zone2DotPrev;
	private DotDirections[,] _zone3DotNext;
	private DotDirections[,] _zone3DotPrev;
	private DotDirections[,] _zone4DotNext;
	private DotDirections[,] _zone4DotPrev;

	private MobileLeaderBoard _mobileLeaderboard;

	/// <summary>
	/// Builds the dot-direction tables, which Update needs once level selection starts.
	/// </summary>
	void Awake()
    {
		_instance = this;
	
		// FTCore.Instance is dereferenced here, so it must exist before this Awake runs.
		_inputManager = FTCore.Instance.InputManager;
		
		_zone1DotNext = new DotDirections[8, 2];
		_zone1DotPrev = new DotDirections[8, 2];
		_zone2DotNext = new DotDirections[8, 2];
		_zone2DotPrev = new DotDirections[8, 2];
		_zone3DotNext = new DotDirections[8, 2];
		_zone3DotPrev = new DotDirections[8, 2];
		_zone4DotNext = new DotDirections[8, 2];
		_zone4DotPrev = new DotDirections[8, 2];

		// Example for zone index 0: level 0 goes forward only with Right and back only with Left,
		// while level 1 goes forward with Down or Right.
		_zone1DotNext[0, 0] = DotDirections.Right; _zone1DotNext[0, 1] = DotDirections.None;
		_zone1DotPrev[0, 0] = DotDirections.Left;  _zone1DotPrev[0, 1] = DotDirections.None;
		_zone1DotNext[1, 0] = DotDirections.Down;  _zone1DotNext[1, 1] = DotDirections.Right;
		_zone1DotPrev[1, 0] = DotDirections.Left;  _zone1DotPrev[1, 1] = DotDirections.None;
		_zone1DotNext[2, 0] = DotDirections.Down;  _zone1DotNext[2, 1] = DotDirections.Left;
		_zone1DotPrev[2, 0] = DotDirections.Up;    _zone1DotPrev[2, 1] = DotDirections.Right;
		_zone1DotNext[3, 0] = DotDirections.Down;  _zone1DotNext[3, 1] = DotDirections.Left;
		_zone1DotPrev[3, 0] = DotDirections.Up;    _zone1DotPrev[3, 1] = DotDirections.Right;
		_zone1DotNext[4, 0] = DotDirections.Left;  _zone1DotNext[4, 1] = DotDirections.None;
		_zone1DotPrev[4, 0] = DotDirections.Right; _zone1DotPrev[4, 1] = DotDirections.Up;
		_zone1DotNext[5, 0] = DotDirections.Up;    _zone1DotNext[5, 1] = DotDirections.Left;
		_zone1DotPrev[5, 0] = DotDirections.Down;  _zone1DotPrev[5, 1] = DotDirections.Right;
		_zone1DotNext[6, 0] = DotDirections.Up;    _zone1DotNext[6, 1] = DotDirections.Right;
		_zone1DotPrev[6, 0] = DotDirections.Down;  _zone1DotPrev[6, 1] = DotDirections.None;
		_zone1DotNext[7, 0] = DotDirections.Right; _zone1DotNext[7, 1] = DotDirections.None;
		_zone1DotPrev[7, 0] = DotDirections.Left;  _zone1DotPrev[7, 1] = DotDirections.Down;

		// zone 2
		
		_zone2DotNext[0, 0] = DotDirections.Up;    _zone2DotNext[0, 1] = DotDirections.Left;
		_zone2DotPrev[0, 0] = DotDirections.Down;  _zone2DotPrev[0, 1] = DotDirections.Right;
		_zone2DotNext[1, 0] = DotDirections.Left;  _zone2DotNext[1, 1] = DotDirections.Down;
		_zone2DotPrev[1, 0] = DotDirections.Right; _zone2DotPrev[1, 1] = DotDirections.None;
		_zone2DotNext[2, 0] = DotDirections.Down;  _zone2DotNext[2, 1] = DotDirections.None;
		_zone2DotPrev[2, 0] = DotDirections.Up;    _zone2DotPrev[2, 1] = DotDirections.Right;
		_zone2DotNext[3, 0] = DotDirections.Right; _zone2DotNext[3, 1] = DotDirections.Down;
		_zone2DotPrev[3, 0] = DotDirections.Left;  _zone2DotPrev[3, 1] = DotDirections.Up;
		_zone2DotNext[4, 0] = DotDirections.Right; _zone2DotNext[4, 1] = DotDirections.Down;
		_zone2DotPrev[4, 0] = DotDirections.Left;  _zone2DotPrev[4, 1] = DotDirections.None;
		_zone2DotNext[5, 0] = DotDirections.Left;  _zone2DotNext[5, 1] = DotDirections.Down;
		_zone2DotPrev[5, 0] = DotDirections.Up;  _zone2DotPrev[5, 1] = DotDirections.None;
		_zone2DotNext[6, 0] = DotDirections.Left;  _zone2DotNext[6, 1] = DotDirections.None;
		_zone2DotPrev[6, 0] = DotDirections.Right; _zone2DotPrev[6, 1] = DotDirections.Up;
		_zone2DotNext[7, 0] = DotDirections.Up;	   _zone2DotNext[7, 1] = DotDirections.Left;
		_zone2DotPrev[7, 0] = DotDirections.Right; _zone2DotPrev[7, 1] = DotDirections.Down;

		// zone 3
		
		_zone3DotNext[0, 0] = DotDirections.Right;	_zone3DotNext[0, 1] = DotDirections.Down;
		_zone3DotPrev[0, 0] = DotDirections.Left;	_zone3DotPrev[0, 1] = DotDirections.None;
		_zone3DotNext[1, 0] = DotDirections.Right;	_zone3DotNext[1, 1] = DotDirections.Down;
		_zone3DotPrev[1, 0] = DotDirections.Left;	_zone3DotPrev[1, 1] = DotDirections.Up;
		_zone3DotNext[2, 0] = DotDirections.Left;	_zone3DotNext[2, 1] = DotDirections.Down;
		_zone3DotPrev[2, 0] = DotDirections.Up;		_zone3DotPrev[2, 1] = DotDirections.None;
		_zone3DotNext[3, 0] = DotDirections.Left;	_zone3DotNext[3, 1] = DotDirections.Down;
		_zone3DotPrev[3, 0] = DotDirections.Right;	_zone3DotPrev[3, 1] = DotDirections.Up;
		_zone3DotNext[4, 0] = DotDirections.Left;	_zone3DotNext[4, 1] = DotDirections.Up;
		_zone3DotPrev[4, 0] = DotDirections.Right;	_zone3DotPrev[4, 1] = DotDirections.None;
		_zone3DotNext[5, 0] = DotDirections.Left; 	_zone3DotNext[5, 1] = DotDirections.Up;
		_zone3DotPrev[5, 0] = DotDirections.Right; 	_zone3DotPrev[5, 1] = DotDirections.Down;
		_zone3DotNext[6, 0] = DotDirections.Left;	_zone3DotNext[6, 1] = DotDirections.Up;
		_zone3DotPrev[6, 0] = DotDirections.Right;	_zone3DotPrev[6, 1] = DotDirections.Down;
		_zone3DotNext[7, 0] = DotDirections.Right;	_zone3DotNext[7, 1] = DotDirections.None;
		_zone3DotPrev[7, 0] = DotDirections.Left;	_zone3DotPrev[7, 1] = DotDirections.Down;
		
		// zone 4

		_zone4DotNext[0, 0] = DotDirections.Right;	_zone4DotNext[0, 1] = DotDirections.Down;
		_zone4DotPrev[0, 0] = DotDirections.Left;	_zone4DotPrev[0, 1] = DotDirections.None;
		_zone4DotNext[1, 0] = DotDirections.Left;	_zone4DotNext[1, 1] = DotDirections.Down;
		_zone4DotPrev[1, 0] = DotDirections.Up;		_zone4DotPrev[1, 1] = DotDirections.None;
		_zone4DotNext[2, 0] = DotDirections.Left;	_zone4DotNext[2, 1] = DotDirections.Down;
		_zone4DotPrev[2, 0] = DotDirections.Right;	_zone4DotPrev[2, 1] = DotDirections.Up;
		_zone4DotNext[3, 0] = DotDirections.Left;	_zone4DotNext[3, 1] = DotDirections.Up;
		_zone4DotPrev[3, 0] = DotDirections.Right;	_zone4DotPrev[3, 1] = DotDirections.None;
		_zone4DotNext[4, 0] = DotDirections.Left; 	_zone4DotNext[4, 1] = DotDirections.Up;
		_zone4DotPrev[4, 0] = DotDirections.Right; 	_zone4DotPrev[4, 1] = DotDirections.Down;
		_zone4DotNext[5, 0] = DotDirections.Left;	_zone4DotNext[5, 1] = DotDirections.Up;
		_zone4DotPrev[5, 0] = DotDirections.Right;	_zone4DotPrev[5, 1] = DotDirections.Down;
		_zone4DotNext[6, 0] = DotDirections.Right;	_zone4DotNext[6, 1] = DotDirections.Up;
		_zone4DotPrev[6, 0] = DotDirections.Left;	_zone4DotPrev[6, 1] = DotDirections.Down;
		_zone4DotNext[7, 0] = DotDirections.Right;	_zone4DotNext[7, 1] = DotDirections.Up;
		_zone4DotPrev[7, 0] = DotDirections.Left;	_zone4DotPrev[7, 1] = DotDirections.Down;

		if (StatsManager.Instance.HasCompletedGame())
		{
			StatsManager.Instance.HasWatchedEndMovie = true; // so don't play end movie
		}
	}
		
	void Start () 
	{
        // With no menu items nothing below runs, so the buttons, globe manager and camera
        // placement stay unset.
        if (MenuItems.Length == 0) return;
		
		// The index order must match MenuStates and MenuItems. If an object name is missing,
		// GameObject.Find returns null and the GetComponent call throws.
		MenuButtons = new StandardButton[6];
		MenuButtons[0] = GameObject.Find("PlayBtn").GetComponent<StandardButton>();
		MenuButtons[1] = GameObject.Find("ScoresBtn").GetComponent<StandardButton>();
		MenuButtons[2] = GameObject.Find("SettingsBtn").GetComponent<StandardButton>();
		MenuButtons[3] = GameObject.Find("SharkBtn").GetComponent<StandardButton>();
		MenuButtons[4] = GameObject.Find("BackersBtn").GetComponent<StandardButton>();
		MenuButtons[5] = GameObject.Find("CreditsBtn").GetComponent<StandardButton>();

		// Each click goes to NavButtonDown with the clicked button.
		foreach (var btn in MenuButtons)
		{
			btn.onClick.RemoveListener(() => NavButtonDown(btn));
			btn.onClick.AddListener(() => NavButtonDown(btn));
		}

		// The buttons stay hidden until the first arrival at an item.
		fadeOutMenu();

		_globeManager = Globe.GetComponent<GlobeManager>();
		_jumpIntoCredits = false;

        // Menu defaults choose the starting item and may ask for a jump to credits or to a level.
        MenuMessage message = FTCore.Instance.MenuDefaults;
        if (message != null)
        {			
			_menuState = message.NextMenuState;
			// Uses the MenuStates order as the item index; for example, Settings gives 2.
			_index = (int)_menuState;
			
			Debug.Log("NextMenuState = " + _menuState);
			
			// Credits starts as a jump, and _jumpIntoCredits makes arrivedAtItem open the credits
			// once the camera settles. The changeToItem call at the end of Start then runs again
			// with _index 5.
			if (_menuState == MenuStates.Credits)
			{
				_menuState = MenuStates.TransitionJump;
				_jumpIntoCredits = true;
				changeToItem(5, false);				
			}
			else
			{
				// A level name sets _shouldJump, so the changeToItem at the end of Start leads
				// zoomIn into JumpToLevelRoutine.
				string nextLevel = message.NextLevel;
				if (nextLevel != null)
				{
					JumpToSelectedLevel(nextLevel);
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.SelectBack);
					
					// show back button					
					ShowBackButton();
				}
				else
				{
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Select);
					
					// hide back button
					ShowBackButton(false);
				}
			}
        }
		else
		{
			// Without defaults the menu starts on item 0.
			_index = 0;
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Select);
			
			// hide back button
			ShowBackButton(false);
        }

		// The camera is first placed over the starting item at travel height, so the move in
		// changeToItem covers no sideways distance and only the zoom in shows.
		Vector3 itemPos = MenuItems[_index].transform.position;
		itemPos.z = zoomOutZ;
		
		MenuCamGo.transform.position = itemPos;
		changeToItem(_index, true);

		// ShowScores uses this for its sign-in check.
		_mobileLeaderboard = GameObject.FindObjectOfType<MobileLeaderBoard>();
	}
    
	/// <summary>
	/// Reads the first character as a 1-based zone digit and the third as a level digit used as is.
	/// A name starting with '3' whose third character is '4' gives zone index 2 and level index 4.
	/// A non-digit throws FormatException, and a name shorter than three characters throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	void JumpToSelectedLevel(string levelName)
	{
		MenuPlayState = MenuPlayStates.LevelSelect;

		_jumpZoneIndex = Convert.ToInt16( levelName.Substring(0, 1) ) - 1;
		_jumpLevelIndex = Convert.ToInt16( levelName.Substring(2, 1) );

		_shouldJump = true;		
	}

	/// <summary>
	/// The else-if chains allow one action per frame, and earlier branches win. On the top menu,
	/// pad movement is checked before back, back before cancel, and cancel before select.
	/// </summary>
	void Update()	
	{
		if (_navButtonDown)
		{
			_navButtonDown = false;
			return;
		}

		// Lifts each scroll pause once its end time has passed.
		if (_globeScrollPause && Time.time > _globeScrollPauseTime)
		{
			_globeScrollPause = false;
		}
		if (_navScrollPause && Time.time > _navScrollPauseTime)
		{
			_navScrollPause = false;
		}
		
		// Stats may finish loading after Start, so their volumes and globe patches are applied on
		// the first frame they are ready.
		if (StatsManager.Instance.HaveLoadedStats && !_statsApplied)
		{
			SetMenuMusicVol(StatsManager.Instance.MusicLevel);
			SetMenuFxVol(StatsManager.Instance.SfxLevel);
			_globeManager.checkDisasterPatches();
            _statsApplied = true;
        }

        // While the exit prompt is up, nothing here reacts to input.
        if (MenuPlayState == MenuPlayStates.ExitMenu)
        {
            // do nowt
        }
		else if (MenuPlayState == MenuPlayStates.Unselected)
		{
			// CONTROLS 

			if (MenuState == MenuStates.TransitionJump)
			{
				// A click-started jump ignores input until arrivedAtItem or a section's tween
				// callback replaces TransitionJump.
				return;
			}
			// In the scores, up and down step the highlight through the rows, right and left jump a zone. Up is a
			// negative pad value, as in checkForDotInput, and UIVertical has the opposite sign to the pad.
			else if (MenuState == MenuStates.ScoresIn && ((_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) < 0 && lastAxisVPad >= 0) ||
					 (_inputManager.GetAxis(InputManager.Controls.UIVertical) > 0 && lastAxisV <= 0)))
			{
				scoresPage.prevScore();
			}
			else if (MenuState == MenuStates.ScoresIn && ((_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) > 0 && lastAxisVPad <= 0) ||
					 (_inputManager.GetAxis(InputManager.Controls.UIVertical) < 0 && lastAxisV >= 0)))
			{
				scoresPage.nextScore();
			}
			else if (MenuState == MenuStates.ScoresIn && ((_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) > 0 && lastAxisHPad <= 0) ||
					 (_inputManager.GetAxis(InputManager.Controls.UIHorizontal) > 0 && lastAxisH <= 0)))
			{
				scoresPage.jumpContinents(1);
			}
			else if (MenuState == MenuStates.ScoresIn && ((_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) < 0 && lastAxisHPad >= 0) ||
					 (_inputManager.GetAxis(InputManager.Controls.UIHorizontal) < 0 && lastAxisH >= 0)))
			{
				scoresPage.jumpContinents(-1);
			}
			else if (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) > 0)
			{
				// Only a fresh push moves. Holding the pad still takes this branch every frame, so
				// back, cancel and select are not read until the pad is released.
				if (lastAxisHPad <= 0)
				{
					// Inside an opened section the pad does not change items.
					if (MenuState != MenuStates.ScoresIn && MenuState != MenuStates.SosIn && MenuState != MenuStates.BackersIn &&
						MenuState != MenuStates.CreditsIn && MenuState != MenuStates.SettingsIn)
					{
						nextItem();
					}
				}
			}

			else if (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) < 0)
			{
				if (lastAxisHPad >= 0)
				{
					if (MenuState != MenuStates.ScoresIn && MenuState != MenuStates.SosIn && MenuState != MenuStates.BackersIn &&
						MenuState != MenuStates.CreditsIn && MenuState != MenuStates.SettingsIn)
					{
						prevItem();
					}
				}
			}

			else if (_backButtonDown)
            {
				// back out of high scores section INTO high scores (to get rid of high score '*' highlight)
                if (MenuState == MenuStates.ScoresInIn)
                {
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.GlobalBack);
                    MenuState = MenuStates.ScoresIn;
					AudioPlaySingle(AudioZoomOut);
					AudioPlaySingle(AudioUIBack);
                }
				// back from a section
				else if (MenuState == MenuStates.ScoresIn || 
					MenuState == MenuStates.SettingsIn || 
					MenuState == MenuStates.CreditsIn ||
					MenuState == MenuStates.SosIn ||
					MenuState == MenuStates.BackersIn)
				{
					// Each section's In state falls back to its item state before ZoomOutOfSection
					// runs. ZoomOutOfSection relies on seeing Credits to hide the completion
					// stars.
					switch (MenuState)
					{
					case MenuStates.ScoresIn: 
						scoresPage.hideHighlight();
						MenuState = MenuStates.Scores;
						break;
					case MenuStates.SettingsIn: 
						settingsPage.hideSettings();
						MenuState = MenuStates.Settings;
						break;
					case MenuStates.CreditsIn: 
						MenuState = MenuStates.Credits;
						break;
					case MenuStates.SosIn: 
						MenuState = MenuStates.Sos;
						break;
					case MenuStates.BackersIn: 
						MenuState = MenuStates.Backers;
						break;
					default: break;
					}
					
					AudioPlaySingle(AudioZoomOut);
					AudioPlaySingle(AudioUIBack);
					ZoomOutOfSection();
					fadeInMenu();
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Select);

					// hide back button
					ShowBackButton(false);
				}

				// Cleared whether or not a back state matched, so a press in another state is
				// dropped.
				_backButtonDown = false;
            }
			// cancel at the top of the menu asks to quit (the QUIT prompt of the Select prompts)
			else if (_inputManager.GetButtonDown(InputManager.Controls.UICancel) && MenuState <= MenuStates.Credits)
			{
				ExitGameRequest();
			}
			
			// CONFIRM PRESSED

			else if (_inputManager.GetButtonDown(InputManager.Controls.UISelect))
			{				
				// Select is ignored while a move is in progress.
				if (MenuState == MenuStates.Transition || MenuState == MenuStates.TransitionJump)
				{
					return;
				}
				
				switch (MenuState)
				{
				// from globe section to level select
				case MenuStates.Play: 
					Debug.Log("play");
					// _index equals the MenuState value here because arrivedAtItem derived the
					// state from it.
					MenuButtons[_index].Pressed();
					fadeOutMenu();
                    AudioPlaySingle(AudioZoomIn);
                    // MenuState stays Play. ZoomInOnGlobe sets MenuPlayState to Transition and
                    // then to ZoneSelect, which hands input to the globe branch.
                    ZoomInOnGlobe();

					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.SelectBack);
					break;				

				// will always end up with a section INTO section opened
				case MenuStates.Scores: 
					Debug.Log("scores");
					MenuButtons[_index].Pressed();
					fadeOutMenu();
					AudioPlaySingle(AudioZoomIn);
					GoToScores();
					// Set now, and set again by ShowScores when the zoom ends.
					MenuState = MenuStates.ScoresIn;
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.GlobalBack);
					break;
				case MenuStates.ScoresIn: 
					Debug.Log("scoresin");
					// A second select shows the scores directly, with no camera move.
					ShowScores();
					MenuState = MenuStates.ScoresInIn;
					break;

				case MenuStates.Settings: 
					MenuButtons[_index].Pressed();
					fadeOutMenu();
					AudioPlaySingle(AudioZoomIn);
					GoToSettings();					
					MenuState = MenuStates.SettingsIn;
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
					break;				
				case MenuStates.Credits: 
                    MenuButtons[_index].Pressed();
					fadeOutMenu();
					AudioPlaySingle(AudioZoomIn);
					GoToCredits();					
					MenuState = MenuStates.CreditsIn;
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
					break;
				case MenuStates.Sos: 
					fadeOutMenu();
					AudioPlaySingle(AudioZoomIn);
					MenuState = MenuStates.SosIn;
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
					_jumpIntoSos = false;
					GoToSos();
					break;
				case MenuStates.SosIn:
					// Casts a ray from the mouse position through the main camera up to 10000
					// units. Only a collider with the name checked below opens an external web
					// page, whatever input gave the select.
					Ray ray = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
					if (Physics.Raycast(ray, out hit, 10000f)) 
					{
						if (hit.collider.name == "Pangea") 
						{
							Application.OpenURL("https://www.pangeaseed.foundation/donate/");
						}
					}
					break;
				case MenuStates.Backers: 
					fadeOutMenu();
					AudioPlaySingle(AudioZoomIn);
					MenuState = MenuStates.BackersIn;
					buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
					_jumpIntoBackers = false;
					GoToBackers();
					break;

				// Reached for ScoresInIn, SettingsIn, CreditsIn and BackersIn, which have no
				// select action.
				default: 
					Debug.LogError("Have undefined section selection");
					break;
				}
			}

		}
		else
		{
			// Globe input waits until a zoom coroutine sets ZoneSelect or LevelSelect.
			if (MenuPlayState == MenuPlayStates.Transition)
			{
				return;
			}

			if (MenuPlayState == MenuPlayStates.ZoneSelect)
			{
				if (_inputManager.GetButtonDown(InputManager.Controls.UISelect))
				{
					// Back is taken only when select is down in the same frame that the back flag
					// is set.
					if (_backButtonDown)
					{
						ZoomOutOfGlobe();
						_globeManager.zoomedOut();
						fadeInMenu();						
						buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Select);
						AudioPlaySingle(AudioZoomOut);
						AudioPlaySingle(AudioUIBack);
					}
					else
					{
						// StatsManager.Zone is the highest zone index that can be entered; select
						// does nothing on a zone above it.
						int unlockedZoneIndex = StatsManager.Instance.Zone;
						if (_globeManager.ZoneIndex <= unlockedZoneIndex)
						{
					        AudioPlaySingle(AudioZoomIn);
					        AudioPlaySingle(AudioUISelected);
							ZoomInOnZone(true);
                            MenuPlayState = MenuPlayStates.Transition;
						}
					}
				}

				else if ((_inputManager.GetAxis(InputManager.Controls.UIHorizontal) > 0 && lastAxisH <= 0) ||
						 (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) > 0 && lastAxisHPad <= 0))
				{
					// A throttled press returns before the axis values are saved. If the direction
					// is still held when the pause ends, it fires then.
					if (_globeScrollPause) return;

					AudioPlayRandom(AudioWorldScroll);
					// Right input steps with prevZone here, and left input uses nextZone below.
					_globeManager.prevZone();
					_globeScrollPauseTime = FTCore.Instance.Time + 0.2f;
					_globeScrollPause = true;
				}
				
				
				else if ((_inputManager.GetAxis(InputManager.Controls.UIHorizontal) < 0 && lastAxisH >= 0) ||
						 (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) < 0 && lastAxisHPad >= 0))
				{
					if (_globeScrollPause) return;

					AudioPlayRandom(AudioWorldScroll);
					_globeManager.nextZone();
					_globeScrollPauseTime = FTCore.Instance.Time + 0.2f;
					_globeScrollPause = true;
				}
			}

			else 			
			{
				// LEVEL SELECTED
				if (_inputManager.GetButtonDown(InputManager.Controls.UISelect))
				{
					if (_backButtonDown)
					{
						ZoomOutOfZone();
						AudioPlaySingle(AudioZoomOut);
						AudioPlaySingle(AudioUIBack);
						_backButtonDown = false;
					}
					else
					{
						// Transition stops all further globe input while the level loads.
						MenuPlayState = MenuPlayStates.Transition;
                        AudioPlaySingle(AudioZoomIn);
                        AudioPlaySingle(AudioUILevelSelected);
						// The info-screen fade started here ends by calling loadLevel, which
						// leaves the menu.
						levelSelectZoom();
						FadeOutBgMusic();
						_globeManager.selectLevel();

						buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.None);
					}
				}
				
				else
				{
					// Dot moves wait out the 0.1 s pause after the last step.
					if (_globeScrollPause) return;
				
					DotDirections goNextDotPosition1 = DotDirections.None;
					DotDirections goNextDotPosition2 = DotDirections.None;
					DotDirections goPrevDotPosition1 = DotDirections.None;
					DotDirections goPrevDotPosition2 = DotDirections.None;
					
					// Looks up both forward and both back options for the current dot. A zone
					// index outside 0 to 3 leaves all four at None, so no move happens.
					switch(_globeManager.ZoneIndex)
					{
						case 0:
							goNextDotPosition1 = _zone1DotNext[_globeManager.LevelIndex, 0];
							goNextDotPosition2 = _zone1DotNext[_globeManager.LevelIndex, 1];
							goPrevDotPosition1 = _zone1DotPrev[_globeManager.LevelIndex, 0];
							goPrevDotPosition2 = _zone1DotPrev[_globeManager.LevelIndex, 1];
							break;
						case 1:
							goNextDotPosition1 = _zone2DotNext[_globeManager.LevelIndex, 0];
							goNextDotPosition2 = _zone2DotNext[_globeManager.LevelIndex, 1];
							goPrevDotPosition1 = _zone2DotPrev[_globeManager.LevelIndex, 0];
							goPrevDotPosition2 = _zone2DotPrev[_globeManager.LevelIndex, 1];
							break;
						case 2:
							goNextDotPosition1 = _zone3DotNext[_globeManager.LevelIndex, 0];
							goNextDotPosition2 = _zone3DotNext[_globeManager.LevelIndex, 1];
							goPrevDotPosition1 = _zone3DotPrev[_globeManager.LevelIndex, 0];
							goPrevDotPosition2 = _zone3DotPrev[_globeManager.LevelIndex, 1];
							break;
						case 3:
							goNextDotPosition1 = _zone4DotNext[_globeManager.LevelIndex, 0];
							goNextDotPosition2 = _zone4DotNext[_globeManager.LevelIndex, 1];
							goPrevDotPosition1 = _zone4DotPrev[_globeManager.LevelIndex, 0];
							goPrevDotPosition2 = _zone4DotPrev[_globeManager.LevelIndex, 1];
							break;
						default: 
							break;
					}
					
					bool goNextFlag = false;
					bool goPrevFlag = false;

					// Forward is tested first, so a direction in both lists steps forward.
					// Example: zone index 0, level 2 has Next Down and Left and Prev Up and Right,
					// so a fresh pad push down calls nextLevel.
					goNextFlag = checkForDotInput(goNextDotPosition1);
					if (!goNextFlag)
						goNextFlag = checkForDotInput(goNextDotPosition2);

					if (!goNextFlag)
					{
						goPrevFlag = checkForDotInput(goPrevDotPosition1);
						if (!goPrevFlag)
							goPrevFlag = checkForDotInput(goPrevDotPosition2);
					}
					
					
					if (goNextFlag)
					{
						AudioPlayRandom(AudioLevelScroll);
						_globeManager.nextLevel();					
					}
					else if (goPrevFlag)
					{
						AudioPlayRandom(AudioLevelScroll);
						_globeManager.prevLevel();
					}
					
					if (goNextFlag || goPrevFlag)
					{
						_globeScrollPauseTime = FTCore.Instance.Time + 0.1f;
						_globeScrollPause = true;
					}
				}
			}
		}

        // Saved last, so the next frame's edge tests compare against this frame.
        lastAxisH = _inputManager.GetAxis(InputManager.Controls.UIHorizontal);
        lastAxisV = _inputManager.GetAxis(InputManager.Controls.UIVertical);
		lastAxisHPad = _inputManager.GetAxis(InputManager.Controls.UIHorizontalPad);
        lastAxisVPad = _inputManager.GetAxis(InputManager.Controls.UIVerticalPad);
	}

	/// <summary>
	/// Reports a fresh pad push in the given direction: the pad axis must be past zero now and on
	/// the other side of zero, or at zero, last frame. Up is a negative vertical pad value and Down
	/// a positive one. Only the pad axes are read, and all other direction values give false.
	/// </summary>
	bool checkForDotInput(DotDirections dotDirOption)
	{
		bool retFlag = false;
		
		switch (dotDirOption)
		{
		case DotDirections.Right:
			if (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) > 0 && 
			    lastAxisHPad <= 0)
			{
				retFlag = true;
			}
			break;

		case DotDirections.Left:
			if (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad) < 0 && 
			    lastAxisHPad >= 0)
			{
				retFlag = true;
			}
			break;

		case DotDirections.Up:
			if (_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) < 0 && 
			    lastAxisVPad >= 0)
			{
				retFlag = true;
			}
			break;

		case DotDirections.Down:
			if (_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) > 0 && 
			    lastAxisVPad <= 0)
			{
				retFlag = true;
			}
			break;

		default: break;
		}
		
		return retFlag;
	}

	/// <summary>
	/// Hides the menu by deactivating the six button objects.
	/// </summary>
	public void fadeOutMenu()
	{
		foreach(StandardButton b in MenuButtons)
		{
			b.gameObject.SetActive(false);
		}
	}

	public void fadeInMenu()
	{
		foreach(StandardButton b in MenuButtons)
		{
			b.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ignored while the 0.5 s nav pause runs; moving past the last item wraps in changeToItem.
	/// </summary>
	public void nextItem()
	{
		if (!_navScrollPause)
		{
			changeToItem(_index + 1, true);
			_navScrollPauseTime = Time.time + 0.5f;
			_navScrollPause = true;
		}
	}

	public void prevItem()
	{
		if (!_navScrollPause)
		{
			changeToItem(_index - 1, true);
			_navScrollPauseTime = Time.time + 0.5f;
			_navScrollPause = true;
		}
	}

	/// <summary>
	/// A swipe sets Transition; a click passes false because NavButtonDown has already set
	/// TransitionJump. The old button is deselected before _index changes. The index then wraps, so
	/// with six items -1 becomes 5 and 6 becomes 0.
	/// </summary>
	private void changeToItem(int itemIndex, bool isSwipe = true)
	{
		// set play state & fade out menu if we're swiping the buttons
		if (isSwipe)
		{			
			MenuState = MenuStates.Transition;
		}

		MenuPlayState = MenuPlayStates.Unselected;
		
		deSelectButton(_index);

		_index = itemIndex;
		if (_index < 0)
			_index = MenuItems.Length - 1;	
		if (_index > MenuItems.Length - 1)
			_index = 0;
		
		// moveAlong also starts the zoom, which ends in arrivedAtItem.
		moveAlong();
		AudioPlayRandom(AudioTransition);
	}
	
	/// <summary>
	/// Tweens the camera to the item at travel height and calls zoomIn at once; the zoom tween has
	/// its own delay rather than waiting on this one.
	/// </summary>
	private void moveAlong()
	{
		Vector3 itemPos = MenuItems[_index].transform.position;
		itemPos.z = zoomOutZ;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeMoveAlong);
		zParams.Add("time", moveAlongTime);
		
		iTween.MoveTo(MenuCamGo, zParams);
		
		zoomIn();
	}

	/// <summary>
	/// Replaces the normal zoom when a level was requested. The globe is set to the stored zone and
	/// level, the camera zooms to level height, and level mode is entered. _firstArrival is cleared
	/// so the buttons stay hidden.
	/// </summary>
	IEnumerator JumpToLevelRoutine()
	{
		_firstArrival = false;
        _menuPlayState = MenuPlayStates.Transition;
        fadeOutMenu();

		_globeManager.ZoneIndex = _jumpZoneIndex;
		_globeManager.LevelIndex = _jumpLevelIndex;

		Hashtable zParamsObj = new Hashtable();
		zParamsObj.Add("showZoneMaterial", false);
		_globeManager.showZoneInfo(zParamsObj);
		
		// Converts the jump level to a count across zones at 8 levels per zone, using the player's
		// unlocked zone. Example: unlocked zone 1 and level index 3 give 11, so a jump into zone
		// index 1 with StatsManager.Level 12 gets the wait and the unlock effect.
		int jumpLevelZoneAdjIndex = _jumpLevelIndex + (StatsManager.Instance.Zone * 8);
		
		// delay just in case we're just completed a level late - wait for zone up to finish
		if (StatsManager.Instance.Zone == _jumpZoneIndex && 
			StatsManager.Instance.Level - 1 == jumpLevelZoneAdjIndex)
		{
			yield return new WaitForSeconds(0.4f);
		}

        // ZoomInOnZone reads the 0.4 s delay during this synchronous call, and the delay is reset
        // afterwards.
        _zoneZoomDelay = 0.4f;
		ZoomInOnZone(false);
        _zoneZoomDelay = 0f;

		bool showLevelUnlockFx = false;
		if (StatsManager.Instance.Zone == _jumpZoneIndex && 
			StatsManager.Instance.Level - 1 == jumpLevelZoneAdjIndex)
		{
			showLevelUnlockFx = true;
		}

		_globeManager.enterLevelMode(showLevelUnlockFx);

		// Runs the normal arrival so MenuState is set from _index.
		arrivedAtItem();
		_shouldJump = false;
		
		ShowBackButton();
    }

	/// <summary>
	/// Highlights the item's button and picks how to arrive: a level jump, an immediate credits
	/// zoom, or a tween to zoomInZ that calls arrivedAtItem when it completes.
	/// </summary>
	private void zoomIn()
	{
		selectButton(_index);
		
		if (_shouldJump)
		{
			StartCoroutine(JumpToLevelRoutine());
		}
		else if (_jumpIntoCreditsStraight)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);
			// GoToCredits copies the 1 s delay into its tween, so resetting it afterwards does not
			// shorten this zoom.
			_creditsDelay = 1;
			GoToCredits();
			_creditsDelay = 0;
			MenuState = MenuStates.CreditsIn;
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			
			_jumpIntoCredits = false;
		}
		else
		{			
			Vector3 itemPos = MenuItems[_index].transform.position;
			itemPos.z = zoomInZ;
			if (_index == 1)
			{
				itemPos.z -= 100;
			}
			
			Hashtable zParams = new Hashtable();
			zParams.Add("position", itemPos);
			
			// Jumps from a click or from defaults use a fixed 0.3 s delay instead of
			// zoomDownDelay.
			if (_jumpIntoPlay || _jumpIntoScores || _jumpIntoSettings || _jumpIntoSos || _jumpIntoBackers || _jumpIntoCredits)
			{
				zParams.Add("delay", 0.3f);
			}
			else
			{
				zParams.Add("delay", zoomDownDelay);
			}

			zParams.Add("time", zoomDownTime);
			zParams.Add("easetype", easeTypeZoomIn);
			zParams.Add("oncomplete", "arrivedAtItem");
		    zParams.Add("oncompletetarget", gameObject);
			
			iTween.MoveTo(MenuCamGo, zParams);			
		}
	}

	/// <summary>
	/// Runs when the zoom onto an item ends. At most one jump flag is acted on, in the order
	/// credits, scores, settings, sos, backers, play. For a section, its tween callback later sets
	/// the In state. With no flag set, MenuState becomes the item's state.
	/// </summary>
	private void arrivedAtItem()
	{
		if (_firstArrival)
		{
			fadeInMenu();
			_firstArrival = false;
		}

		if (_jumpIntoCredits)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);
			GoToCredits();
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			_jumpIntoCredits = false;
		}
		else if (_jumpIntoScores)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);
			GoToScores();
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			_jumpIntoScores = false;
		}
		else if (_jumpIntoSettings)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);
			GoToSettings();
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			_jumpIntoSettings = false;
		}
		else if (_jumpIntoSos)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			_jumpIntoSos = false;
			GoToSos();
		}
		else if (_jumpIntoBackers)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			_jumpIntoBackers = false;
			GoToBackers();
		}
		else if (_jumpIntoPlay)
		{
			fadeOutMenu();
			AudioPlaySingle(AudioZoomIn);				
			AudioPlaySingle(AudioZoomIn);
			ZoomInOnGlobe();		
			_menuPlayState = MenuPlayStates.Transition;
			// Play is set so the globe flow comes back to the Play item.
			MenuState = MenuStates.Play;
			buttonPrompts.SetPrompts(ButtonPrompts.PromptStates.Back);
			ShowBackButton();
			_jumpIntoPlay = false;
		}
		else
		{
			// check to see if we're in a section (globe / scores / settings)
			MenuState = NumToEnum<MenuStates>(_index);
		}
	}
		
	private void selectButton(int btnIndex)
	{
		MenuButtons[btnIndex].Select();
	}

	private void deSelectButton(int btnIndex)
	{
		MenuButtons[btnIndex].DeSelect();
	}

	/// <summary>
	/// Zooms straight down to the scores height at the current x and y; ShowScores runs when the
	/// tween ends.
	/// </summary>
	private void GoToScores()
	{
		// show back button
		ShowBackButton();

		Vector3 itemPos = MenuCamGo.transform.position;
		itemPos.z = SectionZoomScores;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		zParams.Add("oncomplete", "ShowScores");
		zParams.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(MenuCamGo, zParams);
	}

	/// <summary>
	/// Enters the scores and fills them. The leaderboard is shown only when _mobileLeaderboard
	/// reports a signed-in user; otherwise the page shows its not-signed-in notice.
	/// </summary>
	private void ShowScores()
	{
		MenuState = MenuStates.ScoresIn;
		highScoresManager.PopulateScores();
		
		if (_mobileLeaderboard.UserAuthed)
		{
			highScoresManager.ShowNoUserAuthed(false);
			_mobileLeaderboard.ShowLeaderboard();
		}
		else
		{
			highScoresManager.ShowNoUserAuthed(true);
		}

	}

	private void GoToSettings()
	{
		// show back button
		ShowBackButton();

		Vector3 itemPos = MenuCamGo.transform.position;
		itemPos.z = SectionZoomSettings;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		zParams.Add("oncomplete", "ShowSettings");
		zParams.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(MenuCamGo, zParams);
	}

	/// <summary>
	/// Runs at the end of the settings zoom; it enables the controls and marks SettingsIn.
	/// </summary>
	private void ShowSettings()
	{
		settingsPage.ActivateControls();
		MenuState = MenuStates.SettingsIn;
	}

	/// <summary>
	/// Shows or hides the back button and selects it in both cases. The listener is removed before
	/// it is added, and delegates for the same method on the same object compare equal, so repeated
	/// calls keep a single registration.
	/// </summary>
	private void ShowBackButton(bool shouldShow = true)
	{
		backButton.gameObject.SetActive(shouldShow);
		backButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(BackButtonPressed));
		if (shouldShow)
			backButton.onClick.AddListener(new UnityEngine.Events.UnityAction(BackButtonPressed));
		backButton.Select();
	}

	/// <summary>
	/// Only records the press; Update acts on it.
	/// </summary>
	void BackButtonPressed()
	{
        _backButtonDown = true;		
	}

	/// <summary>
	/// Maps a clicked button's name to its item index and jump flag. changeToItem gets false so
	/// TransitionJump is kept while the camera moves. A name not listed only sets _navButtonDown.
	/// </summary>
	void NavButtonDown(StandardButton btnDown)
	{
		_navButtonDown = true;

		switch (btnDown.name)
		{
		case "PlayBtn":
			MenuState = MenuStates.TransitionJump;
			_jumpIntoPlay = true;
			changeToItem(0, false);
			break;
		case "ScoresBtn":
			MenuState = MenuStates.TransitionJump;
			_jumpIntoScores = true;
			changeToItem(1, false);
			break;

		case "SettingsBtn":
			MenuState = MenuStates.TransitionJump;
			_jumpIntoSettings = true;
			changeToItem(2, false);
			break;

		case "SharkBtn":
			MenuState = MenuStates.TransitionJump;
			_jumpIntoSos = true;
			changeToItem(3, false);
			break;

		case "BackersBtn":
			MenuState = MenuStates.TransitionJump;
			_jumpIntoBackers = true;
			changeToItem(4, false);
			break;

		case "CreditsBtn":
			MenuState = MenuStates.TransitionJump;
			_jumpIntoCredits = true;
			changeToItem(5, false);
			break;
		}
	}

	/// <summary>
	/// The completion stars shown here are hidden again by ZoomOutOfSection.
	/// </summary>
	private void GoToCredits()
	{
		// show back button
		ShowBackButton();

		if (StatsManager.Instance.HasCompletedGame())
		{
			CompletedStars.SetActiveRecursively(true);
		}
		
		Vector3 itemPos = MenuCamGo.transform.position;
		itemPos.z = SectionZoomCredits;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("delay", _creditsDelay);
		zParams.Add("time", zoomDownTime);
		zParams.Add("oncomplete", "ShowCredits");
		zParams.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(MenuCamGo, zParams);
	}

	private void ShowCredits()
	{
		MenuState = MenuStates.CreditsIn;
	}

	/// <summary>
	/// Update sets MenuState back to the item state before calling this, so the Credits test sees
	/// that state. The camera returns to zoomInZ over its current x and y, with the scores item
	/// again 100 units further back.
	/// </summary>
	private void ZoomOutOfSection()
	{
		if (StatsManager.Instance.HasCompletedGame())
		{
			if (MenuState == MenuStates.Credits)
			{
				CompletedStars.SetActiveRecursively(false);
			}
		}

		Vector3 itemPos = MenuCamGo.transform.position;
		itemPos.z = zoomInZ;
		if (_index == 1)
		{
			itemPos.z -= 100;
		}
						
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);	
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		iTween.MoveTo(MenuCamGo, zParams);
	}

    /// <summary>
    /// Enters zone picking: the camera zooms to GlobeZoom1 and the globe switches to zone mode.
    /// Input opens 0.2 s before the zoom tween ends, for example after 0.2 s when zoomDownTime is
    /// 0.4.
    /// </summary>
    private void ZoomInOnGlobe()
    {
		ShowBackButton();

        _menuPlayState = MenuPlayStates.Transition;
		
		Vector3 itemPos = Globe.transform.position;
        itemPos.z = GlobeZoom1;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		iTween.MoveTo(MenuCamGo, zParams);
		_globeManager.enterZoneMode();		
		
		StartCoroutine(ZoomInOnGlobeDone(zoomDownTime - 0.2f));
    }

    IEnumerator ZoomInOnGlobeDone(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        _menuPlayState = MenuPlayStates.ZoneSelect;
    }

	/// <summary>
	/// Stops the globe and padlock tweens and hides the padlock before the camera zooms back to
	/// zoomInZ. Unselected is restored 0.2 s before the zoom ends, and MenuState is still Play.
	/// </summary>
	private void ZoomOutOfGlobe()
    {
        iTween.Stop(_globeManager.gameObject);
        iTween.Stop(_globeManager.lockedZonePadlock);
        _globeManager.lockedZonePadlock.active = false;

        _menuPlayState = MenuPlayStates.Transition;

		Vector3 itemPos = Globe.transform.position;
        itemPos.z = zoomInZ;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		iTween.MoveTo(MenuCamGo, zParams);
		
		StartCoroutine(ZoomOutOfGlobeDone(zoomDownTime - 0.2f));
		ShowBackButton(false);
	}
	
    IEnumerator ZoomOutOfGlobeDone(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
		_menuPlayState = MenuPlayStates.Unselected;
    }

    /// <summary>
    /// Zooms to level height. tellGlobeManager is false on a jump, because JumpToLevelRoutine calls
    /// enterLevelMode with its own effect flag. A jump waits for the whole zoom plus the delay
    /// before LevelSelect, 0.8 s with the defaults; otherwise input opens 0.2 s early.
    /// </summary>
    private void ZoomInOnZone(bool tellGlobeManager)
    {
        _menuPlayState = MenuPlayStates.Transition;

		Vector3 itemPos = Globe.transform.position;
        itemPos.z = GlobeZoom2;
		
		Hashtable zParams = new Hashtable();
        zParams.Add("delay", _zoneZoomDelay);
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		iTween.MoveTo(MenuCamGo, zParams);

		if (tellGlobeManager)
		{
			_globeManager.enterLevelMode(false);
		}

        if (_shouldJump)
        {
            float waitTime = zoomDownTime + _zoneZoomDelay;
            StartCoroutine(ZoomInOnZoneDone(waitTime));
        }
        else
        {
            StartCoroutine(ZoomInOnZoneDone(zoomDownTime - 0.2f));
        }
	}

    IEnumerator ZoomInOnZoneDone(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        _menuPlayState = MenuPlayStates.LevelSelect;
    }

	/// <summary>
	/// Steps back from level picking to zone picking at GlobeZoom1, reopening zone input 0.2 s
	/// before the tween ends.
	/// </summary>
	private void ZoomOutOfZone()
    {
        _menuPlayState = MenuPlayStates.Transition;

		Vector3 itemPos = Globe.transform.position;
        itemPos.z = GlobeZoom1;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		iTween.MoveTo(MenuCamGo, zParams);
		_globeManager.enterZoneMode();
		
		StartCoroutine(ZoomOutOfZoneDone(zoomDownTime - 0.2f));
	}
	
    IEnumerator ZoomOutOfZoneDone(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
		_menuPlayState = MenuPlayStates.ZoneSelect;
    }

    /// <summary>
    /// The camera moves to zoomLevelScreen in half of zoomDownTime while moveInfo keeps the info
    /// screen ahead of it. The info screen fades over twice zoomDownTime, and the end of that fade
    /// calls loadLevel. With 0.4 s these times are 0.2 s and 0.8 s.
    /// </summary>
    private void levelSelectZoom()
    {
		// hide back button
		ShowBackButton(false);

		Vector3 itemPos = MenuCamGo.transform.position;
        itemPos.z = zoomLevelScreen;
		
		Hashtable zParams = new Hashtable();
        zParams.Add("position", itemPos);
        zParams.Add("easetype", easeTypeZoomIn);
        zParams.Add("time", zoomDownTime / 2);
        zParams.Add("onupdatetarget", gameObject);
        zParams.Add("onupdate", "moveInfo");
		
		iTween.MoveTo(MenuCamGo, zParams);

		Hashtable fadeParams = new Hashtable();
        fadeParams.Add("alpha", 1);
        fadeParams.Add("amount", 0);
        fadeParams.Add("easetype", easeTypeZoomIn);
        fadeParams.Add("time", zoomDownTime * 2);
        fadeParams.Add("oncomplete", "loadLevel");
        fadeParams.Add("oncompletetarget", gameObject);
        iTween.FadeFrom(levInfoScreen, fadeParams);
        levInfoScreen.active = true;
    }

    /// <summary>
    /// Runs on each camera tween update. It sets the info screen's z to the camera's z plus 74 and
    /// keeps the screen's own x and y.
    /// </summary>
    void moveInfo()
    {
        Vector3 itemPos = MenuCamGo.transform.position;
        Vector3 updatePos = levInfoScreen.transform.position;
       
        updatePos.z = itemPos.z + 74;
        levInfoScreen.transform.position = updatePos;
    }

    /// <summary>
    /// The selected dot's object name is used as the scene name and is read before any pop. When
    /// another screen has focus, that screen is popped first; then the scene is loaded and this
    /// screen popped.
    /// </summary>
    IEnumerator loadLevel()
    {
		menuHolder.SetActive(false);
        string levelName = _globeManager.LevelDot.name;

		// pop back from menu screen before loading next level
		if (FTScreenManager.Instance.GetInFocus().gameObject != gameObject)
		{
	        yield return StartCoroutine(FTScreenManager.Instance.Pop(true, false));
		}

        FTCore.Instance.LoadScene(levelName, null);

        yield return StartCoroutine(FTScreenManager.Instance.Pop(true));        
    }
	
    /// <summary>
    /// Shows the exit prompt and puts the menu in ExitMenu, where Update ignores menu input.
    /// </summary>
    private void ExitGameRequest()
    {
        ExitMenu.gameObject.SetActiveRecursively(true);
        ExitMenu.SetMsg(Locale.Text(Locale.L.EXIT_GAME));
        MenuPlayState = MenuPlayStates.ExitMenu;
    }
    
    /// <summary>
    /// Casts an int to an enum; a number with no named value gives an unnamed enum value rather
    /// than an error.
    /// </summary>
    public T NumToEnum<T>(int number)
    {
        return (T)Enum.ToObject(typeof(T), number);
    }
    
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so any clip index from 0 to Length - 1 can
    /// be picked.
    /// </summary>
    private void AudioPlayRandom(AudioClip[] sfx)
    {
        if (sfx.Length > 0)
            AudioEffectSource.PlayOneShot(sfx[UnityEngine.Random.Range(0, sfx.Length)]);
    }
    /// <summary>
    /// Unity's object truth test skips a missing clip.
    /// </summary>
    private void AudioPlaySingle(AudioClip sfx)
    {
        if (sfx)
            AudioEffectSource.PlayOneShot(sfx);
    }

    /// <summary>
    /// Tweens a value from the current music volume to 0 over 0.8 s. Each step sets the volume, and
    /// the end stops the music source.
    /// </summary>
    private void FadeOutBgMusic()
    {
        float currVol = MusicSource.GetComponent<AudioSource>().volume;
       
        Hashtable args = new Hashtable();
        args.Add("time", 0.8f);
        args.Add("from", currVol);
        args.Add("to", 0.0f);
        args.Add("onupdate", "FadeOutBgMusicStep");
        args.Add("onupdatetarget", gameObject);
        args.Add("oncomplete", "FadeOutBgMusicDone");
        args.Add("oncompletetarget", gameObject);
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.ValueTo(gameObject, args);
    }

    private void FadeOutBgMusicStep(float volLevel)
    {
        MusicSource.GetComponent<AudioSource>().volume = volLevel;
    }

    private void FadeOutBgMusicDone()
    {
        MusicSource.Stop();
    }
	
  
    /// <summary>
    /// Scales the stored level; for example, 1.0 becomes a music volume of 0.6 here and an effects
    /// volume of 0.8 below.
    /// </summary>
    public void SetMenuMusicVol(float volLevel)
    {
        MusicSource.GetComponent<AudioSource>().volume = volLevel * 0.6f;
    }
    
    public void SetMenuFxVol(float volLevel)
    {
        AudioEffectSource.GetComponent<AudioSource>().volume = volLevel * 0.8f;
    }

	/// <summary>
	/// Zooms to the sos height; ShowSos sets SosIn when the tween completes.
	/// </summary>
	private void GoToSos()
	{
		// show back button
		ShowBackButton();
		
		Vector3 itemPos = MenuCamGo.transform.position;
		itemPos.z = SectionZoomSos;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		zParams.Add("oncomplete", "ShowSos");
		zParams.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(MenuCamGo, zParams);
	}
	
	private void ShowSos()
	{
		MenuState = MenuStates.SosIn;
	}
	
	/// <summary>
	/// Works like the other sections but also moves the camera to y 403; ShowBackers sets BackersIn
	/// when the tween completes.
	/// </summary>
	private void GoToBackers()
	{
		// show back button
		ShowBackButton();
		
		Vector3 itemPos = MenuCamGo.transform.position;
		itemPos.z = SectionZoomBackers;
		itemPos.y = 403f;
		
		Hashtable zParams = new Hashtable();
		zParams.Add("position", itemPos);
		zParams.Add("easetype", easeTypeZoomIn);
		zParams.Add("time", zoomDownTime);
		zParams.Add("oncomplete", "ShowBackers");
		zParams.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(MenuCamGo, zParams);
	}
	
	private void ShowBackers()
	{
		MenuState = MenuStates.BackersIn;
	}

}
