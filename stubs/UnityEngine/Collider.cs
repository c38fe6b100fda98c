// Stand-in for UnityEngine.Collider: a shape for Physics; the stand-in's shapes are axis-aligned boxes from the transform's world position and scale (see Physics).
namespace UnityEngine
{
	public class Collider : Component
	{
		private bool f_enabled = true;
		private bool f_isTrigger = false;

		public Collider()
		{
			Physics.RegisterCollider(this);
		}

		public bool enabled
		{
			get { return f_enabled; }
			set { f_enabled = value; }
		}

		public bool isTrigger
		{
			get { return f_isTrigger; }
			set { f_isTrigger = value; }
		}

		/// <summary>
		/// The Rigidbody of this object or of its nearest parent that has one.
		/// </summary>
		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>
		/// The world axis-aligned box of the shape (rotation is not applied to the extents).
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 scale = t.lossyScale;
				Vector3 center = t.position + t.rotation * Vector3.Scale(GetLocalCenter(), scale);
				Vector3 size = Vector3.Scale(GetLocalSize(), scale);
				return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}

		/// <summary>
		/// The shape's centre in the object's own space.
		/// </summary>
		internal virtual Vector3 GetLocalCenter()
		{
			return Vector3.zero;
		}

		/// <summary>
		/// The size of the shape's box in the object's own space (a shape without one: the unit cube).
		/// </summary>
		internal virtual Vector3 GetLocalSize()
		{
			return Vector3.one;
		}

		internal bool IsLive()
		{
			return !f_isDestroyed && f_enabled && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy;
		}
	}
}
