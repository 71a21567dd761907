/*
 * Reads one axis of Input.acceleration as an InControl input source; the axis is fixed at
 * construction.
 */
using InControl;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class AccelerometerSource : InputControlSource
	{
		public enum Axis { X, Y, Z }

		Axis axis;

		public AccelerometerSource( Axis axis )
		{
			this.axis = axis;
		}

		public float GetValue( InputDevice inputDevice )
		{
			switch (axis)
			{
				case Axis.X: return Input.acceleration.x;
				case Axis.Y: return Input.acceleration.y;
				case Axis.Z: return Input.acceleration.z;
			}

			return 0.0f;
		}

		public bool GetState( InputDevice inputDevice )
		{
			// Any nonzero reading, however small, counts as pressed.
			return GetValue( inputDevice ) == 0.0f ? false : true;
		}
	}
}
