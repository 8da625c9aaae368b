using UnityEngine;

public class ParticleEmitterPreWarm : MonoBehaviour
{
	//have a component with the amount of time to cook the emitter
	public float cookTime = 1.0f;
		
	//cook the particle system in awake
	void Awake()
	{
		// Throws if the object has no ParticleEmitter, since the result is used without a check.
		ParticleEmitter pEmitter = GetComponent<ParticleEmitter>();
		pEmitter.Simulate(cookTime);
		
		//remove this component
		Destroy(this);
	}
}
