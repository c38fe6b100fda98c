// Stand-in for UnityEngine.Physics: only what the game's battle needs: gravity, rays against the colliders' boxes, and a step each frame that moves the Rigidbodies and reports overlaps (OnTriggerEnter/Stay/Exit, OnCollisionEnter/Stay/Exit via SendMessage to both objects). The only collision response: a moving body does not sink into a still solid collider (pushed out, speed into it lost, friction on top).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every shape is the collider's world axis-aligned box (Collider.bounds). The step runs once a frame with
	/// EngineLoop.physicsStep: first each Rigidbody moves by its velocity * Time.deltaTime, then each pair of live
	/// colliders whose boxes overlap (touching counts) is reported, under Unity's rules: a pair needs a Rigidbody on
	/// one side, a collision (no trigger in the pair) needs a non-kinematic one, colliders of one Rigidbody do not
	/// meet. The message goes to the collider's object and to its Rigidbody's object if that is another one.
	/// A pair that stops overlapping gets the Exit message; one whose collider is disabled, inactive or destroyed is dropped without it.
	/// Rays hit the boxes they enter (not those their origin is inside, as in Unity), triggers included.
	/// </summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		// (ja)このプロジェクトの重力設定（座標はピクセル：1 m = 100 px で 9.8 m/s²）
		private const float FRICTION = 0.6f;	// (ja)接地面の摩擦（Unity の既定の素材）
		private static Vector3 f_gravity = new Vector3(0.0f, -980.0f, 0.0f);
		private static List<Collider> f_colliders = new List<Collider>();
		private static List<Rigidbody> f_rigidbodies = new List<Rigidbody>();
		private static List<Contact> f_contacts = new List<Contact>();
		private static bool f_isHooked = false;

		private struct Contact
		{
			public Collider a;
			public Collider b;
			public bool isTrigger;
		}

		public static Vector3 gravity
		{
			get { return f_gravity; }
			set { f_gravity = value; }
		}

		//----- rays -----

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// The nearest hit along the ray within maxDistance, on the layers of layerMask.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
			if (hits.Length == 0)
			{
				hitInfo = new RaycastHit();
				return false;
			}
			hitInfo = hits[0];
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers);
		}

		/// <summary>
		/// Every hit along the ray within maxDistance, on the layers of layerMask, nearest first.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0.0f || maxDistance < 0.0f)
			{
				return hits.ToArray();
			}
			Collider[] colliders = GetLiveColliders();
			for (int i = 0; i < colliders.Length; i++)
			{
				Collider collider = colliders[i];
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
				{
					continue;
				}
				float distance;
				Vector3 normal;
				if (IntersectRay(collider.bounds, origin, dir, out distance, out normal) && distance <= maxDistance)
				{
					hits.Add(new RaycastHit(collider, origin + dir * distance, normal, distance));
				}
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		/// <summary>
		/// Where the ray enters the box (slab test; a ray from its surface inwards enters at 0); false if it misses or starts inside.
		/// </summary>
		private static bool IntersectRay(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 min = box.center - box.extents;
			Vector3 max = box.center + box.extents;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { dir.x, dir.y, dir.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			int enterAxis = -1;
			distance = 0.0f;
			normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-9f)
				{
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis];
				float t2 = (hi[axis] - o[axis]) / d[axis];
				float near = Math.Min(t1, t2);
				float far = Math.Max(t1, t2);
				if (near > enter)
				{
					enter = near;
					enterAxis = axis;
				}
				exit = Math.Min(exit, far);
			}
			if (enterAxis < 0 || enter > exit || enter < 0.0f)
			{
				return false;
			}
			distance = enter;
			float side = (d[enterAxis] > 0.0f) ? -1.0f : 1.0f;
			normal = new Vector3(enterAxis == 0 ? side : 0.0f, enterAxis == 1 ? side : 0.0f, enterAxis == 2 ? side : 0.0f);
			return true;
		}

		//----- the step -----

		internal static void RegisterCollider(Collider collider)
		{
			Hook();
			f_colliders.Add(collider);
		}

		internal static void RegisterRigidbody(Rigidbody rigidbody)
		{
			Hook();
			f_rigidbodies.Add(rigidbody);
		}

		private static void Hook()
		{
			if (!f_isHooked)
			{
				f_isHooked = true;
				EngineLoop.physicsStep += Step;
			}
		}

		private static Collider[] GetLiveColliders()
		{
			f_colliders.RemoveAll(c => c.f_isDestroyed);
			return f_colliders.FindAll(c => c.IsLive()).ToArray();
		}

		private static void Step()
		{
			float deltaTime = Time.deltaTime;
			f_rigidbodies.RemoveAll(r => r.f_isDestroyed);
			Rigidbody[] bodies = f_rigidbodies.ToArray();
			for (int i = 0; i < bodies.Length; i++)
			{
				if (bodies[i].IsLive())
				{
					bodies[i].Step(deltaTime);
				}
			}
			StepContacts();
		}

		private static void StepContacts()
		{
			Collider[] colliders = GetLiveColliders();
			int count = colliders.Length;
			Bounds[] boxes = new Bounds[count];
			Rigidbody[] bodies = new Rigidbody[count];
			for (int i = 0; i < count; i++)
			{
				boxes[i] = colliders[i].bounds;
				bodies[i] = colliders[i].attachedRigidbody;
			}
			List<Contact> current = new List<Contact>();
			for (int i = 0; i < count; i++)
			{
				for (int j = i + 1; j < count; j++)
				{
					Rigidbody ra = bodies[i];
					Rigidbody rb = bodies[j];
					if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlaps(boxes[i], boxes[j]))
					{
						continue;
					}
					bool isTrigger = colliders[i].isTrigger || colliders[j].isTrigger;
					if (!isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
					{
						continue;
					}
					Contact contact = new Contact();
					contact.a = colliders[i];
					contact.b = colliders[j];
					contact.isTrigger = isTrigger;
					current.Add(contact);
				}
			}
			List<Contact> previous = f_contacts;
			f_contacts = current;
			for (int i = 0; i < previous.Count; i++)
			{
				Contact contact = previous[i];
				if (IndexOf(current, contact) < 0 && contact.a.IsLive() && contact.b.IsLive())
				{
					Report(contact, contact.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
				}
			}
			for (int i = 0; i < current.Count; i++)
			{
				Contact contact = current[i];
				bool isNew = IndexOf(previous, contact) < 0;
				if (contact.isTrigger)
				{
					Report(contact, isNew ? "OnTriggerEnter" : "OnTriggerStay");
				}
				else
				{
					Vector3 va = GetVelocity(contact.a);
					Vector3 vb = GetVelocity(contact.b);
					Resolve(contact.a, contact.b);
					Report(contact, isNew ? "OnCollisionEnter" : "OnCollisionStay", vb - va);
				}
			}
		}

		/// <summary>
		/// The solid contact of a moving body with a still collider (after the reports): the body is pushed out along the
		/// axis of least overlap and loses the speed into it; resting on top, friction slows it along the surface.
		/// </summary>
		private static void Resolve(Collider a, Collider b)
		{
			if (!a.IsLive() || !b.IsLive())
			{
				return;
			}
			Rigidbody ra = a.attachedRigidbody;
			Rigidbody rb = b.attachedRigidbody;
			bool aMoves = ra != null && !ra.isKinematic;
			bool bMoves = rb != null && !rb.isKinematic;
			if (aMoves == bMoves)
			{
				return;
			}
			Rigidbody body = aMoves ? ra : rb;
			Bounds box = (aMoves ? a : b).bounds;
			Bounds still = (aMoves ? b : a).bounds;
			float overlapX = Math.Min(box.max.x - still.min.x, still.max.x - box.min.x);
			float overlapY = Math.Min(box.max.y - still.min.y, still.max.y - box.min.y);
			if (overlapX <= 0.0f || overlapY <= 0.0f)
			{
				return;
			}
			Vector3 velocity = body.velocity;
			if (overlapY <= overlapX)
			{
				float side = (box.center.y >= still.center.y) ? 1.0f : -1.0f;
				body.transform.position = body.transform.position + new Vector3(0.0f, side * overlapY, 0.0f);
				if (velocity.y * side < 0.0f)
				{
					velocity.y = 0.0f;
				}
				if (side > 0.0f)
				{
					float slow = FRICTION * Math.Abs(f_gravity.y) * Time.deltaTime;
					velocity.x = (Math.Abs(velocity.x) <= slow) ? 0.0f : velocity.x - Math.Sign(velocity.x) * slow;
				}
			}
			else
			{
				float side = (box.center.x >= still.center.x) ? 1.0f : -1.0f;
				body.transform.position = body.transform.position + new Vector3(side * overlapX, 0.0f, 0.0f);
				if (velocity.x * side < 0.0f)
				{
					velocity.x = 0.0f;
				}
			}
			body.velocity = velocity;
		}

		private static bool Overlaps(Bounds a, Bounds b)
		{
			Vector3 aMin = a.center - a.extents;
			Vector3 aMax = a.center + a.extents;
			Vector3 bMin = b.center - b.extents;
			Vector3 bMax = b.center + b.extents;
			return aMin.x <= bMax.x && bMin.x <= aMax.x
				&& aMin.y <= bMax.y && bMin.y <= aMax.y
				&& aMin.z <= bMax.z && bMin.z <= aMax.z;
		}

		private static int IndexOf(List<Contact> contacts, Contact contact)
		{
			for (int i = 0; i < contacts.Count; i++)
			{
				if (ReferenceEquals(contacts[i].a, contact.a) && ReferenceEquals(contacts[i].b, contact.b))
				{
					return i;
				}
			}
			return -1;
		}

		private static void Report(Contact contact, string message, Vector3? relativeVelocity = null)
		{
			if (contact.isTrigger)
			{
				Send(contact.a, message, contact.b);
				Send(contact.b, message, contact.a);
				return;
			}
			Vector3 velocity = relativeVelocity ?? (GetVelocity(contact.b) - GetVelocity(contact.a));
			Send(contact.a, message, new Collision(contact.b, velocity));
			Send(contact.b, message, new Collision(contact.a, -velocity));
		}

		private static Vector3 GetVelocity(Collider collider)
		{
			Rigidbody body = collider.attachedRigidbody;
			return (body != null) ? body.velocity : Vector3.zero;
		}

		private static void Send(Collider self, string message, object value)
		{
			if (!self.IsLive())
			{
				return;
			}
			GameObject target = self.gameObject;
			target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != target && body.IsLive())
			{
				body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
