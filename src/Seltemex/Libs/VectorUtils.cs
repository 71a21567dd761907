/*
 * Transform helpers that change one component of position, scale or Euler rotation by copying the
 * vector, editing it and assigning it back. They also round a vector's x and y to a fixed step.
 */
using UnityEngine;

namespace Seltemex.Libs {
	public static class VectorUtils {
		public static void SetX(float value, Transform transform) {
			var vec = transform.position;
			vec.x = value;
			transform.position = vec;
		}

		public static void SetY(float value, Transform transform) {
			var vec = transform.position;
			vec.y = value;
			transform.position = vec;
		}

		public static void SetScaleX(float value, Transform transform) {
			var vec = transform.localScale;
			vec.x = value;
			transform.localScale = vec;
		}

		public static void SetScaleY(float value, Transform transform) {
			var vec = transform.localScale;
			vec.y = value;
			transform.localScale = vec;
		}

		/// <summary>
		/// This also forces z scale to 1, so calling it twice restores x but not an earlier z.
		/// </summary>
		public static void FlipScaleX(this Transform transform) {
			var vec = transform.localScale;
			vec.z = 1;
			vec.x *= -1;
			transform.localScale = vec;
		}

		public static void SetRotationZ(float value, Transform transform) {
			var vec = transform.eulerAngles;
			vec.z = value;
			transform.eulerAngles = vec;
		}

		/// <summary>
		/// With the default precision of 100, (1.234, 5.678, z) becomes (1.23, 5.68, z); z is never
		/// rounded.
		/// </summary>
		public static Vector3 SnapXY(this Vector3 vec, float precision = 100) {
			vec = new Vector3(Mathf.Round(vec.x * precision) / precision, Mathf.Round(vec.y * precision) / precision, vec.z);
			return vec;
		}
	}
}
