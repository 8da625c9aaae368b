/*
 * Shows one of several button-prompt layouts (select, back, skip, global scores, quit, choose) by
 * toggling holder objects and placing them at fixed heights. LateUpdate does a lazy setup: it
 * captures the top, top-top and bottom positions, fills the localized labels and sizes each
 * label's background, then applies the most recent state passed to SetPrompts. Because SetPrompts
 * records its argument on every call, a state requested before setup, or before a rebuild, is
 * applied again afterwards. Setup reruns whenever the input manager's controller presence changes,
 * because both the background widths and the choice of big or small icons depend on it.
 */
using UnityEngine;

public class ButtonPrompts : MonoBehaviour
{
    public SpriteText	 	SelectText;
    public SpriteText		BackText;
    public SpriteText		SkipText;
    public SpriteText		GlobalText;
    
    public GameObject		SelectBg;
    public GameObject		BackBg;
    public GameObject		SkipBg;
    public GameObject		GlobalBg;
    
    public GameObject		SelectHolder;
    public GameObject		BackHolder;
    public GameObject		SkipHolder;
    public GameObject		ChooseHolder;
    public GameObject		QuitHolder;
    
    public GameObject		GlobalHolder;
    
    public GameObject		GoIconBig;
    public GameObject		GoIconSmall;
    
    public GameObject		BackIconBig;
    public GameObject		BackIconSmall;
    
    public GameObject		GlobalIconBig;
    public GameObject		GlobalIconSmall;
   
    
    /// <summary>
    /// Cached placement targets: each keeps the x and z of a holder's scene position and takes its
    /// y from topTopY, topY or bottomY.
    /// </summary>
    Vector3			topTopPosition;
    Vector3			topPosition;
    Vector3			bottomPosition;
    
    public float	topTopY;
    public float	topY;
    public float	bottomY;
    
    /// <summary>
    /// _promptsSetUp holds SetPrompts back until the positions are captured. controllerState is the
    /// controller presence seen at the last setup and starts false, but setup runs on the first
    /// LateUpdate either way because the flag starts unset.
    /// </summary>
    bool _promptsSetUp = false;
    bool controllerState;
    
    /// <summary>
    /// Last state requested, kept so setup can replay it; None until SetPrompts is first called.
    /// </summary>
    ButtonPrompts.PromptStates _nextPromptState = ButtonPrompts.PromptStates.None;
    
    public enum PromptStates
    {
        SelectBack,
        GlobalBack,
        Select,
        Back,
        Skip,
        None
    }
    
    public void LateUpdate()
    {
        // A controller change forces setup again, which rewrites the labels, resizes the
        // backgrounds (ScaleBg widens them when no controller is present) and reapplies the icons.
        if(controllerState != FTCore.Instance.InputManager.haveController())
            _promptsSetUp = false;
        
        if(!_promptsSetUp)
        {
            if(SelectHolder != null)
            {
                // Keeps the holder's x and z but moves it to topY; GlobalHolder is later placed
                // here too, so the global prompt reuses the select prompt's column.
                topPosition = SelectHolder.transform.position;
                topPosition.y = topY;
                
                SelectText.Text = Locale.Text(Locale.L.PROMPT_SELECT);
                ScaleBg(SelectText, SelectBg);
            }
            if(BackHolder != null)
            {
                // bottomPosition also places QuitHolder in the Select state, so quit appears where
                // back would.
                bottomPosition = BackHolder.transform.position;
                bottomPosition.y = bottomY;
                
                BackText.Text = Locale.Text(Locale.L.PROMPT_BACK);
                ScaleBg(BackText, BackBg);
            }
            if(SkipHolder != null)
            {
                SkipText.Text = Locale.Text(Locale.L.PROMPT_SKIP);
                ScaleBg(SkipText, SkipBg);
            }
            
            if(ChooseHolder != null)
            {
                // topTopPosition is taken from SelectHolder rather than ChooseHolder, so the
                // choose prompt lines up above the select prompt; SelectHolder is read whenever
                // ChooseHolder is assigned.
                topTopPosition = SelectHolder.transform.position;
                topTopPosition.y = topTopY;
            }
            
            if(GlobalHolder != null)
            {
                GlobalText.Text = Locale.Text(Locale.L.PROMPT_GLOBAL_SCORES);
                ScaleBg(GlobalText, GlobalBg);
            }
            
            // The flag must be set before SetPrompts, which otherwise only stores the state and
            // returns.
            _promptsSetUp = true;
            SetPrompts(_nextPromptState);
            
            // Recorded after setup so the next frame's comparison only triggers on a real change.
            controllerState = FTCore.Instance.InputManager.haveController();
        }
    }
    
