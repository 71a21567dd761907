/*
 * Runs the default movement state. Each frame it first lets the API's button check take over.
 * After 0.35 s in the state, holding drop or rocket switches to those states; zombies skip all of
 * this. It then faces the controller direction, handles jump taps, refreshes the idle animation
 * when the fast flag changes, and clears vertical boost while falling.
 */
using UnityEngine;
using Seltemex.Libs;
using Seltemex.Sound;
using System;

namespace Seltemex.JumpJetRex.Player
{
	/* Handles player movements, and input detection
	 */
	[System.Serializable]
	public class PlayerNormalState : FSMState<PlayerScript, PlayerStateType>
    {
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Normal; }
        }

		bool isFast;
		bool isDashBootsOn;
		float startTime;
        public override void Enter()
        {
           isFast = entity.model.IsFast;
			entity.api.Idle();
			entity.animator.AnimationCompleted = null;
			this.EnableDashBoots(entity.model.CanDash);
			startTime = Time.time;
         }

        public override void Update()
        {
			if (!entity.model.IsZombie)
			{
				if (entity.api.CheckButtonsPressed())
					return;
				
				// 350 / 1000f is 0.35 s after Enter; a drop or rocket held on entry is ignored
				// until then.
				if (Time.time - startTime > 350 / 1000f)
				{
					if (entity.model.input.dropIsDown)
					{
						entity.api.Drop();
						return;
					}

					if (entity.model.input.rocketIsDown)
					{
						entity.api.Rocket();
						return;
					}
				}

			}

            
			entity.api.FaceControllerDirection();

			// jump press
			if (entity.model.input.jumpWasTapped)
			{
				entity.api.Jump();
			}

			// The speed class is re-synced only while no jump clip plays, so Idle can swap the
			// animation without cutting a jump short.
			if (isFast != entity.model.IsFast && !entity.model.IsJumping)
			{
				isFast = !isFast;
				entity.api.Idle();
			}

			if (entity.Rigidbody.velocity.y < 0)
			{
				entity.api.CurrentVtBoost = 0;
			}
			this.EnableDashBoots(entity.model.CanDash);
		}

        public override void Exit()
		{
			entity.api.PlayAnimation(RexAnims.Idle);
			this.EnableDashBoots(false);
        }

		void EnableDashBoots(bool value)
		{
			if (value == isDashBootsOn)
				return;
			isDashBootsOn = value;
		}
    }
}
