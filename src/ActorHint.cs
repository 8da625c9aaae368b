/*
 * Sets a linked AISimple actor to a chosen state while a collider on the Player layer is inside
 * this object's trigger, and sets it to Spawn when that collider leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Galmevia/ActorHint")]
public class ActorHint : MonoBehaviour
{
	public AISimple ActorToActivate;
	public AISimple.States ActiveState;
	private AISimple.States _originalState;

	private void Start()
	{
		_originalState = ActorToActivate.State;
	}

	private void OnTriggerEnter(Collider other)
	{
		// The layer index is looked up by name on each call, so a project without a "Player" layer
		// never matches.
		if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			ActorToActivate.State = ActiveState;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			ActorToActivate.State = AISimple.States.Spawn;
		}
	}
}
