/*
 * Plays the razor-leaf clip, spawning leaves on each animation event the clip raises, and moves to
 * WaitAndAttack when the clip ends. The old completion handler is cleared before the clip starts
 * so that it cannot fire for this clip.
 */
using Seltemex.Libs;

namespace Seltemex.JumpJetRex.Boss3
{
	class RazorLeafState:FSMState<Boss3, Boss3.State>
	{
        public RazorLeafState() { }
		public override Boss3.State Id { get { return Boss3.State.RazorLeaf; } }

		public override void Enter ()
		{
			entity.animator.AnimationCompleted=null;
			entity.PlayAnimation(Boss3.Anims.Boss3RazorLeaf, false);
			entity.animator.AnimationEventTriggered=OnLeafEvent;
			entity.animator.AnimationCompleted=OnAnimationComplete;
		}

		void OnAnimationComplete (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
		{
			entity.ChangeState(Boss3.State.WaitAndAttack);
		}		
		
		void OnLeafEvent(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2, int arg3)
		{
			entity.SpawnRazorLeafs();
		}		
        
    }
}
