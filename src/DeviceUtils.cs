/*
 * Detects the kind of device and estimates its pixel density and physical screen size in inches,
 * keeping the results in static fields that the properties read. Init's order matters: the density
 * fallback depends on the device type, and the size step divides pixels by the density. The
 * override methods substitute a device, diagonal or density and then recompute whatever depends on
 * them.
 */
using UnityEngine;

public class DeviceUtils {
	private static DeviceType? deviceOverride;
	private static float dpiOverride;
	private static float sizeOverride = 0;

	private static float dpi;

	public static DeviceType currentDevice;
	public static DeviceType currentSubDevice;
	public static bool IsOnShield { get { return currentSubDevice == DeviceType.Shield; } }
	public static bool IsiOS { get { return currentDevice == DeviceType.iOS; } }
	public static bool IsAndroid { get { return currentDevice == DeviceType.Android; } }
	public static bool IsConsole { get { return currentDevice == DeviceType.Console; } }
	public static float PhysicalSize { get; private set; }
	public static float PhysicalWidth { get; private set; }
	public static float PhysicalHeight { get; private set; }
	public static float Dpi { get { return dpi; } }
	/// <summary>
	/// The minimum touch size in pixels grows with the diagonal: a 4-inch phone at 320 dpi gives
	/// 320 × 0.35 = 112, and a 10-inch tablet at 264 dpi gives 264 × 0.55 = 145.2.
	/// </summary>
	public static float HitSize { get {
			if (PhysicalSize < 5) {
				return Dpi * .35f;
			} else if (PhysicalSize < 7.5) {
				return Dpi * .45f;
			}
			return Dpi * .55f;
		} }
	public static void Init() {
		CheckType();
		CheckDpi();
		CheckSize();
	}

	/// <summary>
	/// A positive override wins. Otherwise desktops and consoles use a flat 72, and mobile readings
	/// are clamped to 160–1000, so a Screen.dpi of 0 (density unknown) becomes 160.
	/// </summary>
	private static void CheckDpi() {
		if (dpiOverride > 0) {
			dpi = dpiOverride;
		} else {
			dpi = 72;
			if (IsAndroid || IsiOS) {
				dpi = Mathf.Clamp(Screen.dpi, 160, 1000);
			}
		}
	}

	/// <summary>
	/// For example, 1920×1080 at 441 dpi gives about 4.35 by 2.45 inches and a diagonal just under
	/// 5. The size override replaces only the diagonal, and only in the editor.
	/// </summary>
	public static void CheckSize() {
		PhysicalWidth = Screen.width / dpi;
		PhysicalHeight = Screen.height / dpi;
		if (Application.isEditor && sizeOverride != 0) {
			PhysicalSize = sizeOverride;
		} else {
			PhysicalSize = Mathf.Sqrt((PhysicalWidth * PhysicalWidth) + (PhysicalHeight * PhysicalHeight));
		}
		Seltemex.Libs.Logger.Log("[DeviceUtils] Physical Size: " + PhysicalSize + "'', width=" + Screen.width + "height=" + Screen.height + ",dpi=" + dpi, null, null);
		Seltemex.Libs.Logger.Log("[DeviceUtils] PhysicalWidth: " + PhysicalWidth + "'', PhysicalHeight=" + PhysicalHeight, null, null);
	}

	/// <summary>
	/// In the editor, an override returns early and skips the Shield check. Otherwise any platform
	/// not listed stays Desktop. The model-name match is case-sensitive.
	/// </summary>
	public static void CheckType() {
		if (Application.isEditor) {
			if (deviceOverride != null) {
				currentDevice = deviceOverride.GetValueOrDefault();
				return;
			}
		}
		currentDevice = DeviceType.Desktop;
		//ANDROID
		if (Application.platform == RuntimePlatform.Android) {
			currentDevice = DeviceType.Android;
		}
		//IPHONE
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			currentDevice = DeviceType.iOS;
		}
		//CONSOLE
		else if ((Application.platform == RuntimePlatform.PS4 || Application.platform == RuntimePlatform.PS3 || Application.platform == RuntimePlatform.PSM || Application.platform == RuntimePlatform.PSP2 || Application.platform == RuntimePlatform.XBOX360 || Application.platform == RuntimePlatform.XboxOne)) {
			currentDevice = DeviceType.Console;
		}

		if (SystemInfo.deviceModel.IndexOf("SHIELD") != -1) {
			currentSubDevice = DeviceType.Shield;
		}
	}

	/// <summary>
	/// Omitting size or dpi resets that override to 0, meaning none, before the values are
	/// recomputed.
	/// </summary>
	public static void OverrideDevice(DeviceType type, float size = 0, int dpi = 0) {
		deviceOverride = type;
		CheckType();
		OverrideSize(size, dpi);
	}

	public static void OverrideSize(float size = 0, int dpi = 0) {
		sizeOverride = size;
		dpiOverride = dpi;
		CheckDpi();
		CheckSize();
	}
}
