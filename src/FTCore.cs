/*
 * Keeps one system object alive across scene loads, created lazily from the prefab named by the
 * _Launcher object's settings. Start caches the loading-screen objects. LoadScene marks special
 * levels, stores a message for the next scene and runs a coroutine that shows the loading screen,
 * loads the scene and hides the screen again. The loading screen is reference-counted in
 * DisplayLoadingAnimation. When iTween finishes fading the background, it calls StartAniRender or
 * StopAniRender by name.
 */
using System;
using System.Collections;
using UnityEngine;

public class FTCore : MonoBehaviour
{
    private static FTCore _instance = null;
    private static bool _destroyed = false;
    private GameObject _systemObject;
    public InputManager inputManager;
    private GameObject _loadingAnimationPrefab;
    /// <summary>
    /// Captured once, when the class is first initialised, so later resolution changes are not
    /// reflected.
    /// </summary>
    public static Vector2 assetResolution = new Vector2(Screen.width, Screen.height);
    private object _sceneMessage;
    private FTObject _dataLoadingAnim;
    private int _dataLoadingCount;
    private GameObject _selectionInfo;
    private LoadingTips _loadingTips;
    private SpriteText _subCrumb;
    private SpriteText _subSubCrumb;
    private SpriteText _subCrumbHeader;
    private SpriteText _subSubCrumbHeader;
    private GameObject _logo;
    private GameObject _loadingBg;
    public Canvas CoreCanvas;
    private GameObject _vignette;
    private Perlin _perlin;
    /// <summary>
    /// Integer division drops the odd pixel, so a width of 1367 gives 683.
    /// </summary>
    public static Vector2 halfResolution = new Vector2(Screen.width / 2, Screen.height / 2);
    private int _lastTip = 0;
    private Aspect _aspect;
    public enum Aspect
    {
        fourthree,
        sixteennine,
        sixteenten,
        unknown
    }

    public FTCore()
    {
    }

    public GameObject SystemObject
    {
        get
        {
            return this._systemObject;
        }
    }

    public InputManager InputManager
    {
        get
        {
            return this.inputManager;
        }
    }

    public object SceneMessage
    {
        get
        {
            return this._sceneMessage;
        }
        set
        {
            this._sceneMessage = value;
        }
    }

    public GameObject Vignette
    {
        get
        {
            return this._vignette;
        }
    }

    public UnityEngine.UI.Image VignetteMaterial
    {
        get
        {
            return this._vignette.GetComponent<UnityEngine.UI.Image>();
        }
    }

    public Perlin Perlin
    {
        get
        {
            return this._perlin;
        }
        set
        {
            this._perlin = value;
        }
    }

    public float Time
    {
        get
        {
            return FTScreenManager.Instance.Time;
        }
    }

