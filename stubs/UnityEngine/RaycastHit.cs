// Stand-in for UnityEngine.RaycastHit: what Physics.Raycast hit: the collider, the point, the surface normal and the distance.
namespace UnityEngine
{
	/// <summary>
	/// Unity's RaycastHit also gives textureCoord, triangleIndex and barycentricCoordinate; this
	/// stub has none of them.
	/// </summary>
	public struct RaycastHit
	{
		private Collider f_collider;
		private Vector3 f_point;
		private Vector3 f_normal;
		private float f_distance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			f_collider = collider;
			f_point = point;
			f_normal = normal;
			f_distance = distance;
		}

		public Collider collider
		{
			get { return f_collider; }
		}

		public Vector3 point
		{
			get { return f_point; }
			set { f_point = value; }
		}

		public Vector3 normal
		{
			get { return f_normal; }
			set { f_normal = value; }
		}

		public float distance
		{
			get { return f_distance; }
			set { f_distance = value; }
		}

		public Transform transform
		{
			get { return (f_collider != null) ? f_collider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return (f_collider != null) ? f_collider.attachedRigidbody : null; }
		}
	}
}
