/*
 * Shows the credits screen. On the first LateUpdate it writes the localized role labels into their
 * SpriteText fields, then fades the credits holder in with iTween.
 */
using UnityEngine;
using System.Collections;

public class CreditsManager : MonoBehaviour 
{
    public SpriteText designLabel;
    public SpriteText artLabel;
    public SpriteText techLabel;
    public SpriteText threedLabel;
    public SpriteText audioLabel;
    public SpriteText artHelpersLabel;
    public SpriteText levelHelpersLabel;
    public SpriteText sponsoredLabel;
    
    public SpriteText HenryMessage;
    public SpriteText GwenMessage;
    public SpriteText AminataMessage;

    public GameObject creditsHolder;

    private bool _creditsDisplaying;
	#region monobehaviour overrides 

    /// <summary>
    /// The flag is never reset, so the credits fade in once per component lifetime; disabling and
    /// re-enabling the object does not replay it.
    /// </summary>
    public void LateUpdate()
    {
        if (!_creditsDisplaying)
        {
            DisplayCredits();
            _creditsDisplaying = true;
        }
    }
	#endregion
    

    public void DisplayCredits()
    {
        // The labels are filled before the fade starts, so the text is already localized when it
        // first becomes visible.
        populateCreditFields();

        Hashtable ht = new Hashtable();
        ht.Add("alpha", 0f);
        ht.Add("easetype", iTween.EaseType.easeOutQuad);
        ht.Add("time", .4f);
        // FadeFrom begins at alpha 0 and animates back to the holder's current alpha over 0.4 s
        // with a quadratic ease-out.
        iTween.FadeFrom(creditsHolder, ht);
    }

    private void populateCreditFields()
    {
        designLabel.Text = Locale.Text(Locale.L.DESIGN_BY);
        artLabel.Text = Locale.Text(Locale.L.ART_BY);
        techLabel.Text = Locale.Text(Locale.L.PROGRAMMING_BY);
        threedLabel.Text = Locale.Text(Locale.L.THREED_BY);
        audioLabel.Text = Locale.Text(Locale.L.AUDIO_BY);
        artHelpersLabel.Text = Locale.Text(Locale.L.ART_HELPERS);
        levelHelpersLabel.Text = Locale.Text(Locale.L.LEVEL_HELPERS);
        sponsoredLabel.Text = Locale.Text(Locale.L.SPONSORED_BY);

    }

}
