// Stand-in for InControl: a profile's mapping of a source onto a device control, its source, and the value ranges.
using System;

namespace InControl
{
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
		bool GetState(InputDevice inputDevice);
	}

	public struct InputRange
	{
		public static readonly InputRange MinusOneToOne = new InputRange(-1f, 1f);
		public static readonly InputRange ZeroToPositiveInfinity = new InputRange(0f, float.PositiveInfinity);
		public static readonly InputRange ZeroToNegativeInfinity = new InputRange(0f, float.NegativeInfinity);

		readonly float value0;
		readonly float value1;

		public InputRange(float value0, float value1)
		{
			this.value0 = value0;
			this.value1 = value1;
		}

		/// <summary>
		/// The value cut to the range: a value past either end gives that end.
		/// </summary>
		internal float Clamp(float value)
		{
			return Math.Min(Math.Max(value, Math.Min(value0, value1)), Math.Max(value0, value1));
		}
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlSource Source;
		public InputControlType Target;
		/// <summary>
		/// The part of the source's values that is used (the rest is cut off).
		/// </summary>
		public InputRange SourceRange = InputRange.MinusOneToOne;
		/// <summary>
		/// Raw values are only scaled: no dead zone, sensitivity or limit to -1..1.
		/// </summary>
		public bool Raw;
		public float Scale = 1f;
		public bool Invert;
	}
}
