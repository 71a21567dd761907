/*
 * Plays the laser wind-up, then fires the laser and waits for the boss to report the shot finished
 * through laserShotCompleted. That callback hides the laser and returns to ElectricIdle.
 */
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss1
{
    class LaserState : FSMState<Boss1Script, Boss1Script.States>
    {
        public override Boss1Script.States Id
        {
            get
            {
                return Boss1Script.States.Laser;
            }
        }

        public override void Enter()
        {
            entity.PlayAnimation(Boss1Animations.Laser, (animator, clip) =>
            {
                Sounds.Play(Sounds.Fx_BossLaser);
                entity.ShowLaser(true);
                entity.laserShotCompleted = delegate
                {
                    entity.ShowLaser(false);
                    entity.ChangeState(Boss1Script.States.ElectricIdle);
                };
            });
        }

        /// <summary>
        /// Clearing both callbacks stops a wind-up or shot that ends after the state has changed
        /// from switching states again.
        /// </summary>
        public override void Exit()
        {
            entity.animator.AnimationCompleted = null;
            entity.laserShotCompleted = null;
        }
    }
}
