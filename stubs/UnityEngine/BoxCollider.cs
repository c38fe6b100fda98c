// Stand-in for UnityEngine.BoxCollider: a box by centre and size in the object's space (see Collider, Physics).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		private Vector3 f_center = Vector3.zero;
		private Vector3 f_size = Vector3.one;

		public Vector3 center
		{
			get { return f_center; }
			set { f_center = value; }
		}

		public Vector3 size
		{
			get { return f_size; }
			set { f_size = value; }
		}

		internal override Vector3 GetLocalCenter()
		{
			return f_center;
		}

		internal override Vector3 GetLocalSize()
		{
			return f_size;
		}
	}
}
