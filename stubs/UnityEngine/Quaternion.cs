// Stand-in for the Unity engine (UnityEngine): the Quaternion rotation type.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Rotation of `angle` degrees about `axis`.
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f) {
				return identity;
			}
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Degrees; applied about z first, then x, then y (the engine's order).
		public static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) {
			return Euler(euler.x, euler.y, euler.z);
		}

		// Euler angles in degrees, each in [0, 360), such that Euler(eulerAngles) gives this rotation.
		public Vector3 eulerAngles {
			get {
				float m02 = 2f * (x * z + w * y);
				float m10 = 2f * (x * y + w * z);
				float m11 = 1f - 2f * (x * x + z * z);
				float m12 = 2f * (y * z - w * x);
				float m22 = 1f - 2f * (x * x + y * y);
				double sx = Math.Max(-1.0, Math.Min(1.0, -m12));
				double ex = Math.Asin(sx);
				double ey, ez;
				if (Math.Abs(sx) < 0.99999) {
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				} else {
					float m00 = 1f - 2f * (y * y + z * z);
					float m20 = 2f * (x * z - w * y);
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(To360(ex), To360(ey), To360(ez));
			}
		}

		static float To360(double radians) {
			float deg = (float)(radians * (180.0 / Math.PI));
			deg = deg % 360f;
			if (deg < 0f) {
				deg += 360f;
			}
			if (deg >= 360f || deg == 0f) {
				return 0f;
			}
			return deg;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// Rotates the point by this rotation.
		public static Vector3 operator *(Quaternion q, Vector3 p) {
			// v' = p + 2w(u x p) + 2u x (u x p), u = (x, y, z)
			float tx = 2f * (q.y * p.z - q.z * p.y);
			float ty = 2f * (q.z * p.x - q.x * p.z);
			float tz = 2f * (q.x * p.y - q.y * p.x);
			return new Vector3(
				p.x + q.w * tx + (q.y * tz - q.z * ty),
				p.y + q.w * ty + (q.z * tx - q.x * tz),
				p.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
