using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/SoundBoardEnemy")]
public class SoundBoardMessageEnemy : MonoBehaviour
{
    /// <summary>
    /// Read only when the target has no SoundBoardMessage; all three fields are used together.
    /// </summary>
    public SoundBoardEnemy enemyExplosions;
    public GameObject explosionObject;
    public CameraHintEnemyDeath enemyDeathCam;
}
