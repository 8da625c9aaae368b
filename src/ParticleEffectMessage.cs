using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/ParticleEffect")]
public class ParticleEffectMessage : MonoBehaviour
{
    public PFXController[] idle;
    public PFXController[] attack;
    public PFXController[] hit;
    public PFXController[] destroy;//if you hit it with a nuke/special move
    /// <summary>
    /// Also tints the combo message when a whole shoal is destroyed.
    /// </summary>
    public Color damageColour;
}
