/*
 * Shows the saving prompt with localized title and tip text and lets callers toggle the tip holder
 * or start stats setup.
 */
using UnityEngine;

public class SaveNotification : MonoBehaviour 
{
    public SpriteText savingTitle;
    public SpriteText saveTip;
    
    public GameObject tipsHolder;
    public GameObject floppyFish;
    

	#region monobehaviour overrides 
    private void Start()
    {
        savingTitle.Text = Locale.Text(Locale.L.PROMPT_SAVING);
        saveTip.Text = Locale.Text(Locale.L.PROMPT_SAVING_DESCR);
    }
	#endregion


    public void StartSaveLoad()
    {
		// Only hands off to StatsManager.SetupStats; the prompt does nothing else when saving or
		// loading starts.
		StatsManager.Instance.SetupStats();
    }

	public void ShowTip(bool shouldShow)
	{
		// Sets the holder and every one of its children to the same state.
		tipsHolder.SetActiveRecursively(shouldShow);	

	}

}
