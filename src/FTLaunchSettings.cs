/*
 * Optionally fixes the random seed in debug builds, creates the core system object, then destroys
 * its own launcher object.
 */
using UnityEngine;

public class FTLaunchSettings : MonoBehaviour
{
    public GameObject systemObject;
    public bool fixedRandomSeed;
    public int seed = 12345678;

    public FTLaunchSettings()
    {
    }

    public void Awake()
    {
        if (UnityEngine.Debug.isDebugBuild && this.fixedRandomSeed)
        {
            UnityEngine.Random.seed = this.seed;
        }
        FTCore.Initialise();
        Destroy(base.gameObject);
    }
}
