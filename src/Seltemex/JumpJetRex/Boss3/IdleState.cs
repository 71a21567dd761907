/*
 * Holds the third boss in place on the idle clip, clearing any completion handler a previous state
 * left on the animator.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
	/// <summary>
	/// Idle in place.
	/// </summary>
	class IdleState:FSMState<Boss3, Boss3.State>
	{
        public IdleState() { }
				
		public override Boss3.State Id { get { return Boss3.State.Idle; } }
		
		public override void Enter()
		{
			entity.animator.AnimationCompleted=null;
            entity.PlayAnimation(Boss3.Anims.Boss3Idle, false);
        }

    }
}
