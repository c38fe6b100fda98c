// Stand-in for NGUI's UITexture: a widget that shows a whole texture; nothing is drawn, the texture, material and uv rectangle set are kept.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	private Texture f_texture;
	private Material f_material;
	private Rect f_uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

	public override Texture mainTexture
	{
		get
		{
			if (f_texture != null)
			{
				return f_texture;
			}
			return (f_material != null) ? f_material.mainTexture : null;
		}
		set { f_texture = value; }
	}

	/// <summary>
	/// The widget's material: a blank one of its own until one is set.
	/// </summary>
	public override Material material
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

	public Rect uvRect
	{
		get { return f_uvRect; }
		set { f_uvRect = value; }
	}
}
