// The host's typed commands: time, touches (fed as a phone feeds them), what the screen shows, and quitting.
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		/// <summary>Frames a tap is held (0.08 s), a swipe takes (0.1 s) and a drag takes to move (0.2 s).</summary>
		const int TapFrames = 4;
		const int SwipeFrames = 5;
		const int DragFrames = 10;

		/// <summary>Frames a finger stays off the screen after lifting (0.16 s), as no hand touches again at once.</summary>
		const int RestFrames = 8;

		/// <summary>How far a swipe moves, in pixels.</summary>
		const float SwipeLength = 200f;

		/// <summary>Runs one command line; false when the command is unknown or its arguments are wrong.</summary>
		public static bool Run(string[] words, TextWriter output)
		{
			float[] n = Numbers(words);
			switch (words[0])
			{
				case "wait":
					if (n == null || n.Length > 1)
					{
						return false;
					}
					Engine.RunSeconds(n.Length == 1 ? n[0] : 1f);
					return true;
				case "tap":
					if (n == null || n.Length != 2)
					{
						return false;
					}
					Tap(new Vector2(n[0], n[1]));
					return true;
				case "swipe":
					Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
					Vector2 way;
					switch (words.Length == 2 ? words[1] : "")
					{
						case "left":
							way = Vector2.left;
							break;
						case "right":
							way = Vector2.right;
							break;
						case "up":
							way = Vector2.up;
							break;
						case "down":
							way = Vector2.down;
							break;
						default:
							return false;
					}
					Swipe(centre - way * (SwipeLength / 2f), centre + way * (SwipeLength / 2f));
					return true;
				case "drag":
					if (n == null || n.Length != 4)
					{
						return false;
					}
					Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]));
					return true;
				case "release":
					Release();
					return true;
				case "show":
					foreach (string text in Scenes.VisibleTexts())
					{
						output.WriteLine("  " + text);
					}
					return true;
				case "quit":
					Application.Quit();
					return true;
				case "pause":
					Pause();
					return true;
				case "back":
					Input.SetButton("Cancel", true);
					Engine.Step();
					Input.SetButton("Cancel", false);
					Engine.Step();
					return true;
				case "press":
					if (words.Length < 2)
					{
						return false;
					}
					if (!Press(string.Join(" ", words, 1, words.Length - 1)))
					{
						output.WriteLine("no button: " + string.Join(" ", words, 1, words.Length - 1));
					}
					return true;
			}
			return false;
		}

		/// <summary>Three fingers touch the screen at once and lift: the game's pause gesture.</summary>
		public static void Pause()
		{
			Release();
			Frame(1, Finger(0, new Vector2(400f, 360f), Vector2.zero, TouchPhase.Began), Finger(1, new Vector2(640f, 360f), Vector2.zero, TouchPhase.Began), Finger(2, new Vector2(880f, 360f), Vector2.zero, TouchPhase.Began));
			Frame(1, Finger(0, new Vector2(400f, 360f), Vector2.zero, TouchPhase.Ended), Finger(1, new Vector2(640f, 360f), Vector2.zero, TouchPhase.Ended), Finger(2, new Vector2(880f, 360f), Vector2.zero, TouchPhase.Ended));
			Frame(1);
		}

		/// <summary>
		/// Clicks the working UI button with that object name or that label (as `show` prints it, any case), as a
		/// finger on it would; false when no enabled button has it.
		/// </summary>
		public static bool Press(string button)
		{
			foreach (UnityEngine.UI.Button b in Object.FindObjectsOfType<UnityEngine.UI.Button>())
			{
				UnityEngine.UI.Text label = b.GetComponentInChildren<UnityEngine.UI.Text>();
				if (b.enabled && (b.name == button || (label != null && string.Equals(label.text, button, System.StringComparison.OrdinalIgnoreCase))))
				{
					b.onClick.Invoke();
					Engine.Step();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A finger touches and lifts: Began, Stationary, then Ended (tapCount 1), then rests off the screen, with
		/// mouse button 0 held meanwhile, as a phone reports a touch. While a drag is held the tap is a
		/// second finger and the mouse stays with the first.
		/// </summary>
		public static void Tap(Vector2 at)
		{
			if (Held())
			{
				Touch first = Finger(0, Input.GetTouch(0).position, Vector2.zero, TouchPhase.Stationary);
				Frame(1, first, Finger(1, at, Vector2.zero, TouchPhase.Began));
				Frame(TapFrames - 1, first, Finger(1, at, Vector2.zero, TouchPhase.Stationary));
				Frame(1, first, Finger(1, at, Vector2.zero, TouchPhase.Ended));
				Frame(RestFrames, first);
				return;
			}
			Input.SetMouse(at, true);
			Frame(1, Finger(0, at, Vector2.zero, TouchPhase.Began));
			Frame(TapFrames - 1, Finger(0, at, Vector2.zero, TouchPhase.Stationary));
			Input.SetMouse(at, false);
			Frame(1, Finger(0, at, Vector2.zero, TouchPhase.Ended));
			Frame(RestFrames);
		}

		/// <summary>A quick stroke from one point to another, lifted at the end.</summary>
		public static void Swipe(Vector2 from, Vector2 to)
		{
			Move(from, to, SwipeFrames);
			Release();
		}

		/// <summary>Touches at one point and moves to another, then keeps the finger there until Release.</summary>
		public static void Drag(Vector2 from, Vector2 to)
		{
			Move(from, to, DragFrames);
		}

		/// <summary>Lifts the held finger: Ended for one frame, then no touch for a rest.</summary>
		public static void Release()
		{
			if (!Held())
			{
				return;
			}
			Vector2 at = Input.GetTouch(0).position;
			Input.SetMouse(at, false);
			Frame(1, Finger(0, at, Vector2.zero, TouchPhase.Ended));
			Frame(RestFrames);
		}

		/// <summary>Whether a finger is on the screen (the frames so far have seen it and not its end).</summary>
		static bool Held()
		{
			return Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled;
		}

		static void Move(Vector2 from, Vector2 to, int frames)
		{
			Release();
			Input.SetMouse(from, true);
			Frame(1, Finger(0, from, Vector2.zero, TouchPhase.Began));
			Vector2 last = from;
			for (int i = 1; i <= frames; i++)
			{
				Vector2 at = Vector2.Lerp(from, to, (float)i / frames);
				Input.SetMouse(at, true);
				Frame(1, Finger(0, at, at - last, TouchPhase.Moved));
				last = at;
			}
			Input.SetTouches(Finger(0, to, Vector2.zero, TouchPhase.Stationary));
		}

		static Touch Finger(int id, Vector2 at, Vector2 delta, TouchPhase phase)
		{
			return new Touch { fingerId = id, position = at, deltaPosition = delta, phase = phase, tapCount = 1 };
		}

		/// <summary>Runs frames that see these touches.</summary>
		static void Frame(int frames, params Touch[] touches)
		{
			Input.SetTouches(touches);
			Engine.RunFrames(frames);
		}

		static float[] Numbers(string[] words)
		{
			var numbers = new float[words.Length - 1];
			for (int i = 1; i < words.Length; i++)
			{
				if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]))
				{
					return null;
				}
			}
			return numbers;
		}
	}
}
