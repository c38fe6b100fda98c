// Stand-in for UnityEngine.Shader: found by any name and supported (nothing is drawn); PropertyToID gives one number per property name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static Dictionary<string, Shader> f_shaders = new Dictionary<string, Shader>();
		private static Dictionary<string, int> f_propertyIds = new Dictionary<string, int>();
		private static List<string> f_propertyNames = new List<string>();

		public bool isSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Every shader name is found: the one Shader of that name.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader shader;
			if (!f_shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				f_shaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!f_propertyIds.TryGetValue(name, out id))
			{
				id = f_propertyNames.Count + 1;
				f_propertyIds.Add(name, id);
				f_propertyNames.Add(name);
			}
			return id;
		}

		public static void WarmupAllShaders()
		{
		}
	}
}
