/*
 * Keeps a stack of screens plus a registry by name. The top screen has focus, and its time drives
 * FTCore.Time. Push and Pop are coroutines: each runs the screen's FTTransition, if it has one,
 * while updates are off. Afterwards they decide, from the top down, which lower screens keep
 * updating and rendering; a lower screen stays on only while every screen above it allows it. Swap
 * pops the top without waking the screen below, then pushes the replacement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTScreenManager : FTObject
{
    private FTScreen _fallbackScreen = null;
    private Dictionary<string, FTScreen> _screensByName = new Dictionary<string, FTScreen>();
    private List<FTScreen> _screenStack = new List<FTScreen>(16);
    private static FTScreenManager _instance = null;
    private static bool _destroyed = false;

    public FTScreenManager()
    {
    }

    public FTScreen FallbackScreen
    {
        get
        {
            return this._fallbackScreen;
        }
        set
        {
            this._fallbackScreen = value;
            if (value != null)
            {
                FTObject.BroadcastAllFTO("OnNewFallbackScreen", value);
            }
        }
    }

    public static FTScreenManager Instance
    {
        get
        {
            if ((_instance == null) && !_destroyed)
            {
                // The manager is read from the FTCore system object, so both components must sit
                // on the same prefab.
                _instance = FTCore.Instance.GetComponent<FTScreenManager>();
            }
            return _instance;
        }
    }

    public float Time
    {
        get
        {
            FTScreen inFocus = this.GetInFocus();
            // During a transition the top screen's update is off, so there is no focus and Time
            // reads 0.
            if (inFocus)
            {
                return inFocus.Time;
            }
            return 0f;
        }
    }

    protected void Awake()
    {
        this._attachToScreen = false;
    }

    private void OnDestroy()
    {
        _destroyed = true;
    }

    public FTScreen FindScreen(string name)
    {
        FTScreen screen;
        // TryGetValue leaves screen null for an unknown name.
        this._screensByName.TryGetValue(name, out screen);
        return screen;
    }

    public bool OnStack(FTScreen screen)
    {
        return this._screenStack.Contains(screen);
    }

    public FTScreen GetInFocus()
    {
        FTScreen top = this.GetTop();
        if (top && top.UpdateEnabled)
        {
            return top;
        }
        return null;
    }

    public FTScreen GetTop()
    {
        int count = this._screenStack.Count;
        if (count != 0)
        {
            return this._screenStack[count - 1];
        }
        return null;
    }

    public List<FTScreen> GetStack()
    {
        // Returns the live list, so changes made by a caller alter the stack itself.
        return this._screenStack;
    }

    public int GetStackCount()
    {
        return this._screenStack.Count;
    }

    public void AddScreen(FTScreen screen)
    {
        // Dictionary.Add throws on a name that is already registered; Push registers only names
        // FindScreen does not know.
        this._screensByName.Add(screen.name, screen);
    }

    public void RemoveScreen(FTScreen screen)
    {
        if (this._screenStack.Contains(screen))
        {
            this._screenStack.Remove(screen);
        }
        // Clearing the fallback here bypasses the property, so no OnNewFallbackScreen broadcast is
        // sent.
        this._screensByName.Remove(screen.name);
        if (this._fallbackScreen == screen)
        {
            this._fallbackScreen = null;
        }
    }

    public System.Collections.IEnumerator Push(FTScreen screen, bool activate = true)
    {
        // A screen already on the stack is ignored, so it cannot be pushed twice.
        if (this._screenStack.Contains(screen))
        {
            yield break;
        }
        if (this.FindScreen(screen.name) == null)
        {
            this.AddScreen(screen);
        }
        if (!activate)
        {
            // Without activation the screen is only stacked: no message is sent, no transition
            // runs and nothing's update or render changes.
            this._screenStack.Add(screen);
            yield break;
        }
        else
        {
            this._screenStack.Add(screen);
            screen.BroadcastMessage("OnScreenPushed", SendMessageOptions.DontRequireReceiver);
            // With enableInTransition false, the new screen starts updating only after its
            // transition in. It renders from the start, while every screen below stops updating.
            if (screen.enableInTransition == false)
            {
                screen.DeactivateUpdate();
            }
            else
            {
                screen.ActivateUpdate();
            }
            screen.ActivateRender();
            for (int i = this._screenStack.Count - 2; i >= 0; i--)
            {
                this._screenStack[i].DeactivateUpdate();
            }
        }

        FTTransition transition = screen.GetComponent<FTTransition>();
        if (transition)
        {
            yield return this.StartCoroutine(transition.TransitionIn());
        }

        if (screen.enableInTransition == false)
        {
            screen.ActivateUpdate();
        }
        bool enable = true;
        bool render_enable = true;
        // Walks downward, carrying each screen's permission to those beneath it. For a stack A, B,
        // C where C allows enable and B does not, B updates but A does not. allowRenderEnable
        // drives rendering in the same way.
        for (int j = this._screenStack.Count - 2; j >= 0; j--)
        {
            enable = !this._screenStack[j + 1].allowEnable ? false : enable;
            render_enable = !this._screenStack[j + 1].allowRenderEnable ? false : render_enable;
            if (enable)
            {
                this._screenStack[j].ActivateUpdate();
            }
            else
            {
                this._screenStack[j].DeactivateUpdate();
            }
            if (render_enable)
            {
                this._screenStack[j].ActivateRender();
            }
            else
            {
                this._screenStack[j].DeactivateRender();
            }
        }
    }

    public System.Collections.IEnumerator Pop(bool destroy = true, bool activate = true)
    {
        if (this._screenStack.Count == 0)
        {
            yield break;
        }
        FTScreen screen = this.GetTop();
        // Every screen, the top included, stops updating, so none updates during the transition
        // out.
        for (int i = this._screenStack.Count - 1; i >= 0; i--)
        {
            this._screenStack[i].DeactivateUpdate();
        }
        FTTransition transition = screen.GetComponent<FTTransition>();
        if (transition)
        {
            yield return this.StartCoroutine(transition.TransitionOut());
        }
        // The screen leaves the stack only after its transition out has finished.
        this._screenStack.RemoveAt(this._screenStack.Count - 1);
        screen.DeactivateRender();
        if (destroy)
        {
            screen.Destroy();
        }
        // With activate false, the screens left on the stack keep their updates off, which Swap
        // depends on.
        if (activate)
        {
            screen = this.GetTop();
            if (screen != null)
            {
                screen.ActivateUpdate();
                screen.ActivateRender();
                bool enable = true;
                bool render_enable = true;
                for (int i = this._screenStack.Count - 2; i >= 0; i--)
                {
                    enable = !this._screenStack[i + 1].allowEnable ? false : enable;
                    render_enable = !this._screenStack[i + 1].allowRenderEnable ? false : render_enable;
                    if (enable)
                    {
                        this._screenStack[i].ActivateUpdate();
                    }
                    else
                    {
                        this._screenStack[i].DeactivateUpdate();
                    }
                    if (render_enable)
                    {
                        this._screenStack[i].ActivateRender();
                    }
                    else
                    {
                        this._screenStack[i].DeactivateRender();
                    }
                }
            }
        }
        yield break;
    }

    public System.Collections.IEnumerator Swap(FTScreen screen, bool destroy = true)
    {
        // The incoming screen is switched off first, so it neither updates nor renders while the
        // old top transitions out. The pop passes activate false so the screen underneath does not
        // wake before the push.
        screen.DeactivateUpdate();
        screen.DeactivateRender();
        yield return this.StartCoroutine(this.Pop(true, false));
        yield return this.StartCoroutine(this.Push(screen, true));
    }
}
