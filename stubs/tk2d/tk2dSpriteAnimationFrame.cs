// Stand-in for tk2d's tk2dSpriteAnimationFrame: one frame of a clip: the sprite it shows.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId = 0;
}
