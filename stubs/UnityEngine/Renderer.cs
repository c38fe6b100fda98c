// Stand-in for UnityEngine.Renderer: the part that draws an object; nothing is drawn, the values set are kept (enabled, materials, sorting order).
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool f_enabled = true;
		private Material[] f_materials = new Material[] { new Material((Shader)null) };
		private int f_sortingOrder = 0;

		public bool enabled
		{
			get { return f_enabled; }
			set { f_enabled = value; }
		}

		public bool isVisible
		{
			get { return f_enabled && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy; }
		}

		public Material material
		{
			get { return (f_materials.Length > 0) ? f_materials[0] : null; }
			set
			{
				if (f_materials.Length == 0)
				{
					f_materials = new Material[1];
				}
				f_materials[0] = value;
			}
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		/// <summary>
		/// The materials (an array copy, as in Unity; the materials themselves are shared with the renderer).
		/// </summary>
		public Material[] materials
		{
			get { return (Material[])f_materials.Clone(); }
			set { f_materials = (value != null) ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material[] sharedMaterials
		{
			get { return materials; }
			set { materials = value; }
		}

		public int sortingOrder
		{
			get { return f_sortingOrder; }
			set { f_sortingOrder = value; }
		}
	}
}
