// Stand-in for the Unity engine (UnityEngine): the engine's enums (keys, platforms, force, texture modes).
namespace UnityEngine {
	/// <summary>
	/// Values count up from zero, unlike Unity's fixed KeyCode numbers, so casts and stored numbers
	/// differ.
	/// </summary>
	public enum KeyCode {
		None,
		Backspace, Tab, Return, Escape, Space, Delete,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Home, End,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Equals, Minus,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Mouse0, Mouse1, Mouse2,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public enum RuntimePlatform {
		WindowsEditor, WindowsPlayer, OSXPlayer, LinuxPlayer,
		Android, IPhonePlayer, PS3, PS4, PSM, PSP2, XBOX360, XboxOne
	}

	public enum ForceMode2D { Force, Impulse }

	public enum FilterMode { Point, Bilinear, Trilinear }

	public enum TextureWrapMode { Repeat, Clamp }

	public enum TextureFormat { ARGB32, RGBA32 }
}
