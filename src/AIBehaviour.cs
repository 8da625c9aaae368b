using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes a bunch of steerings and provides a general public interface to access them.
/// </summary>
[AddComponentMenu("AI/AIBehaviour")]
public class AIBehaviour : MonoBehaviour
{
	public float acceleration;
	public string notes = "<behaviour notes go here>";
	public float accelerationVariation = 0.1f;

	public AIBehaviour() {
		
	}
	
	public List<AISteering> Steerings
	{
		// Builds a fresh list on every read, so callers may modify it without affecting the
		// components, but each access allocates.
		get { return new List<AISteering>(GetComponents<AISteering>()); }
	}
}
