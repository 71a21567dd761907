/*
 * Freezes the player. Entry blocks input, makes the rigidbody kinematic so physics stops moving
 * it, clears the input snapshot and zeroes velocity. Exit re-enables input and physics, but the
 * body starts again from rest.
 */
using UnityEngine;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex.Player
{
	/* Disables inputs from this player
	 */
	[System.Serializable]
	public class PlayerDisabledState : FSMState<PlayerScript, PlayerStateType>
	{
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Disabled; }
        }

        public override void Enter()
        {
			entity.DisableInputs = true;
			entity.Rigidbody.isKinematic = true;
			entity.api.ResetInputState();
			entity.Rigidbody.velocity = Vector2.zero;
		}

        public override void Exit()
        {
			entity.DisableInputs = false;
			entity.Rigidbody.isKinematic = false;
		}

    }
}
