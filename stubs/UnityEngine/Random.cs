// Stand-in for the Unity engine (UnityEngine): Random, a seeded generator.
namespace UnityEngine {
	public static class Random {
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		// Setting the seed restarts the sequence deterministically.
		public static int seed {
			get { return s_Seed; }
			set {
				s_Seed = value;
				s_Rng = new System.Random(value);
			}
		}

		// A value in [0, 1).
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// max is exclusive; gives min when the range is empty.
		public static int Range(int min, int max) {
			if (max <= min) {
				return min;
			}
			return s_Rng.Next(min, max);
		}

		public static float RandomRange(float min, float max) {
			return Range(min, max);
		}

		// A point spread evenly through the ball of radius 1.
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) {
						return p;
					}
				}
			}
		}

		internal static void ResetState() {
			seed = 0;
		}
	}
}
