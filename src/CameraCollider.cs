/*
 * When the component is reset in the editor, it renames this object Camera Collider, moves it to
 * the CameraCollider layer, and makes its box a wide, thin trigger.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Galmevia/CameraCollider")]
public class CameraCollider : MonoBehaviour
{
    private void Reset()
    {
        gameObject.name = "Camera Collider";
        gameObject.layer = LayerMask.NameToLayer("CameraCollider");
        BoxCollider box = GetComponent<BoxCollider>();
        box.size = new Vector3(100, 1, 2);
        box.isTrigger = true;
    }
}
