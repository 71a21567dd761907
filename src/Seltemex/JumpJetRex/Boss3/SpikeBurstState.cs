/*
 * Plays the spike-burst clip, spawning a burst on each animation event, and returns to
 * WaitAndAttack when the clip completes. Clearing the completion handler first keeps a previous
 * state's handler from firing.
 */
using Seltemex.Libs;

namespace Seltemex.JumpJetRex.Boss3
{
	class SpikeBurstState:FSMState<Boss3, Boss3.State>
	{
        public SpikeBurstState() { }
		public override Boss3.State Id { get { return Boss3.State.SpikeBurst; } }

		public override void Enter ()
		{
            entity.animator.AnimationCompleted=null;
			entity.PlayAnimation(Boss3.Anims.Boss3SpikeBurst, false);
	
			entity.animator.AnimationEventTriggered=OnSpikeEvent;
			entity.animator.AnimationCompleted=OnAnimationComplete;
		}
		
		void OnAnimationComplete (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
		{
			entity.ChangeState(Boss3.State.WaitAndAttack);
		}
		
		void OnSpikeEvent(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2, int arg3)
		{
			entity.SpawnSpikeBurst();
		}		
		
		
		
    }
}
