/*
 * Holds the player frozen in place, as a kinematic body, while a looping coroutine flickers
 * between the idle pose and one of two stasis frames. Any button transition, or a horizontal input
 * above 0.9, moves the state to Normal. Exit stops the flicker, releases the body and sends
 * stasisCompleted.
 */
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerStasisState : FSMState<PlayerScript, PlayerStateType>
    {
        public override PlayerStateType Id
        {
            get { return PlayerStateType.Stasis; }
        }

        public override void Enter()
        {
            entity.DisableInputs = false;
            entity.animator.AnimationCompleted = null;
            entity.Rigidbody.isKinematic = true;
            entity.StartCoroutine(_AnimateStasis(0));
        }

        public override void Update ()
        {
            if(entity.api.CheckButtonsPressed()) {
                return;
            }
            if(Mathf.Abs(entity.model.input.hAxis) > 0.9f) {
                // A strong sideways push, over 0.9 in either direction, ends stasis; a light touch
                // of the stick does not.
                entity.model.ChangeState(PlayerStateType.Normal);
            }
        }

        /// <summary>
        /// Each cycle shows idle frame 0 for 0.15 seconds, then stasis frame stasisFrame for 0.15
        /// seconds, then starts a new coroutine with the other frame, giving 0, 1, 0, 1 and so on
        /// until Exit stops it.
        /// </summary>
        IEnumerator _AnimateStasis(int stasisFrame) {
            entity.api.PlayAnimation(RexAnims.Idle);
            entity.animator.SetFrame(0);
            yield return new WaitForSeconds(0.15f);
            entity.api.PlayAnimation(RexAnims.Stasis);
            entity.animator.Stop();
            entity.animator.SetFrame(stasisFrame);
            yield return new WaitForSeconds(0.15f);
            entity.StartCoroutine(_AnimateStasis(stasisFrame == 0 ? 1 : 0));
        }

        public override void Exit ()
        {
            // Stops every coroutine on the entity, not only this loop.
            entity.StopAllCoroutines();
            entity.Rigidbody.isKinematic = false;
            entity.Dispatch(entity.actions.stasisCompleted, entity);
        }
    }
}
