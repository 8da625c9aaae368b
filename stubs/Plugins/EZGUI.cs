// Stand-in for the EZ GUI / SpriteManager 2 sprite UI kit: SpriteText, SimpleSprite, UIPanelBase, UIPanel, UIPanelManager, UIStateToggleBtn, EZTransition.
using UnityEngine;

/// <summary>A text label; nothing is drawn, the text and colour are only held.</summary>
public class SpriteText : MonoBehaviour
{
	[SerializeField]
	string _text = "";

	public Color color = Color.white;

	public string Text
	{
		get { return _text; }
		set { _text = value; }
	}
}

/// <summary>A plain sprite; nothing is drawn.</summary>
public class SimpleSprite : MonoBehaviour
{
}

/// <summary>Describes a panel transition; handed to transition-complete delegates.</summary>
public class EZTransition
{
}

/// <summary>Owner of the show modes a panel transition can take.</summary>
public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE
	{
		BringInForward,
		DismissForward
	}
}

/// <summary>
/// Base of the panels. A transition has no animation here: bringing a panel in activates its
/// GameObject, dismissing it deactivates it, and then the one-shot delegates run.
/// </summary>
public abstract class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	/// <summary>Whether the panel's controls take input; only held.</summary>
	public bool controlIsEnabled = true;

	TransitionCompleteDelegate _tempTransitionDelegates;

	/// <summary>Adds a delegate run once when the next transition completes.</summary>
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		_tempTransitionDelegates += del;
	}

	public virtual void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		gameObject.SetActive(mode == UIPanelManager.SHOW_MODE.BringInForward);
		TransitionCompleteDelegate pending = _tempTransitionDelegates;
		_tempTransitionDelegates = null;
		if (pending != null)
		{
			pending(this, new EZTransition());
		}
	}
}

public class UIPanel : UIPanelBase
{
}

/// <summary>A toggle button with numbered states; the state is only held.</summary>
public class UIStateToggleBtn : MonoBehaviour
{
	public enum btnStates
	{
		ON,
		DESELECTED,
		DISABLED,
		DESELECTEDDISABLED
	}

	[SerializeField]
	int _stateNum;

	public int StateNum
	{
		get { return _stateNum; }
	}

	public void SetToggleState(int s)
	{
		_stateNum = s;
	}
}
