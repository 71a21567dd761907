// Stand-in for DOTween (DG.Tweening): tweens, their delegates, eases and loop types, and the frame loop that runs them in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease {
		Linear,
		InQuad,
		OutQuad,
		OutCubic,
		InOutQuart,
		InBack,
		OutBack,
		OutBounce
	}

	public enum LoopType {
		Restart,
		Yoyo,
		Incremental
	}

	public abstract class Tween {
		internal float duration;
		internal float delayLeft;
		// -1 loops forever.
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal bool paused;
		internal bool killed;
		bool started;
		// Time played since the delay ended.
		float elapsed;

		internal Tween(float duration) {
			this.duration = duration;
			TweenRunner.Add(this);
		}

		// Takes the start values, when the delay is over.
		internal abstract void Startup();

		// Sets the target for a position along the tween: 0 is the start, 1 the end (eases may
		// overshoot; incremental loops go past 1).
		internal abstract void Apply(float position);

		internal abstract bool TargetDestroyed { get; }

		internal void Step(float deltaTime) {
			if (killed || paused) {
				return;
			}
			if (TargetDestroyed) {
				killed = true;
				return;
			}
			if (delayLeft > 0f) {
				delayLeft -= deltaTime;
				if (delayLeft > 0f) {
					return;
				}
				deltaTime = -delayLeft;
				delayLeft = 0f;
			}
			if (!started) {
				started = true;
				Startup();
			}
			elapsed += deltaTime;
			if (loops > 0 && (duration <= 0f || elapsed >= duration * loops)) {
				Goto(loops - 1, 1f);
				Invoke(onUpdate);
				Finish();
				return;
			}
			int loop = duration > 0f ? (int)(elapsed / duration) : 0;
			float progress = duration > 0f ? (elapsed - loop * duration) / duration : 1f;
			Goto(loop, progress);
			Invoke(onUpdate);
		}

		// With complete, the target jumps to the end of the tween and OnComplete runs.
		internal void KillTween(bool complete) {
			if (killed) {
				return;
			}
			if (complete) {
				if (!started) {
					started = true;
					Startup();
				}
				int loop = loops > 0 ? loops - 1 : (duration > 0f ? (int)(elapsed / duration) : 0);
				Goto(loop, 1f);
				Finish();
			}
			killed = true;
		}

		void Goto(int loop, float progress) {
			bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
			float position = Eases.Evaluate(ease, backwards ? 1f - progress : progress);
			if (loopType == LoopType.Incremental) {
				position += loop;
			}
			Apply(position);
		}

		void Finish() {
			killed = true;
			Invoke(onComplete);
		}

		static void Invoke(TweenCallback callback) {
			if (callback != null) {
				callback();
			}
		}
	}

	/// <summary>
	/// A tween of one value: setup runs when the delay is over, takes the start value and gives
	/// the function that sets the value for a position along the tween.
	/// </summary>
	public class Tweener : Tween {
		readonly UnityEngine.Object target;
		readonly Func<Action<float>> setup;
		Action<float> apply;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup) : base(duration) {
			this.target = target;
			this.setup = setup;
		}

		internal override void Startup() {
			apply = setup();
		}

		internal override void Apply(float position) {
			apply(position);
		}

		// A tween on an object that has been destroyed is killed.
		internal override bool TargetDestroyed {
			get { return !ReferenceEquals(target, null) && target == null; }
		}
	}

	// Runs every live tween once a frame, by the scaled frame time; a reset of the world drops them.
	static class TweenRunner {
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		internal static void Add(Tween tween) {
			if (!hooked) {
				hooked = true;
				EngineHost.FrameUpdate += Step;
				EngineHost.Resetting += tweens.Clear;
			}
			tweens.Add(tween);
		}

		static void Step() {
			float deltaTime = Time.deltaTime;
			// A tween made by a callback during the step starts on the next frame.
			foreach (Tween tween in tweens.ToArray()) {
				tween.Step(deltaTime);
			}
			tweens.RemoveAll(t => t.killed);
		}
	}

	// The standard easing curves, for t from 0 to 1.
	static class Eases {
		const float BackOvershoot = 1.70158f;

		internal static float Evaluate(Ease ease, float t) {
			switch (ease) {
				case Ease.Linear:
					return t;
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return t * (2f - t);
				case Ease.OutCubic:
					return 1f - Cube(1f - t);
				case Ease.InOutQuart:
					return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * Cube(1f - t) * (1f - t);
				case Ease.InBack:
					return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
				case Ease.OutBack:
					float u = t - 1f;
					return 1f + u * u * ((BackOvershoot + 1f) * u + BackOvershoot);
				case Ease.OutBounce:
					return OutBounce(t);
				default:
					return t;
			}
		}

		static float Cube(float x) {
			return x * x * x;
		}

		// Four falling arcs, each lower than the one before.
		static float OutBounce(float t) {
			const float k = 7.5625f;
			if (t < 1f / 2.75f) {
				return k * t * t;
			}
			if (t < 2f / 2.75f) {
				t -= 1.5f / 2.75f;
				return k * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f) {
				t -= 2.25f / 2.75f;
				return k * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		}
	}
}
