/*
 * In Awake, hands this object's BoxCollider to every Actor among its children as their steering
 * bounds.
 */
using UnityEngine;

[AddComponentMenu("AI/AISteeringBox")]
[RequireComponent(typeof(BoxCollider))]
public class AISteeringBox : MonoBehaviour
{
    Actor[] actors;
    private BoxCollider steeringBox;

    void Awake()
    {
        steeringBox = GetComponent<BoxCollider>();
        actors = GetComponentsInChildren<Actor>();
        foreach (var fish in actors)
        {
            fish.SteeringBox = steeringBox;
        }
    }
}
