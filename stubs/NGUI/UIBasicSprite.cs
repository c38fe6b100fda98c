// Stand-in for NGUI's UIBasicSprite: the base of UISprite and UITexture; nothing is drawn.
public abstract class UIBasicSprite : UIWidget
{
}
