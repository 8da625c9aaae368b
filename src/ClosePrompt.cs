/*
 * Shows a single localized close prompt with a background sized to its text. The first LateUpdate
 * records the holder's current position, fills the label, sizes the background and calls
 * SetPrompts, which puts the holder back at that position and activates it; setup never reruns.
 */
using UnityEngine;

public class ClosePrompt : MonoBehaviour
{
    public SpriteText	 	CloseText;
    
    public GameObject		CloseBg;
    
    public GameObject		CloseHolder;
  
    Vector3			topPosition;
    Vector3			bottomPosition;
    
    bool _promptsSetUp = false;
    
    public void LateUpdate()
    {
        if(!_promptsSetUp)
        {
            if(CloseHolder != null)
            {
                bottomPosition = CloseHolder.transform.position;
                
                CloseText.Text = Locale.Text(Locale.L.BTN_CLOSE);   
                ScaleBg(CloseText, CloseBg);
            }
            
            _promptsSetUp = true;
            SetPrompts();
        }
    }
    
    public void SetPrompts()
    {
        // Ignored before setup, and not queued, because LateUpdate calls it once setup is done.
        // Setup skips a missing holder, so there is then nothing to show.
        if(!_promptsSetUp || CloseHolder == null)
            return;

        CloseHolder.transform.position = bottomPosition;
                
        CloseHolder.SetActiveRecursively(true);
    }
    
    /// <summary>
    /// Same sizing as the other prompt bar but with no controller adjustment: width over 150 plus
    /// 0.1, centred 18 units right of the label's centre, so a 150-unit label gives an x scale of
    /// 1.1.
    /// </summary>
    void ScaleBg(SpriteText pTxt, GameObject pBg)
    {
        Vector3 bgScale = pBg.transform.localScale;
        bgScale.x = ((pTxt.GetComponent<Renderer>().bounds.max.x) - (pTxt.GetComponent<Renderer>().bounds.min.x)) / 150.0f;
        bgScale.x += 0.1f;
 
        pBg.transform.localScale = bgScale;
        
        float desiredOffset = 18f;

        Vector3 bgBtnOffset = pBg.transform.position;
        bgBtnOffset.x = pTxt.GetComponent<Renderer>().bounds.center.x + desiredOffset;
        pBg.transform.position = bgBtnOffset;
    }
}
