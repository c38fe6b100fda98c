// Stand-in for NGUI's UIAtlas: a texture of sprites with their names; the game's atlases are not shipped, so an atlas knows the sprites put in its spriteList (none for a placeholder).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	private Material f_material;
	private List<UISpriteData> f_sprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get
		{
			if (f_material == null)
			{
				f_material = new Material((Shader)null);
			}
			return f_material;
		}
		set { f_material = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return f_sprites; }
		set { f_sprites = (value != null) ? value : new List<UISpriteData>(); }
	}

	/// <summary>
	/// The sprite of that name, or null.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		for (int i = 0; i < f_sprites.Count; i++)
		{
			if (f_sprites[i] != null && f_sprites[i].name == name)
			{
				return f_sprites[i];
			}
		}
		return null;
	}
}
