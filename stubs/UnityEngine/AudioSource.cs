// Stand-in for UnityEngine.AudioSource: plays nothing out loud, but keeps what it plays, its settings and its playing time: the time runs with the stand-in's unscaled time (as Unity's audio ignores Time.timeScale) times the pitch, and a clip that does not loop ends after its length.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private AudioClip f_clip;
		private bool f_isPlaying;			// Play was called and neither Stop nor the end of the clip came
		private bool f_isPaused;
		private double f_startClock;		// when the position was f_startPosition (later than now while a delay runs)
		private double f_startPosition;		// seconds into the clip
		private float f_pitch = 1.0f;

		public bool loop { get; set; }

		/// <summary>
		/// 0 (highest) to 256; 128 by default. Kept only.
		/// </summary>
		public int priority { get; set; } = 128;

		/// <summary>
		/// 0 to 1: what would be heard.
		/// </summary>
		public float volume { get; set; } = 1.0f;

		/// <summary>
		/// -1 (left) to 1 (right). Kept only.
		/// </summary>
		public float panStereo { get; set; }

		/// <summary>
		/// The clip plays this many times as fast (0 holds it).
		/// </summary>
		public float pitch
		{
			get { return f_pitch; }
			set
			{
				Rebase();
				f_pitch = value < 0.0f ? 0.0f : value;
			}
		}

		/// <summary>
		/// Setting another clip stops the one playing.
		/// </summary>
		public AudioClip clip
		{
			get { return f_clip; }
			set
			{
				if (!ReferenceEquals(f_clip, value))
				{
					Stop();
				}
				f_clip = value;
			}
		}

		/// <summary>
		/// Playing and not paused (true during a PlayDelayed delay, as in Unity).
		/// </summary>
		public bool isPlaying
		{
			get
			{
				Refresh();
				return f_isPlaying && !f_isPaused;
			}
		}

		/// <summary>
		/// Seconds into the clip (0 when stopped).
		/// </summary>
		public float time
		{
			get
			{
				Refresh();
				if (!f_isPlaying)
				{
					return 0.0f;
				}
				double position = GetPosition();
				float length = GetLength();
				if (loop && length > 0.0f)
				{
					position = position % length;
				}
				return (float)position;
			}
			set
			{
				f_startPosition = value < 0.0f ? 0.0 : value;
				double now = Time.f_unscaledTime;
				if (f_startClock < now)
				{
					f_startClock = now;
				}
			}
		}

		public void Play()
		{
			PlayDelayed(0.0f);
		}

		/// <summary>
		/// Plays the clip from its start after delay seconds.
		/// </summary>
		public void PlayDelayed(float delay)
		{
			if (ReferenceEquals(f_clip, null))
			{
				return;
			}
			f_isPlaying = true;
			f_isPaused = false;
			f_startPosition = 0.0;
			f_startClock = Time.f_unscaledTime + (delay > 0.0f ? delay : 0.0f);
		}

		public void Stop()
		{
			f_isPlaying = false;
			f_isPaused = false;
			f_startPosition = 0.0;
		}

		public void Pause()
		{
			Refresh();
			if (!f_isPlaying || f_isPaused)
			{
				return;
			}
			f_startPosition = GetPosition();
			f_isPaused = true;
		}

		public void UnPause()
		{
			if (!f_isPaused)
			{
				return;
			}
			f_isPaused = false;
			f_startClock = Time.f_unscaledTime;
		}

		private float GetLength()
		{
			return ReferenceEquals(f_clip, null) ? 0.0f : f_clip.length;
		}

		private double GetPosition()
		{
			if (f_isPaused)
			{
				return f_startPosition;
			}
			double now = Time.f_unscaledTime;
			if (now <= f_startClock)
			{
				return f_startPosition;
			}
			return f_startPosition + (now - f_startClock) * f_pitch;
		}

		/// <summary>
		/// The clip ends when it does not loop and its time has reached its length.
		/// </summary>
		private void Refresh()
		{
			if (f_isPlaying && !loop && GetPosition() >= GetLength() - 1e-6)
			{
				Stop();
			}
		}

		/// <summary>
		/// Keeps the position reached so far before the pitch changes.
		/// </summary>
		private void Rebase()
		{
			if (!f_isPlaying || f_isPaused)
			{
				return;
			}
			double now = Time.f_unscaledTime;
			if (now > f_startClock)
			{
				f_startPosition = GetPosition();
				f_startClock = now;
			}
		}
	}
}
