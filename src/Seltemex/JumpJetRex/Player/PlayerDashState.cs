/*
 * Runs the player's horizontal dash as one state of the player state machine. Enter picks a
 * direction, turns off gravity and fires an impulse. Each Update adds more thrust, caps the speed
 * and records cancel inputs, while FixedUpdate keeps vertical speed at zero. Two timestamps set in
 * Enter drive the rest: after dashCooldownEnd a recorded cancel is carried out, and after
 * dashEndTime the state hands off to Drop, Rocket or Normal. Exit undoes the collider, gravity and
 * callback changes made in Enter.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerDashState : FSMState<PlayerScript, PlayerStateType>
    {
        /// <summary>
        /// Set by the caller before Enter; only Left and Directional change the thrust sign, so any
        /// other value dashes right.
        /// </summary>
        public PlayerDashDir direction;
        /// <summary>
        /// Gravity scale saved in Enter and put back in Exit, because the dash sets it to zero.
        /// </summary>
        float origGravity;
        /// <summary>
        /// Impulse vector added every Update; its sign sets the dash direction, and Boost can
        /// replace it partway through.
        /// </summary>
        Vector2 thrust;
        float dashStartTime;
        float dashEndTime;
        /// <summary>
        /// Public so other code can read when the dash cooldown ends; inside this state it is also
        /// the moment recorded cancels are carried out.
        /// </summary>
        public float dashCooldownEnd;
        bool isBoosted;
        /// <summary>
        /// The most recent cancel request. It is only acted on once dashCooldownEnd has passed.
        /// </summary>
        CancelType cancelType;
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Dash; }
        }
        public PlayerStateType scheduledCancel;
        enum CancelType {
            None, Drop, Dash, Jump, Flip, Rocket
        }

        public override void Enter()
        {
            entity.api.EnableDashColliders(true);
            entity.api.CurrentHzBoost = entity.thrusterProps.MaxJumpBoost;
            // While the dash lasts, hitting a wall with the head cuts the dash short through
            // OnHitWall; Exit clears this callback.
            entity.actions.hitWallWithHead = OnHitWall;
            isBoosted = false;
            cancelType = CancelType.None; 

            entity.api.PlayAnimation (RexAnims.Dash);
            entity.animator.AnimationCompleted = null;

            entity.Rigidbody.velocity = Vector2.zero;
            origGravity = entity.Rigidbody.gravityScale;
            entity.Rigidbody.gravityScale = 0;

            Sounds.Play (Sounds.Fx_Thrust, 1, 0, 0.75f);
            Sounds.Play (Sounds.Fx_BossWoosh, 0.35f, 0, 1);

            dashStartTime = Time.time;
            // Two deadlines from the same start time: dashEndTime ends the state, and
            // dashCooldownEnd opens the window for carrying out cancels.
            dashEndTime = Time.time + entity.thrusterProps.DashDuration;
            dashCooldownEnd = Time.time + entity.thrusterProps.dashCooldown;
            // Runs before the thrust sign is chosen, so a Directional dash follows the
            // controller's current facing.
            entity.api.FaceControllerDirection();
            thrust = Vector2.right * entity.thrusterProps.DashThrust;
            if(direction == PlayerDashDir.Left || 
                (direction == PlayerDashDir.Directional && ! entity.IsFacingRight)) {
                thrust *= -1;
            }
            // Turns the sprite to match the thrust. A Right dash started while facing left flips
            // the player to face right.
            if(thrust.x < 0 && entity.IsFacingRight || thrust.x > 0 && ! entity.IsFacingRight) {
                entity.FlipX();
            }
            entity.api.FireJetshot(false, true);
            entity.api.FireJetshot(true, true);
            // Zeroes velocity again just before the impulse, so the dash speed does not depend on
            // any motion left over from the steps above.
            entity.Rigidbody.velocity = Vector2.zero;
            entity.Rigidbody.AddForce(thrust, ForceMode2D.Impulse);
            Stats.Dash();
        }
        
        /// <summary>
        /// Moves the end time to the cooldown end, so the first Update after the cooldown ends the
        /// dash.
        /// </summary>
        void OnHitWall(PlayerScript player) {
            //End the dash
            dashEndTime = dashCooldownEnd;
        }
        
        public override void Update()
        {
            var time = Time.time;
            // Adds the impulse every frame, then caps the total speed at DashThrust, so the dash
            // holds a steady top speed.
            entity.Rigidbody.AddForce(thrust, ForceMode2D.Impulse);
            entity.Rigidbody.velocity = Vector2.ClampMagnitude(entity.Rigidbody.velocity, 
                entity.thrusterProps.DashThrust);
            
            // Check for cancels
            if(time < dashCooldownEnd) {
                // Checked in order, so when several buttons are tapped in the same frame the last
                // match wins: Flip beats Rocket, Rocket beats Drop, and Drop beats Jump.
                if(entity.model.input.jumpWasTapped) {
                    cancelType = CancelType.Jump;
                }
                if(entity.model.input.dropWasTapped) {
                    cancelType = CancelType.Drop;
                }
                if(entity.model.input.rocketWasTapped) {
                    cancelType = CancelType.Rocket;
                }
                if(entity.model.input.flipWasPressed) {
                    cancelType = CancelType.Flip;
                }
            }
            //If player presses repeated dashes, reset the actual dash duration to start later
            if(entity.model.input.dashStart && time > dashStartTime) {
                //This means if you've been dashing, and your action states are reset, you'll stop short
                var stopDashTime = dashEndTime - 0.15f;
                // Example: DashDuration 0.3 started at t=10 ends at 10.3, so stopDashTime is
                // 10.15. A dash press at 10.2 chains into a new dash, and a press at 10.1 only
                // cancels this one.
                if(time > stopDashTime) {
                    entity.api.SetState(PlayerStateType.Normal);
                    //Pass Directional to keep your facing the same
                    entity.api.Dash(PlayerDashDir.Directional);
                } else if(! entity.model.disableDashCancel) {
                    //Cancel the dash
                    cancelType = CancelType.Dash;
                }
            }
            // A recorded cancel takes effect only after the cooldown; with no cancel recorded, the
            // usual button handling runs instead.
            if(Time.time > dashCooldownEnd) {
                if(cancelType == CancelType.Jump){
                    entity.api.SetState(PlayerStateType.Normal);
                    entity.api.Jump(1);
                } else if(cancelType == CancelType.Dash) {
                    entity.api.SetState(PlayerStateType.Normal);
                } else if(cancelType == CancelType.Drop) {
                    entity.api.Drop();
                } else if(cancelType == CancelType.Rocket) {
                    entity.api.Rocket();
                } else if(cancelType == CancelType.Flip) {
                    entity.api.Flip();
                } else {
                    entity.api.CheckButtonsPressed();
                }
            }

            // When the dash ends naturally, a held Drop or Rocket button goes straight into that
            // state, with Drop checked first.
            if(Time.time > dashEndTime) {
                if(entity.inputSource.IsDropPressed) {
                    entity.api.SetState(PlayerStateType.Drop);
                } else if(entity.inputSource.IsRocketPressed) {
                    entity.api.SetState(PlayerStateType.Rocket);
                } else {
                    entity.api.SetState(PlayerStateType.Normal);
                }
            }
        }

        public override void FixedUpdate()
        {
            //Prevent from falling during dash
            entity.Rigidbody.velocity = new Vector2(entity.Rigidbody.velocity.x, 0);
        }

        /// <summary>
        /// Points the thrust the way the player faces and adds a one-off extra impulse of 20% of
        /// DashThrust. Later Updates keep using this new thrust.
        /// </summary>
        public void Boost() {
            isBoosted = true;
            thrust = Vector2.right * entity.thrusterProps.DashThrust;
            if( ! entity.IsFacingRight) {
                thrust *= -1;
            }
            entity.Rigidbody.AddForce(thrust * 0.2f, ForceMode2D.Impulse);
        }

        public float DashExitTime {get;set;}
        public override void Exit ()
        {
            DashExitTime = Time.time;
            entity.api.EnableDashColliders(false);
            entity.Rigidbody.gravityScale = origGravity;
            entity.actions.hitWallWithHead = null;
            if(entity.model.isTouchingCeiling) {
                // When the dash ends against a ceiling, moves the player 0.02 units down.
                entity.Pos -= new Vector3(0, 0.02f, 0);
            }
        }
        
    }
}
