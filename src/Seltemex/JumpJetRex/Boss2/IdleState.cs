/*
 * Holds the boss in its idle animation, first clearing any completion callback a previous state
 * left on the animator.
 */
namespace Seltemex.JumpJetRex.Boss2 {
    class IdleState : FSMState<Boss2, Boss2.State>
    {
        public override Boss2.State Id
        {
            get
            {
                return Boss2.State.Idle;
            }
        } 

        public override void Enter()
        {
            entity.animator.AnimationCompleted = null;           
            entity.PlayAnimation(Boss2.Anims.Boss2Idle, false);
        }
    }
}
