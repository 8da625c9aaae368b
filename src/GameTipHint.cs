/*
 * Shows a game tip when an object on the "Player" layer enters this trigger volume and hides it
 * when that object leaves. Nothing happens on entry while GameManager has game tips turned off.
 * The Activated flag makes repeated entries show the tip only once, until an exit clears it. Reset
 * sets the collider up as a 10x10x2 trigger on the "PlayerTrigger" layer.
 */
using UnityEngine;

[AddComponentMenu("Morgan/GameTipHint")]
[RequireComponent(typeof(BoxCollider))]
public class GameTipHint : MonoBehaviour
{
    public InGameTip.TipType TipToShow;

    public bool Activated
    {
        get { return _activated; }
        set { _activated = value; }
    }
    bool _activated;

    void Reset()
    {
        gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
        BoxCollider collider = GetComponent<BoxCollider>();
        collider.size = new Vector3(10, 10, 2);
        collider.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GameManager.Instance.ShowGameTips)
        {
            return;
        }

        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // First touch only, multiple triggers from quest points, etc
            if (!_activated)
            {
                GameManager.Instance.ShowTip(TipToShow, this);
            }

            _activated = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            GameManager.Instance.HideTip();
            // Exit hides the tip and clears the flag even when tips are off, so the next entry
            // shows the tip again.
            _activated = false;
        }
    }
    
}
