/*
 * Runs the rocket jump while the rocket button is held. Enter keeps the horizontal speed, stops
 * vertical motion and lowers gravity to 0.05 for a charge period. Once HoverJumpDelay has passed,
 * FixedUpdate restores gravity and pushes the player up on every physics step until the button is
 * released. Exit restores gravity and clears the charging flag.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerRocketState : FSMState<PlayerScript, PlayerStateType>
    {
        float jumpStartTime;
        float xVel;
        bool wasRocketFired;
        float speedMultiplier;
        float origGravityScale;
        float origDrag;
      
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Rocket; }
        }

        public override void Enter()
        {
            entity.api.ResetBoosts();
            entity.api.PlayAnimation(RexAnims.Rocket);
            
            //Get x vel before setting to zero
            xVel = entity.Rigidbody.velocity.x;
            // Only vertical speed is cancelled, so horizontal momentum carries into the rocket.
            entity.Rigidbody.velocity = new Vector2(xVel, 0);
            wasRocketFired = false;
            origGravityScale = entity.Rigidbody.gravityScale;
            origDrag = entity.Rigidbody.drag;
            entity.model.isChargingJump = true;
            jumpStartTime = Time.time;
            speedMultiplier = 1;
            // Near-zero gravity during the charge makes the player hang almost still.
            entity.Rigidbody.gravityScale = 0.05f;
            Stats.Rocket();
        }

        public override void Update ()
        {
            if(entity.api.CheckButtonsPressed()) { return; }
            entity.api.FaceControllerDirection();
            // Rocket colliders are on only while the player is rising.
            entity.api.EnableRocketColliders(entity.Rigidbody.velocity.y > 0);
            if( ! entity.model.input.rocketIsDown) {
                entity.api.SetState(PlayerStateType.Normal);
            } 
        }

        public override void FixedUpdate()
        {
            // Reports charging until the thrust has fired. The flag is set at the start of the
            // step, so it clears one physics step after the first thrust.
            entity.model.isChargingJump = !wasRocketFired;
            // Example: with HoverJumpDelay 0.2 and entry at t=5, upward force starts on the first
            // physics step after t=5.2 and repeats every step after that.
            if(Time.time > jumpStartTime + entity.thrusterProps.HoverJumpDelay) {
                entity.Rigidbody.gravityScale = origGravityScale;
                //Jump part
                var force = entity.thrusterProps.HoverJumpThrust;
                entity.Rigidbody.AddForce(Vector2.up * force);
                wasRocketFired = true;
            }
        }

        public override void Exit()
        {
            entity.Rigidbody.gravityScale = origGravityScale;
            entity.model.isChargingJump = false;
            entity.api.EnableRocketColliders(false);
        }
        
    }
}
