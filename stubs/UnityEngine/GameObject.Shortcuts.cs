// Stand-in for UnityEngine.GameObject's old shortcut properties (Unity 4): rigidbody, collider, renderer give the object's component of that kind, or null.
namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}
}
