/*
 * Drives the loading screen: Start fills in the localized title, AddWiseFish spawns a randomly
 * picked fish prefab and shows the description at the same index, and RemoveWiseFish destroys that
 * instance. The remaining methods toggle the tip, name and loading-text panels and the
 * special-level badge. In scenes named Intro or End, or whose name contains Disaster, the fish is
 * scaled, placed at the intro position and moved to the UI layer. In every other scene it goes to
 * a fixed far-off world position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;


public class AnimateLoader : MonoBehaviour 
{
    public GameObject[] fishPrefabs;
    /// <summary>
    /// Read with the same index as fishPrefabs, so it needs at least as many entries as
    /// fishPrefabs.
    /// </summary>
    public string[] fishDescriptions;

	public Text loadingTitle;
    public Text fishName;

    public GameObject Tips;
    public GameObject FishName;
    public GameObject LoadingTxtHolder;
    public GameObject LoadingBg;


	public GameObject SpecialLevelType;
	public Renderer SpecialLevelTypeRend;
	public Material[] SpecialMaterials;

    private GameObject _wiseFish;
    private Vector3 _fishPosition = new Vector3(-4605.91f, -206.82f, -396.56f);
    private Vector3 _fishPositionIntro = new Vector3(9.9f, -.4f, 89f);

	#region monobehaviour overrides 
	void Start () 
	{
        loadingTitle.text = Locale.Text (Locale.L.LOADING);
	}
	#endregion
    
    public void AddWiseFish()
    {
        // With no prefabs nothing is spawned, the name text keeps its old value and _wiseFish is
        // left as it was.
        if (fishPrefabs.Length == 0)
        {
            return;
        }

        // The int range excludes its upper bound, so this yields 0 to Length-1.
        int fishInd = UnityEngine.Random.Range(0, fishPrefabs.Length);

        _wiseFish = Instantiate(fishPrefabs[fishInd]);

        // specific for the intro level
        if (SceneManager.GetActiveScene().name == "Intro" ||
           SceneManager.GetActiveScene().name.IndexOf("Disaster") != -1 ||
           SceneManager.GetActiveScene().name == "End")
        {
            Vector3 fishPos = _fishPositionIntro;
            // The prefab at index 0 gets scale 100 at the plain intro position. Any other prefab
            // gets scale 25 and is raised 4 units, ending at (9.9, 3.6, 89).
            if (fishInd == 0)
            {
                _wiseFish.transform.localScale = new Vector3(100f, 100f, 100f);
            }
            else
            {
                _wiseFish.transform.localScale = new Vector3(25f, 25f, 25f);
				fishPos += new Vector3(0f, 4f, 0f);
            }
            _wiseFish.transform.position = fishPos;

            //put the fish in the ui layer
            int newLayer = LayerMask.NameToLayer("UI");
            // Passing true includes inactive children, so parts that are switched on later are
            // already in the UI layer.
            foreach (Transform tr in _wiseFish.GetComponentsInChildren<Transform>(true))
                tr.gameObject.layer = newLayer;
        }
        else
        {
            _wiseFish.transform.position = _fishPosition;
        }


        fishName.text = fishDescriptions[fishInd];
    }

    /// <summary>
    /// Unity carries out Destroy after the current update, so the fish is still present for the
    /// rest of this frame.
    /// </summary>
    public void RemoveWiseFish()
    {
        Destroy(_wiseFish);
    }

    public void ShowDetails(bool shouldShow)
    {
        Tips.SetActiveRecursively(shouldShow);
        FishName.SetActiveRecursively(shouldShow);
        // Only the holder's own active flag is set here, while Tips and FishName are set on every
        // child as well.
        LoadingTxtHolder.active = shouldShow;

    }

    public void ShowSpecialType(int specialInt)
    {
		SpecialLevelType.SetActiveRecursively(true);
		// specialInt must be a valid index into SpecialMaterials. Assigning sharedMaterial uses
		// the asset directly instead of creating a per-renderer copy.
		SpecialLevelTypeRend.sharedMaterial = SpecialMaterials[specialInt];
    }

    public void HideSpecialType()
    {
		SpecialLevelType.SetActiveRecursively(false);
    }
}
