/// <summary>
/// The kind of device the game runs on. Shield is a sub-device of Android.
/// </summary>
public enum DeviceType
{
	Desktop,
	Console,
	Android,
	iOS,
	Shield
}
