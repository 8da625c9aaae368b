/*
 * Fades this object's alpha with iTween. FadeDown goes to transparent after a one-second delay,
 * FadeUp goes back to opaque, and both take 0.2 seconds. HideFade sets transparency at once.
 */
using UnityEngine;
using System.Collections;

public class MovieFade : MonoBehaviour
{
    // Use this for initialization
    void Start ()
	{	
	}
	
    //淡出
    public void FadeDown()
    {
        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("alpha", 0f);
        tweenParams.Add("delay", 1f);
        tweenParams.Add("easetype", iTween.EaseType.easeOutQuad);
        tweenParams.Add("time", .2f);
        // The Hashtable keys name the iTween arguments, so a misspelt key means that setting is
        // not applied.
        iTween.FadeTo(this.gameObject, tweenParams);
    }
    //淡入
    public void FadeUp()
    {
        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("alpha", 1f);
        tweenParams.Add("easetype", iTween.EaseType.easeOutQuad);
        tweenParams.Add("time", .2f);
        iTween.FadeTo(this.gameObject, tweenParams);
    }
    //恢复到0
    public void HideFade()
    {
        // This writes _Color on the renderer's material directly, so no tween runs and the object
        // becomes transparent white.
        base.GetComponent<Renderer>().material.SetColor("_Color",new Color(1, 1, 1, 0));
    }
}
