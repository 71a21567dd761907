using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// A background layer that trails the camera by speed times the camera's offset; a nonzero
	/// constrainY caps the vertical trail (see CameraBgScript).
	/// </summary>
	[System.Serializable]
	public class ParallaxLayer
	{
		public Transform target;
		public float speed;
		public float constrainY;
	}
}
