/*
 * Plays a wind-up, then roars: a sound, the roar animation, an ice block volley, icicles dropping
 * half a second later and a half-second camera shake. The state lasts two seconds from Enter,
 * whatever the animation lengths, then returns to Normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Seltemex.Sound;

namespace Seltemex.JumpJetRex.Boss2 {
    class RoarState : FSMState<Boss2, Boss2.State>
    {
        float roarEndTime;

        public override Boss2.State Id
        {
            get
            {
                return Boss2.State.Roar;
            }
        } 

        public override void Enter()
        {
            entity.PlayAnimation(Boss2.Anims.Boss2PreRoar, false);
            entity.animator.AnimationCompleted = OnPreRoarComplete;
            roarEndTime = GameManager.Time + 2;
        }

        void OnPreRoarComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
            entity.animator.AnimationCompleted = null;
            Sounds.Play(Sounds.Fx_YetiRoar);
            entity.PlayAnimation(Boss2.Anims.Boss2Roar, false);
            entity.rocks.Blast();
            entity.icicles.DropAll(0.5f);           
            // The shake coroutine runs on the boss, so it keeps running after the state is left
            // and still stops the shake after 0.5 seconds.
            entity.StartCoroutine(_ShakeCamera());
        }

        IEnumerator _ShakeCamera()
        {
            AppManager.Camera.StartShake();
            yield return new UnityEngine.WaitForSeconds(0.5f);
            AppManager.Camera.StopShake();
        }

        public override void Update()
        {          
            if(GameManager.Time > roarEndTime)
            {
                entity.ChangeState(Boss2.State.Normal);
            }
        }

        public override void Exit()
        {
            entity.animator.AnimationCompleted = null;
            // Stops the shake at once if the state ends while it is still running.
            AppManager.Camera.StopShake();
        }

    }

}
