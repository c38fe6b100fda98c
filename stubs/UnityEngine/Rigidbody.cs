// Stand-in for UnityEngine.Rigidbody: moved by Physics' step each frame by its velocity (gravity added when useGravity), unless kinematic or asleep; frozen position axes stay still. No collision response: overlaps are only reported (see Physics).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		private Vector3 f_velocity = Vector3.zero;
		private Vector3 f_angularVelocity = Vector3.zero;
		private bool f_isKinematic = false;
		private bool f_useGravity = true;
		private float f_mass = 1.0f;
		private RigidbodyConstraints f_constraints = RigidbodyConstraints.None;
		private bool f_isSleeping = false;
		private Vector3 f_inertiaTensor = Vector3.one;

		public Rigidbody()
		{
			Physics.RegisterRigidbody(this);
		}

		public Vector3 velocity
		{
			get { return f_velocity; }
			set
			{
				f_velocity = value;
				f_isSleeping = false;
			}
		}

		/// <summary>
		/// Kept and read back; the stand-in does not turn bodies.
		/// </summary>
		public Vector3 angularVelocity
		{
			get { return f_angularVelocity; }
			set { f_angularVelocity = value; }
		}

		public bool isKinematic
		{
			get { return f_isKinematic; }
			set { f_isKinematic = value; }
		}

		public bool useGravity
		{
			get { return f_useGravity; }
			set { f_useGravity = value; }
		}

		public float mass
		{
			get { return f_mass; }
			set { f_mass = value; }
		}

		/// <summary>
		/// Kept and read back (the stand-in does not turn bodies).
		/// </summary>
		public Vector3 inertiaTensor
		{
			get { return f_inertiaTensor; }
			set { f_inertiaTensor = value; }
		}

		/// <summary>
		/// The body's world position: its transform's.
		/// </summary>
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return f_constraints; }
			set { f_constraints = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			float mass = (f_mass > 0.0f) ? f_mass : 1.0f;
			switch (mode)
			{
			case ForceMode.Force:
				f_velocity = f_velocity + force * (Time.deltaTime / mass);
				break;
			case ForceMode.Acceleration:
				f_velocity = f_velocity + force * Time.deltaTime;
				break;
			case ForceMode.Impulse:
				f_velocity = f_velocity + force / mass;
				break;
			default:
				f_velocity = f_velocity + force;
				break;
			}
			f_isSleeping = false;
		}

		public void Sleep()
		{
			f_isSleeping = true;
		}

		public void WakeUp()
		{
			f_isSleeping = false;
		}

		public bool IsSleeping()
		{
			return f_isSleeping;
		}

		internal bool IsLive()
		{
			return !f_isDestroyed && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy;
		}

		/// <summary>
		/// One step of deltaTime: gravity, the frozen axes, then the move.
		/// </summary>
		internal void Step(float deltaTime)
		{
			if (f_isKinematic || f_isSleeping)
			{
				return;
			}
			if (f_useGravity)
			{
				f_velocity = f_velocity + Physics.gravity * deltaTime;
			}
			if ((f_constraints & RigidbodyConstraints.FreezePositionX) != 0)
			{
				f_velocity.x = 0.0f;
			}
			if ((f_constraints & RigidbodyConstraints.FreezePositionY) != 0)
			{
				f_velocity.y = 0.0f;
			}
			if ((f_constraints & RigidbodyConstraints.FreezePositionZ) != 0)
			{
				f_velocity.z = 0.0f;
			}
			if (f_velocity.x != 0.0f || f_velocity.y != 0.0f || f_velocity.z != 0.0f)
			{
				transform.position = transform.position + f_velocity * deltaTime;
			}
		}
	}
}
