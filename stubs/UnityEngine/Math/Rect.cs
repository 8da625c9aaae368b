// Stand-in for Unity's Rect: an axis-aligned 2D rectangle given by position (x, y) and size, for building the game scripts outside Unity.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		float m_X;
		float m_Y;
		float m_Width;
		float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_X = x;
			m_Y = y;
			m_Width = width;
			m_Height = height;
		}

		public float x
		{
			get { return m_X; }
			set { m_X = value; }
		}

		public float y
		{
			get { return m_Y; }
			set { m_Y = value; }
		}

		public float width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		// Setting xMin moves the left edge and keeps the right edge where it was; likewise for the other edges.
		public float xMin
		{
			get { return m_X; }
			set
			{
				float right = xMax;
				m_X = value;
				m_Width = right - m_X;
			}
		}

		public float xMax
		{
			get { return m_X + m_Width; }
			set { m_Width = value - m_X; }
		}

		public float yMin
		{
			get { return m_Y; }
			set
			{
				float top = yMax;
				m_Y = value;
				m_Height = top - m_Y;
			}
		}

		public float yMax
		{
			get { return m_Y + m_Height; }
			set { m_Height = value - m_Y; }
		}

		// Setting the centre moves the rectangle and keeps its size.
		public Vector2 center
		{
			get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); }
			set
			{
				m_X = value.x - m_Width / 2f;
				m_Y = value.y - m_Height / 2f;
			}
		}

		public Vector2 size
		{
			get { return new Vector2(m_Width, m_Height); }
			set
			{
				m_Width = value.x;
				m_Height = value.y;
			}
		}

		// Inclusive of the min edges, exclusive of the max edges.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(x:" + m_X.ToString("F2", c) + ", y:" + m_Y.ToString("F2", c) + ", width:" + m_Width.ToString("F2", c) + ", height:" + m_Height.ToString("F2", c) + ")";
		}
	}
}
