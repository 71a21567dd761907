// Stand-in for DOTween (DG.Tweening): the settings chained onto a tween (ease, delay, loops, callbacks) and the calls that control it (kill, pause).
namespace DG.Tweening {
	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween {
			t.ease = ease;
			return t;
		}

		/// <summary>
		/// -1 loops forever.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween {
			t.loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			t.loopType = loopType;
			return SetLoops(t, loops);
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delayLeft = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween {
			t.onUpdate = action;
			return t;
		}
	}

	public static class TweenExtensions {
		/// <summary>
		/// With complete, the target jumps to the end first and OnComplete runs.
		/// </summary>
		public static void Kill(this Tween t, bool complete = false) {
			t.KillTween(complete);
		}

		public static T Pause<T>(this T t) where T : Tween {
			t.paused = true;
			return t;
		}
	}
}
