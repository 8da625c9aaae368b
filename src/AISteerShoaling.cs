using UnityEngine;
using System.Collections.Generic;

// Algorithm of determining the steering of each fish.
//
// 1. Priority is toward AABB area of the tank, so therefore steering gets reset.
// 2. Otherwise, steering is determined by shoaling algorithm, which awards each neighbour the fish determines 
// important, namely alignment and targets like flowfields.

[AddComponentMenu("AI/AISteering")]
public class AISteerShoaling : AISteering
{
    [System.Serializable]
    public class SteeringParameters
    {
        // Weight = importance of steering parameters from shoaling algorithm.
        public float weight;
        public float minDistanceUnitMultiplier;
        public float maxDistanceUnitMultiplier;
        /// <summary>
        /// A cosine threshold against the fish's facing. A value of -1 skips the angle test, and 0
        /// keeps neighbours from the front half only.
        /// </summary>
        public float angleCos;
        
        public SteeringParameters(float min, float max, float a, float w)
        {
            minDistanceUnitMultiplier = min;
            maxDistanceUnitMultiplier = max;
            angleCos = a;
            weight = w;
        }
    }

    /// <summary>
    /// Tank-wall force is scaled up so it outweighs the flocking forces added later.
    /// </summary>
    const float AABB_WEIGHT = 1.5f;

    public bool steerTarget;
    public bool steerFlowFieldSwim;
    public bool steerSeparation = true;
    /// <summary>
    /// Parameters are min, max, angle cosine and weight, with distances in fish diameters.
    /// Separation ignores its min, so it repels anything closer than 2 diameters, from any angle.
    /// </summary>
    public SteeringParameters separationParameters = new SteeringParameters(0f, 2f, -1f, 0.4f);
    public bool steerAlignment = true;
    public SteeringParameters alignmentParameters = new SteeringParameters(2f, 4f, 0f, 0.4f);
    public bool steerCohesion = true;
    public SteeringParameters cohesionParameters = new SteeringParameters(4f, 15f, -1f, 0.5f);
    public bool steerAABB = true;

    public float targetWeight = 1f;
    public float targetNearbyDistanceUnitMultiplier = 3f;
    public float targetMaxDistanceUnitMultiplier = 30f;

    public float flowFieldSwimWeight = 1f;
    public float flowfieldTimeScroll = 1f;
    public float flowfieldXYRatio = 0.5f;

    public float flowfieldSpeedMin = 0.5f;
    public float flowFieldSwimScale = 0.01f;

    void Reset()
    {
        weight = 1f;
    }

