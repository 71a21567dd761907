// Stand-in for InControl: InputDevice, one controller (or the keyboard) with its controls; a subclass supplies the raw values.
using System;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		/// <summary>
		/// The device with no input, active while no device has been used.
		/// </summary>
		public static readonly InputDevice Null = new InputDevice("None");

		static readonly InputControlType[] buttonTypes = {
			InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
			InputControlType.LeftBumper, InputControlType.RightBumper,
			InputControlType.Start, InputControlType.Back, InputControlType.Select,
			InputControlType.Menu, InputControlType.Options, InputControlType.View
		};

		readonly InputControl[] controls;
		readonly InputControl anyButton;
		readonly TwoAxisInputControl dPad;
		readonly TwoAxisInputControl direction;
		int updatedFrame = -1;

		public string Name { get; protected set; }
		public string Meta { get; protected set; }

		/// <summary>
		/// The frame on which a control last changed its value; -1 if none ever did.
		/// </summary>
		internal int LastChangeFrame { get; private set; }

		public InputDevice(string name)
		{
			Name = name;
			Meta = "";
			LastChangeFrame = -1;
			var types = (InputControlType[])Enum.GetValues(typeof(InputControlType));
			controls = new InputControl[types.Length];
			foreach (var type in types) controls[(int)type] = new InputControl(this, type.ToString());
			anyButton = new InputControl(this, "AnyButton");
			dPad = new TwoAxisInputControl(this);
			direction = new TwoAxisInputControl(this);
		}

		public InputControl GetControl(InputControlType inputControlType)
		{
			return controls[(int)inputControlType];
		}

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
		public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }
		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
		public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
		public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }

		/// <summary>
		/// Pressed while any action, bumper or menu button is held.
		/// </summary>
		public InputControl AnyButton { get { return anyButton; } }

		/// <summary>
		/// The d-pad as two axes: right minus left, up minus down.
		/// </summary>
		public TwoAxisInputControl DPad { get { return dPad; } }

		/// <summary>
		/// The left stick or the d-pad, whichever is pushed further on each axis.
		/// </summary>
		public TwoAxisInputControl Direction { get { return direction; } }

		/// <summary>
		/// Reads the device for the current frame, once: the first read of any control in a frame
		/// does it, so the game's Update sees this frame's input, and WasPressed compares with the
		/// frame before.
		/// </summary>
		internal void UpdateForFrame()
		{
			var frame = Time.frameCount;
			if (updatedFrame == frame) return;
			updatedFrame = frame;

			var values = new float[controls.Length];
			ReadValues(values);
			var changed = false;
			for (int i = 0; i < controls.Length; i++) {
				if (controls[i].UpdateWithValue(values[i])) changed = true;
			}

			var anyPressed = false;
			foreach (var type in buttonTypes) {
				if (GetControl(type).RawState) anyPressed = true;
			}
			anyButton.UpdateWithValue(anyPressed ? 1f : 0f);

			var dx = GetControl(InputControlType.DPadRight).RawValue - GetControl(InputControlType.DPadLeft).RawValue;
			var dy = GetControl(InputControlType.DPadUp).RawValue - GetControl(InputControlType.DPadDown).RawValue;
			dPad.UpdateWithAxes(dx, dy);
			direction.UpdateWithAxes(Further(LeftStickX.RawValue, dx), Further(LeftStickY.RawValue, dy));

			if (changed) LastChangeFrame = frame;
		}

		/// <summary>
		/// Fills this frame's raw value of each control, indexed by InputControlType. A device with
		/// no source of its own leaves every control at 0.
		/// </summary>
		protected virtual void ReadValues(float[] values)
		{
		}

		static float Further(float a, float b)
		{
			return Mathf.Abs(a) >= Mathf.Abs(b) ? a : b;
		}
	}
}
