// Stand-in for UnityEngine.MeshCollider: a mesh-shaped collider; no meshes exist, so its shape is the unit cube of its transform (see Collider).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
	}
}
