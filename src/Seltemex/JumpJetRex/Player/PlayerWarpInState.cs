/*
 * Brings the player into the level. Enter places the player at warpEndPos, hidden and with
 * colliders off. A coroutine waits spawnDelay, shows the player and slides the animator transform
 * down from above the camera view onto the warp point. The warp-in clip is then played, and its
 * completion hands control to Stasis and dispatches warpInCompleted. Exit stops the entity's
 * coroutines and turns the colliders back on.
 */
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerWarpInState : FSMState<PlayerScript, PlayerStateType>
    {
        public override PlayerStateType Id
        {
            get { return PlayerStateType.WarpIn; }
        }

        /// <summary>
        /// Set before Enter; the player is placed here and the descent stops just above its y
        /// value.
        /// </summary>
        public Vector2 warpEndPos;
        public float spawnDelay = 0.5f;
        public override void Enter()
        {
            entity.transform.position = warpEndPos;
            entity.api.SetVisible(false);
            entity.StartCoroutine(_WarpIn());
            entity.EnableColliders(false);
        }

        IEnumerator _WarpIn() {
            yield return entity.StartCoroutine(CoroutineUtils.WaitForRealSeconds(spawnDelay));
            entity.api.SetVisible(true);
            Sounds.Play (Sounds.Fx_WarpIn);

            entity.api.PlayAnimation (RexAnims.WarpIn);
            // Finishing the warp-in clip is what moves the player on to Stasis.
            entity.animator.AnimationCompleted = OnWarpInCompleted;
            // Holds the clip on frame 0 during the descent.
            entity.animator.Stop();
            entity.animator.SetFrame(0);

            //Move the animation transform starting from above the warp point
            var animator = entity.animator.transform;
            // Starts 0.6 camera heights above the current spot and falls at 5 units per second.
            // With a camera height of 10 that is 6 units, about 1.2 seconds.
            Vector3 startPos = animator.position + new Vector3(0, AppManager.Camera.height * 0.6f, 0);
            animator.position = startPos;
            while(animator.position.y > warpEndPos.y + 0.05f) {
                var pos = animator.position;
                pos.y -= 5 * Time.deltaTime;
                animator.position = pos;
                yield return null;
            }

            // Puts the sprite back on the body; the slide above only moved the animator's
            // transform.
            entity.animator.transform.localPosition = Vector2.zero;

            //Start warp in
            entity.api.PlayAnimation (RexAnims.WarpIn);
        }

        public override void Exit ()
        {
            // Stops every coroutine on the entity, including the descent if it is still running.
            entity.StopAllCoroutines();
            entity.EnableColliders(true);
        }

        private void OnWarpInCompleted (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
            entity.api.SetState(PlayerStateType.Stasis);
            entity.Dispatch(entity.actions.warpInCompleted, entity);
        }
    }
}
