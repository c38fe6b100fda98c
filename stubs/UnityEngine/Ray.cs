// Stand-in for UnityEngine.Ray: a half-line by origin and (normalized) direction, for Physics.Raycast and Camera.ScreenPointToRay.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 f_origin;
		private Vector3 f_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			f_origin = origin;
			f_direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return f_origin; }
			set { f_origin = value; }
		}

		public Vector3 direction
		{
			get { return f_direction; }
			set { f_direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return f_origin + f_direction * distance;
		}

		public override string ToString()
		{
			return "Origin: " + f_origin + ", Dir: " + f_direction;
		}
	}
}
