/*
 * Stores a localized tip key and writes its text into ItemText when SetTip is called.
 */
using UnityEngine;

public class LoadingTips : MonoBehaviour {

	public GameObject TextBg;
	public GameObject TextHolder;
	public UnityEngine.UI.Text ItemText;
	public float RotationRange;

	private Locale.L _textVal;

	public void SetTip(Locale.L tVal)
	{
		_textVal = tVal;
		ItemText.text = Locale.Text(_textVal);
	}

}
