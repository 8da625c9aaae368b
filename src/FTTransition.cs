using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

//
// FTTransition.cs
// 
// Does a transition between two scenes.
//

#region Class

/// <summary>
/// Does a transition between two scenes.
/// </summary>
[AddComponentMenu("FishTank/FTTransition")]
public class FTTransition : MonoBehaviour
{

    /// <summary>
    /// List of transitions.
    /// </summary>
    public enum TransitionType
    {
        None,               // No animation
        MoveDown,           // Move down
        MoveUp,             // Move up
        MoveLeft,           // Move left
        MoveRight,          // Move right
        Fade,               // Fade using Unity GUITexture
        FadeWhite,          // Fade using Unity GUITexture and white texture.
        FadeBlueGradient    // Fade using overlay plane with blue radial gradient
    };

    /// <summary>
    /// Type of transition in animation.
    /// </summary>
    public TransitionType transitionIn;

    public iTween.EaseType easeTypeIn = iTween.EaseType.linear;

    /// <summary>
    /// Time taken in seconds of transition in animation.
    /// </summary>
    public float timeIn = 1;

    /// <summary>
    /// Delay before transition in animation takes place, in seconds.
    /// </summary>
    public float delayIn = 0;

    /// <summary>
    /// Type of transition out animation.
    /// </summary>
    public TransitionType transitionOut;

    public iTween.EaseType easeTypeOut = iTween.EaseType.linear;
    /// <summary>
    /// Time taken in seconds for transition out animation.
    /// </summary>
    public float timeOut = 1;

    /// <summary>
    /// Delay in seconds before the transition out animation takes place.
    /// </summary>
    public float delayOut = 0;

    /// <summary>
    /// Object covering the screen for custom transitions like simple cut.
    /// </summary>
		public GameObject transitionCover;

    private bool tweenComplete = false;

    /// <summary>
    /// Transition in between two screens.
    /// Uses iTween library.
    /// </summary>
    public IEnumerator TransitionIn()
    {
        // Cleared first so a flag left set by an earlier tween cannot end this wait early;
        // TweenCompleteCB sets it again when the new tween finishes.
        tweenComplete = false;

        // Started, not yielded, so OnScreenTransitionOnStart fires after delayIn while the
        // animation below runs alongside it.
        StartCoroutine(TransitionInMessage());

        switch (transitionIn)
        {
            case TransitionType.MoveDown:
            case TransitionType.MoveUp:
            case TransitionType.MoveLeft:
            case TransitionType.MoveRight:
                yield return StartCoroutine(MoveIn());
                break;

            case TransitionType.Fade:
                {
                    GameObject fade = iTween.CameraFadeAdd();
                    fade.layer = gameObject.layer;

                    // CameraFadeFrom starts at full cover (amount 1) and fades back to clear; the
                    // callback targets this object so TweenCompleteCB is found here.
                    iTween.CameraFadeFrom(iTween.Hash("amount", 1f, "time", timeIn, "delay", delayIn, "oncomplete", "TweenCompleteCB", "oncompletetarget", gameObject, "easetype", easeTypeIn));

                    yield return StartCoroutine(TransitionInWaitComplete());

                    // The fade overlay is only removed after the wait, so it never lingers over
                    // the next screen.
                    iTween.CameraFadeDestroy();
                    break;
                }
            case TransitionType.FadeWhite:
                {
                    GameObject fade = iTween.CameraFadeAdd(iTween.CameraTexture(new Color(1, 1, 1, 1)));
                    fade.layer = gameObject.layer;

                    iTween.CameraFadeFrom(iTween.Hash("amount", 1f, "time", timeIn, "delay", delayIn, "oncomplete", "TweenCompleteCB", "oncompletetarget", gameObject, "easetype", easeTypeIn));

                    yield return StartCoroutine(TransitionInWaitComplete());

                    iTween.CameraFadeDestroy();
                    break;
                }
            case TransitionType.FadeBlueGradient:
                {
                    // Cover starts fully opaque and FadeTo drives alpha to 0, revealing the
                    // screen; transitionCover must be assigned and carry a Renderer.
                    transitionCover.GetComponent<Renderer> ().material.SetColor ("_Color", new Color (1, 1, 1, 1));
                    transitionCover.SetActive (true);
                    Hashtable htFadeIn = new Hashtable();
                    htFadeIn.Add("alpha", 0f);
                    htFadeIn.Add("delay", delayIn);
                    htFadeIn.Add("oncomplete", "TweenCompleteCB");
                    htFadeIn.Add("oncompletetarget", gameObject);
                    htFadeIn.Add("easetype", easeTypeIn);
                    htFadeIn.Add("time", timeIn);
                    iTween.FadeTo(transitionCover, htFadeIn);
                    yield return StartCoroutine(TransitionInWaitComplete());
                    // Stops any tween still on the cover once the wait ends.
                    iTween.Stop(transitionCover);
                    break;
                }

            case TransitionType.None:
            default:

                // With no animation the only wait is the delay; zero skips the yield so the end
                // message can go out on the same frame.
                if (delayIn != 0) yield return new WaitForSeconds(delayIn);
                break;
        }
        
        // Sent only after every branch has waited, so receivers can treat the screen as fully
        // shown.
        SendMessage("OnScreenTransitionOnEnd", SendMessageOptions.DontRequireReceiver);
    }

