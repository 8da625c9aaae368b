#define DEBUG_SHOW_PKG

using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("FishTank/FTObject")]
public class FTObject : MonoBehaviour
{
    // Has the object had its Start called?
    bool _started = false;
    public bool Started
    {
        get { return _started; }
    }

    // Has the object has been destroyed?
    bool _destroyed = false;
    public bool Destroyed
    {
        get { return _destroyed; }
		 		set { _destroyed = value; }        
    }

    protected bool _attachToScreen = true;

    protected FTScreen _parentScreen;

    private bool _updateEnabled = true;
    private bool _renderEnabled = true;
    public FTScreen ParentScreen
    {
        get { return _parentScreen; }
        set { _parentScreen = value; }
    }
    public bool UpdateEnabled
    {
        get { return _updateEnabled; }
        set
        {
            if (!value && _updateEnabled)
            {
                SetUpdateEnabled(gameObject, false);
            }
            else if (value && !_updateEnabled)
            {
                SetUpdateEnabled(gameObject, true);
            }
        }
    }
    public bool RenderEnabled
    {
        get { return _renderEnabled; }
        set
        {
            if (!value && _renderEnabled)
            {
                SetRenderEnabled(gameObject, false);                
            }
            else if (value && !_renderEnabled)
            {
                SetRenderEnabled(gameObject, true);                
            }
			_renderEnabled = value;
        }
    }

    public int InstanceID
    {
        get { return gameObject.GetInstanceID(); }
    }

    // Components that have been deactivated - the references are used if
    // updates/renders get reactivated.
    private List<Component> _pausedUpdateComponents;
    private List<Component> _pausedRenderererComponents;
    private List<AnimationState> _pausedAnimations;
    private List<Rigidbody> _pausedRigidbodies;
    private List<AudioSource> _pausedAudioSources;

    protected virtual void Start()
    {
        if (_parentScreen == null && _attachToScreen && transform.parent == null)
        {
            _parentScreen = transform.root.GetComponent<FTScreen>();

            if (_parentScreen == null && FTScreenManager.Instance.FallbackScreen != null)
                FTScreenManager.Instance.FallbackScreen.Add(this);
        }

        _started = true;
    }

    public void Destroy()
    {
        if (!Destroyed)
        {
            FTObject[] ftos = gameObject.GetComponentsInChildren<FTObject>();
            if (ftos != null)
            {
                foreach (FTObject fto in ftos)
                {
                    if (!fto.Destroyed)
                    {
                        fto.SendMessage("OnRequestDestroy", SendMessageOptions.DontRequireReceiver);
                        iTween.Stop(fto.gameObject);
                        fto.Destroyed = true;
                    }
                }
            }
            if (_parentScreen != null)
                _parentScreen.Remove(this);

            Object.Destroy(gameObject);
        }
    }

    public void DestroyQuick()
    {
        if (!Destroyed)
        {
            Destroyed = true;
            SendMessage("OnRequestDestroy", SendMessageOptions.DontRequireReceiver);

            if (_parentScreen != null)
                _parentScreen.Remove(this);

            Object.Destroy(gameObject);
        }
    }


    protected void SetUpdateEnabled(GameObject go, bool value)
    {
        if (!value)
        {
            if (_pausedUpdateComponents == null)
            {
                _pausedUpdateComponents = new List<Component>();
                _pausedAnimations = new List<AnimationState>();
                _pausedRigidbodies = new List<Rigidbody>();
                _pausedAudioSources = new List<AudioSource>();
            }

            Component[] components = go.GetComponentsInChildren<Component>();

            foreach (Component component in components)
            {
                if (component is FTObject)
                {
                    if (((FTObject)component).enabled == true)
                    {
                        ((FTObject)component)._updateEnabled = false;
                        _pausedUpdateComponents.Add(component);
                        ((FTObject)component).enabled = false;
                    }
                }
                else if (component is Animation)
                {
                    if (((Animation)component).enabled == true)
                    {
                        Animation anim = (Animation)component;

                        foreach (AnimationState animstate in anim)
                        {
                            if (animstate.enabled == true)
                            {
                                _pausedAnimations.Add(animstate);
                                animstate.enabled = false;
                            }
                        }
                    }
                }
                else if (component is AudioSource)
                {
                    if (((AudioSource)component).enabled == true)
                    {
                        AudioSource aSource = (AudioSource)component;

                        if (aSource.isPlaying)
                        {
                            _pausedAudioSources.Add(aSource);
                            aSource.Pause();
                        }
                    }
                }
                else if (component is MonoBehaviour)
                {
                    if (((MonoBehaviour)component).enabled == true)
                    {
                        _pausedUpdateComponents.Add(component);
                        ((MonoBehaviour)component).enabled = false;
                    }
                }
                else if (component is ParticleEmitter)
                {
                    if (((ParticleEmitter)component).enabled == true)
                    {
                        _pausedUpdateComponents.Add(component);
                        ((ParticleEmitter)component).enabled = false;
                    }
                }
                else if (component is Rigidbody)
                {
                    Rigidbody rigidbody = (Rigidbody)component;

                    if (rigidbody.isKinematic == false)
                    {
                        _pausedRigidbodies.Add(rigidbody);

                        rigidbody.isKinematic = true;
                    }
                }
            }
        }
        else
        {
            if (_pausedUpdateComponents != null)
            {
                foreach (Component component in _pausedUpdateComponents)
                {
                    if (component != null)
                    {
                        if (component is FTObject)
                        {
                            ((FTObject)component)._updateEnabled = true;
                            ((FTObject)component).enabled = true;
                        }
                        else if (component is MonoBehaviour)
                        {
                            ((MonoBehaviour)component).enabled = true;
                        }
                        else if (component is ParticleEmitter)
                        {
                            ((ParticleEmitter)component).enabled = true;
                        }
                    }
                }
                _pausedUpdateComponents.Clear();

                foreach (AnimationState animstate in _pausedAnimations)
                {
                    animstate.enabled = true;
                }
                _pausedAnimations.Clear();

                foreach (Rigidbody rigidbody in _pausedRigidbodies)
                {
                    rigidbody.isKinematic = false;

                    if (rigidbody.useGravity)
                    {
                        rigidbody.useGravity = false;
                        rigidbody.useGravity = true;
                    }
                }
                _pausedRigidbodies.Clear();

                foreach (AudioSource aSource in _pausedAudioSources)
                {
                    aSource.Play();
                }
                _pausedAudioSources.Clear();

            }
        }
    }

