// Stand-in for UnityEngine.Collision: what OnCollisionEnter/Stay/Exit receive: the other collider, its object and body, and the relative velocity.
namespace UnityEngine
{
	public class Collision
	{
		private Collider f_collider;
		private Vector3 f_relativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity)
		{
			f_collider = other;
			f_relativeVelocity = relativeVelocity;
		}

		public Collider collider
		{
			get { return f_collider; }
		}

		public GameObject gameObject
		{
			get { return (f_collider != null) ? f_collider.gameObject : null; }
		}

		public Transform transform
		{
			get { return (f_collider != null) ? f_collider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return (f_collider != null) ? f_collider.attachedRigidbody : null; }
		}

		public Vector3 relativeVelocity
		{
			get { return f_relativeVelocity; }
		}
	}
}
