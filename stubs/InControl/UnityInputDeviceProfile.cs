// Stand-in for InControl: UnityInputDeviceProfile and CustomInputDeviceProfile, which describe how a device reads the engine's Input.
using UnityEngine;

namespace InControl
{
	public class UnityInputDeviceProfile
	{
		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public string[] SupportedPlatforms { get; protected set; }
		public InputControlMapping[] ButtonMappings { get; protected set; }
		public InputControlMapping[] AnalogMappings { get; protected set; }
		public float Sensitivity { get; protected set; }
		public float LowerDeadZone { get; protected set; }
		public float UpperDeadZone { get; protected set; }

		public UnityInputDeviceProfile()
		{
			Name = "";
			Meta = "";
			SupportedPlatforms = new string[0];
			ButtonMappings = new InputControlMapping[0];
			AnalogMappings = new InputControlMapping[0];
			Sensitivity = 1f;
			LowerDeadZone = 0.2f;
			UpperDeadZone = 0.9f;
		}

		/// <summary>
		/// A button mapping's value: 1 while its source is on (off when inverted), else 0.
		/// </summary>
		internal float MapButton(InputControlMapping mapping, InputDevice device)
		{
			return mapping.Source.GetState(device) != mapping.Invert ? 1f : 0f;
		}

		/// <summary>
		/// An analog mapping's value: the source value cut to the source range and scaled; unless
		/// raw, then passed through the dead zone (below the lower bound 0, above the upper 1,
		/// linear between), times the sensitivity, limited to -1..1; inverted if asked.
		/// </summary>
		internal float MapAnalog(InputControlMapping mapping, InputDevice device)
		{
			var value = mapping.SourceRange.Clamp(mapping.Source.GetValue(device)) * mapping.Scale;
			if (!mapping.Raw) {
				var size = Mathf.Abs(value);
				var sign = value < 0 ? -1f : 1f;
				if (size <= LowerDeadZone) {
					size = 0f;
				} else if (UpperDeadZone > LowerDeadZone) {
					size = Mathf.Min(1f, (size - LowerDeadZone) / (UpperDeadZone - LowerDeadZone));
				}
				value = Mathf.Clamp(sign * size * Sensitivity, -1f, 1f);
			}
			return mapping.Invert ? -value : value;
		}
	}

	public class CustomInputDeviceProfile : UnityInputDeviceProfile
	{
		/// <summary>
		/// The right mouse button (engine button 1).
		/// </summary>
		protected static InputControlSource MouseButton1 = new MouseButtonSource(1);
		/// <summary>
		/// The middle mouse button (engine button 2).
		/// </summary>
		protected static InputControlSource MouseButton2 = new MouseButtonSource(2);
		protected static InputControlSource MouseXAxis = new MouseXAxisSource();

		/// <summary>
		/// On while any of the keys is held.
		/// </summary>
		protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodeList)
		{
			return new KeyCodeSource(keyCodeList);
		}

		class KeyCodeSource : InputControlSource
		{
			readonly KeyCode[] keyCodes;

			public KeyCodeSource(KeyCode[] keyCodes)
			{
				this.keyCodes = keyCodes;
			}

			public float GetValue(InputDevice inputDevice)
			{
				return GetState(inputDevice) ? 1f : 0f;
			}

			public bool GetState(InputDevice inputDevice)
			{
				foreach (var key in keyCodes) {
					if (Input.GetKey(key)) return true;
				}
				return false;
			}
		}

		class MouseButtonSource : InputControlSource
		{
			readonly int button;

			public MouseButtonSource(int button)
			{
				this.button = button;
			}

			public float GetValue(InputDevice inputDevice)
			{
				return GetState(inputDevice) ? 1f : 0f;
			}

			public bool GetState(InputDevice inputDevice)
			{
				return Input.GetMouseButton(button);
			}
		}

		/// <summary>
		/// The mouse's sideways motion this frame: the host never moves the pointer, so it is 0.
		/// </summary>
		class MouseXAxisSource : InputControlSource
		{
			public float GetValue(InputDevice inputDevice)
			{
				return 0f;
			}

			public bool GetState(InputDevice inputDevice)
			{
				return false;
			}
		}
	}
}
