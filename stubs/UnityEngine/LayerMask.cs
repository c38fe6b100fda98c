// Stand-in for UnityEngine.LayerMask: a bit mask of layers; the names of Unity's built-in layers.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] LAYER_NAMES = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		private int f_mask;

		public int value
		{
			get { return f_mask; }
			set { f_mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.f_mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.f_mask = intVal;
			return mask;
		}

		/// <summary>
		/// The layer of a name, -1 if no layer has it.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < LAYER_NAMES.Length; i++)
			{
				if (LAYER_NAMES[i] != null && LAYER_NAMES[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			for (int i = 0; i < layerNames.Length; i++)
			{
				int layer = NameToLayer(layerNames[i]);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
