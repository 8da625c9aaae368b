/*
 * At Start, sizes this RectTransform to the screen in pixels, unless the screen is narrower than
 * the rect.
 */
using UnityEngine;

public class SizeToScreen : MonoBehaviour 
{
	private RectTransform _rTrans;
	
    void Start() 
	{
		_rTrans = GetComponent<RectTransform>();
		if (Screen.width < _rTrans.rect.width)
		{
			return;
		}
		_rTrans.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, Screen.width);
		_rTrans.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, Screen.height);
    }
}
