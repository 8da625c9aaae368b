// Stand-in for Unity's uGUI graphics (Graphic, Image, Text): holders of the values the scripts set and read; nothing is drawn.
using System;

namespace UnityEngine.UI
{
	/// <summary>
	/// Base of the drawable uGUI components. It declares no message methods, so project classes
	/// deriving from its subclasses keep their own Awake/Start.
	/// </summary>
	public abstract class Graphic : MonoBehaviour
	{
		private Color _color = Color.white;

		public virtual Color color
		{
			get { return _color; }
			set { _color = value; }
		}
	}

	public class Image : Graphic
	{
		private Sprite _sprite;

		private float _fillAmount = 1f;

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}

		/// <summary>Kept within 0..1, as Unity does.</summary>
		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		// Unity's default font size is 14; a character is taken as half of that wide.
		private const float CharacterWidth = 7f;

		private string _text = "";

		public virtual string text
		{
			get { return _text; }
			set { _text = value ?? ""; }
		}

		/// <summary>
		/// A rough width: the longest line's character count times a fixed character width.
		/// </summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in _text.Split('\n'))
				{
					longest = Math.Max(longest, line.Length);
				}
				return longest * CharacterWidth;
			}
		}
	}
}
