// Stand-in for tk2d's tk2dSpriteAnimator: plays clips of its Library by name, frame by frame in LateUpdate at the clip's fps counted in the stand-in's Time; a clip played once stops after its last frame and raises AnimationCompleted. A name the Library does not have is not played.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId = 0;
	public bool playAutomatically = false;

	/// <summary>
	/// Raised when a clip played once has shown its last frame.
	/// </summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip f_currentClip;
	private float f_clipTime = 0.0f;
	private float f_clipFps = -1.0f;
	private int f_frame = -1;
	private bool f_isPlaying = false;
	private bool f_isPaused = false;

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return f_currentClip; }
	}

	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return (Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length) ? Library.clips[DefaultClipId] : null; }
	}

	public bool Playing
	{
		get { return f_isPlaying && !f_isPaused; }
	}

	public bool Paused
	{
		get { return f_isPaused; }
	}

	public int CurrentFrame
	{
		get { return f_frame; }
	}

	public float ClipFps
	{
		get { return f_clipFps; }
	}

	public tk2dBaseSprite Sprite
	{
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	private void Start()
	{
		if (playAutomatically)
		{
			Play(DefaultClip);
		}
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return (Library != null) ? Library.GetClipByName(name) : null;
	}

	public bool IsPlaying(string name)
	{
		return Playing && f_currentClip != null && f_currentClip.name == name;
	}

	public void Play()
	{
		if (f_currentClip == null)
		{
			Play(DefaultClip);
		}
		else
		{
			Play(f_currentClip);
		}
	}

	public void Play(string name)
	{
		Play(GetClipByName(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		Play(clip, 0.0f);
	}

	/// <summary>
	/// Plays the clip from its frame number frame.
	/// </summary>
	public void PlayFromFrame(string name, int frame)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if (clip != null)
		{
			Play(clip, (frame + 0.001f) / clip.fps);
		}
	}

	public void PlayFromFrame(int frame)
	{
		tk2dSpriteAnimationClip clip = (f_currentClip != null) ? f_currentClip : DefaultClip;
		if (clip != null)
		{
			Play(clip, (frame + 0.001f) / clip.fps);
		}
	}

	/// <summary>
	/// Plays the clip from clipStartTime seconds into it (a single-frame clip only shows its frame).
	/// </summary>
	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime)
	{
		if (clip == null)
		{
			return;
		}
		f_currentClip = clip;
		f_clipFps = clip.fps;
		f_isPaused = false;
		f_frame = -1;
		int count = (clip.frames != null) ? clip.frames.Length : 0;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single || count == 0)
		{
			f_clipTime = 0.0f;
			f_isPlaying = false;
			ShowFrame(0);
			return;
		}
		float time = clipStartTime * f_clipFps;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && time >= count)
		{
			f_clipTime = count - 1;
			f_isPlaying = false;
			ShowFrame(count - 1);
			return;
		}
		f_clipTime = time;
		f_isPlaying = true;
		ShowFrame(GetFrame(clip, (int)time));
	}

	public void Stop()
	{
		f_isPlaying = false;
		f_isPaused = false;
	}

	public void Pause()
	{
		f_isPaused = true;
	}

	public void Resume()
	{
		f_isPaused = false;
	}

	private void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	/// <summary>
	/// Advances the clip by deltaTime seconds.
	/// </summary>
	public void UpdateAnimation(float deltaTime)
	{
		if (!f_isPlaying || f_isPaused || f_currentClip == null)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = f_currentClip;
		int count = clip.frames.Length;
		f_clipTime += deltaTime * f_clipFps;
		int frame = (int)f_clipTime;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && frame >= count)
		{
			f_isPlaying = false;
			ShowFrame(count - 1);
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, clip);
			}
			return;
		}
		ShowFrame(GetFrame(clip, frame));
	}

	/// <summary>
	/// The frame number shown at the step number step of the clip, by its wrap mode.
	/// </summary>
	private static int GetFrame(tk2dSpriteAnimationClip clip, int step)
	{
		int count = clip.frames.Length;
		switch (clip.wrapMode)
		{
		case tk2dSpriteAnimationClip.WrapMode.Once:
			return Math.Min(step, count - 1);
		case tk2dSpriteAnimationClip.WrapMode.LoopSection:
			if (step < clip.loopStart || count <= clip.loopStart)
			{
				return Math.Min(step, count - 1);
			}
			return clip.loopStart + (step - clip.loopStart) % (count - clip.loopStart);
		case tk2dSpriteAnimationClip.WrapMode.PingPong:
			if (count <= 1)
			{
				return 0;
			}
			int cycle = step % (count * 2 - 2);
			return (cycle < count) ? cycle : count * 2 - 2 - cycle;
		default:
			return step % count;
		}
	}

	private void ShowFrame(int frame)
	{
		if (frame == f_frame || f_currentClip == null || frame < 0 || frame >= f_currentClip.frames.Length)
		{
			return;
		}
		f_frame = frame;
		tk2dSpriteAnimationFrame data = f_currentClip.frames[frame];
		tk2dBaseSprite sprite = Sprite;
		if (data != null && data.spriteCollection != null && sprite != null)
		{
			sprite.SetSprite(data.spriteCollection, data.spriteId);
		}
	}
}
