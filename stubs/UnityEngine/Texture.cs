// Stand-in for UnityEngine.Texture: the base of the images; nothing is drawn, so a texture is a blank placeholder with a name.
namespace UnityEngine
{
	public class Texture : Object
	{
		private FilterMode f_filterMode = FilterMode.Bilinear;

		/// <summary>
		/// How the texture is filtered when drawn (kept; nothing is drawn).
		/// </summary>
		public FilterMode filterMode
		{
			get { return f_filterMode; }
			set { f_filterMode = value; }
		}
	}
}
