// Stand-in for UnityEngine.Graphics: Blit copies a texture through a material on the GPU; nothing is drawn, so it does nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		/// <summary>
		/// Dest keeps its pixels here; Unity writes the source into it.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}
	}
}
