// Stand-in for tk2d's tk2dSprite: a sprite of a collection (see tk2dBaseSprite).
public class tk2dSprite : tk2dBaseSprite
{
}
