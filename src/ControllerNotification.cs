/*
 * Fills the controller prompt's title and two tip lines with localized text at start and shows the
 * tip holder.
 */
using UnityEngine;

public class ControllerNotification : MonoBehaviour 
{
	public SpriteText controllerTitle;
	public SpriteText controllerTip;
	public SpriteText controllerTipTwo;

	public GameObject tipsHolder;
    public GameObject floppyFish;
    

	#region monobehaviour overrides 
    private void Start()
    {
        controllerTitle.Text = Locale.Text(Locale.L.PROMPT_CONTROLLER);
        controllerTip.Text = Locale.Text(Locale.L.PROMPT_CONTROLLER_DESCR);
		controllerTipTwo.Text = Locale.Text(Locale.L.PROMPT_CONTROLLER_DESCR_TWO);

		// The tips are visible from the first frame and stay that way until ShowTip(false) is
		// called.
		ShowTip(true);
    }
	#endregion


	public void ShowTip(bool shouldShow)
	{
		// Sets the holder and every child, overriding any flags the children had on their own.
		tipsHolder.SetActiveRecursively(shouldShow);	

	}
}
