/*
 * Runs the crusher trap: the trap animation plays while the crushers arm after 0.5 seconds, and
 * they crush when the animation reaches frame 19. Animation completion returns to Normal. Falling
 * icicles are switched off for the duration and reset on exit.
 */
namespace Seltemex.JumpJetRex.Boss2 {
    class TrapState : FSMState<Boss2, Boss2.State>
    {
        public override Boss2.State Id
        {
            get
            {
                return Boss2.State.Trap;
            }
        } 

        public override void Enter()
        {
            entity.PlayAnimation(Boss2.Anims.Boss2Trap, false);
            entity.animator.AnimationCompleted = OnTrapComplete;
            entity.crushers.ArmTrap(0.5f);
            entity.icicles.gameObject.SetActive(false);
        }

        public override void Update()
        {
            // While the crushers are crushing, frame 19 is ignored, so Crush is not restarted on
            // each frame the animation stays on it.
            if (entity.crushers.IsCrushing)
                return;

            if( entity.animator.CurrentFrame == 19)
            {
                entity.crushers.Crush();
            }
        }

        void OnTrapComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
            entity.ChangeState(Boss2.State.Normal);
        }
        public override void Exit()
        {
            entity.crushers.Hide();
            entity.animator.AnimationCompleted = null;
            entity.icicles.gameObject.SetActive(true);
            entity.icicles.Reset();
        }
    }
}
