// Stand-in for UnityEngine.Quaternion: a rotation; Euler angles in Unity's order (Z, then X, then Y), in degrees.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Quaternion also has Slerp, Lerp, LookRotation, FromToRotation, Angle, Dot and
	/// normalized; this stub has none of them.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 normal = axis.normalized;
			if (normal.sqrMagnitude == 0.0f)
			{
				return identity;
			}
			double half = angle * Math.PI / 360.0;
			float sin = (float)Math.Sin(half);
			return new Quaternion(normal.x * sin, normal.y * sin, normal.z * sin, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>
		/// The angles (each 0 … 360) that Euler turns back into this rotation.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				double r12 = 2.0 * (q.y * q.z - q.x * q.w);
				double angleX;
				double angleY;
				double angleZ;
				if (Math.Abs(r12) < 0.9999995)
				{
					angleX = Math.Asin(-r12);
					angleY = Math.Atan2(2.0 * (q.x * q.z + q.y * q.w), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
					angleZ = Math.Atan2(2.0 * (q.x * q.y + q.z * q.w), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
				}
				else
				{
					// (ja) ジンバルロック：Z を 0 として Y にまとめる
					angleX = r12 < 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
					angleY = Math.Atan2(-2.0 * (q.x * q.z - q.y * q.w), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
					angleZ = 0.0;
				}
				return new Vector3(ToDegrees360(angleX), ToDegrees360(angleY), ToDegrees360(angleZ));
			}
			set { this = Euler(value); }
		}

		private static float ToDegrees360(double radians)
		{
			double degrees = radians * 180.0 / Math.PI;
			degrees %= 360.0;
			if (degrees < 0.0)
			{
				degrees += 360.0;
			}
			if (degrees >= 359.9999)
			{
				degrees = 0.0;
			}
			return (float)degrees;
		}

		private static Quaternion Normalize(Quaternion q)
		{
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (length < 1e-12f)
			{
				return identity;
			}
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float lengthSquared = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
			if (lengthSquared < 1e-20f)
			{
				return identity;
			}
			return new Quaternion(-rotation.x / lengthSquared, -rotation.y / lengthSquared, -rotation.z / lengthSquared, rotation.w / lengthSquared);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2.0f;
			float y2 = rotation.y * 2.0f;
			float z2 = rotation.z * 2.0f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			return new Vector3(
				(1.0f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1.0f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1.0f - (xx + yy)) * point.z);
		}

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ", " + w.ToString("F1") + ")";
		}
	}
}
