/*
 * A pause and game-over menu that, on screen activation, builds its item list and button set from
 * the GameManager state, then ignores input until ActivateDelay seconds of FTCore time have
 * passed. Once enabled, Update moves a highlight cursor through MenuButtons one step per edge of
 * the vertical axes, or handles the instructions overlay while it is shown. The public action
 * methods set the GameManager state and then call HideMenu, which either starts a restart or exit
 * coroutine or pops this screen and unpauses. MenuButtons is swapped for the game-over list and
 * restored from _pauseButtons.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameMenu : MonoBehaviour
{
	private GameManager _gameManager;
	private InputManager _inputManager;
	
	/// <summary>
	/// Only the length of _menuItems is used by the shown code; it sets the valid range for
	/// SelectedItem.
	/// </summary>
	private enum MenuItem
	{
		Resume,
		Restart,
		HowToPlay,
		Exit,
		Max
	}

	public StandardButton[] MenuButtons;
	public StandardButton[] MenuButtonsGameOver;
	/// <summary>
	/// Holds the original MenuButtons so CreateMenu can put the pause buttons back after a
	/// game-over menu has replaced them.
	/// </summary>
	private StandardButton[] _pauseButtons;

	public GameObject Instructions;

	public GameObject Background;
	public GameObject BackgroundGameOver;
	public GameObject ResumeButton;

	public AudioClip ReturnAudio;
	
	public float ActivateDelay = 0.2f;
	
	private MenuItem[] _menuItems;
	private int _selectedItem;
	private float _enableTime, _instrEnableTime;
	
	/// <summary>
	/// Previous frame's axis values; a step happens only on the frame an axis crosses zero. For
	/// example, holding UIVertical at 1.0 steps once, because from the second frame lastAxisV is
	/// 1.0 and fails the &lt;= 0 test.
	/// </summary>
	private float lastAxisV = 0f;
	private float lastAxisVPad = 0f;
	private float lastAxisH;

	private int _lastSelectedItem;
	
	/// <summary>
	/// The setter drops out-of-range values, so the cursor stops at either end instead of wrapping.
	/// With 4 items, ++ from 3 gives 4 and is ignored, and -- from -1 gives -2 and is ignored.
	/// </summary>
	private int SelectedItem
	{
		get
		{
			return _selectedItem;
		}
		set
		{
			if (value >= 0 && value < _menuItems.Length)
			{
				_lastSelectedItem = _selectedItem;
				_selectedItem = value;
				RefreshCursor();
			}
		}
	}

	private bool showInstructions = false;
	
	private bool IsEnabled;
	private bool WaitingToEnable;
	
	private bool _pcMouseControl;
	
	private void Awake ()
	{
		_gameManager = GameManager.Instance;
		_inputManager = FTCore.Instance.InputManager;
		
		IsEnabled = false;
		WaitingToEnable = false;

		_pcMouseControl = StatsManager.Instance.PcMouseControl;
		_pauseButtons = MenuButtons;

		Instructions.SetActiveRecursively(false);
	}

	// Update is called once per frame
	void Update ()
	{
		// Update has three phases: waiting for _enableTime, then enabled. Nothing is read before
		// enabling, and the lastAxis values are not updated then either.
		if (WaitingToEnable)
		{
			if (FTCore.Instance.Time > _enableTime)
			{
				IsEnabled = true;
				WaitingToEnable = false;
			}
		}
		else if (IsEnabled)
		{
			// While instructions are shown, vertical input is ignored. Select or cancel closes
			// them, but only after _instrEnableTime.
			if (showInstructions && FTCore.Instance.Time > _instrEnableTime)
			{
				if (_inputManager.GetButtonDown(InputManager.Controls.UISelect)
					|| _inputManager.GetButtonDown(InputManager.Controls.UICancel))
				{
					GameManager.Instance.Player.AudioPlaySingle(ReturnAudio);
					Instructions.SetActiveRecursively(false);
					showInstructions = false;
				}
				else if (!InputManager.Instance.haveController() && _inputManager.GetAxis(InputManager.Controls.UIHorizontal) > 0f
					&& lastAxisH <= 0f)
				{
					ToggleControlInstructions();
				}
				else if (!InputManager.Instance.haveController() && _inputManager.GetAxis(InputManager.Controls.UIHorizontal) < 0f
					&& lastAxisH >= 0f)
				{
					ToggleControlInstructions();
				}
			}
			else
			{
				// UIVertical and UIVerticalPad move the cursor in opposite directions for the same
				// sign. Because of the else-if chain, at most one step happens per frame.
				if (_inputManager.GetAxis(InputManager.Controls.UIVertical) > 0f
					&& lastAxisV <= 0f)
				{
					SelectedItem ++;
				}
				else if (_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) < 0f
					&& lastAxisVPad >= 0f)
				{
					SelectedItem ++;
				}
				else if (_inputManager.GetAxis(InputManager.Controls.UIVertical) < 0f
					&& lastAxisV >= 0f)
				{
					SelectedItem --;
				}
				else if (_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) > 0f
					&& lastAxisVPad <= 0f)
				{
					SelectedItem --;
				}
			}
			// These are stored after either branch, so edges are measured correctly when switching
			// between the instructions view and the list.
			lastAxisV = _inputManager.GetAxis(InputManager.Controls.UIVertical);
			lastAxisVPad = _inputManager.GetAxis(InputManager.Controls.UIVerticalPad);
			lastAxisH = _inputManager.GetAxis(InputManager.Controls.UIHorizontal);
		}
	}
	
	private void ToggleControlInstructions(){
	}
	
	/// <summary>
	/// CreateMenu must run before ShowMenu, so that the items and buttons exist before input is
	/// enabled.
	/// </summary>
	public void OnScreenActivated ()
	{
		CreateMenu();
		ShowMenu();
	}
	
	private void ShowMenu ()
	{
		IsEnabled = false;
		WaitingToEnable = true;
		_enableTime = FTCore.Instance.Time + ActivateDelay;
	}
	
	public void OnScreenDeactivated ()
	{
		DestroyMenu();
	}

	public void ExitGame(){
		_gameManager.State = GameManager.States.RequestExit;
		HideMenu();
	}
	
	public void Restart(){
		_gameManager.State = GameManager.States.RequestRestart;
		HideMenu();
	}

	/// <summary>
	/// Input that reaches the instructions is held back for ActivateDelay, so the select press that
	/// opened them cannot also close them on the same frame.
	/// </summary>
	public void HowToPlay(){
		Instructions.SetActiveRecursively(true);
		showInstructions = true;
		_instrEnableTime = FTCore.Instance.Time + ActivateDelay;
	}

	public void Resume(){
		_gameManager.State = GameManager.States.Playing;
		HideMenu();
	}

	/// <summary>
	/// HideMenu branches on the state the caller has just set. For example, Resume sets Playing,
	/// which falls to the default case: the screen is popped and the game is unpaused.
	/// </summary>
	private void HideMenu ()
	{
		switch (_gameManager.State)
		{
			case GameManager.States.RequestRestart:
				_gameManager.LaunchCoRestartGame();
				break;
			case GameManager.States.RequestExit:
				_gameManager.LaunchCoExitGame();
				break;
			default:
				StartCoroutine(FTScreenManager.Instance.Pop(false, true));
				_gameManager.IsPaused = false;
				break;
		}			
	}
	
	private void CreateMenu ()
	{

		// LevelIntro and Playing give the 4-item pause menu with Resume. GameOver and
		// LevelComplete give 3 items and hide ResumeButton.
		switch (_gameManager.State)
		{
			case GameManager.States.LevelIntro:
			case GameManager.States.Playing:
				Background.active = true;
				BackgroundGameOver.active = false;
				ResumeButton.SetActiveRecursively(true);
				MenuButtons = _pauseButtons;
				_menuItems = new MenuItem[4];
				_menuItems[0] = MenuItem.Resume;
				_menuItems[1] = MenuItem.Restart;
				_menuItems[2] = MenuItem.HowToPlay;
				_menuItems[3] = MenuItem.Exit;
				break;
			
			case GameManager.States.GameOver:
			case GameManager.States.LevelComplete:
				Background.active = false;
				BackgroundGameOver.active = true;
				ResumeButton.SetActiveRecursively(false);

				// This replaces the pause button list until the pause menu is shown again, which
				// puts the pause buttons back.
				MenuButtons = MenuButtonsGameOver;

				_menuItems = new MenuItem[3];
				_menuItems[0] = MenuItem.Restart;
				_menuItems[1] = MenuItem.HowToPlay;
				_menuItems[2] = MenuItem.Exit;

				break;
			default:
				_menuItems[0] = MenuItem.Exit;
				break;
		}
		
		
		// With the last item set to -1, RefreshCursor skips deselecting a previous item. Both are
		// set directly, since the setter ignores -1.
		_lastSelectedItem = -1;
		_selectedItem = -1;
		
		
		Instructions.SetActiveRecursively(false);
		showInstructions = false;
		
		// An Invoke with zero delay runs ResetItems later through Unity's invoke scheduling,
		// instead of inside CreateMenu.
		Invoke("ResetItems", 0.0f);
	}
	
	private void ResetItems(){
		HighlightAllButtons();
	}
	
	private void DestroyMenu ()
	{		
	}
	
	
	/// <summary>
	/// Every button receives Select, so all of them start highlighted while _selectedItem is still
	/// -1.
	/// </summary>
	void HighlightAllButtons(){
		foreach(StandardButton button in MenuButtons){
			button.Select();
		}
	}

	/// <summary>
	/// MenuButtons indices must line up with _menuItems indices. For example, moving from 1 to 2
	/// calls DeSelect on button 1 and Select on button 2.
	/// </summary>
	void RefreshCursor ()
	{
		StandardButton tempButton;
		if(_selectedItem != _lastSelectedItem &&  _lastSelectedItem != -1){
			tempButton = MenuButtons[_lastSelectedItem];
			tempButton.DeSelect();
		}
		if(_selectedItem != -1){
			tempButton = MenuButtons[_selectedItem];
			tempButton.Select();
		}
	}
}
