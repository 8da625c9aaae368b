/*
 * Base steering behaviour whose subclasses override CalculateForce. Every read of Force recomputes
 * the force and caches it in _force, and WeightedForce scales that by weight. Vehicle has no
 * default and is set through its property.
 */
using UnityEngine;

public class AISteering : MonoBehaviour
{
    [System.NonSerialized]
    private AIVehicle _vehicle;
    public float weight = 1f;

    public AITick tick = new AITick();

    [System.NonSerialized]
    protected Vector3 _force = Vector3.zero;

    public AITick Tick
    {
        get
        {
            return tick;
        }
    }

    public AIVehicle Vehicle
    {
        get
        {
            return _vehicle;
        }
        set
        {
            _vehicle = value;
        }
    }

    public Vector3 Force
    {
        get
        {
            _force = CalculateForce();
            return _force;
        }
    }

    public virtual Vector3 WeightedForce
    {
        get
        {
            return Force * weight;
        }
    }
    protected virtual Vector3 CalculateForce()
    {
        return Vector3.zero;
    }
}
