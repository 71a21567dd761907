/*
 * Takes the player out of the level. Enter locks the state, turns off colliders and zombie mode
 * and plays the warp-out clip. When the clip completes, a coroutine moves the animator transform
 * up half a camera height at 5 units per second, then hides the player and dispatches
 * warpOutCompleted. Exit turns the colliders back on.
 */
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerWarpOutState : FSMState<PlayerScript, PlayerStateType>
    {
        public override PlayerStateType Id
        {
            get { return PlayerStateType.WarpOut; }
        }

        public override void Enter()
        {
            //Stops collisions with enemies or players
            isLocked = true;
            entity.EnableColliders(false);
            entity.api.EnableZombieMode(false);
            Sounds.Play (Sounds.Fx_LevelComplete);
            entity.api.SetVisible(true);
            entity.api.PlayAnimation (RexAnims.WarpOut);
            entity.animator.AnimationCompleted = (_, __) => {
                //Move the beam from under the player to the top of the screen
                entity.StartCoroutine(_MoveBeam());
            };
        }

        IEnumerator _MoveBeam() {
            var animation = entity.animator.transform;
            // Example: with a camera height of 10 the beam rises 5 units, which takes about one
            // second at 5 units per second.
            var targetPos = new Vector2(animation.position.x, 
                animation.position.y + AppManager.Camera.height * 0.5f);
            // Stops within 0.01 units because MoveTowards lands exactly on the target.
            while(Vector2.Distance(animation.position, targetPos) > 0.01f) {
                animation.position = Vector2.MoveTowards(animation.position, 
                    targetPos, 5 * Time.deltaTime);
                yield return null;
            }
            entity.api.SetVisible(false);
            entity.Dispatch(entity.actions.warpOutCompleted, entity);
        }


        public override void Exit()
        {
            entity.EnableColliders(true);
        }
        
    }
}
