/*
 * Handles the boss while it is stunned and bouncing. Each Hit deals damage, speeds the boss up and
 * knocks it away, and Update waits for a timer before Recover plays and sends it to
 * ElectricRetreat. Bounce sets both the 0.2 second hit cooldown and the recovery deadline, so
 * every accepted hit pushes recovery later.
 */
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss1
{
    class PinballState : FSMState<Boss1Script, Boss1Script.States>
    {
        float recoverTime;
        float endCooldownTime;
        bool isRecovering;
        /// <summary>
        /// Counts hits accepted since Enter; reaching exactly 5 submits the dribble achievement
        /// once per visit.
        /// </summary>
        int hitCombo;

        public override Boss1Script.States Id
        {
            get
            {
                return Boss1Script.States.Pinball;
            }
        }

        public override void Enter()
        {
            hitCombo = 0;
            entity.animator.AnimationCompleted = null;
            Sounds.Play(Sounds.Fx_BossCry, 1, 0.1f);
        }

        public void Hit(Vector3 hitPos, bool hitWhileDisabled = false, bool wasHitFromAbove = false)
        {
            // Hits within 0.2 seconds of the last accepted one are ignored entirely, including for
            // the combo count.
            if (GameManager.Time <= endCooldownTime)
                return;

            hitCombo++;
            if( hitCombo == 5)
            {
                Achievements.Submit(Achievements.Type.dribble);
            }
            // hitWhileDisabled doubles the damage from 0.5 to 1. Each accepted hit also adds 0.05
            // to speed, and that increase outlasts this state.
            entity.health -= hitWhileDisabled ? 1f : 0.5f;
            entity.speed += 0.05f;
            entity.PlayAnimation(Boss1Animations.Hit);
            entity.animator.PlayFromFrame(0);

            // A killing hit skips the bounce and the hit sound.
            if (entity.health <= 0)
            {
                entity.Die();
                return;
            }

            Bounce(hitPos, wasHitFromAbove);
            Sounds.Play(Sounds.Fx_BossHit);

        }
           
        void Bounce(Vector3 hitPos, bool wasHitFromAbove = false)
        {
            entity.DisableEngines(true);

            var bossPos = (Vector2)entity.transform.position;

            var hitAngle = Mathf.Atan2(bossPos.y - hitPos.y, bossPos.x - hitPos.x);
            var dirToHit = new Vector2(Mathf.Cos(hitAngle), Mathf.Sin(hitAngle)) * 2f;

            var horiDiff = hitPos.x - bossPos.x;
            float bounceDir;
            // A hit more than 0.2 units to either side pushes the boss away from the hit point at
            // 1.2. A nearly vertical hit always pushes right at 1, and the vertical push is always
            // downward at 1.1.
            if ( Mathf.Abs(horiDiff) > 0.2f)
            {
                bounceDir = hitPos.x < bossPos.x ? 1.2f: -1.2f;
            }
            else
            {
                bounceDir = 1;
            }
            entity.Rigidbody.velocity = new Vector2(bounceDir,-1.1f);
            endCooldownTime = GameManager.Time + 0.2f;
            // For example, a hit from above at time 10 lets recovery start after 11.5, and an
            // ordinary hit after 10.5.
            if( wasHitFromAbove)
            {
                recoverTime = GameManager.Time + 1.5f;
            }
            else
            {
                recoverTime = GameManager.Time + 0.5f;
            }
            isRecovering = false;
        }

        public override void Update()
        {
            if (!isRecovering && GameManager.Time > recoverTime)
            {
                Recover();
            }
        }

        void Recover()
        {
            entity.Rigidbody.velocity = Vector2.zero;
            entity.DisableEngines(false);
            entity.PlayAnimation(Boss1Animations.Recover, (animator, clip) =>
            {
                entity.ChangeState(Boss1Script.States.ElectricRetreat);
            });

            // Set here so that Update calls Recover only once per bounce.
            isRecovering = true;
        }

        public override void Exit()
        {
            entity.animator.AnimationCompleted = null;
        }
    }
}
