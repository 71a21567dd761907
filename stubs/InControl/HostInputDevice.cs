// Stand-in for InControl: HostInputDevice, the stand-in's OWN game pad (not InControl's) whose controls the host holds and releases.
namespace InControl
{
	public class HostInputDevice : InputDevice
	{
		readonly float[] held = new float[System.Enum.GetValues(typeof(InputControlType)).Length];

		public HostInputDevice(string name = "Host Pad") : base(name)
		{
		}

		/// <summary>
		/// Holds the control at the value (1 for a button) from the next frame on.
		/// </summary>
		public void Press(InputControlType control, float value = 1f)
		{
			held[(int)control] = value;
		}

		public void Release(InputControlType control)
		{
			held[(int)control] = 0f;
		}

		public void ReleaseAll()
		{
			for (int i = 0; i < held.Length; i++) held[i] = 0f;
		}

		protected override void ReadValues(float[] values)
		{
			held.CopyTo(values, 0);
		}
	}
}
