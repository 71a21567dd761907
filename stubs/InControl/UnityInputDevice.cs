// Stand-in for InControl: UnityInputDevice, a device that reads the engine's Input through its profile's mappings.
namespace InControl
{
	public class UnityInputDevice : InputDevice
	{
		public UnityInputDeviceProfile Profile { get; protected set; }

		public UnityInputDevice(UnityInputDeviceProfile profile) : base(profile.Name)
		{
			Profile = profile;
			Meta = profile.Meta;
			foreach (var mapping in profile.ButtonMappings) NameControl(mapping);
			foreach (var mapping in profile.AnalogMappings) NameControl(mapping);
		}

		void NameControl(InputControlMapping mapping)
		{
			if (mapping.Handle != null) GetControl(mapping.Target).Handle = mapping.Handle;
		}

		/// <summary>
		/// Each mapping's value goes to its target control; where several mappings share a target,
		/// the one furthest from 0 wins.
		/// </summary>
		protected override void ReadValues(float[] values)
		{
			foreach (var mapping in Profile.ButtonMappings) {
				Merge(values, mapping.Target, Profile.MapButton(mapping, this));
			}
			foreach (var mapping in Profile.AnalogMappings) {
				Merge(values, mapping.Target, Profile.MapAnalog(mapping, this));
			}
		}

		static void Merge(float[] values, InputControlType target, float value)
		{
			var i = (int)target;
			if (System.Math.Abs(value) > System.Math.Abs(values[i])) values[i] = value;
		}
	}
}
