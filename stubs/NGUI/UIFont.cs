// Stand-in for NGUI's UIFont: a bitmap font with its material; the game's fonts are not shipped (a placeholder).
using UnityEngine;

public class UIFont : MonoBehaviour
{
	private Material f_material;

	public Material material
	{
		get { return f_material; }
		set { f_material = value; }
	}
}
