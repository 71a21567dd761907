// Stand-in for DOTween (DG.Tweening): the Transform shortcuts (move, rotate, scale, shake).
using UnityEngine;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			return new Tweener(target, duration, () => {
				Vector3 start = target.position;
				return p => target.position = Snap(start + (endValue - start) * p, snapping);
			});
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) {
			return new Tweener(target, duration, () => {
				float start = target.position.y;
				return p => {
					Vector3 position = target.position;
					position.y = start + (endValue - start) * p;
					target.position = Snap(position, snapping);
				};
			});
		}

		/// <summary>
		/// Turns each axis the short way round to the given euler angles.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) {
			return new Tweener(target, duration, () => {
				Vector3 start = target.eulerAngles;
				Vector3 change = new Vector3(
					Mathf.DeltaAngle(start.x, endValue.x),
					Mathf.DeltaAngle(start.y, endValue.y),
					Mathf.DeltaAngle(start.z, endValue.z));
				return p => target.eulerAngles = start + change * p;
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			return new Tweener(target, duration, () => {
				Vector3 start = target.localScale;
				return p => target.localScale = start + (endValue - start) * p;
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration) {
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>
		/// Shakes the position round where it was at the start, on a fixed path: the offset turns
		/// round vibrato times a second, a further randomness degrees each turn, and shrinks from
		/// strength to nothing, so the shake ends at the start position. Linear unless an ease is set.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness) {
			Tweener tween = new Tweener(target, duration, () => {
				Vector3 start = target.position;
				return p => {
					float turns = p * duration * vibrato;
					float angle = (turns * 360f + Mathf.Floor(turns) * randomness) * Mathf.Deg2Rad;
					float size = strength * (1f - p);
					target.position = start + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * size;
				};
			});
			tween.ease = Ease.Linear;
			return tween;
		}

		static Vector3 Snap(Vector3 v, bool snapping) {
			if (!snapping) {
				return v;
			}
			return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
		}
	}
}