    /// <summary>
    /// Shows the holders for pState and hides the others that the case names. It picks big icons
    /// without a controller and small ones with a controller. In the non-controller Select,
    /// SelectBack and GlobalBack layouts it also shows ChooseHolder at topTopPosition.
    /// </summary>
    public void SetPrompts(ButtonPrompts.PromptStates pState)
    {
        // Calls made before setup only store the state. LateUpdate applies it once the positions
        // are known, and applies the last one stored again when rebuilding.
        _nextPromptState = pState;
        if(!_promptsSetUp)
        {
            return;
        }
        
        if(!FTCore.Instance.InputManager.haveController())
        {
        }

            
        switch( pState )
        {
            // Back, Select, SelectBack and GlobalBack use BackHolder, SelectHolder, QuitHolder and
            // GlobalHolder without null checks, so all four must be assigned for those states;
            // only None checks each holder.
            case PromptStates.Back:
                BackHolder.transform.position = bottomPosition;
                
                BackHolder.SetActiveRecursively(true);
                SelectHolder.SetActiveRecursively(false);
                QuitHolder.SetActiveRecursively(false);
                GlobalHolder.SetActiveRecursively(false);
                
                // ChooseHolder is hidden only in the non-controller branch; with a controller it
                // keeps whatever state the previous layout left.
                if(InputManager.Instance.haveController())
                {
                    if(BackIconBig != null)
                        BackIconBig.active = false;
                    
                    if(BackIconSmall != null)
                        BackIconSmall.active = true;
                }
                else
                {
                    if(BackIconBig != null)
                        BackIconBig.active = true;
                    
                    if(BackIconSmall != null)
                        BackIconSmall.active = false;
                        
                    if(ChooseHolder != null)
                        ChooseHolder.SetActiveRecursively(false);
                }
                
                break;
                
            case PromptStates.Select:
                // Quit takes the bottom slot here, since Back is hidden in this layout.
                SelectHolder.transform.position = topPosition;
                QuitHolder.transform.position = bottomPosition;
                
                SelectHolder.SetActiveRecursively(true);
                BackHolder.SetActiveRecursively(false);
                QuitHolder.SetActiveRecursively(true);
                GlobalHolder.SetActiveRecursively(false);
                
                if(InputManager.Instance.haveController())
                {
                    if(GoIconBig != null)
                        GoIconBig.active = false;
                    
                    if(GoIconSmall != null)
                        GoIconSmall.active = true;
                }
                else
                {
                    if(GoIconBig != null)
                        GoIconBig.active = true;
                    
                    if(GoIconSmall != null)
                        GoIconSmall.active = false;                    
                    
                    if(ChooseHolder != null)
                    {
                        ChooseHolder.SetActiveRecursively(true);
                        ChooseHolder.transform.position = topTopPosition;
                    }
                }
                
                break;
                
            case PromptStates.SelectBack:
                
                SelectHolder.transform.position = topPosition;
                BackHolder.transform.position = bottomPosition;
                
                SelectHolder.SetActiveRecursively(true);
                BackHolder.SetActiveRecursively(true);
                QuitHolder.SetActiveRecursively(false);
                GlobalHolder.SetActiveRecursively(false);
                
                if(InputManager.Instance.haveController())
                {
                    if(GoIconBig != null)
                        GoIconBig.active = false;
                    if(BackIconBig != null)
                        BackIconBig.active = false;
                    
                    if(GoIconSmall != null)
                        GoIconSmall.active = true;
                    if(BackIconSmall != null)
                        BackIconSmall.active = true;
                }
                else
                {
                    if(GoIconBig != null)
                        GoIconBig.active = true;
                    if(BackIconBig != null)
                        BackIconBig.active = true;
                    
                    if(GoIconSmall != null)
                        GoIconSmall.active = false;
                    if(BackIconSmall != null)
                        BackIconSmall.active = false;
                    
   
                    if(ChooseHolder != null)
                    {
                        SelectHolder.transform.position = topPosition;
                        BackHolder.transform.position = bottomPosition;
                        
                        ChooseHolder.SetActiveRecursively(true);
                        ChooseHolder.transform.position = topTopPosition;
                    }
                    
                }
                break;
                
            case PromptStates.GlobalBack:
                
                // The global scores prompt takes the top slot that Select uses in the other
                // layouts.
                GlobalHolder.transform.position = topPosition;
                BackHolder.transform.position = bottomPosition;
                
                GlobalHolder.SetActiveRecursively(true);
                BackHolder.SetActiveRecursively(true);
                SelectHolder.SetActiveRecursively(false);
                QuitHolder.SetActiveRecursively(false);
                
                if(InputManager.Instance.haveController())
                {
                    if(GlobalIconBig != null)
                        GlobalIconBig.active = false;
                    if(BackIconBig != null)
                        BackIconBig.active = false;
                    
                    if(GlobalIconSmall != null)
                        GlobalIconSmall.active = true;
                    if(BackIconSmall != null)
                        BackIconSmall.active = true;
                }
                else
                {
                    if(GlobalIconBig != null)
                        GlobalIconBig.active = true;
                    if(BackIconBig != null)
                        BackIconBig.active = true;
                    
                    if(GlobalIconSmall != null)
                        GlobalIconSmall.active = false;
                    if(BackIconSmall != null)
                        BackIconSmall.active = false;
                    
   
                    if(ChooseHolder != null)
                    {
                        SelectHolder.transform.position = topPosition;
                        BackHolder.transform.position = bottomPosition;
                        
                        ChooseHolder.SetActiveRecursively(true);
                        ChooseHolder.transform.position = topTopPosition;
                    }
                    
                }
                break;
                
            case PromptStates.Skip:
                
                // Skip only activates SkipHolder and swaps the go icons; every other holder keeps
                // its previous visibility and position, so any prompt shown before stays on
                // screen.
                SkipHolder.SetActiveRecursively(true);
                
                if(InputManager.Instance.haveController())
                {
                    if(GoIconBig != null)
                        GoIconBig.active = false;
                    
                    if(GoIconSmall != null)
                        GoIconSmall.active = true;
                }
                else
                {
                    if(GoIconBig != null)
                        GoIconBig.active = true;
                    
                    if(GoIconSmall != null)
                        GoIconSmall.active = false;
                }
                break;
            
            // Every holder is null-checked here, so None can clear a prompt bar that lacks some
            // holders.
            case PromptStates.None:
                
                if(BackHolder != null)
                    BackHolder.SetActiveRecursively(false);
                
                if(SelectHolder != null)
                    SelectHolder.SetActiveRecursively(false);
                
                if(SkipHolder != null)
                    SkipHolder.SetActiveRecursively(false);
                
                if(ChooseHolder != null)
                    ChooseHolder.SetActiveRecursively(false);
                
                if(QuitHolder != null)
                    QuitHolder.SetActiveRecursively(false);
                
                if(GlobalHolder != null)
                    GlobalHolder.SetActiveRecursively(false);
                
                break;
            
            default:
                break;
        }
    }
    
    /// <summary>
    /// Sizes a background to its label: the x scale is the label renderer's world-space width
    /// divided by 150, plus 0.1, plus another 0.25 without a controller. For example, a label 300
    /// units wide gives 2.1 with a controller and 2.35 without one.
    /// </summary>
    void ScaleBg(SpriteText pTxt, GameObject pBg)
    {
        Vector3 bgScale = pBg.transform.localScale;
        bgScale.x = ((pTxt.GetComponent<Renderer>().bounds.max.x) - (pTxt.GetComponent<Renderer>().bounds.min.x)) / 150.0f;
        bgScale.x += 0.1f;
        
        if(!InputManager.Instance.haveController())
            bgScale.x += 0.25f;
        
        pBg.transform.localScale = bgScale;
        
        // The background's centre is moved to the label's centre plus 18 along x, or plus 30
        // without a controller; y and z of both scale and position are left unchanged.
        float desiredOffset = 18f;
        
        if(!InputManager.Instance.haveController())
            desiredOffset += 12f;
        
        Vector3 bgBtnOffset = pBg.transform.position;
        bgBtnOffset.x = pTxt.GetComponent<Renderer>().bounds.center.x + desiredOffset;
        pBg.transform.position = bgBtnOffset;
    }
}
