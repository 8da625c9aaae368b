/*
 * Plays a sound once when the player enters this trigger box, and rearms only after the player
 * leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Kestrel/SoundHint")]
public class SoundHint : MonoBehaviour {

    public AudioClip HintActivateSound;

    private bool _activated;

	/// <summary>
	/// Runs when the component is added or reset in the editor, making a 10 by 10 by 2 trigger.
	/// </summary>
	void Reset() {
        this.gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
        BoxCollider col = GetComponent<BoxCollider>();
        col.size = new Vector3(10, 10, 2);
        col.isTrigger = true;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Further enters are ignored until OnTriggerExit clears the flag.
            if (_activated)
                return;
           
            _activated = true;

            if (HintActivateSound != null)
            {
                GameManager.Instance.Player.AudioPlaySingle(HintActivateSound);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            _activated = false;
        }
    }
}
