// Stand-in for NGUI's UISprite: a sprite of an atlas by name; nothing is drawn, the atlas and name set are kept.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	private UIAtlas f_atlas;
	private string f_spriteName;

	public UIAtlas atlas
	{
		get { return f_atlas; }
		set { f_atlas = value; }
	}

	public string spriteName
	{
		get { return f_spriteName; }
		set { f_spriteName = value; }
	}

	/// <summary>
	/// The atlas' material (null without an atlas).
	/// </summary>
	public override Material material
	{
		get { return (f_atlas != null) ? f_atlas.spriteMaterial : null; }
		set { }
	}
}
