// Stand-in for UnityEngine.AnimationCurve: keys in time order, evaluated by Hermite curves between them (flat before the first and after the last).
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		private Keyframe[] f_keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			f_keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(f_keys, CompareTime);
		}

		private static int CompareTime(Keyframe a, Keyframe b)
		{
			return a.time.CompareTo(b.time);
		}

		public float Evaluate(float time)
		{
			if (f_keys.Length == 0)
			{
				return 0.0f;
			}
			// Times outside the keys always give the end key's value here; Unity does this only
			// under its default wrap mode, and can also loop or ping-pong.
			if (time <= f_keys[0].time)
			{
				return f_keys[0].value;
			}
			int last = f_keys.Length - 1;
			if (time >= f_keys[last].time)
			{
				return f_keys[last].value;
			}
			int index = 0;
			while (index < last - 1 && time >= f_keys[index + 1].time)
			{
				index++;
			}
			Keyframe from = f_keys[index];
			Keyframe to = f_keys[index + 1];
			float span = to.time - from.time;
			if (span <= 0.0f)
			{
				return to.value;
			}
			// (ja) 接線が無限大なら段（次のキーまで値を保つ）
			if (float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent))
			{
				return from.value;
			}
			float t = (time - from.time) / span;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2.0f * t3 - 3.0f * t2 + 1.0f;
			float h10 = t3 - 2.0f * t2 + t;
			float h01 = -2.0f * t3 + 3.0f * t2;
			float h11 = t3 - t2;
			return h00 * from.value + h10 * span * from.outTangent + h01 * to.value + h11 * span * to.inTangent;
		}
	}
}
