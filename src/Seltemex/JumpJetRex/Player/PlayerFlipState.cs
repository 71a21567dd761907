/*
 * Plays the flip animation and returns to Normal when it completes. During the flip the velocity
 * captured in Enter is reapplied on every physics step and shrinks by 2% each time, for example
 * 10, 9.8, 9.604, so gravity and other forces have no lasting effect while flipping.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerFlipState : FSMState<PlayerScript, PlayerStateType>
    {
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Flip; }
        }

        float origGravity;
        Vector2 startVel;
        public override void Enter()
        {
            startVel = entity.Rigidbody.velocity;
            entity.api.ResetBoosts();
            entity.api.PlayAnimation(RexAnims.Flip);
            entity.Animation.AnimationCompleted = (a,b) => {
                entity.api.SetState(PlayerStateType.Normal);
            }; 

            entity.api.EnableFlipColliders(true);
            Sounds.Play(Sounds.Fx_JumpSpin, 0.1f, 0, 1);
            Sounds.Play(Sounds.Fx_FlipWoosh, 1, 0, 1);
        }

        public override void FixedUpdate()
        {
            // Overwrites the velocity each physics step, so the flip keeps its own decaying
            // momentum.
            entity.Rigidbody.velocity = startVel;
            startVel *= 0.98f;
        }

        public override void Exit()
        {
            entity.api.EnableFlipColliders(false);
        }
        
    }
}
