/*
 * Lets other code start a target camera on a given enemy, reusing the settings of the CameraHint
 * on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(CameraHint))]
[AddComponentMenu("Galmevia/CameraHintFollow")]
public class CameraHintEnemyDeath : MonoBehaviour
{

    public void startCam(Transform targEnemy)
    {
        CameraHint hint = GetComponent<CameraHint>();
        hint.target = targEnemy;
        hint.startTargetCam();
    }
}
