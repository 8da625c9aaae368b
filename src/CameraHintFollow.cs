/*
 * Uses the negated camera angle while the target is left of the player, and the angle as set
 * otherwise. CameraHint calls setupFollow on entry, which picks the starting side and turns
 * tracking on, and calls endFollow on exit.
 */
using UnityEngine;

[RequireComponent(typeof(CameraHint))]
[AddComponentMenu("Galmevia/CameraHintFollow")]
public class CameraHintFollow : MonoBehaviour
{
    public float angle;
    public GameObject target;
    bool _isBehindPlayer;
    bool _activated;

    void Update()
    {
        if (!target || !_activated)
            return;

        // Writes the angle only when the target crosses the player, so other changes to the angle
        // stand until the side changes.
        if (!_isBehindPlayer && target.transform.position.x < GameManager.Instance.Player.transform.position.x)
        {
            _isBehindPlayer = true;
            GameManager.Instance.GameCamera.Angle = angle*-1.0f;
        }
        else if (_isBehindPlayer && target.transform.position.x > GameManager.Instance.Player.transform.position.x)
        {
            GameManager.Instance.GameCamera.Angle = angle;
            _isBehindPlayer = false;
        }
    }

    public void setupFollow()
    {
        if (!target)
            return;
        
        if (target.transform.position.x < GameManager.Instance.Player.transform.position.x)
        {
            _isBehindPlayer = true;
            GameManager.Instance.GameCamera.Angle = angle*-1.0f;
        }
        else if (target.transform.position.x > GameManager.Instance.Player.transform.position.x)
        {
            GameManager.Instance.GameCamera.Angle = angle;
            _isBehindPlayer = false;
        }
        
        _activated = true;
    }

    public void endFollow()
    {
        _activated = false;
    }
}
