/*
 * Offsets the renderer's material render queue by renderQueueModifier at start, keeping the
 * original value so ForceRenderQueue can reapply the offset without stacking it.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/RenderQueue")]
public class RenderQueue : MonoBehaviour {

    public int renderQueueModifier;

    int _initialValue;
	Renderer _renderer;

	void Start () 
	{
		_renderer = gameObject.GetComponent<Renderer>();
	    if (_renderer != null)
        {
            _initialValue = _renderer.material.renderQueue;
            _renderer.material.renderQueue = _renderer.material.renderQueue + renderQueueModifier;
        }

	}
	
    public void ForceRenderQueue()
    {
	    // Does nothing before Start has run or when the object has no Renderer.
	    if (_renderer != null)
        {
            _renderer.material.renderQueue = _initialValue + renderQueueModifier;
        }
    }

}
