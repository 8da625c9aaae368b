/*
 * Runs a small state machine. Each value of T is used as an index into a list of delegate sets
 * filled by Add. Set asks the current state's exit delegate for permission, switches state, clears
 * the sub-state and calls the new state's set delegate with optional data. FixedUpdate and Update
 * forward to the current state's delegates. Add must be called once per state, in the order of the
 * states' integer values, and at least once before any other call, because index 0 is current from
 * the start.
 */
using System.Collections.Generic;

public class FTControlState<T, S>
{
    private List<StateDelegates> _stateDelegates;
    private int _state;
    private T _stateT;
    private S _subStateS;

    public FTControlState(T count)
    {
        this._stateT = default(T);
        // T must box to an int (an int, or an enum with an int underlying type), otherwise this
        // unboxing throws. The value only sets the list's capacity, not its count.
        this._stateDelegates = new List<StateDelegates>((int) ((object) count));
    }

    public T State
    {
        get
        {
            return this._stateT;
        }
        set
        {
            this._stateT = value;
            // The enum's integer value becomes the lookup index: with states added in order Idle,
            // Run, setting Run selects index 1.
            this._state = (int) ((object) value);
        }
    }

    public S SubState
    {
        get
        {
            return this._subStateS;
        }
        set
        {
            this._subStateS = value;
        }
    }

    public void Add(SetStateDelegate set_func, FixedUpdateStateDelegate fixedupdate_func, UpdateStateDelegate update_func, ExitStateDelegate exit_func)
    {
        this._stateDelegates.Add(new StateDelegates(set_func, fixedupdate_func, update_func, exit_func));
    }

    public bool Set(T state)
    {
        return this.Set(state, null);
    }

    public bool Set(T state, object data)
    {
        // A false from the current exit delegate vetoes the change, leaving state, sub-state and
        // data untouched.
        if (!this.Exit())
        {
            return false;
        }
        this.State = state;
        this._subStateS = default(S);
        if (this._stateDelegates[this._state].setStateDelegate != null)
        {
            this._stateDelegates[this._state].setStateDelegate(data);
        }
        return true;
    }

    public void FixedUpdate()
    {
        if (this._stateDelegates[this._state].fixedUpdateStateDelegate != null)
        {
            this._stateDelegates[this._state].fixedUpdateStateDelegate();
        }
    }

    public void Update()
    {
        if (this._stateDelegates[this._state].updateStateDelegate != null)
        {
            this._stateDelegates[this._state].updateStateDelegate();
        }
    }

    public bool Exit()
    {
        if (this._stateDelegates[this._state].exitStateDelegate != null)
        {
            return this._stateDelegates[this._state].exitStateDelegate();
        }
        return true;
    }

    private struct StateDelegates
    {
        public SetStateDelegate setStateDelegate;
        public FixedUpdateStateDelegate fixedUpdateStateDelegate;
        public UpdateStateDelegate updateStateDelegate;
        public ExitStateDelegate exitStateDelegate;
        public StateDelegates(SetStateDelegate setstatedelegate, FixedUpdateStateDelegate fixedupdatestatedelegate, UpdateStateDelegate updatestatedelegate, ExitStateDelegate exitstatedelegate)
        {
            this.setStateDelegate = setstatedelegate;
            this.fixedUpdateStateDelegate = fixedupdatestatedelegate;
            this.updateStateDelegate = updatestatedelegate;
            this.exitStateDelegate = exitstatedelegate;
        }
    }

    public delegate bool ExitStateDelegate();

    public delegate void FixedUpdateStateDelegate();

    public delegate void SetStateDelegate(object data);

    public delegate void UpdateStateDelegate();
}
