// Stand-in for InControl: the controls of a device (one-axis, button, two-axis), read lazily once a frame from the device.
using UnityEngine;

namespace InControl
{
	public class OneAxisInputControl
	{
		readonly InputDevice device;
		float value;
		bool state;
		bool lastState;

		internal OneAxisInputControl(InputDevice device)
		{
			this.device = device;
		}

		public float Value
		{
			get { device.UpdateForFrame(); return value; }
		}

		public bool IsPressed
		{
			get { device.UpdateForFrame(); return state; }
		}

		/// <summary>
		/// True on the one frame on which the control went down.
		/// </summary>
		public bool WasPressed
		{
			get { device.UpdateForFrame(); return state && !lastState; }
		}

		internal float RawValue
		{
			get { return value; }
		}

		internal bool RawState
		{
			get { return state; }
		}

		/// <summary>
		/// Takes this frame's value (any non-zero value is pressed); true if it changed.
		/// </summary>
		internal bool UpdateWithValue(float newValue)
		{
			var changed = newValue != value;
			lastState = state;
			value = newValue;
			state = newValue != 0f;
			return changed;
		}
	}

	public class InputControl : OneAxisInputControl
	{
		public string Handle { get; internal set; }

		internal InputControl(InputDevice device, string handle) : base(device)
		{
			Handle = handle;
		}

		public static implicit operator float(InputControl control)
		{
			return control.Value;
		}
	}

	public class TwoAxisInputControl
	{
		readonly InputDevice device;
		float x, y;

		public OneAxisInputControl Up { get; private set; }
		public OneAxisInputControl Down { get; private set; }
		public OneAxisInputControl Left { get; private set; }
		public OneAxisInputControl Right { get; private set; }

		internal TwoAxisInputControl(InputDevice device)
		{
			this.device = device;
			Up = new OneAxisInputControl(device);
			Down = new OneAxisInputControl(device);
			Left = new OneAxisInputControl(device);
			Right = new OneAxisInputControl(device);
		}

		public float X
		{
			get { device.UpdateForFrame(); return x; }
		}

		public float Y
		{
			get { device.UpdateForFrame(); return y; }
		}

		internal void UpdateWithAxes(float newX, float newY)
		{
			x = newX;
			y = newY;
			Up.UpdateWithValue(Mathf.Max(0f, y));
			Down.UpdateWithValue(Mathf.Max(0f, -y));
			Left.UpdateWithValue(Mathf.Max(0f, -x));
			Right.UpdateWithValue(Mathf.Max(0f, x));
		}
	}
}
