/*
 * Runs a two-button yes/no quit confirmation driven by the input manager. Start preselects No, and
 * each horizontal push toggles the selection. The select button quits the application on Yes; on
 * No it hides this menu and sets the main menu's play state back to Unselected.
 */
using UnityEngine;

public class ExitGameMenu : MonoBehaviour
{
    public SpriteText	ExitGameText;

    public StandardButton YesBtn;
    public StandardButton NoBtn;

    bool isYesSelected 		= false;
    
    float _lastAxisH 		= 0;
    float _lastAxisHPad 	= 0;
    
    InputManager _inputManager;
    
    void SwitchOptions()
    {
        StandardButton currButton;
        StandardButton newButton;
        
        if(isYesSelected)
        {
            currButton = YesBtn;
            newButton = NoBtn;
        }
        else
        {
            currButton = NoBtn;
            newButton = YesBtn;
        }
        
        currButton.DeSelect();
        newButton.Select();
        
        isYesSelected = !isYesSelected;
    }
   
    void Start()
    {
        _inputManager = FTCore.Instance.InputManager;
        
        NoBtn.Select();
        isYesSelected = false;
    }
    
    public void SetMsg(string msgStr)
    {
        ExitGameText.Text = msgStr;
    }
    
    void Update()
    {
        // Only a crossing of zero counts as a push: the stick or pad axis must move from at most
        // zero to above zero, or from at least zero to below zero, so a held direction toggles
        // once. With two options, both directions simply toggle.
        if (_inputManager.GetAxis(InputManager.Controls.UIHorizontal ) > 0 && _lastAxisH <= 0)
        {
            SwitchOptions();
        }
        else if (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad ) > 0 && _lastAxisHPad <= 0)
        {
            SwitchOptions();
        }
      
        // Left
        if (_inputManager.GetAxis(InputManager.Controls.UIHorizontal ) < 0 && _lastAxisH >= 0)
        {
            SwitchOptions();
        }
        else if (_inputManager.GetAxis(InputManager.Controls.UIHorizontalPad ) < 0 && _lastAxisHPad >= 0)
        {
            SwitchOptions();
        }
        // Select
        else if(_inputManager.GetButtonDown(InputManager.Controls.UISelect))
        {
            if(isYesSelected)
                Application.Quit();
            else
            {
                gameObject.SetActiveRecursively(false);
                MainMenuManager.Instance.MenuPlayState = MainMenuManager.MenuPlayStates.Unselected;
            }
        }
            
        
        // Stored after all checks so the next frame compares against this frame's values.
        _lastAxisHPad = _inputManager.GetAxis(InputManager.Controls.UIHorizontalPad );
        _lastAxisH = _inputManager.GetAxis(InputManager.Controls.UIHorizontal );
    }
}
