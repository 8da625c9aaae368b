// Stand-in for Unity's IMGUI and legacy GUI (GUI, GUIUtility, Event, GUIText, GUITexture): nothing is drawn.
namespace UnityEngine
{
	public class GUI
	{
		private static Matrix4x4 _matrix = Matrix4x4.identity;

		/// <summary>The transform applied to what the GUI draws.</summary>
		public static Matrix4x4 matrix
		{
			get { return _matrix; }
			set { _matrix = value; }
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public class GUIUtility
	{
		/// <summary>Turns GUI.matrix by angle degrees around pivotPoint (GUI coordinates).</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			Matrix4x4 rotation = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
			GUI.matrix = rotation * GUI.matrix;
		}
	}

	/// <summary>
	/// The GUI event being handled. mousePosition is in GUI coordinates: Input.mousePosition with
	/// y measured down from the top of the screen.
	/// </summary>
	public sealed class Event
	{
		private static readonly Event _current = new Event();

		public static Event current
		{
			get { return _current; }
		}

		public Vector2 mousePosition
		{
			get
			{
				Vector3 mouse = Input.mousePosition;
				return new Vector2(mouse.x, Screen.height - mouse.y);
			}
		}
	}

	public sealed class GUIText : Behaviour
	{
	}

	public sealed class GUITexture : Behaviour
	{
	}
}
