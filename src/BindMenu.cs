using UnityEngine;

/// <summary>
/// Class that handles the bind screen that shows when a controller is unplugged during play
/// </summary>
public class BindMenu : MonoBehaviour
{
    /// <summary>
    /// Order must match the MenuButtons array, since the same index selects both.
    /// </summary>
    private enum MenuItem
    {
        Resume = 0,
        Exit,
        /// <summary>
        /// Max is a count marker only and is never placed in the menu array.
        /// </summary>
        Max
    }

    // Variable to control how long to delay the activation of the menu after the bind menu is shown
	public float ActivateDelay = 0.2f;
	
    // References to the Selectable Buttons in the heirarchy cast to Standard Buttons 
    public StandardButton[] MenuButtons;

    // Audio to play when the user presses escape
    public AudioClip ReturnAudio;
    public SpriteText BindText;
	public SpriteText TipText;

	public TextureTickerUI FloppyTicker;
	public GameObject LoadingMsg;


    // Array of Menuitems, for easy incrementing selectedItem. Enum needs to match order of actual controls.
    private MenuItem[] _menuItems;

    // The time at which to enable the controls after the bind menu appears.
    private float _enableTime;

    // The vertical axis value of the previous frame.
    private float lastAxisV;

    // The vertical pad axis value of the previous frame.
    private float lastAxisVPad;

    /// <summary>
    /// Stored selected item that was previously selected. Used to run the Deselect method of StandardButtons
    /// </summary>
	private int _lastSelectedItem;

    /// <summary>
    /// The selected item in the menuItems array 
    /// </summary>
	private int _selectedItem;

    private bool showInstructions = false;

    /// <summary>
    /// The selected item value. Setter needed to prevent selection from going out of index range of arrray
    /// </summary>
    private int SelectedItem
    {
        get { return _selectedItem; }
        set
        {
            // Out-of-range values are ignored, so pressing past the first or last item leaves the
            // selection unchanged rather than wrapping.
            if (value >= 0 && value < _menuItems.Length)
            {
                _lastSelectedItem = _selectedItem;
                _selectedItem = value;
                RefreshCursor();
            }
        }
    }

    // reference to the singleton input manager
    private InputManager _inputManager;

    /// <summary>
    /// True if the main menu is enabled to take input
    /// </summary>
    private bool IsEnabled;

    /// <summary>
    /// True when the amount of time delay until the main menu is enabled has not yet passed
    /// </summary>
    private bool WaitingToEnable;

    #region monobehaviour override methods

    /// <summary>
    /// Init method
    /// </summary>
    private void Awake()
    {
        _inputManager = FTCore.Instance.InputManager;
        IsEnabled = false;
        WaitingToEnable = false;
    }

    /// <summary>
    /// Called every update, checks for input and acts accordingly
    /// </summary>
    private void Update()
    {
        // Input is ignored until the activation delay passes, so the press that opened the screen
        // does not also pick an item.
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
            bool destroyScreen = false;

            // Moves only on the frame the axis crosses zero, so holding the stick steps one item
            // instead of one per frame; the pad axis runs in the opposite direction to the stick
            // axis.
            if (_inputManager.GetAxis(InputManager.Controls.UIVertical) > 0f && lastAxisV <= 0f )
            {
                SelectedItem++;
            }
            else if (_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) < 0f && lastAxisVPad >= 0f)
            {
               SelectedItem++;
            }
            else if (_inputManager.GetAxis(InputManager.Controls.UIVertical) < 0f && lastAxisV >= 0f)
            {
                SelectedItem--;
            }
            else if (_inputManager.GetAxis(InputManager.Controls.UIVerticalPad) > 0f && lastAxisVPad <= 0f)
            {
                SelectedItem--;
            }
            else if (_inputManager.GetButtonDown(InputManager.Controls.UISelect))
            {
                // The setter refuses -1, so _selectedItem stays in range; until the invoked reset
                // runs it still holds the last selection.
                MenuButtons[_selectedItem].Pressed();
                switch (_menuItems[_selectedItem])
                {
					case MenuItem.Resume:
						// Resume restarts stats setup and closes the screen.
						StatsManager.Instance.SetupStats ();
						destroyScreen = true;
					break ;

					case MenuItem.Exit:
						// Exit shows the second message and hides the loading text before closing.
						TipText.Text = Locale.Text(Locale.L.BIND_MSG_2);
						LoadingMsg.active = false;
						destroyScreen = true ;
					break;


                }
            }

            if (destroyScreen)
            {
                IsEnabled = false;
                HideMenu();
            }
            // Stored after handling so the next frame can detect a fresh crossing.
            lastAxisV = _inputManager.GetAxis(InputManager.Controls.UIVertical);
            lastAxisVPad = _inputManager.GetAxis(InputManager.Controls.UIVerticalPad);
        }
    }
    #endregion

    #region screen implementation methods
    /// <summary>
    /// Method called when screen is activated. Need this pattern because the menu is enabled/disabled rather than instantiated/deleted.
    /// </summary>
    public void OnScreenActivated()
    {
        // Builds the items before starting the delay, so the selection exists by the time input is
        // enabled.
        CreateMenu();
        ShowMenu();
    }

    /// <summary>
    /// Run the animation that shows the whole menu
    /// </summary>
    private void ShowMenu()
    {
        // Input stays off until _enableTime; Update flips the flags once the time passes.
        IsEnabled = false; // shouldn't be needed, but just to clarify
        WaitingToEnable = true;
        _enableTime = FTCore.Instance.Time + ActivateDelay;
    }

    /// <summary>
    /// Method called when screen is deactivated. Need this pattern because the menu is enabled/disabled rather than instantiated/deleted.
    /// </summary>
    public void OnScreenDeactivated()
    {
        DestroyMenu();
    }

    /// <summary>
    /// Disable this GameObject to hide it
    /// </summary>
    private void HideMenu()
    {
        // I can't deactivate the script itself because then it would never get reactivated, so deactivate the game object
        this.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Called when screen is activated
    /// </summary>
    private void CreateMenu()
    {
        // Rebuilt on every activation; its order must match MenuButtons.
        _menuItems = new MenuItem[2];
        _menuItems[0] = MenuItem.Resume;
        _menuItems[1] = MenuItem.Exit;
		
		// -1 marks no previous item, so RefreshCursor skips deselecting.
		_lastSelectedItem = -1;
        // The setter rejects -1, so this leaves the current selection as it is.
        SelectedItem = -1;
        
		BindText.Text = Locale.Text(Locale.L.BIND_MSG_1);

    	// Invoking with zero delay defers the selection to a later frame.
    	base.Invoke("ResetItems", 0);
      

    }

    /// <summary>
    /// Delay the reset of the items, compensate for delay on the shwoing of the menu buttons
    /// </summary>
    private void ResetItems()
    {
        SelectedItem = 0;
    }

    /// <summary>
    /// Called when screen is deactivated
    /// </summary>
    private void DestroyMenu()
    {

    }

    /// <summary>
    /// Raise the flag on the currently selected item, lower the last selected item 
    /// </summary>
    private void RefreshCursor()
    {

            StandardButton button;
            // Deselects the old button only when the selection really moved and there was one.
            if (_selectedItem != _lastSelectedItem && _lastSelectedItem != -1)
            {
                button = MenuButtons[_lastSelectedItem];
                button.DeSelect();
            }

            if (_selectedItem != -1)
            {
                button = MenuButtons[_selectedItem];
                button.Select();
            }

    }
    #endregion
}
