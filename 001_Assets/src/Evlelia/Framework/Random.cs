using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)乱数
	///</summary>
	public class Random
	{
		///<summary>
		///(ja)min 以上 max 未満の整数
		///</summary>
		public static int NextInt(int max, int min)
		{
			return UnityEngine.Random.Range(min, max);
		}

		///<summary>
		///(ja)min 以上 max 未満の実数
		///</summary>
		public static float NextFloat(float max, float min)
		{
			return min + (max - min) * UnityEngine.Random.value;
		}

		public static int Range(int min, int max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		public static float Range(float min, float max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		public static Vector3 insideUnitSphere
		{
			get { return UnityEngine.Random.insideUnitSphere; }
		}
	}
}
