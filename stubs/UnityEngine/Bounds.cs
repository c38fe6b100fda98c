// Stand-in for UnityEngine.Bounds: an axis-aligned box by centre and size (a collider's bounds).
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 f_center;
		private Vector3 f_extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			f_center = center;
			f_extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return f_center; }
			set { f_center = value; }
		}

		public Vector3 size
		{
			get { return f_extents * 2.0f; }
			set { f_extents = value * 0.5f; }
		}

		/// <summary>
		/// Half the size.
		/// </summary>
		public Vector3 extents
		{
			get { return f_extents; }
			set { f_extents = value; }
		}

		public Vector3 min
		{
			get { return f_center - f_extents; }
		}

		public Vector3 max
		{
			get { return f_center + f_extents; }
		}
	}
}
