// Stand-in for UnityEngine.FilterMode: how a texture is filtered when drawn (nothing is drawn; the value is kept).
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}
}
