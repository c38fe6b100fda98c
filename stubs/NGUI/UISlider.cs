// Stand-in for NGUI's UISlider: a progress bar the player drags (see UIProgressBar).
public class UISlider : UIProgressBar
{
}
