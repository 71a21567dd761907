/*
 * Plays the boss's ice-hurt reaction after a reflected rock hits its face, then returns to Normal
 * when the animation completes.
 */
using System;
using Seltemex.Sound;
using UnityEngine;


namespace Seltemex.JumpJetRex.Boss2
{
    class FaceHitState : FSMState<Boss2, Boss2.State>
    {
        /// <summary>
        /// Never reset, so it counts face hits over the whole fight; the third hit and each later
        /// one submit chunky.
        /// </summary>
        int numFaceHits;

        public override Boss2.State Id
        {
            get
            {
                return Boss2.State.FaceHit;

            }
        }

        public override void Enter()
        {
            entity.animator.AnimationCompleted = OnFaceHitComplete;
            entity.PlayAnimation(Boss2.Anims.Boss2IceHurt, false);
            Sounds.Play(Sounds.Fx_Impact0);
            AppManager.Sleep(0.05f);
            if( ++numFaceHits >= 3)
            {
                Achievements.Submit(Achievements.Type.chunky);
            }
        }

        void OnFaceHitComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
            entity.ChangeState(Boss2.State.Normal);
        }
    }
}
