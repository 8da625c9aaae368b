/*
 * Shows one control tip and waits for the player to perform it. SetTip chooses the text and the
 * required control and enters WaitingForInput. Update then watches that axis or button, or the
 * pause state for the Pause tip. On success it shows TipImage and starts a TipHideTime countdown,
 * after which GameManager.HideTip is called and the state returns to Inactive. TransTipIn and
 * TransTipOut run the panel transitions, and the dismiss callback deactivates the screen and hides
 * the tip hint when the input was achieved.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameTip : MonoBehaviour
{
	private GameManager _gameManager;

	private enum TipState
	{
		Inactive,
		WaitingForInput,
		HideTimer,
		Max
	}
	
	public enum TipType
	{
		Swim,
		SwimFast,
		Attack,
		DashAttack,
		MidAirJump,
		StrandedJump,
		Pause
	}
	
	public Text TipText;
	public GameObject TipImage;

	public Material[] TipMaterials;
	public Material[] TipMaterialsPC1;
	public Material[] TipMaterialsPC2;
	public Material[] TipMaterialsPC3;

	public Material TickMaterial;
	
	public float TipHideTime = 2f;
	
	private UIPanel _panel;
	
	private InputManager _inputManager;
	
	private float _hideTime;
	
	private TipState _tipState;
	private TipType _tipToShow;
	/// <summary>
	/// Set by SetTip. Swim tips read it as an axis; all other tips read it as a button.
	/// </summary>
	private InputManager.Controls _inputRequired;
	
	private GameTipHint _tipHint;
	private bool _haveCorrectInput = false;

	private TipType _tipType;

	/// <summary>
	/// Every state except Inactive counts as displaying, including the HideTimer countdown after
	/// success.
	/// </summary>
	public bool isDisplaying(){
		bool bVal = true;
		if(_tipState == TipState.Inactive)bVal = false;
		return bVal;
	}

	void Awake ()
	{
		_inputManager = FTCore.Instance.InputManager;
		
		_panel = GetComponent<UIPanel>();
		// Controls stay disabled until the bring-in transition finishes and ShowMenuDelegate
		// re-enables them.
		_panel.controlIsEnabled = false;
	}
	
	void Start(){
		_gameManager = FindObjectOfType<GameManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_tipState == TipState.HideTimer)
		{
			if (FTCore.Instance.Time > _hideTime)
			{
				GameManager.Instance.HideTip();
				_tipState = TipState.Inactive;
			}
		}
		else if (_tipState == TipState.WaitingForInput)
		{
			// This check comes before the top-screen test below, so the Pause tip completes even
			// when another screen is on top.
			if(_tipToShow == TipType.Pause && 
				_gameManager.IsPaused){

                Debug.Log("HIDE PAUSE TIP");

				_tipState = TipState.HideTimer;
				_hideTime = FTCore.Instance.Time + TipHideTime;
				TipImage.SetActive(true);
				_haveCorrectInput = true;
			}
			// The remaining tips accept input only while the screen named "_GameManager" is on top
			// of the screen stack.
			if(FTScreenManager.Instance.GetTop().gameObject.name != "_GameManager"){
				return;
			}
			if (_tipToShow == TipType.Swim || _tipToShow == TipType.SwimFast)
			{
				// The tip counts as done only once the axis goes above half deflection.
				if (_inputManager.GetAxis(_inputRequired) > 0.5f)
				{
					_tipState = TipState.HideTimer;
					_hideTime = FTCore.Instance.Time + TipHideTime;
					TipImage.SetActive(true);
					_haveCorrectInput = true;
				}
			}
			else 
			{
				// Jump tips ignore presses while the player is on the ground; the frame returns
				// early until IsInAir is true.
				if(_tipToShow == TipType.MidAirJump ||
					_tipToShow == TipType.StrandedJump){
					if(!GameManager.Instance.Player.IsInAir){
						return;
					}
				}

				if (_inputManager.GetButtonDown(_inputRequired))
				{
					_tipState = TipState.HideTimer;
					_hideTime = FTCore.Instance.Time + TipHideTime;
					TipImage.SetActive(true);
					_haveCorrectInput = true;
				}
			}
		}
	}
	
	public void SetTipHint(GameTipHint tHint){
		// The flag is cleared so a new hint is not hidden because of success on an earlier tip.
		_haveCorrectInput = false;
		_tipHint = tHint;
	}
	
	public void SetTip (TipType tipToShow)
	{
		string tipText = string.Empty;
		Material tipImageMaterial = TipMaterials[0];
		_tipToShow = tipToShow;

		switch (tipToShow)
		{
		case TipType.Swim:
			tipText = Locale.Text(Locale.L.GAME_TIP_SWIM_PC_1);
			tipImageMaterial = TipMaterialsPC1[0];
			_inputRequired = InputManager.Controls.SwimHorizontal;
			break;
		case TipType.SwimFast:
			tipText = Locale.Text(Locale.L.GAME_TIP_SWIMFAST_PC_1);
			tipImageMaterial = TipMaterialsPC1[1];
			_inputRequired = InputManager.Controls.Boost;
			break;
		case TipType.Attack:
			tipText = Locale.Text(Locale.L.GAME_TIP_ATTACK_PC_1);
			tipImageMaterial = TipMaterialsPC1[2];
			_inputRequired = InputManager.Controls.Attack1;
			break;
		case TipType.DashAttack:
			tipText = Locale.Text(Locale.L.GAME_TIP_DASHATTACK_PC_1);
			tipImageMaterial = TipMaterialsPC1[3];
			_inputRequired = InputManager.Controls.Attack2;
			break;
		case TipType.MidAirJump:
			tipText = Locale.Text(Locale.L.GAME_TIP_MIDAIRJUMP_PC_1);
			tipImageMaterial = TipMaterialsPC1[4];
			_inputRequired = InputManager.Controls.Attack2;
			break;
		case TipType.StrandedJump:
			tipText = Locale.Text(Locale.L.GAME_TIP_STRANDEDJUMP_PC_1);
			tipImageMaterial = TipMaterialsPC1[5];
			_inputRequired = InputManager.Controls.Attack2;
			break;
		case TipType.Pause:
			tipText = Locale.Text(Locale.L.GAME_TIP_PAUSE_PC_1);
			tipImageMaterial = TipMaterialsPC1[5];
			_inputRequired = InputManager.Controls.Pause;
			break;
		}
		
		// The state is reset to WaitingForInput on every call, which restarts detection even if a
		// countdown was running.
		_tipState = TipState.WaitingForInput;
		
		TipText.text = tipText;
		// The tick image is hidden until the required input is seen.
		TipImage.SetActive(false);
	}
	
	public void TransTipOut ()
	{
		_panel.controlIsEnabled = false;
		_panel.AddTempTransitionDelegate(new UIPanelBase.TransitionCompleteDelegate(HideMenuDelegate));
		_panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}
	
	public void TransTipIn ()
	{
		_panel.AddTempTransitionDelegate(new UIPanelBase.TransitionCompleteDelegate(ShowMenuDelegate));
		_panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}
	
	private void ShowMenuDelegate (UIPanelBase panel, EZTransition transition)
	{
		_panel.controlIsEnabled = true;
	}
	
	public void OnScreenDeactivated ()
	{
		DestroyTip();
	}

	/// <summary>
	/// Runs when the dismiss transition completes. It stops the screen's update and rendering, and
	/// hides the hint object only if the tip was completed.
	/// </summary>
	private void HideMenuDelegate (UIPanelBase panel, EZTransition transition)
	{
		FTScreen tempScreen = gameObject.GetComponent<FTScreen>();
		tempScreen.DeactivateUpdate();
		tempScreen.DeactivateRender();
		
		if(_haveCorrectInput){
			if(_tipHint != null){
				_tipHint.gameObject.SetActive(false);
			}
		}
	}
	
	private void DestroyTip ()
	{		
	}
}
