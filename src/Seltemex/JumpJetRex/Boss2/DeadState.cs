/*
 * Final state of the second boss. Entering it locks the state, drops any pending
 * animation-completion handler, stops the animator and plays the pre-death clip. ShowCorpse later
 * swaps the hit colliders for the corpse collider and shows the death clip held on its first
 * frame.
 */
using UnityEngine;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex.Boss2
{
	class DeadState:FSMState<Boss2, Boss2.State>
	{
        public DeadState() { }

		public override Boss2.State Id { get { return Boss2.State.Dead; } }
		
		public override void Enter ()
		{
			isLocked=true;
			entity.animator.AnimationCompleted=null;
			entity.animator.Stop();
			entity.PlayAnimation(Boss2.Anims.Boss2PreDead, false);
        }

        public void ShowCorpse()
        {
            entity.EnableColliders(false);
            entity.corpseCollider.gameObject.SetActive(true);
            entity.corpseCollider.triggerEnter = OnCollision;
            entity.PlayAnimation(Boss2.Anims.Boss2Dead, false);
            entity.animator.Stop();
            entity.animator.SetFrame(0);
        }

        private void OnCollision(Collider2D obj)
        {
            // Jet, head and flip hits replay the death clip from that held first frame.
            if (obj.CompareTag(GameTags.KillJets) || obj.CompareTag(GameTags.HeadCollider) || obj.CompareTag(GameTags.FlipCollider))
            {
                entity.PlayAnimation(Boss2.Anims.Boss2Dead, false);
            }
        }
    }
}
