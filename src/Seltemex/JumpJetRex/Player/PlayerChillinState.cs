/*
 * Holds the player in a resting pose. Entry blocks input, loops the chillin animation, clears any
 * animation-completed callback and zeroes velocity. Exit only turns input back on.
 */
using UnityEngine;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex.Player
{
	/* Chillin - Player rests in place with inputs disabled
		*/
	[System.Serializable]
	public class PlayerChillinState : FSMState<PlayerScript, PlayerStateType>
	{
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Chillin; }
        }

        public override void Enter()
		{
			entity.DisableInputs = true;
			entity.api.PlayAnimation(RexAnims.Chillin, true);
			entity.animator.AnimationCompleted = null;
			entity.Rigidbody.velocity = Vector2.zero;
			this.isLocked = true;
        }

        public override void Exit()
        {
			entity.DisableInputs = false;
			
		}

	

    }

	
}