    public void SetRenderEnabled(GameObject go, bool value)
    {
        if (!value)
        {
            if (_pausedRenderererComponents == null)
            {
                _pausedRenderererComponents = new List<Component>(256);
            }

            Component[] components = go.GetComponentsInChildren<Component>();

            foreach (Component component in components)
            {
                if (component is Renderer)
                {
                    if (((Renderer)component).enabled == true)
                    {
                        _pausedRenderererComponents.Add(component);
                        ((Renderer)component).enabled = false;
                    }
                }
                else if (component is GUIText)
                {
                    if (((GUIText)component).enabled == true)
                    {
                        _pausedRenderererComponents.Add(component);
                        ((GUIText)component).enabled = false;
                    }
                }
                else if (component is GUITexture)
                {
                    if (((GUITexture)component).enabled == true)
                    {
                        _pausedRenderererComponents.Add(component);
                        ((GUITexture)component).enabled = false;
                    }
                }
            }
        }
        else
        {
            if (_pausedRenderererComponents != null)
            {
                foreach (Component component in _pausedRenderererComponents)
                {
                    if (component != null)
                    {
                        if (component is Renderer)
                        {
                            ((Renderer)component).enabled = true;
                        }
                        else if (component is GUIText)
                        {
                            ((GUIText)component).enabled = true;
                        }
                        else if (component is GUITexture)
                        {
                            ((GUITexture)component).enabled = true;
                        }
                    }
                }
                _pausedRenderererComponents.Clear();
            }
        }
    }

    public void OnNewFallbackScreen(FTScreen screen)
    {
        if ((_parentScreen == null) && _attachToScreen && (transform.parent == null))
            screen.Add(this);
    }

    public static GameObject Create(GameObject original, FTScreen screen = null)
    {
        GameObject go = Object.Instantiate(original);

        if (!go)
            return null;

#if DEBUG_SHOW_PKG
        if (Debug.isDebugBuild)
            go.name = go.name.Substring(0, go.name.Length - 7);
#endif

        FTObject fto = go.GetComponent<FTObject>();

        if (screen == null && fto._attachToScreen)
        {
            screen = FTScreenManager.Instance.GetInFocus();

            if (screen == null)
                screen = FTScreenManager.Instance.FallbackScreen;
        }

        if (screen != null)
            screen.Add(fto);

        return go;

    }

    public static GameObject Create(GameObject original, GameObject parent, bool reset_translation = true)
    {
        GameObject go = Object.Instantiate(original);

        if (!go)
            return null;

#if DEBUG_SHOW_PKG
        if (Debug.isDebugBuild)
            go.name = go.name.Substring(0, go.name.Length - 7);
#endif

        go.transform.parent = parent.transform;

        if (reset_translation)
            go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        FTScreen screen = go.transform.root.GetComponent<FTScreen>();

        if (screen != null)
        {
            FTObject[] ftos = go.GetComponentsInChildren<FTObject>();

            foreach (FTObject fto in ftos)
                fto._parentScreen = screen;
        }

        return go;
    }

    public static GameObject Create(GameObject original, Vector3 position, Quaternion rotation, FTScreen screen = null)
    {
        GameObject go = (GameObject)Object.Instantiate(original, position, rotation);

        if (!go)
            return null;

#if DEBUG_SHOW_PKG
        if (Debug.isDebugBuild)
            go.name = go.name.Substring(0, go.name.Length - 7);
#endif

        FTObject fto = go.GetComponent<FTObject>();

        if (screen == null && fto._attachToScreen)
        {
            screen = FTScreenManager.Instance.GetInFocus();

            if (screen == null)
                screen = FTScreenManager.Instance.FallbackScreen;
        }

        if (screen != null)
            screen.Add(fto);

        return go;
    }

    public static void BroadcastAllFTO(string func, object msg = null)
    {
        FTObject[] ftos = Object.FindObjectsOfType(typeof(FTObject)) as FTObject[];

        foreach (FTObject fto in ftos)
            fto.gameObject.SendMessage(func, msg, SendMessageOptions.DontRequireReceiver);
    }
}
