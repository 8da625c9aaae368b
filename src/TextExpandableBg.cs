/*
 * Keeps a SpriteText in step with the current locale string and stretches a background object
 * behind it. On each change the background is centred on the text renderer's bounds and scaled to
 * its width, and a random z tilt is added.
 */
using UnityEngine;

public class TextExpandableBg : MonoBehaviour
{
	public GameObject TextBg;
	public GameObject TextHolder;
	public SpriteText ItemText;
	
	public Locale.L TextVal;

    public int bgScaleFactor = 30;
	
	public float RotationRange = 0f;
	
	public float SpecialLengthOffset = 0f;
	public int SpecialMinLength = 0;
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (ItemText.Text != Locale.Text(TextVal))
		{
			ItemText.Text = Locale.Text(TextVal);
			
			ScaleBg();
			Rotate();
		}
	}

	private void ScaleBg ()
	{
		Vector3 tempPosition = TextBg.transform.position;
		tempPosition.x = TextHolder.GetComponent<Renderer>().bounds.center.x;
		TextBg.transform.position = tempPosition;

		Vector3 tempScale = TextBg.transform.localScale;
		// For example, with the bounds' right edge 90 units past the holder and bgScaleFactor 30,
		// the x scale becomes 3.
		tempScale.x = ((TextHolder.GetComponent<Renderer>().bounds.max.x - TextHolder.transform.position.x) / bgScaleFactor);
		TextBg.transform.localScale = tempScale;
		
		// Long texts shift this object left by SpecialLengthOffset. The shift is applied on every
		// text change, so it adds up across changes.
		if(SpecialMinLength != 0 && 
			ItemText.Text.Length >= SpecialMinLength){
			Vector3 tempPos = this.transform.position;
			tempPos.x -= SpecialLengthOffset;
			this.transform.position = tempPos;
		}
	}
	
	private void Rotate ()
	{
		transform.Rotate(0, 0, Random.Range(-RotationRange, RotationRange));
	}
}
