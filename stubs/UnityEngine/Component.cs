// Stand-in for UnityEngine.Component: a part of a GameObject; gives its gameObject and transform and forwards the look-ups and SendMessage to it. Partial: other stand-in files may add the old shortcut properties (rigidbody, collider …).
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		private GameObject f_gameObject;

		internal void SetGameObject(GameObject gameObject)
		{
			f_gameObject = gameObject;
		}

		public GameObject gameObject
		{
			get { return f_gameObject; }
		}

		public Transform transform
		{
			get
			{
				if (ReferenceEquals(f_gameObject, null))
				{
					return null;
				}
				return f_gameObject.transform;
			}
		}

		/// <summary>
		/// Without a gameObject, this stub reads and writes the name kept by Object. In Unity every
		/// component belongs to a GameObject, and its name is always that GameObject's name.
		/// </summary>
		public override string name
		{
			get
			{
				if (ReferenceEquals(f_gameObject, null))
				{
					return base.name;
				}
				return f_gameObject.name;
			}
			set
			{
				if (ReferenceEquals(f_gameObject, null))
				{
					base.name = value;
					return;
				}
				f_gameObject.name = value;
			}
		}

		public string tag
		{
			get { return f_gameObject.tag; }
			set { f_gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return f_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return f_gameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return f_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return f_gameObject.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return f_gameObject.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return f_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return f_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return f_gameObject.GetComponentInChildren(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return f_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return f_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return f_gameObject.GetComponentsInChildren(type);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return f_gameObject.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return f_gameObject.GetComponentInParent<T>();
		}

		public Component GetComponentInParent(Type type)
		{
			return f_gameObject.GetComponentInParent(type);
		}

		public void SendMessage(string methodName)
		{
			f_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			f_gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			f_gameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			f_gameObject.SendMessage(methodName, value, options);
		}
	}
}
