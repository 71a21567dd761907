/*
 * Holds one frame's snapshot of a player's controls. PlayerScript fills it from the input source
 * each frame, after copying the old snapshot into the model's prevInput, so frame-to-frame changes
 * such as a reversed hAxis can be detected.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player
{
	[System.Serializable]
	public struct PlayerInputState
	{
		public float hAxis;
		public bool jumpWasTapped;
		public bool jumpIsDown;
		public bool dropIsDown;
		public bool dropWasTapped;
		public bool rocketIsDown;
		public bool rocketWasTapped;
		public bool dashStart;
		public bool flipWasPressed;
		
		internal void Reset()
		{
			hAxis = 0f;
			jumpWasTapped = jumpIsDown = false;
			dropIsDown = dropWasTapped = false;
			rocketIsDown = rocketWasTapped = false;
			flipWasPressed = false;
			dashStart = false;
		}

		/// <summary>
		/// Copies every field from the argument into this instance. Because this is a struct
		/// method, it only persists when called on a stored field, as PlayerScript does with
		/// model.prevInput.
		/// </summary>
		internal void Copy(PlayerInputState target)
		{
			hAxis = target.hAxis;
			jumpWasTapped = target.jumpWasTapped;
			
			jumpIsDown = target.jumpIsDown;
			dropIsDown = target.dropIsDown;
			dropWasTapped = target.dropWasTapped;

			rocketIsDown = target.rocketIsDown;
			rocketWasTapped = target.rocketWasTapped;

			dashStart = target.dashStart;

			flipWasPressed = target.flipWasPressed;
		}


	}
}
