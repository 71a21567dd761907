/*
 * Runs the player's drop while the drop button is held. Drop colliders are on only while the
 * player is falling. Letting go of the button returns to Normal, with a small poof when the player
 * is grounded.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player  {
	[System.Serializable]
    public class PlayerDropState : FSMState<PlayerScript, PlayerStateType>
    {
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Drop; }
        }

        public override void Enter()
        {
            entity.api.ResetBoosts();
            entity.api.PlayAnimation(RexAnims.Drop);
            Stats.Drop();
        }

        public override void Update ()
        {
            // When another button triggers a transition, that takes priority and this frame's drop
            // handling is skipped.
            if(entity.api.CheckButtonsPressed()) { return; }
            entity.api.FaceControllerDirection();
            entity.api.EnableDropColliders(entity.Rigidbody.velocity.y < 0);
            if( ! entity.model.input.dropIsDown) {
                entity.api.SetState(PlayerStateType.Normal);
                //Check for farting from dropping
                if(entity.model.IsGrounded) {
                    // Releasing the drop while on the ground also fires a small jump poof of
                    // strength 0.08.
                    entity.api.JumpPoof(0.08f);
                }
            }
        }

        public override void Exit()
        {
            entity.api.EnableDropColliders(false);
        }
    }
}
