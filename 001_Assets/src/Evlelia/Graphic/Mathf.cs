/*
 * Supplies easing curves and math helpers. Inside Evlelia this Mathf hides UnityEngine.Mathf, so
 * most members simply forward to it. Interpolate turns a progress rate into an eased rate. The
 * trig functions take degrees, unlike Unity's.
 */
namespace Evlelia
{
	///<summary>
	///(ja)数学：補間の種類と計算（名前空間 Evlelia の中では UnityEngine.Mathf の代わりになるので、その関数も中継する）
	///</summary>
	public static class Mathf
	{
		///<summary>(ja)補間方法</summary>
		public enum InterpolationMode
		{
			Linear,			// (ja)等速
			Add,			// (ja)加速
			Sub,			// (ja)減速
			InCubic,		// (ja)3次で加速
			OutCubic,		// (ja)3次で減速
			InQuart,		// (ja)4次で加速
			OutQuart,		// (ja)4次で減速
			InOutQuart,		// (ja)4次で加速して減速
			OutQuint,		// (ja)5次で減速
			OutSine,		// (ja)サインで減速
		}

		///<summary>(ja)補間の繰り返し方</summary>
		public enum InterpolationLoopType
		{
			None,			// (ja)繰り返さない
		}

		public const float PI = UnityEngine.Mathf.PI;
		public const float Infinity = UnityEngine.Mathf.Infinity;
		public const float Deg2Rad = UnityEngine.Mathf.Deg2Rad;
		public const float Rad2Deg = UnityEngine.Mathf.Rad2Deg;

		///<summary>
		///(ja)補間の進み具合（0～1）を補間方法で変換する
		///</summary>
		public static float Interpolate(InterpolationMode mode, float rate)
		{
			// The rate is clamped first, so every curve gets t in 0..1, and each one gives 0 at
			// t=0 and 1 at t=1.
			float t = Clamp(rate, 0.0f, 1.0f);
			float u;
			switch (mode)
			{
			case InterpolationMode.Add:
				return t * t;
			case InterpolationMode.Sub:
				// This is an ease-out quadratic; t=0.5 gives -0.5*(-1.5)=0.75.
				return -t * (t - 2.0f);
			case InterpolationMode.InCubic:
				return t * t * t;
			case InterpolationMode.OutCubic:
				u = t - 1.0f;
				return u * u * u + 1.0f;
			case InterpolationMode.InQuart:
				return t * t * t * t;
			case InterpolationMode.OutQuart:
				u = t - 1.0f;
				return 1.0f - u * u * u * u;
			case InterpolationMode.InOutQuart:
				// Time is doubled so the first half eases in and the second half eases out; t=0.25
				// gives u=0.5 and 0.5*0.0625=0.03125, while t=0.75 gives u=1.5, then -0.5, and
				// -0.5*(0.0625-2)=0.96875.
				u = t * 2.0f;
				if (u < 1.0f)
				{
					return 0.5f * u * u * u * u;
				}
				u -= 2.0f;
				return -0.5f * (u * u * u * u - 2.0f);
			case InterpolationMode.OutQuint:
				u = t - 1.0f;
				return u * u * u * u * u + 1.0f;
			case InterpolationMode.OutSine:
				// Sin here takes degrees, so t maps to 0..90 degrees and the curve rises from 0 to
				// 1.
				return Sin(t * 90.0f);
			}
			// Linear and any mode not listed fall through to the clamped rate.
			return t;
		}

		///<summary>
		///(ja)整数の桁数（0 は 1 桁）
		///</summary>
		public static int GetDigitNumber(long value)
		{
			// Counts by dividing by ten until the rest is under ten; -1234 gives 4 and 0 gives 1.
			int digits = 1;
			long rest = (value < 0) ? -value : value;
			while (rest >= 10)
			{
				rest /= 10;
				digits++;
			}
			return digits;
		}

		public static long Clamp(long value, long min, long max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		public static float Clamp(float value, float min, float max)
		{
			return UnityEngine.Mathf.Clamp(value, min, max);
		}

		public static int Clamp(int value, int min, int max)
		{
			return UnityEngine.Mathf.Clamp(value, min, max);
		}

		public static float Abs(float f)
		{
			return UnityEngine.Mathf.Abs(f);
		}

		public static int Abs(int value)
		{
			return UnityEngine.Mathf.Abs(value);
		}

		///<summary>(ja)三角関数は度で受け取る（呼び出し側は角度を度で渡している。逆関数 Atan, Atan2 はラジアンを返す）</summary>
		public static float Sin(float f)
		{
			// Degrees are turned into radians before the Unity call, so Sin(30) gives 0.5.
			return UnityEngine.Mathf.Sin(f * Deg2Rad);
		}

		public static float Cos(float f)
		{
			return UnityEngine.Mathf.Cos(f * Deg2Rad);
		}

		public static float Tan(float f)
		{
			return UnityEngine.Mathf.Tan(f * Deg2Rad);
		}

		public static float Atan(float f)
		{
			return UnityEngine.Mathf.Atan(f);
		}

		public static float Atan2(float y, float x)
		{
			return UnityEngine.Mathf.Atan2(y, x);
		}

		public static float Sqrt(float f)
		{
			return UnityEngine.Mathf.Sqrt(f);
		}

		public static float Pow(float f, float p)
		{
			return UnityEngine.Mathf.Pow(f, p);
		}

		public static float Floor(float f)
		{
			return UnityEngine.Mathf.Floor(f);
		}

		public static int FloorToInt(float f)
		{
			return UnityEngine.Mathf.FloorToInt(f);
		}

		public static float Lerp(float a, float b, float t)
		{
			return UnityEngine.Mathf.Lerp(a, b, t);
		}
	}
}
