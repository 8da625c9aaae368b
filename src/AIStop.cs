using UnityEngine;

// Used for a vehicle that didn't cahnge animation state as expected.

[AddComponentMenu("AI/AIStop")]
[RequireComponent(typeof(AISpawner))]
public class AIStop : AIVehicle
{
	void Start()
	{
        // The velocity is zeroed on start and again every frame, so anything that pushes this body
        // is undone before the next frame.
        GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
    }
	void Update()
	{
        GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
    }

}
