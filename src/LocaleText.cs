/*
 * Keeps a SpriteText in step with the current locale string. On each text change it adds a random
 * z tilt within ±RotationRange.
 */
using UnityEngine;

public class LocaleText : MonoBehaviour
{
	public SpriteText ItemText;
	
	public Locale.L TextVal;
	
	public float RotationRange = 0f;
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (ItemText.Text != Locale.Text(TextVal))
		{
			ItemText.Text = Locale.Text(TextVal);
			
			Rotate();
		}
	}
	
	private void Rotate ()
	{
		// The rotation is added to the current one, so each text change tilts the object further.
		transform.Rotate(0, 0, Random.Range(-RotationRange, RotationRange));
	}
}
