// Stand-in for NGUI's UISpriteData: one sprite of an atlas: its name and its rectangle in the atlas texture.
using System;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}
