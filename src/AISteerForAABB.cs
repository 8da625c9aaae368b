using UnityEngine;


// Primarily used aligned to the x/y axis of the space.

public class AISteerForAABB : AISteering
{
    public const float MAX_FORCE_MULTIPLIER = 3.0f;

    /// <summary>
    /// Each edge zone is a fraction of the box size; a 20-wide box steers inside 2 units of the
    /// left and right walls.
    /// </summary>
    public const float X_EDGE = 0.1f; // scale of collider facing horizontal.
    public const float Y_EDGE = 0.1f; // scale of collider facing vertical edges.
    public const float Z_EDGE = 0.1f; // unused.
    public BoxCollider SteeringBox
    {
        get
        {
            return Vehicle.SteeringBox;
        }
    }
    public override Vector3 WeightedForce
    {
        get
        {
            // Ignores the component's weight field and always uses the fixed multiplier.
            return Force * MAX_FORCE_MULTIPLIER;
        }
    }
    protected override Vector3 CalculateForce()
    {
        var force = Vector3.zero;

        if (SteeringBox)
        {

            float vehicle_radius = Vehicle.Radius;
            Vector3 vehicle_position = Vehicle.PositionCentered;

            float distance;
            var bounds = this.SteeringBox.bounds;
            var min = bounds.min;
            var max = bounds.max;

            bool in_edge_zone = false;

            // * AT THE MOMENT THIS IS JUST MAKING SURE THE BIG FISH AND CROC STAY WITHIN BOUNDS OF THE TANK.
            // This is because the tank is too small for the fish to do their expected motion 
            // (big fish roam the whole tank, small fish stay near the bottom centre).

            {
                // x horizontal space.
                float x_edge_search = X_EDGE * bounds.size.x;
                
                // left wall edge.
                float radius_end = vehicle_position.x - vehicle_radius;
                float aabb_edge_end = min.x + x_edge_search;
                // Negative once the fish's left edge enters the zone near the left wall; the right
                // wall is checked only if the left one was not hit.
                distance = radius_end - aabb_edge_end;
                if (distance < 0f)
                {
                    in_edge_zone = true;
                }
                else
                {
                    // right wall edge.
                    float radius_end2 = vehicle_position.x + vehicle_radius;
                    float aabb_edge_end2 = max.x - x_edge_search;
                    distance = radius_end2 - aabb_edge_end2;
                    if (distance > 0f)
                    {
                        in_edge_zone = true;
                    }
                }

                if (in_edge_zone)
                {
                    // Pushes back in proportion to how deep the fish is in the zone, reaching full
                    // strength at one zone width. For example, 1 unit into a 2-unit zone gives
                    // +0.5.
                    force.x = Mathf.Clamp(-distance / x_edge_search, -1f, 1f);

                    in_edge_zone = false;

                    // Tells the flow field to swim away from this wall until its own direction
                    // agrees.
                    Vehicle.flowfieldXNegate = true;
                    Vehicle.flowfieldXSign = Mathf.Sign(force.x);
                }
            }

            {
                // y vertical space
                float y_edge_search = Y_EDGE * bounds.size.y;
                // space bottom up.
                float vehicle_edge_start = vehicle_position.y - vehicle_radius;
                float steering_point_start = min.y + y_edge_search;
                distance = vehicle_edge_start - steering_point_start;
                if (distance < 0f)
                {
                    // The same flag is reused for y; it was cleared after the x step, so only a y
                    // hit sets it here.
                    in_edge_zone = true;
                }
                else
                {
                    // space top down
                    float vehicle_edge_start2 = vehicle_position.y + vehicle_radius;
                    float steering_point_start2 = max.y - y_edge_search;
                    distance = vehicle_edge_start2 - steering_point_start2;
                    if (distance > 0f)
                    {
                        in_edge_zone = true;
                    }
                }

                if (in_edge_zone)
                {
                    force.y = Mathf.Clamp(-distance / y_edge_search, -1f, 1f);
                    Vehicle.flowfieldYNegate = true;
                    Vehicle.flowfieldYSign = Mathf.Sign(force.y);
                }
            }
        }
        return force;
    }
}
