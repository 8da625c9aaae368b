using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprite version of TextureTicker for UI Images. It needs an Image on the same object and uses the
/// same play-state gating.
/// </summary>
public class TextureTickerImage : MonoBehaviour 
{
	public float changeInterval = 0.33f;
	public bool loopAni = true;
	public Sprite[] images;
	
	private float _lastIndex = -1;
	
	public bool noAutoPlay;
	
	private bool _stopAni = false;
	
	private float _targetTime;

	private Image _textureImg;

	void Start() 
	{
		if (noAutoPlay == true)
		{
			_stopAni = true;
		}
		
		_textureImg = GetComponent<Image>();

		_targetTime = FTCore.Instance.Time;
	}
	
	void Update() 
	{
		if (_stopAni == true) return;				// prevent this function from being called after its ticker has been called.
		
		if (!GameManager.Instance) return;
		
		if (images.Length == 0) return;
		
		if (!GameManager.Instance.IsDisasterLevel && GameManager.Instance.State != GameManager.States.Playing) return;
		
		// The frame comes from elapsed time since Start, wrapped by the sprite count, and changes
		// only when the index moves.
		int i = (int) ((FTCore.Instance.Time - _targetTime) / changeInterval);
		
		i %= images.Length;
		
		if ( i == _lastIndex || i < 0 || i >= images.Length ) return;
		
		_textureImg.sprite = images[i];
		
		// A null sprite disables the Image for that frame.
		if (images[i] == null)
		{
			_textureImg.enabled = false;
		}
		else
		{
			_textureImg.enabled = true;
		}
		_lastIndex = i;
		
		if (i == images.Length - 1 && loopAni == false)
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
