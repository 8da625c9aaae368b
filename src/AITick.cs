/*
 * Serializable timer polled through ShouldTick, which returns true once the game clock reaches the
 * next tick time and then reschedules it tickTime plus a random 0 to randomRange later. Example:
 * tickTime 0.3, range 0.2, tick at 10 gives the next tick between 10.3 and 10.5.
 */
using UnityEngine;

[System.Serializable]
public class AITick
{
    public float randomRange;
    [System.NonSerialized]
    float _nextTickTime;
    public float tickTime = 0.3f;

    public AITick()
    {
    }
    public AITick(float time, float range)
    {
        tickTime = time;
        randomRange = range;
    }
    public float NextTickTime
    {
        get
        {
            return this._nextTickTime;
        }
        set
        {
			// The setter takes an offset from now, while the getter returns an absolute time.
			_nextTickTime = FTCore.Instance.Time + value;
        }
    }
    public void RandomStartTime()
    {
        this._nextTickTime = FTCore.Instance.Time + Random.Range(0f, tickTime);
    }
    public bool ShouldTick()
    {
        float time = FTCore.Instance.Time;
        // _nextTickTime starts at 0, so the first call ticks unless RandomStartTime has staggered
        // it.
        bool tick = this._nextTickTime <= time;
        if (tick)
        {
            this._nextTickTime = time + tickTime;
            if (randomRange != 0f)
            {
                this._nextTickTime += Random.Range(0f, randomRange);
            }
        }
        return tick;
    }
}
