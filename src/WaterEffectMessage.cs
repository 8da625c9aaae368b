using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/WaterEffect")]
public class WaterEffectMessage : MonoBehaviour
{
    /// <summary>
    /// Each array lists the particle effects for one player water event.
    /// </summary>
    public PFXController[] leaveWater;
    public PFXController[] enterWater;
    public PFXController[] moveTrail;
    public PFXController[] burp;
    public Color effectColour;
    public Color effectSkyColour;
}
