// Stand-in for UnityEngine.Time: stand-in time, a fixed step of 1/Application.targetFrameRate a frame (EngineLoop advances it); nothing waits for real time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double f_time = 0.0;
		internal static double f_unscaledTime = 0.0;
		private static int f_frameCount = 0;
		private static float f_timeScale = 1.0f;
		private static float f_fixedDeltaTime = 0.0f;

		/// <summary>
		/// Scaled seconds a frame (the step times timeScale).
		/// </summary>
		public static float deltaTime
		{
			get { return (float)(GetStep() * f_timeScale); }
		}

		public static float unscaledDeltaTime
		{
			get { return (float)GetStep(); }
		}

		/// <summary>
		/// Scaled seconds since the start, at the start of this frame.
		/// </summary>
		public static float time
		{
			get { return (float)f_time; }
		}

		/// <summary>
		/// Unscaled stand-in seconds since the start (not real time).
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return (float)f_unscaledTime; }
		}

		public static int frameCount
		{
			get { return f_frameCount; }
		}

		public static float timeScale
		{
			get { return f_timeScale; }
			set { f_timeScale = value < 0.0f ? 0.0f : value; }
		}

		/// <summary>
		/// FixedUpdate runs once a frame, so this is the frame step unless the game sets it.
		/// </summary>
		public static float fixedDeltaTime
		{
			get { return f_fixedDeltaTime > 0.0f ? f_fixedDeltaTime : (float)GetStep(); }
			set { f_fixedDeltaTime = value; }
		}

		internal static double GetStep()
		{
			int frameRate = Application.targetFrameRate;
			if (frameRate <= 0)
			{
				frameRate = 60;
			}
			return 1.0 / frameRate;
		}

		internal static void Advance()
		{
			double step = GetStep();
			f_unscaledTime += step;
			f_time += step * f_timeScale;
			f_frameCount++;
		}

		internal static void ResetTime()
		{
			f_time = 0.0;
			f_unscaledTime = 0.0;
			f_frameCount = 0;
			f_timeScale = 1.0f;
			f_fixedDeltaTime = 0.0f;
		}
	}
}