    public float UnityVersion
    {
        get
        {
            string unityVersion = Application.unityVersion;
            // Only the first three characters are parsed, with the invariant culture so the dot is
            // the decimal separator; "5.6.3f1" gives 5.6.
            return float.Parse(unityVersion.Substring(0, 3), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static FTCore Instance
    {
        get
        {
            // Once OnDestroy has set the flag, no new system object is created, so calls made
            // during teardown get null.
            if ((FTCore._instance == null) && !FTCore._destroyed)
            {
                FTCore.Initialise();
            }
            return FTCore._instance;
        }
    }

    public MenuMessage MenuDefaults
    {
        get
        {
            return (MenuMessage) this._sceneMessage;
        }
    }

    public static void Initialise()
    {
        if ((FTCore._instance == null) && !_destroyed)
        {
            // Needs a scene object named "_Launcher" with an FTLaunchSettings component whose
            // systemObject prefab carries an FTCore.
            GameObject systemPrefab = GameObject.Find("_Launcher").GetComponent<FTLaunchSettings>().systemObject;
            GameObject systemObject = UnityEngine.Object.Instantiate(systemPrefab);
            systemObject.name = "_System";
            FTCore._instance = systemObject.GetComponent<FTCore>();
            FTCore._instance._systemObject = systemObject;
            UnityEngine.Object.DontDestroyOnLoad(systemObject);
            Locale.GetSystemLanguage();
        }
    }

    private void Start()
    {
        // The ratio is truncated to two decimals before comparing. For example, 1920x1080 gives
        // 1.7777, then 177, then 1.77, which matches sixteennine. 1280x800 gives 1.6 and 1024x768
        // gives 1.33; any other ratio is unknown.
        float ratio = ((float) Screen.width) / ((float) Screen.height);
        int roundRatio = (int) (ratio * 100);
        ratio = (float)roundRatio / 100;
        if (ratio == 1.77f)
        {
            this._aspect = Aspect.sixteennine;
        }
        else if (ratio == 1.6f)
        {
            this._aspect = Aspect.sixteenten;
        }
        else if (ratio == 1.33f)
        {
            this._aspect = Aspect.fourthree;
        }
        else
        {
            this._aspect = Aspect.unknown;
        }
        // Each named object must exist when Start runs, or the GetComponent call on the null
        // result throws.
        this._dataLoadingAnim = GameObject.Find("LoadingAnimation").GetComponent<FTObject>();
        this._dataLoadingAnim.UpdateEnabled = false;
        this._dataLoadingAnim.RenderEnabled = false;
        this._dataLoadingCount = 0;

        this._loadingTips = GameObject.Find("Tips").GetComponent<LoadingTips>();

        this._selectionInfo = GameObject.Find("SelectionInfo");
        this._vignette = GameObject.Find("Vignette");

        this._subCrumb = GameObject.Find("SubCrumb").GetComponent<SpriteText>();
        this._subSubCrumb = GameObject.Find("SubSubCrumb").GetComponent<SpriteText>();
        this._subCrumbHeader = GameObject.Find("SubCrumbHeader").GetComponent<SpriteText>();
        this._subSubCrumbHeader = GameObject.Find("SubSubCrumbHeader").GetComponent<SpriteText>();
        this._logo = GameObject.Find("Logo");
        this._loadingBg = this._dataLoadingAnim.GetComponent<AnimateLoader>().LoadingBg;
        // On the intro scene the logo stays hidden until StartAniRender turns it on at the next
        // loading screen.
        if (Application.loadedLevelName == "Intro")
        {
            this._logo.SetActive(false);
        }
        this.Perlin = new Perlin(61833915);
    }

    public Aspect AspectRatio
    {
        get
        {
            return this._aspect;
        }
    }

    private void OnDestroy()
    {
        _destroyed = true;
    }

    public void DisplayLoadingAnimation(bool value)
    {
        // Calls are counted. Only the first show starts the fade-in, and only the hide that brings
        // the count to zero or below fades out, so two shows need two hides.
        if (value)
        {
            Debug.Log("SHOW LOADING");
            if (this._dataLoadingCount == 0)
            {
                this.FadeInBg();
            }
            this._dataLoadingCount++;
        }
        else if (--this._dataLoadingCount <= 0)
        {
            // Clamping keeps an extra hide from leaving the count negative, so the next show still
            // counts as the first. An extra hide still reruns the hide steps and the fade-out.
            if (this._dataLoadingCount < 0)
            {
                this._dataLoadingCount = 0;
            }
            AnimateLoader loader = this._dataLoadingAnim.GetComponent<AnimateLoader>();
            loader.HideSpecialType();
            loader.RemoveWiseFish();
            loader.ShowDetails(false);
            this.FadeOutBg();
        }
    }

    private void FadeOutBg()
    {
        Hashtable args = new Hashtable();
        args.Add("alpha", 0f);
        // iTween sends this method name to this object when the fade ends, so renaming
        // StopAniRender breaks the callback.
        args.Add("oncomplete", "StopAniRender");
        args.Add("oncompletetarget", base.gameObject);
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("time", 0.2f);
        iTween.FadeTo(this._loadingBg, args);
    }

    private void StopAniRender()
    {
        this._dataLoadingAnim.UpdateEnabled = false;
        this._dataLoadingAnim.RenderEnabled = false;
    }

    private void FadeInBg()
    {
        Hashtable args = new Hashtable();
        args.Add("alpha", 1f);
        // StartAniRender runs only after the 0.4 s fade, so the fish, tip, selection info and logo
        // appear once the background is opaque.
        args.Add("oncomplete", "StartAniRender");
        args.Add("oncompletetarget", base.gameObject);
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("time", 0.4f);

        iTween.FadeTo(this._loadingBg, args);
    }

    private void StartAniRender()
    {
        this._dataLoadingAnim.GetComponent<AnimateLoader>().AddWiseFish();
        this._dataLoadingAnim.GetComponent<AnimateLoader>().ShowDetails(true);
        this.ShowTip();
        this.ShowSelectionInfo(true);
        this._logo.SetActive(true);
        this._dataLoadingAnim.UpdateEnabled = true;
        this._dataLoadingAnim.RenderEnabled = true;
    }

    private void CheckIfSpecialLevel(string name)
    {
        if (_dataLoadingAnim == null) _dataLoadingAnim = GameObject.Find("LoadingAnimation").GetComponent<FTObject>();

        // Names shaped digit, dot, digit pick a world and a level slot, so "3.4" reads Zone3[4].
        // World 1 and any world outside 2 to 4 use Zone1. The name needs at least two characters,
        // and both digits must parse.
        if (name.Substring(1, 1) == ".")
        {
            int worldIndex = int.Parse(name.Substring(0, 1));
            int levelIndex = int.Parse(name.Substring(2, 1));
            LevelTypes.LevelKinds[] world = LevelTypes.Zone1;
            switch (worldIndex)
            {
                case 2:
                    world = LevelTypes.Zone2;
                    break;
                case 3:
                    world = LevelTypes.Zone3;
                    break;
                case 4:
                    world = LevelTypes.Zone4;
                    break;

            }
            int kindFrame = -1;
            // Only Speed and Disaster levels show the special type, as frames 0 and 1; every other
            // kind hides it.
            switch (world[levelIndex])
            {
                case LevelTypes.LevelKinds.Speed:
                    kindFrame = 0;
                    break;
                case LevelTypes.LevelKinds.Disaster:
                    kindFrame = 1;
                    break;
            }

            if (kindFrame == -1)
            {
                this._dataLoadingAnim.GetComponent<AnimateLoader>().HideSpecialType();
            }
            else
            {
                this._dataLoadingAnim.GetComponent<AnimateLoader>().ShowSpecialType(kindFrame);
            }
            return;
        }
        else
        {
            this._dataLoadingAnim.GetComponent<AnimateLoader>().HideSpecialType();
        }
    }

    public void LoadScene(string name, object message)
    {
        CheckIfSpecialLevel(name);
        // The message stays until the next LoadScene replaces it, and is read back through
        // SceneMessage or MenuDefaults.
        this._sceneMessage = message;
        base.StartCoroutine(this.LoadSceneAsyncCoroutine(name));
    }

    /// <summary>
    /// Stops iTween on the main camera, disables its GameCamera and sets the fov. It then moves the
    /// camera's parent to a fixed point and zeroes the camera's local transform so the camera sits
    /// exactly there. The main camera must have a parent.
    /// </summary>
    private void MoveCamToFishPos()
    {
        Camera camera = Camera.main;
        iTween.Stop(camera.gameObject);
        GameCamera gameCamera = camera.GetComponent<GameCamera>();
        gameCamera.enabled = false;
        camera.fov = 60f;
        Transform transform = camera.transform;
        transform.parent.position = new Vector3(-4605.862f, -206.2354f, -400f);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    System.Collections.IEnumerator LoadSceneAsyncCoroutine(string name)
    {
        bool isAnimationScene = false;

        // The scene being left is checked, not the target. A name containing "disaster" or "end",
        // in any case, counts as an animation scene, and the vignette is hidden for the load.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower().IndexOf("disaster") != -1 || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower().IndexOf("end") != -1)
        {
            isAnimationScene = true;
            _vignette.SetActive(false);
        }
        // Either way the canvas is in camera space during the load. Loading starts 3 s after the
        // fade-in begins, well after the 0.4 s fade has finished.
        if (isAnimationScene == false) CoreCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        this.fadeInLoadingAni();
        if (isAnimationScene)
        {
            CoreCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            yield return new WaitForSeconds(3f);
        }
        else
        {
            yield return new WaitForSeconds(3f);
        }
        yield return Resources.UnloadUnusedAssets();
        yield return Application.LoadLevelAsync(name);

        // The target's name decides whether the canvas returns to overlay; a name with "disaster"
        // or "end" keeps camera space.
        if(name.ToLower().IndexOf("disaster") == -1 && name.ToLower().IndexOf("end") == -1) CoreCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        yield return new WaitForSeconds(0.1f); 

        if (isAnimationScene == true) {
            _vignette.SetActive(true);
        }
        StopDisplayingAni();
        yield break;
    }

    void fadeInLoadingAni()
    {
        // Resetting the count drops any earlier unmatched shows, so the single hide in
        // StopDisplayingAni closes the loading screen.
        _dataLoadingCount = 0;
        DisplayLoadingAnimation(true);
    }

    private void StopDisplayingAni()
    {
        this.DisplayLoadingAnimation(false);

        // With no scene message, the selection info is hidden and its crumb texts are cleared
        // after loading.
        if (this._sceneMessage != null)
        {
            MenuMessage message = (MenuMessage) this._sceneMessage;
            if (message == null)
            {
                this.ShowSelectionInfo(false);
            }
        }
        else
        {
            this.ShowSelectionInfo(false);
        }
    }

    private void ShowTip()
    {
        int i = this._lastTip;
        // The int form of Random.Range excludes its maximum, so tips run from 0 to 20. The loop
        // redraws until the tip differs from the last one, and because _lastTip starts at 0, the
        // first tip is never 0.
        while (i == this._lastTip)
        {
            i = UnityEngine.Random.Range(0, 21);
        }
        Locale.L enumVal = this.NumToEnum<Locale.L>(i);
        this._loadingTips.SetTip(enumVal);
        this._lastTip = i;
    }

    public void ShowSelectionInfo(bool showBool)
    {
        // Hiding also blanks all four crumb texts, so they are empty when shown again.
        this._selectionInfo.SetActiveRecursively(showBool);
        if (!showBool)
        {
            this._subCrumb.Text = string.Empty;
            this._subSubCrumb.Text = string.Empty;
            this._subCrumbHeader.Text = string.Empty;
            this._subSubCrumbHeader.Text = string.Empty;
        }
    }

    public T NumToEnum<T>(int number)
    {
        // Enum.ToObject does not check that the number is a defined member, so an undefined value
        // still comes back as T.
        return (T) Enum.ToObject(typeof(T), number);
    }
}
