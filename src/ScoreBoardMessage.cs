using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/ScoreBoard")]
public class ScoreBoardMessage : MonoBehaviour
{
    /// <summary>
    /// Mirrors SoundBoardMessage's destroy pair, using a ScoreBoard instead.
    /// </summary>
    public ScoreBoard destroy;//if you hit it with a nuke/special move
    public GameObject overrideDestroyGraphic;
}
