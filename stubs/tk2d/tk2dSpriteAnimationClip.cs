// Stand-in for tk2d's tk2dSpriteAnimationClip: a named run of frames at fps frames a second, played once, looping, ping-pong or as a single frame.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		LoopSection,
		Once,
		PingPong,
		RandomFrame,
		RandomLoop,
		Single,
	}

	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30.0f;
	public int loopStart = 0;
	public WrapMode wrapMode = WrapMode.Loop;
}
