/*
 * Flip-book animation that swaps a renderer's shared material on a fixed interval, measured on
 * FTCore's clock from Start. It hides the renderer on null entries and, when not looping, stops on
 * the last frame until ResetTicker is called.
 */
using UnityEngine;

public class TextureTickerUI : MonoBehaviour 
{
	public float changeInterval = 0.33f;
	public bool loopAni = true;
	public Material[] materials;
	
	private float _lastIndex = -1;
	
	private bool _stopAni = false;
	
	public bool StopAni
	{
		set { _stopAni = value; }
	}
	
	private float _targetTime;
	
	void Start() 
	{
		_targetTime = FTCore.Instance.Time;
	}
	
	void Update() 
	{
		if (_stopAni == true) return;				// prevent this function from being called after its ticker has been called.
		
		if (materials.Length == 0) return;
		
		// The frame is elapsed time divided by the interval, wrapped by the material count: 1.0
		// second at 0.33 gives 3, which is frame 0 with three materials.
		int i = (int) ((FTCore.Instance.Time - _targetTime) / changeInterval);
		
		i %= materials.Length;
		
		if ( i == _lastIndex || i < 0 || i >= materials.Length ) return;
		
		GetComponent<Renderer>().sharedMaterial = materials[i];
		
		if (materials[i] == null)
		{
			GetComponent<Renderer>().enabled = false;
		}
		else
		{
			GetComponent<Renderer>().enabled = true;
		}
		_lastIndex = i;
		
		if (i == materials.Length - 1 && loopAni == false)
		{
			_stopAni = true;			// arrived at last frame so stop the ticker.
		}
		
	}
	
	public void ResetTicker()
	{
		_lastIndex = -1;
		_stopAni = false;
	}	
	
}
