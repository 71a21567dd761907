// Stand-in for the Unity engine (UnityEngine): the inspector/editor attributes the scripts carry, and Resolution.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute {
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}

	// The scripts also put it on a field, so fields are allowed here.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute {
		public readonly float height;

		public SpaceAttribute() {
			height = 8f;
		}

		public SpaceAttribute(float height) {
			this.height = height;
		}
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}
}
