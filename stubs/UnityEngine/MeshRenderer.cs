// Stand-in for UnityEngine.MeshRenderer: draws a mesh (tk2d's sprites have one); nothing is drawn.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
