// Stand-in for UnityEngine.SphereCollider: a sphere by centre and radius; Physics tests the box around it.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		private Vector3 f_center = Vector3.zero;
		private float f_radius = 0.5f;

		public Vector3 center
		{
			get { return f_center; }
			set { f_center = value; }
		}

		public float radius
		{
			get { return f_radius; }
			set { f_radius = value; }
		}

		internal override Vector3 GetLocalCenter()
		{
			return f_center;
		}

		/// <summary>
		/// The box around the sphere, as wide on each axis as the largest scale makes it (in world space, see Collider.bounds).
		/// </summary>
		internal override Vector3 GetLocalSize()
		{
			Vector3 scale = transform.lossyScale;
			float largest = System.Math.Max(Mathf.Abs(scale.x), System.Math.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			float diameter = f_radius * 2.0f * largest;
			return new Vector3(Divide(diameter, scale.x), Divide(diameter, scale.y), Divide(diameter, scale.z));
		}

		private static float Divide(float value, float divisor)
		{
			return (divisor != 0.0f) ? value / divisor : 0.0f;
		}
	}
}
