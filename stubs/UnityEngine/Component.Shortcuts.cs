// Stand-in for UnityEngine.Component's old shortcut properties (Unity 4): rigidbody, collider, renderer give its object's component of that kind, or null.
namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody rigidbody
		{
			get { return gameObject.GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return gameObject.GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return gameObject.GetComponent<Renderer>(); }
		}
	}
}