    /**
     * This coroutine starts immediately after transition in start - notifies current screen that it needs to initialize the new screen.
     * At this point new screen should already be created and instantiated - just call necessary functions for now initialization.
     */
    public IEnumerator TransitionInMessage()
    {
        if (delayIn != 0) yield return new WaitForSeconds(delayIn);
        SendMessage("OnScreenTransitionOnStart", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Transition out between two screens.
    /// Uses iTween library.
    /// </summary>
    public IEnumerator TransitionOut()
    {
        tweenComplete = false;
        // Unlike TransitionIn, the out delay is waited here before any tween starts, so the move
        // and fade calls below pass no delay and TransitionOutWaitComplete waits only timeOut.
        if (delayOut != 0) yield return new WaitForSeconds(delayOut);

        //re-activate update on the screen we are about to remove
        SendMessage("OnScreenTransitionOutStart", SendMessageOptions.DontRequireReceiver);

        switch (transitionOut)
        {
            case TransitionType.MoveDown:
            case TransitionType.MoveUp:
            case TransitionType.MoveLeft:
            case TransitionType.MoveRight:
                yield return StartCoroutine(MoveOut());
                break;

            case TransitionType.Fade:
                {
                    GameObject fade = iTween.CameraFadeAdd();
                    fade.layer = gameObject.layer;

                    iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", timeOut, "oncomplete", "TweenCompleteCB", "oncompletetarget", gameObject, "easetype", easeTypeOut));

                    yield return StartCoroutine(TransitionOutWaitComplete());

                    iTween.CameraFadeDestroy();

                    break;
                }
            case TransitionType.FadeWhite:
                {
                    GameObject fade = iTween.CameraFadeAdd(iTween.CameraTexture(new Color(1, 1, 1, 1)));
                    fade.layer = gameObject.layer;

                    iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", timeOut, "oncomplete", "TweenCompleteCB", "oncompletetarget", gameObject, "easetype", easeTypeOut));

                    yield return StartCoroutine(TransitionOutWaitComplete());

                    iTween.CameraFadeDestroy();

                    break;
                }
            case TransitionType.FadeBlueGradient:
                {
                    // HudManager may be absent, hence the null check before hiding effects.
                    if (HudManager.Instance != null)
                        HudManager.Instance.hideEffects();

                    // Cover starts transparent (alpha 0) and FadeTo raises it to 1 so it ends
                    // covering the screen.
                    transitionCover.GetComponent<Renderer> ().material.SetColor ("_Color", new Color (1, 1, 1, 0));
                    transitionCover.SetActive (true);
                    Hashtable htFadeOut = new Hashtable();
                    htFadeOut.Add("alpha", 1f);
                    // delayOut was already waited above, so the fade itself starts at once;
                    // TransitionOutWaitComplete waits only timeOut before polling the flag.
                    htFadeOut.Add("delay", 0f);
                    htFadeOut.Add("oncomplete", "TweenCompleteCB");
                    htFadeOut.Add("oncompletetarget", gameObject);
                    htFadeOut.Add("easetype", easeTypeOut);
                    htFadeOut.Add("time", timeOut);
                    iTween.FadeTo(transitionCover, htFadeOut);
                    yield return StartCoroutine(TransitionOutWaitComplete());
                    FTCore.Instance.VignetteMaterial.color = Color.black;
                    iTween.Stop(transitionCover);
                    break;
                }

            case TransitionType.None:
            default:
                //none
                break;
        }

        // Sent after the out animation and its cleanup have finished.
        SendMessage("OnScreenTransitionOffEnd", SendMessageOptions.DontRequireReceiver);

        yield break;
    }

    public IEnumerator TransitionInWaitComplete()
    {
        // Waits the nominal length first, then polls, so a callback that arrives late still ends
        // the wait; for timeIn 1 and delayIn 0.5 at least 1.5 s pass.
        yield return new WaitForSeconds(timeIn + delayIn);

        // Never ends if no tween calls TweenCompleteCB.
        while (!tweenComplete)
            yield return new WaitForSeconds(0.01f);
    }

    public IEnumerator TransitionOutWaitComplete()
    {
        yield return new WaitForSeconds(timeOut);

        while (!tweenComplete)
            yield return new WaitForSeconds(0.01f);
    }

    /// <summary>
    /// Named as the oncomplete target in every tween hash; renaming it breaks the string lookup.
    /// </summary>
    public void TweenCompleteCB()
    {
        tweenComplete = true;
    }

    /// <summary>
    /// Transition between two screens - moves into screen.
    /// Uses iTween library.
    /// </summary>
    public IEnumerator MoveIn()
    {
        Hashtable ht = new Hashtable();

        // Values are offsets in that axis passed to MoveFrom, so MoveDown starts 1 unit above and
        // slides down into place.
        switch (transitionIn)
        {
            case TransitionType.MoveDown:
                ht.Add("axis", "y");
                ht.Add("y", 1.0f);
                break;

            case TransitionType.MoveUp:
                ht.Add("axis", "y");
                ht.Add("y", -1.0f);
                break;

            case TransitionType.MoveLeft:
                ht.Add("axis", "x");
                ht.Add("x", 1.0f);
                break;

            case TransitionType.MoveRight:
                ht.Add("axis", "x");
                ht.Add("x", -1.0f);
                break;

            default:
                break;
        }

        ht.Add("time", timeIn);
        ht.Add("delay", delayIn);
        // No oncompletetarget, so iTween calls back on the moved object, which is this one.
        ht.Add("oncomplete", "TweenCompleteCB");
        ht.Add("easetype", easeTypeIn);

        iTween.MoveFrom(gameObject, ht);

        yield return StartCoroutine(TransitionInWaitComplete());
    }

    /// <summary>
    /// Transition between two screens - moves out of screen.
    /// Uses iTween library.
    /// </summary>
    public IEnumerator MoveOut()
    {
        Hashtable ht = new Hashtable();

        // Saved so the screen can be put back after sliding away and reused in place.
        Vector3 position = transform.localPosition;

        switch (transitionOut)
        {
            case TransitionType.MoveDown:
                ht.Add("axis", "y");
                ht.Add("y", -1.0f);
                break;

            case TransitionType.MoveUp:
                ht.Add("axis", "y");
                ht.Add("y", 1.0f);
                break;

            case TransitionType.MoveLeft:
                ht.Add("axis", "x");
                ht.Add("x", -1.0f);
                break;

            case TransitionType.MoveRight:
                ht.Add("axis", "x");
                ht.Add("x", 1.0f);
                break;

            default:
                break;
        }

        ht.Add("time", timeOut);

        ht.Add("oncomplete", "TweenCompleteCB");
        ht.Add("easetype", easeTypeOut);

        iTween.MoveTo(gameObject, ht);

        yield return StartCoroutine(TransitionOutWaitComplete());

        // Restores the start position only after the move has completed.
        transform.localPosition = position;
    }
}
#endregion
