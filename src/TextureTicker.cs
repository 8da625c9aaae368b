using UnityEngine;

/// <summary>
/// Cycles the renderer's shared material at a fixed interval, counted from Start, only while
/// playing or on a disaster level.
/// </summary>
public class TextureTicker : MonoBehaviour 
{
	public float changeInterval = 0.33f;
	public bool loopAni = true;
	public Material[] materials;
	
	private float _lastIndex = -1;
	
	public bool noAutoPlay;
	
	private bool _stopAni = false;
	
	private float _targetTime;
	
	private RenderQueue _renderQueue;
	
	void Start() 
	{
		if (noAutoPlay == true)
		{
			_stopAni = true;
		}
		
		_targetTime = FTCore.Instance.Time;
		_renderQueue = GetComponent<RenderQueue>();
	}
	
	void Update() 
	{
		if (_stopAni == true) return;				// prevent this function from being called after its ticker has been called.
		
		if (!GameManager.Instance) return;
		
		if (materials.Length == 0) return;
		
		if (!GameManager.Instance.IsDisasterLevel && GameManager.Instance.State != GameManager.States.Playing) return;
		
		// The frame index comes from time since Start, so with 0.33 s per frame, 1.0 s in gives
		// frame 3 modulo the array length.
		int i = (int) ((FTCore.Instance.Time - _targetTime) / changeInterval);
		
		i %= materials.Length;
		
		if ( i == _lastIndex || i < 0 || i >= materials.Length ) return;
		
		GetComponent<Renderer>().sharedMaterial = materials[i];
		
		// A null entry in the array hides the renderer for that frame.
		if (materials[i] == null)
		{
			GetComponent<Renderer>().enabled = false;
		}
		else
		{
			GetComponent<Renderer>().enabled = true;
		}
		_lastIndex = i;
		
		
		if (_renderQueue != null) _renderQueue.ForceRenderQueue();
		
		// When looping is off, it stops on the last frame. PlayTicker resumes from the current
		// time-based index, not from frame 0.
		if (i == materials.Length - 1 && loopAni == false)
		{
			_stopAni = true;			// arrived at last frame so stop the ticker.
		}
		
	}
	
	public void resetTick()
	{
	}
	
	public void PlayTicker()					//need a special to function to bring back into play.
	{
		_stopAni = false;
	}
	
}
