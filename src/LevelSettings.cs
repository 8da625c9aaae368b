using UnityEngine;

public class LevelSettings : MonoBehaviour {

    public int levelId;
    public GameManager.LevelType levelType;
    public string nextLevel;
    public AudioClip BgMusic;

    // Level logical settings
    public bool isReverseFinish;
    public bool isFlyingStart;

   
    public bool debugInfiniteHealth;
    /// <summary>
    /// Infinite health only applies in the editor or on PS3; elsewhere the serialized flag is
    /// ignored.
    /// </summary>
    public bool DebugInfiniteHealth
    {
        get
        {
            if (Application.isEditor || Application.platform == RuntimePlatform.PS3)
            {
                return debugInfiniteHealth;
            }

            return false;
            
        }
    }
    public Vector3 countDownOffset;

    // Player look-down setting
    public float playerZoomsOffset;

    // Star rating, you need to swim fast!
    public int bronzeThreshold = 500;
    public int silverThreshold = 1000;
    public int goldThreshold = 1500;

    // Speed level time limit, you got to swim fast enough!
    public float speedTimeLimit = 60;

}
