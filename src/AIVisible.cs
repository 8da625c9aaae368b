using UnityEngine;

/// <summary>
/// So we can embed creations into the .scene, but not update while not shown
/// </summary>
[AddComponentMenu("AI/AIVisible")]
public class AIVisible : MonoBehaviour
{
    private Camera _gameCamera;

    private Actor _actor;
    public Actor Actor
    {
        get { return _actor; }
        set { _actor = value; }
    }

    private void Start()
    {
        _gameCamera = GameManager.Instance.GameCameraCamera;
    }
    /// <summary>
    /// Visible is cleared every LateUpdate and set again only when the game camera renders this
    /// object, so it reflects the camera's view this frame; the scene camera or other cameras never
    /// mark it visible.
    /// </summary>
    private void LateUpdate()
    {
        Actor.Visible = false;
    }

    private void OnWillRenderObject()
    {
        if (Camera.current == _gameCamera)
        {
            Actor.Visible = true;
        }
    }
}