    protected override Vector3 CalculateForce()
    {
        Vector3 force = Vector3.zero;

        float radius = Vehicle.Radius;
        float distance_unit = radius * 2f;
        Vector3 vehicle_position = Vehicle.PositionCentered;

        if (steerAABB)
        {
            BoxCollider collider = Vehicle.SteeringBox;
            if (collider)
            {

                // We don't want the vehicle to be affected by the same forces at different x/y positions or sizes, which is why in pos. variables we subtract the vehicle radius to make it the same scale (starting at the bounds)
                float distance;
                var bounds = collider.bounds;
                var min = bounds.min;
                var max = bounds.max;

                bool in_edge_zone = false;
                bool wall_force_only = false;

                // * AT THE MOMENT THIS IS JUST MAKING SURE THE BIG FISH AND CROC STAY WITHIN BOUNDS OF THE TANK.
                // This is because the tank is too small for the fish to do their expected motion 
                // (big fish roam the whole tank, small fish stay near the bottom cente

                // ------------------  X POSITION  -------------------
                {
                    // x horizontal space.
                    float x_edge_search = 0.1f * bounds.size.x;
                    
                    // left wall edge.
                    float radius_end = vehicle_position.x - radius;
                    float aabb_edge_end = min.x + x_edge_search;
                    distance = radius_end - aabb_edge_end;
                    if (distance < 0f)
                    {
                        in_edge_zone = true;
                    }
                    else
                    {
                        // right wall edge.
                        float radius_end2 = vehicle_position.x + radius;
                        float aabb_edge_end2 = max.x - x_edge_search;
                        distance = radius_end2 - aabb_edge_end2;
                        if (distance > 0f)
                        {
                            in_edge_zone = true;
                        }
                    }

                    if (in_edge_zone)
                    {
                        // A fish more than a whole zone width past the inner line, which puts it
                        // near or past the wall, gets only the wall force, and every other
                        // behaviour is skipped.
                        if (Mathf.Abs(distance) > x_edge_search)
                        {
                            wall_force_only = true;
                        }
                        
                        force.x = Mathf.Clamp(-distance / x_edge_search, -1f, 1f);

                        in_edge_zone = false;

                        Vehicle.flowfieldXNegate = true;
                        Vehicle.flowfieldXSign = Mathf.Sign(force.x);
                    }
                }

                // -------------------  Y POSITION  ---------------------
                {
                    // y vertical space
                    float y_edge_search = 0.1f * bounds.size.y;
                    // space bottom up.
                    float vehicle_edge_start = vehicle_position.y - radius;
                    float steering_point_start = min.y + y_edge_search;
                    distance = vehicle_edge_start - steering_point_start;
                    if (distance < 0f)
                    {
                        in_edge_zone = true;
                    }
                    else
                    {
                        // space top down
                        float vehicle_edge_start2 = vehicle_position.y + radius;
                        float steering_point_start2 = max.y - y_edge_search;
                        distance = vehicle_edge_start2 - steering_point_start2;
                        if (distance > 0f)
                        {
                            in_edge_zone = true;
                        }
                    }

                    if (in_edge_zone)
                    {
                        if (Mathf.Abs(distance) > y_edge_search)
                        {
                            wall_force_only = true;
                        }

                        force.y = Mathf.Clamp(-distance / y_edge_search, -1f, 1f);
                        Vehicle.flowfieldYNegate = true;
                        Vehicle.flowfieldYSign = Mathf.Sign(force.y);
                    }
                }

                // ------------------------  END  ----------------------

                force *= AABB_WEIGHT;

                // Otherwise the wall force is kept and the target, flow and shoaling forces are
                // added on top.
                if (wall_force_only)
                {
                    return force;
                }

            }
        }

        if (steerTarget)
        {
            var target = Vehicle.BehaviourTarget;
            if (target)
            {
                var steering_distance = radius * 2f;
                var sqr_distance = Vector2.SqrMagnitude(target.position - vehicle_position);   // not real distance.

                var max_distance = targetMaxDistanceUnitMultiplier * steering_distance; // not real distance.
                if (sqr_distance < max_distance * max_distance)
                {
                    // Beyond this 0 force distance (shoal radius), we can look at our target
                    float falloff_distance = radius * 0.1f;
                    if (sqr_distance >= falloff_distance * falloff_distance)
                    {
                        // The else case is extremely close, so might as well stop steering for miniscule movement (pointless, the shoaling will fix it up automatically.

                        float nearby_distance = targetNearbyDistanceUnitMultiplier * steering_distance; // not real distance.

                        float distance = Mathf.Sqrt(sqr_distance);

                        // Current distance can be scaled with a falloff curve.

                        // Transforms cos smoothly into distance between shoal start y and target y.
                        float force_weight = 1f;
                        if (distance < nearby_distance)
                        {
                            float pi_distance = (1f - (nearby_distance - distance) / nearby_distance);
                            force_weight = 0.5f + Mathf.Cos(pi_distance * Mathf.PI + Mathf.PI) * 0.5f;
                        }
                        else
                        {
                            force_weight = 1f - ((distance - nearby_distance) / (max_distance - nearby_distance));
                        }

                        force += ((Vector3)((Vector2)(target.position - vehicle_position)).normalized) * force_weight * targetWeight;
                    }
                }
            }
        }

        if (steerFlowFieldSwim)
        {
            Vector3 pos = vehicle_position * flowFieldSwimScale;
            float time = FTCore.Instance.Time * flowfieldTimeScroll * flowFieldSwimScale;
            // The noise is scaled to an angle spanning many turns, so small moves through the
            // field swing the direction a lot.
            float perlin_value = FTCore.Instance.Perlin.Noise(pos.x + time, pos.y + time, pos.x + pos.y + time) * 24f * 4f;

            // Convert noise value => unit circle as a direction.
            Vector3 flow_force =  new Vector3(Mathf.Cos(perlin_value), Mathf.Sin(perlin_value), 0);

            // Clamp small vectors to a minimum vector size.

            if (flow_force.magnitude < flowfieldSpeedMin)
            {
                flow_force = flow_force.normalized * flowfieldSpeedMin;
            }

            // Damps vertical drift, so fish wander mostly sideways.
            flow_force.y *= flowfieldXYRatio;
            
            // If we are steering through a crash (hitting the wall) then we will force the flowfield to steer us with opposite
            // directional vectors to what we want, to push us in the oppposite direction.

            if (Vehicle.flowfieldXNegate)
            {
                // Keeps flipping the flow until it happens to point away from the wall on its own,
                // then drops the override.
                if (Mathf.Sign(flow_force.x) != Vehicle.flowfieldXSign)
                {
                    flow_force.x = -flow_force.x;
                }
                else
                {
                    Vehicle.flowfieldXNegate = false;
                }
            }
            if (Vehicle.flowfieldYNegate)
            {
                if (Mathf.Sign(flow_force.y) != Vehicle.flowfieldYSign)
                {
                    flow_force.y = -flow_force.y;
                }
                else
                {
                    Vehicle.flowfieldYNegate = false;
                }
            }

            // Add force to AI object
            force += flow_force * flowFieldSwimWeight;
        }

        // Shoaling Algorithm: low memory/low cpu means we steer per unit.  It calculates immediate neighbours 
        // independently and calculates the sum of the cohesion/align/separation vectors.

        Vector2 to_target;
        float distance_squared;

        // The outer edge of the separation range, built from maxDistanceUnitMultiplier.
        float separate_max_distance = separationParameters.maxDistanceUnitMultiplier * distance_unit;
        float separate_max_distance_squared = separate_max_distance * separate_max_distance;

        float separate_weight_angle = separationParameters.angleCos;
        float separate_weight = separationParameters.weight;

        float align_max_distance = alignmentParameters.maxDistanceUnitMultiplier * distance_unit;
        float align_max_distance_squared = align_max_distance * align_max_distance;
        float align_min_distance = alignmentParameters.minDistanceUnitMultiplier * distance_unit;
        float align_min_distance_squared = align_min_distance * align_min_distance;
        float align_weight_angle = alignmentParameters.angleCos;
        float align_weight = alignmentParameters.weight;

        float cohesion_max_distance = cohesionParameters.maxDistanceUnitMultiplier * distance_unit;
        float cohesion_max_distance_squared = cohesion_max_distance * cohesion_max_distance;
        float cohesion_min_distance = cohesionParameters.minDistanceUnitMultiplier * distance_unit;
        float cohesion_min_distance_squared = cohesion_min_distance * cohesion_min_distance;
        float cohesion_weight_angle = cohesionParameters.angleCos;
        float cohesion_weight = cohesionParameters.weight;

        var group = Vehicle.AIGroup;

        // The neighbours come from Vehicle.AIGroup; a fish without one gets no separation,
        // alignment or cohesion.
        if (group)
        {
            List<AIVehicle> flock = group.Vehicles;
            foreach (AIVehicle neighboring_vehicle in flock)
            {
                if (neighboring_vehicle == Vehicle)
                {
                    continue;
                }

                // -2 marks the facing dot as not yet calculated, since a real cosine is never
                // below -1. The first behaviour that needs it calculates it, and the rest reuse
                // it.
                float neighbour_angle_cos_raw = -2f;

                to_target = neighboring_vehicle.PositionCentered - vehicle_position;

                distance_squared = to_target.sqrMagnitude;

                // ---- separation
                if (steerSeparation)
                {
                    if (distance_squared < separate_max_distance_squared)
                    {
                        bool local_neighbour_found = true;
                        float local_neighbour_mod = 1f;
                        if (separate_weight_angle != -1f)
                        {
                            if (neighbour_angle_cos_raw < -1f)
                            {
                                neighbour_angle_cos_raw = Vector2.Dot(new Vector2(Vehicle.IsFacingRight ? Mathf.Cos(Vehicle.VisualPitch) : -Mathf.Cos(Vehicle.VisualPitch), -Mathf.Sin(Vehicle.VisualPitch)).normalized, to_target.normalized);	// we dot result between both fish to determine if the threshold of behind  / in front
                            }
                            if (neighbour_angle_cos_raw > separate_weight_angle)    // if distangle is closer to 90, then we are facing their direction, add one, else add towards 0.
                            {
                                // This maps cosines above the threshold onto 0..1, so a neighbour
                                // straight ahead counts fully.
                                local_neighbour_mod = (neighbour_angle_cos_raw - separate_weight_angle) / (1f - separate_weight_angle);
                            }
                            else
                            {
                                local_neighbour_found = false;
                            }
                        }

                        if (local_neighbour_found)
                        {
                            float neighbour_distance = Mathf.Sqrt(distance_squared);

                            {
                                float x_unit_separation_range = neighbour_distance / separate_max_distance;  // x = distance unit, e.g. if we had 5-7.5, 5.5 would be x3 if radius * 3 = 3.0
                                // The ratio is floored at 0.25, which caps the repulsion at 3
                                // times the weight when fish overlap; it falls to 0 at the edge of
                                // the range.
                                x_unit_separation_range = Mathf.Max(x_unit_separation_range, 0.25f);    // for repulsion 0f.  This keeps the acceleration from getting to strong.
                                float inverse_range = 1f / x_unit_separation_range - 1f;    // inverse so up close separation is 7f

                                force += (Vector3)to_target.normalized * -inverse_range * local_neighbour_mod * separate_weight; // optimise to avoid Vector3.Scale
                            }
                        }
                    }
                }

                // ---- alignment    // we align for our directional vectors, but a huge amount of updates can occur really quickly, so we allow 0 alignment force if we are in between changes.
                if (steerAlignment && !Vehicle.IsTurning && !neighboring_vehicle.IsTurning)
                {
                        // Alignment is skipped while either fish is turning, since their facing is
                        // changing then.
                        if (distance_squared < align_max_distance_squared && distance_squared >= align_min_distance_squared)
                        {
						    bool local_neighbour_found = true;
						    float local_neighbour_mod = 1f;
						    if (align_weight_angle != -1f)
						    {
						        if (neighbour_angle_cos_raw < -1f)
						        {
                                    neighbour_angle_cos_raw = Vector2.Dot(new Vector2(Vehicle.IsFacingRight? Mathf.Cos(Vehicle.VisualPitch):-Mathf.Cos(Vehicle.VisualPitch), -Mathf.Sin(Vehicle.VisualPitch)).normalized, to_target.normalized);	// we dot result between both fish to determine if the threshold of behind  / in front
						        }
						        if (neighbour_angle_cos_raw > align_weight_angle)	// if distangle is closer to 90, then we are facing their direction, add one, else add towards 0.
						        {
						            local_neighbour_mod = (neighbour_angle_cos_raw - align_weight_angle) / (1f - align_weight_angle);
						        }
						        else
						        {
						            local_neighbour_found = false;
						        }
						    }
						
						    if (local_neighbour_found)
						    {
						        float neighbour_distance = Mathf.Sqrt(distance_squared);
						
						        {
						            float x_unit_alignment_range = (neighbour_distance - align_min_distance) / (align_max_distance - align_min_distance);    // we generate the sign wave and then normalise it to 0..1
						            // The sine bump is 0 at both ends of the band and 1 at its
						            // middle; with the band at 2 to 4 diameters, a neighbour at 3
						            // aligns fully.
						            float equation_result = Mathf.Sin(x_unit_alignment_range * 2 * Mathf.PI - Mathf.PI * 0.5f) * 0.5f + 0.5f;   // sine wave 0..1 - higher towards max_dist, peters off to weight at 0.
						
						            // we know we want a forward vector to represent the starting angle of a vehicle.
						
						            Vector3 swim_dir = new Vector3(neighboring_vehicle.IsFacingRight?Mathf.Cos(neighboring_vehicle.Pitch):-Mathf.Cos(neighboring_vehicle.Pitch), -Mathf.Sin(neighboring_vehicle.Pitch), 0);
						
						            force += swim_dir.normalized * equation_result * local_neighbour_mod * align_weight;
						        }
						    }
                    }
                }

                // ---- cohesion
                if (steerCohesion)
                {
                    if (distance_squared < cohesion_max_distance_squared && distance_squared >= cohesion_min_distance_squared)
                    {
						    bool local_neighbour_found = true;
						    float local_neighbour_mod = 1f;
						    if (cohesion_weight_angle != -1f)
						    {
						        if (neighbour_angle_cos_raw < -1f)
						        {
                                    neighbour_angle_cos_raw = Vector2.Dot(new Vector2(Vehicle.IsFacingRight? Mathf.Cos(Vehicle.VisualPitch):-Mathf.Cos(Vehicle.VisualPitch), -Mathf.Sin(Vehicle.VisualPitch)).normalized, to_target.normalized);	// we dot result between both fish to determine if the threshold of behind  / in front
						        }
						        if (neighbour_angle_cos_raw > cohesion_weight_angle)	// if distangle is closer to 90, then we are facing their direction, add one, else add towards 0.
						        {
						            local_neighbour_mod = (neighbour_angle_cos_raw - cohesion_weight_angle) / (1f - cohesion_weight_angle);
						        }
						        else
						        {
						            local_neighbour_found = false;
						        }
						    }
						
						    if (local_neighbour_found)
						    {
						        {
						            // x represents cohesion distance range of our shoal, neighbour_distance represents their distance between fish (their global coordinates in 0|2d)
						
						            float neighbour_distance = Mathf.Sqrt(distance_squared);
						            {
						                float x_unit_cohesion_range = (neighbour_distance - cohesion_min_distance) / (cohesion_max_distance - cohesion_min_distance);  // x = distance unit, e.g. if we had 5-7.5, 5.5 would be x3 if radius * 3 = 3.0
						
						                // The pull grows linearly across the band, from 0 at the
						                // min distance to almost 1 at the max, so more distant
						                // neighbours pull harder.
						                float force_weight = x_unit_cohesion_range;
						
						                force += (Vector3)to_target.normalized * force_weight * local_neighbour_mod * cohesion_weight; // optimise to avoid Vector3.Scale
						            }
						        }
						    }
                    }
                }
            }
        }

        return force;
    }
}
