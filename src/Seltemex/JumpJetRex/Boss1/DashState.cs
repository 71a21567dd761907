/*
 * Drives the boss's dash attack: a wind-up animation, a horizontal charge at three times its speed
 * with the blade collider live, then a recovery animation that flips the boss and hands control to
 * ElectricIdle. The isMoving flag is set only by the wind-up's completion callback, and it gates
 * all movement in Update.
 */
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss1
{
    class DashState : FSMState<Boss1Script, Boss1Script.States>
    {
        /// <summary>
        /// True only between the end of PreDash and reaching an edge point; while it is false,
        /// Update moves nothing.
        /// </summary>
        bool isMoving;

        public override Boss1Script.States Id
        {
            get
            {
                return Boss1Script.States.Dash;
            }
        }

        public override void Enter()
        {
            EnterDash();
            isMoving = false;
        }

        void EnterDash()
        {
            Sounds.Play(Sounds.Fx_BossWoosh, 1, 0.6f);
            entity.PlayAnimation(Boss1Animations.PreDash, (animator, clip) =>
            {
                isMoving = true;
                entity.bladeCollider.enabled = true;
                entity.PlayAnimation(Boss1Animations.Dash);
            });
        }
        public override void Update()
        {
            if( isMoving)
            {
                var pos = (Vector2)entity.transform.position;
                // Facing right subtracts a negative amount, so x grows. For example, speed 2 and
                // deltaTime 0.02 move the boss 0.12 units per frame.
                pos.x -= (entity.IsFacingRight? -entity.speed*3:entity.speed*3)* Time.deltaTime;
                if( entity.IsFacingRight)
                {
                    if (pos.x > entity.RightPt.x)
                    {
                        // Clamping before ExitDash keeps the boss from passing RightPt on the last
                        // frame of the charge.
                        pos.x = entity.RightPt.x;
                        ExitDash();
                    }
                }
                if (!entity.IsFacingRight)
                {
                    if (pos.x < entity.LeftPt.x)
                    {
                        pos.x = entity.LeftPt.x;
                        ExitDash();
                    }
                }
                entity.transform.position = pos;
            }
        }

        public override void Exit()
        {
            // Drops any pending PreDash or PostDash callback so it cannot fire after the state has
            // been left.
            entity.animator.AnimationCompleted = null;
            entity.bladeCollider.enabled = false;
        }

        void ExitDash()
        {
            entity.bladeCollider.enabled = false;
            entity.Rigidbody.velocity = Vector2.zero;
            isMoving = false;
            entity.PlayAnimation(Boss1Animations.PostDash, (animator, clip) =>
            {
                entity.Flip();
                entity.ChangeState(Boss1Script.States.ElectricIdle);
            });
        }
    }
}
