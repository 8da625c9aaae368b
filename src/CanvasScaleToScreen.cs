/*
 * Sets the sibling CanvasScaler's scaleFactor once at start, choosing one of three inspector
 * values based on the aspect ratio reported by FTCore.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScaleToScreen : MonoBehaviour 
{
    public float FourThree = 1f;
    public float SixteenNine = 1.4f;
    public float SixteenTen = 1.5f;

    #region monobehaviour overrides
    // Use this for initialization
    void Start () 
    {
        // Needs a CanvasScaler on the same GameObject; otherwise the assignment at the end of
        // Start throws.
        CanvasScaler canScaler = GetComponent<CanvasScaler>();

        FTCore.Aspect aspectRatio = FTCore.Instance.AspectRatio;
        // Any aspect value not listed below keeps a factor of 1.
        float sFactor = 1f;

        switch(aspectRatio)
        {
            case FTCore.Aspect.fourthree:
                sFactor = FourThree;
                break;
            case FTCore.Aspect.sixteennine:
                sFactor = SixteenNine;
                break;
            case FTCore.Aspect.sixteenten:
                sFactor = SixteenTen;
                break;
        }

        canScaler.scaleFactor = sFactor;
    }
    #endregion
}
