using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/SoundEffect")]
public class SoundEffectMessage : MonoBehaviour
{
    /// <summary>
    /// Must not be null; an empty array plays nothing.
    /// </summary>
    public AudioClip[] idle;
    public AudioClip[] attack;
    public AudioClip[] hit;
    public AudioClip[] destroy;
}
