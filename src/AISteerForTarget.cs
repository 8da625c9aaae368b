using UnityEngine;

public class AISteerForTarget : AISteering
{
    public Transform target;

    public const float TARGET_ZONE_MULTIPLIER = 0.1f;
    public float nearbyDistanceUnitMultiplier = 3.0f;
    public float targetMaxDistanceUnitMultiplier = 30f;   // must be roughly greater than the shoal radius.


    /// <summary>
    /// A target set on this component takes priority, with the vehicle's behaviour target as the
    /// fallback.
    /// </summary>
    public Transform Target
    {
        // This allows the target to stay with vehicle, even if steering for target is removed.
        get
        {
            if (target)
            {
                return target;
            }
            return Vehicle.BehaviourTarget;
        }
        set
        {
            this.target = value;
        }
    }

    protected override Vector3 CalculateForce()
    {
        var current_target = this.Target;
        if (current_target)
        {
            var steering_distance = Vehicle.Radius * 2f;
            // These are 2D squared distances, so they are compared against squared limits and z is
            // ignored.
            var sqr_distance = Vector2.SqrMagnitude(current_target.position - Vehicle.PositionCentered);   // not real distance
            var max_distance = targetMaxDistanceUnitMultiplier * steering_distance; // not real distance.
            // Beyond targetMaxDistanceUnitMultiplier diameters the target exerts no pull at all.
            if (sqr_distance < max_distance * max_distance)
            {
                // Beyond this 0 force distance (shoal radius), we can look at our target
                float falloff_distance = Vehicle.Radius * TARGET_ZONE_MULTIPLIER;
                if (sqr_distance >= falloff_distance * falloff_distance)
                {
                    // The else case is extremely close, so might as well stop steering for miniscule movement (pointless, the shoaling will fix it up automatically.

                    float nearby_distance = nearbyDistanceUnitMultiplier * steering_distance; // not real distance.

                    float distance = Mathf.Sqrt(sqr_distance);


                    // Current distance can be scaled with a falloff curve.

                    // Transforms cos smoothly into distance between shoal start y and target y.
                    float force_weight = 1f;
                    // Near the target the weight eases in along half a cosine, from 0 at the
                    // target to 1 at nearby_distance. Further out it falls off linearly, reaching
                    // 0 at max_distance.
                    if (distance < nearby_distance)
                    {
                        float pi_distance = (1f - (nearby_distance - distance) / nearby_distance);
                        force_weight = 0.5f + Mathf.Cos(pi_distance * Mathf.PI + Mathf.PI) * 0.5f;
                    }
                    else
                    {
                        force_weight = 1f - ((distance - nearby_distance) / (max_distance - nearby_distance));
                    }

                    // Only the direction is kept; the strength comes from force_weight, so the
                    // result is never longer than 1.
                    return ((Vector3)((Vector2)(current_target.position - Vehicle.PositionCentered)).normalized) * force_weight;
                }
            }
        }
        
        return Vector3.zero;
    }
}
