using UnityEngine;

[AddComponentMenu("Galmevia/RenderQueue")]
public class RenderQueue : MonoBehaviour {

    public int renderQueueModifier;

    int _initialValue;
	Renderer _hasRenderer;

	void Start () 
	{
		_hasRenderer = gameObject.GetComponent<Renderer>();
	    if (_hasRenderer != null)
        {
            // Reading .material creates a per-renderer material copy, so the offset does not
            // change the shared material.
            _initialValue = _hasRenderer.material.renderQueue;
            _hasRenderer.material.renderQueue = _hasRenderer.material.renderQueue + renderQueueModifier;
        }

	}
	
    public void ForceRenderQueue()
    {
	    // Resets from the queue captured in Start, so repeated calls do not add the offset more
	    // than once.
	    if (_hasRenderer != null)
        {
            _hasRenderer.material.renderQueue = _initialValue + renderQueueModifier;
        }
    }

}
