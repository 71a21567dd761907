// Stand-in for DOTween (DG.Tweening): DOTween.To, the generic tweens of a value through a getter and a setter.
namespace DG.Tweening {
	public static class DOTween {
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return new Tweener(null, duration, () => {
				float start = getter();
				return p => setter(start + (endValue - start) * p);
			});
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) {
			return new Tweener(null, duration, () => {
				int start = getter();
				return p => setter((int)System.Math.Round(start + (endValue - start) * (double)p));
			});
		}

		/// <summary>
		/// Tweens a value that lives nowhere but in the setter's calls, from startValue to endValue.
		/// </summary>
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) {
			return new Tweener(null, duration, () => p => setter(startValue + (endValue - startValue) * p));
		}
	}
}
