// Stand-in for InControl: InputControlType, the named controls of a device.
namespace InControl
{
	public enum InputControlType
	{
		Action1,
		Action2,
		Action3,
		Action4,
		LeftBumper,
		RightBumper,
		Start,
		Back,
		Select,
		Menu,
		Options,
		View,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftStickX,
		LeftStickY,
		RightStickLeft,
		RightStickRight,
		TiltX
	}
}
