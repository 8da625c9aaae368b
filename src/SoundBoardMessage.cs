using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/SoundBoard")]
public class SoundBoardMessage : MonoBehaviour
{
    public SoundBoard specialHit;
    public GameObject overrideSpecialHitGraphic;
    public SoundBoard destroy;//if you hit it with a nuke/special move
    public GameObject overrideDestroyGraphic;
    
    /// <summary>
    /// Instantiated unchanged on destroy, so it keeps its prefab position.
    /// </summary>
    public GameObject galmeviaBoard;
}
