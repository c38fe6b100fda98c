// Stand-in for UnityEngine.Random: random numbers from a seed that is the same at every start (EngineLoop.Reset sets it again), so runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		internal const int DEFAULT_SEED = 12345;

		private static int f_seed = DEFAULT_SEED;
		private static System.Random f_random = new System.Random(DEFAULT_SEED);

		public static int seed
		{
			get { return f_seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			f_seed = seed;
			f_random = new System.Random(seed);
		}

		/// <summary>
		/// 0 … 1, both included.
		/// </summary>
		public static float value
		{
			get { return (float)(f_random.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>
		/// min … max, max excluded (min when max is not above min).
		/// </summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return f_random.Next(min, max);
		}

		/// <summary>
		/// min … max, both included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = new Vector3(Range(-1.0f, 1.0f), Range(-1.0f, 1.0f), Range(-1.0f, 1.0f));
					if (point.sqrMagnitude <= 1.0f)
					{
						return point;
					}
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 point = new Vector2(Range(-1.0f, 1.0f), Range(-1.0f, 1.0f));
					if (point.sqrMagnitude <= 1.0f)
					{
						return point;
					}
				}
			}
		}
	}
}
