// Stand-in for UnityEngine.GameObject: an object of the scene with its Transform and components; active state, component look-up, SendMessage and Find. Partial: other stand-in files may add the old shortcut properties (rigidbody, collider …).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		private List<Component> f_components = new List<Component>();
		private Transform f_transform;
		private bool f_activeSelf = true;
		private int f_layer = 0;
		private string f_tag = "Untagged";
		internal bool f_isAsset = false;

		public GameObject() : this("New Game Object", true)
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			if (components != null)
			{
				for (int i = 0; i < components.Length; i++)
				{
					AddComponent(components[i]);
				}
			}
		}

		internal GameObject(string name, bool activeSelf)
		{
			this.name = name;
			f_activeSelf = activeSelf;
			f_transform = new Transform();
			f_transform.SetGameObject(this);
			f_components.Add(f_transform);
			EngineLoop.RegisterRoot(f_transform);
		}

		public Transform transform
		{
			get { return f_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer
		{
			get { return f_layer; }
			// Any int is stored here, unlike Unity, which rejects a layer outside 0 to 31 with an
			// error.
			set { f_layer = value; }
		}

		public string tag
		{
			get { return f_tag; }
			// Any string is accepted here, unlike Unity, which throws when the tag is not defined
			// in the project's tag list.
			set { f_tag = value; }
		}

		public bool activeSelf
		{
			get { return f_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (f_isDestroyed)
				{
					return false;
				}
				Transform t = f_transform;
				while (true)
				{
					if (!t.gameObject.f_activeSelf)
					{
						return false;
					}
					if (t.parent == null)
					{
						return !t.gameObject.f_isAsset;
					}
					t = t.parent;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (f_activeSelf == value || f_isDestroyed)
			{
				return;
			}
			f_activeSelf = value;
			EngineLoop.RefreshActiveState(this);
		}

		//----- components -----

		internal List<Component> GetComponentList()
		{
			return f_components;
		}

		/// <summary>
		/// Attaches a new component without its Awake (Instantiate calls them once the clone is whole).
		/// </summary>
		internal Component CreateComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.SetGameObject(this);
			f_components.Add(component);
			EngineLoop.RegisterComponent(component);
			return component;
		}

		internal void RemoveComponent(Component component)
		{
			f_components.Remove(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added.");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return f_transform;
			}
			object[] requires = componentType.GetCustomAttributes(typeof(RequireComponent), true);
			for (int i = 0; i < requires.Length; i++)
			{
				RequireComponent require = (RequireComponent)requires[i];
				Type[] requiredTypes = { require.m_Type0, require.m_Type1, require.m_Type2 };
				for (int j = 0; j < requiredTypes.Length; j++)
				{
					if (requiredTypes[j] != null && GetComponent(requiredTypes[j]) == null)
					{
						AddComponent(requiredTypes[j]);
					}
				}
			}
			Component component = CreateComponent(componentType);
			if (activeInHierarchy)
			{
				EngineLoop.AwakeAndEnable(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < f_components.Count; i++)
			{
				Component component = f_components[i];
				if (type.IsInstanceOfType(component) && !component.f_isDestroyed)
				{
					return component;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			for (int i = 0; i < f_components.Count; i++)
			{
				Component component = f_components[i];
				if (!component.f_isDestroyed && (component.GetType().Name == type || component.GetType().FullName == type))
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			for (int i = 0; i < f_components.Count; i++)
			{
				Component component = f_components[i];
				if (component is T && !component.f_isDestroyed)
				{
					result.Add((T)(object)component);
				}
			}
			return result.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			for (int i = 0; i < f_components.Count; i++)
			{
				Component component = f_components[i];
				if (type.IsInstanceOfType(component) && !component.f_isDestroyed)
				{
					result.Add(component);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return null;
			}
			Component component = GetComponent(type);
			if (component != null)
			{
				return component;
			}
			for (int i = 0; i < f_transform.childCount; i++)
			{
				component = f_transform.GetChild(i).gameObject.GetComponentInChildren(type, includeInactive);
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectComponentsInChildren(typeof(T), includeInactive, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectComponentsInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		private void CollectComponentsInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			for (int i = 0; i < f_components.Count; i++)
			{
				Component component = f_components[i];
				if (type.IsInstanceOfType(component) && !component.f_isDestroyed)
				{
					found.Add(component);
				}
			}
			for (int i = 0; i < f_transform.childCount; i++)
			{
				f_transform.GetChild(i).gameObject.CollectComponentsInChildren(type, includeInactive, found);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = f_transform; t != null; t = t.parent)
			{
				GameObject current = t.gameObject;
				if (current.activeInHierarchy)
				{
					Component component = current.GetComponent(type);
					if (component != null)
					{
						return component;
					}
				}
			}
			return null;
		}

		//----- messages -----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				Component[] components = f_components.ToArray();
				for (int i = 0; i < components.Length; i++)
				{
					MonoBehaviour behaviour = components[i] as MonoBehaviour;
					if (behaviour != null && !behaviour.f_isDestroyed && EngineLoop.InvokeMessage(behaviour, methodName, value))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		//----- find -----

		/// <summary>
		/// Finds an active object by name, or by a path of names ("a/b/c"; "/a/b" starts at a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (name.IndexOf('/') < 0)
			{
				List<Transform> roots = EngineLoop.GetRoots();
				for (int i = 0; i < roots.Count; i++)
				{
					GameObject found = FindActiveByName(roots[i], name);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
			bool fromRoot = name[0] == '/';
			string[] parts = name.Trim('/').Split('/');
			List<Transform> candidates = new List<Transform>();
			List<Transform> allRoots = EngineLoop.GetRoots();
			for (int i = 0; i < allRoots.Count; i++)
			{
				if (fromRoot)
				{
					if (allRoots[i].gameObject.name == parts[0])
					{
						candidates.Add(allRoots[i]);
					}
				}
				else
				{
					CollectByName(allRoots[i], parts[0], candidates);
				}
			}
			for (int i = 0; i < candidates.Count; i++)
			{
				Transform current = candidates[i];
				for (int j = 1; j < parts.Length && current != null; j++)
				{
					current = current.Find(parts[j]);
				}
				if (current != null && current.gameObject.activeInHierarchy)
				{
					return current.gameObject;
				}
			}
			return null;
		}

		private static GameObject FindActiveByName(Transform transform, string name)
		{
			GameObject gameObject = transform.gameObject;
			if (!gameObject.activeSelf || gameObject.f_isDestroyed)
			{
				return null;
			}
			if (gameObject.name == name)
			{
				return gameObject;
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject found = FindActiveByName(transform.GetChild(i), name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static void CollectByName(Transform transform, string name, List<Transform> found)
		{
			if (transform.gameObject.f_isDestroyed)
			{
				return;
			}
			if (transform.gameObject.name == name)
			{
				found.Add(transform);
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				CollectByName(transform.GetChild(i), name, found);
			}
		}
	}
}
