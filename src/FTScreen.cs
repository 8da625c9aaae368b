/*
 * A screen is a root FTObject that owns other FTObjects and can pause or hide them together. On
 * Start it registers itself with FTScreenManager according to selfRegister, either pushing itself
 * onto the stack or adding itself as an inactive screen. Add reparents objects under it and
 * matches them to the screen's current update and render state. The Activate and Deactivate
 * methods switch that state for the whole hierarchy.
 */
#define DEBUG_SHOW_PKG

using UnityEngine;

[AddComponentMenu("FishTank/FTScreen")]
public class FTScreen : FTObject
{
    public bool allowEnable = true;
    public bool allowRenderEnable = true;

    public bool enableInTransition = false;
    public bool makeFallback = false;

    public enum SelfRegister
    {
        None,
        Push,
        Add
    }

    public SelfRegister selfRegister = SelfRegister.Push;

    float _time;
    public float Time
    {
        get { return _time; }
    }

    public bool InFocus
    {
        get { return (FTScreenManager.Instance.GetInFocus() == this); }
    }

    protected virtual void Awake()
    {
        // Cleared in Awake, before Start runs, so FTObject.Start never attaches a screen to
        // another screen.
        _attachToScreen = false;

        if (makeFallback)
            FTScreenManager.Instance.FallbackScreen = this;
    }

    protected override void Start()
    {
        base.Start();

        switch (selfRegister)
        {
            case SelfRegister.Push:
                if (!FTScreenManager.Instance.OnStack(this))
                {
                    StartCoroutine(FTScreenManager.Instance.Push(this, true));
                }
                break;
            case SelfRegister.Add:
                if (FTScreenManager.Instance.FindScreen(name) == null)
                {
                    FTScreenManager.Instance.AddScreen(this);
                    // Added screens start dormant: updates and rendering stay off until activated.
                    DeactivateUpdate();
                    DeactivateRender();
                }
                break;
        }
    }

    protected virtual void FixedUpdate()
    {
        // Stops accumulating while updates are deactivated, because that disables this component
        // too.
        _time += UnityEngine.Time.deltaTime;
    }

    private void OnRequestDestroy()
    {
        FTScreenManager.Instance.RemoveScreen(this);
    }

    /// <summary>
    /// Handles destruction that bypassed Destroy and DestroyQuick, which set Destroyed; the manager
    /// check skips the call once the manager itself is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (!Destroyed && FTScreenManager.Instance)
            FTScreenManager.Instance.RemoveScreen(this);
    }

    public void ActivateUpdate()
    {
        if (!UpdateEnabled)
        {
            UpdateEnabled = true;
            BroadcastMessage("OnScreenActivated", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DeactivateUpdate()
    {
        if (UpdateEnabled)
        {
            UpdateEnabled = false;
            BroadcastMessage("OnScreenDeactivated", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ActivateRender()
    {
        if (!RenderEnabled)
        {
            RenderEnabled = true;
        }

    }

    public void DeactivateRender()
    {
        if (RenderEnabled)
        {
            RenderEnabled = false;
        }
    }

    public void Add(FTObject o)
    {
        o.transform.parent = transform;

        FTObject[] ftos = o.gameObject.GetComponentsInChildren<FTObject>();

        foreach (FTObject fto in ftos)
            fto.ParentScreen = this;

        // When the screen is deactivated, the new object's components are paused into this
        // screen's lists, so they resume on its next activation.
        SetUpdateEnabled(o.gameObject, UpdateEnabled);
        SetRenderEnabled(o.gameObject, RenderEnabled);
    }

    public void Remove(FTObject o)
    {
        o.transform.parent = null;

        FTObject[] ftos = o.gameObject.GetComponentsInChildren<FTObject>();

        foreach (FTObject fto in ftos)
            fto.ParentScreen = null;
    }
}
