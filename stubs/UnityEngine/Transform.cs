// Stand-in for UnityEngine.Transform: the position, rotation and scale of a GameObject and its place in the hierarchy; world values are computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform f_parent;
		private List<Transform> f_children = new List<Transform>();
		private Vector3 f_localPosition = Vector3.zero;
		private Quaternion f_localRotation = Quaternion.identity;
		private Vector3 f_localScale = Vector3.one;

		internal Transform()
		{
		}

		//----- hierarchy -----

		public Transform parent
		{
			get { return f_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.f_parent != null)
				{
					t = t.f_parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return f_children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= f_children.Count)
			{
				// Unity throws a UnityException with this message, while this stub throws an
				// ArgumentOutOfRangeException instead.
				throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			}
			return f_children[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (!ReferenceEquals(parent, null) && parent.f_isDestroyed)
			{
				parent = null;
			}
			if (ReferenceEquals(parent, f_parent))
			{
				return;
			}
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its own child.");
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentQuietly(parent);
			if (worldPositionStays)
			{
				if (parent == null)
				{
					f_localPosition = worldPosition;
					f_localRotation = worldRotation;
					f_localScale = worldScale;
				}
				else
				{
					f_localPosition = parent.InverseTransformPoint(worldPosition);
					f_localRotation = Quaternion.Inverse(parent.rotation) * worldRotation;
					Vector3 parentScale = parent.lossyScale;
					f_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				}
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				EngineLoop.RefreshActiveState(gameObject);
			}
		}

		/// <summary>
		/// Moves this transform under parent (null: to the roots) keeping the local values and without callbacks.
		/// </summary>
		internal void SetParentQuietly(Transform parent)
		{
			if (!ReferenceEquals(f_parent, null))
			{
				f_parent.f_children.Remove(this);
			}
			else
			{
				EngineLoop.UnregisterRoot(this);
			}
			f_parent = parent;
			if (!ReferenceEquals(parent, null))
			{
				parent.f_children.Add(this);
			}
			else if (!gameObject.f_isDestroyed)
			{
				EngineLoop.RegisterRoot(this);
			}
		}

		/// <summary>
		/// Takes this transform out of the hierarchy for good (its GameObject is destroyed).
		/// </summary>
		internal void Detach()
		{
			if (!ReferenceEquals(f_parent, null))
			{
				f_parent.f_children.Remove(this);
				f_parent = null;
			}
			else
			{
				EngineLoop.UnregisterRoot(this);
			}
		}

		public void DetachChildren()
		{
			Transform[] children = f_children.ToArray();
			for (int i = 0; i < children.Length; i++)
			{
				children[i].SetParent(null, true);
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.f_parent)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Unity's older name of Find.
		/// </summary>
		public Transform FindChild(string name)
		{
			return Find(name);
		}

		/// <summary>
		/// Finds a descendant by a path of child names ("a/b/c"), inactive ones too.
		/// </summary>
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			string[] parts = name.Split('/');
			Transform current = this;
			for (int i = 0; i < parts.Length && current != null; i++)
			{
				if (parts[i].Length == 0)
				{
					continue;
				}
				Transform next = null;
				for (int j = 0; j < current.f_children.Count; j++)
				{
					if (current.f_children[j].gameObject.name == parts[i])
					{
						next = current.f_children[j];
						break;
					}
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return new ChildEnumerator(this);
		}

		// (ja) Unity と同じく、子の番号で順にたどる
		private sealed class ChildEnumerator : IEnumerator
		{
			private Transform f_outer;
			private int f_index = -1;

			public ChildEnumerator(Transform outer)
			{
				f_outer = outer;
			}

			public object Current
			{
				get { return f_outer.GetChild(f_index); }
			}

			public bool MoveNext()
			{
				f_index++;
				return f_index < f_outer.childCount;
			}

			public void Reset()
			{
				f_index = -1;
			}
		}

		//----- local values -----

		public Vector3 localPosition
		{
			get { return f_localPosition; }
			set { f_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return f_localRotation; }
			set { f_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return f_localScale; }
			set { f_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return f_localRotation.eulerAngles; }
			set { f_localRotation = Quaternion.Euler(value); }
		}

		//----- world values -----

		public Vector3 position
		{
			get
			{
				if (f_parent == null)
				{
					return f_localPosition;
				}
				return f_parent.TransformPoint(f_localPosition);
			}
			set
			{
				if (f_parent == null)
				{
					f_localPosition = value;
				}
				else
				{
					f_localPosition = f_parent.InverseTransformPoint(value);
				}
			}
		}

		public Quaternion rotation
		{
			get
			{
				if (f_parent == null)
				{
					return f_localRotation;
				}
				return f_parent.rotation * f_localRotation;
			}
			set
			{
				if (f_parent == null)
				{
					f_localRotation = value;
				}
				else
				{
					f_localRotation = Quaternion.Inverse(f_parent.rotation) * value;
				}
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// The world scale: the local scales multiplied through the parents (exact while rotations keep the axes).
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if (f_parent == null)
				{
					return f_localScale;
				}
				return Vector3.Scale(f_parent.lossyScale, f_localScale);
			}
		}

		// (ja) ローカル座標 → ワールド座標（スケール → 回転 → 移動を親へ向けて順に）
		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 result = f_localPosition + f_localRotation * Vector3.Scale(f_localScale, point);
			if (f_parent != null)
			{
				result = f_parent.TransformPoint(result);
			}
			return result;
		}

		// (ja) ワールド座標 → ローカル座標（TransformPoint の逆）
		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			if (f_parent != null)
			{
				point = f_parent.InverseTransformPoint(point);
			}
			Vector3 unrotated = Quaternion.Inverse(f_localRotation) * (point - f_localPosition);
			return new Vector3(Divide(unrotated.x, f_localScale.x), Divide(unrotated.y, f_localScale.y), Divide(unrotated.z, f_localScale.z));
		}

		private static float Divide(float value, float divisor)
		{
			if (divisor == 0.0f)
			{
				return 0.0f;
			}
			return value / divisor;
		}
	}
}
