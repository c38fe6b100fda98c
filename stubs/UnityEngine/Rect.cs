// Stand-in for UnityEngine.Rect: a rectangle by position and size.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Rect, there is no xMin, xMax, center, position, size, Contains or Overlaps
	/// here, only the four values.
	/// </summary>
	public struct Rect
	{
		private float f_x;
		private float f_y;
		private float f_width;
		private float f_height;

		public Rect(float x, float y, float width, float height)
		{
			f_x = x;
			f_y = y;
			f_width = width;
			f_height = height;
		}

		public float x
		{
			get { return f_x; }
			set { f_x = value; }
		}

		public float y
		{
			get { return f_y; }
			set { f_y = value; }
		}

		public float width
		{
			get { return f_width; }
			set { f_width = value; }
		}

		public float height
		{
			get { return f_height; }
			set { f_height = value; }
		}

		public override string ToString()
		{
			return "(x:" + f_x.ToString("F2") + ", y:" + f_y.ToString("F2") + ", width:" + f_width.ToString("F2") + ", height:" + f_height.ToString("F2") + ")";
		}
	}
}
