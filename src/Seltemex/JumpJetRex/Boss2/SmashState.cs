/*
 * Runs one ground slam of the second boss. Enter plays the slam clip and wires the slam and hand
 * triggers. Update reads the animator frame to arm the slam hitbox on frame 6 and drop the hand on
 * frame 7. When the slam clip completes, a random idle pause starts before the boss returns to
 * Normal. A hit on the lowered hand replaces that completion callback, so the state then leaves
 * through the hurt clip instead. Exit clears the callback and sets hasExited, which ends any
 * running push.
 */
using System;
using System.Collections;
using UnityEngine;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex.Boss2
{
	/// <summary>
	/// Smash state is when the boss is slamming the ground.
	/// </summary>
	class SmashState:FSMState<Boss2, Boss2.State>
	{
		/// <summary>
		/// Makes the frame-7 drop run once per entry, even while the animator stays on that frame
		/// for several updates.
		/// </summary>
		bool isHandDown = false;
		float exitTime;
		bool isLaughComplete;
		bool hasExited;


        public SmashState() {}

		public override Boss2.State Id { get { return Boss2.State.Smash; } }
		
		public override void Enter()
		{
			entity.PlayAnimation(Boss2.Anims.Boss2Slam, false);			
			entity.animator.AnimationCompleted=OnSlamLaughComplete;
			
			isHandDown=false;
			isLaughComplete=false;
			entity.slamCollider.triggerEnter=OnSlamCollision;
            entity.handCollider.triggerEnter = OnHandCollision;
			hasExited=false;
        }

        private void OnHandCollision(Collider2D obj)
        {
            if (obj.CompareTag(GameTags.KillJets) || obj.CompareTag(GameTags.FlipCollider))
            {
                // Jets deal 2 damage and a projectile jet shot deals 1. The trigger is then
                // cleared, so the hand can be hurt only once per slam.
                float damage = 2f;
                JetshotScript jetShot = obj.GetComponentInChildren<JetshotScript>();
                if (jetShot && jetShot.isProjectile)
                {
                    damage = 1f;
                }
                Sounds.Play(Sounds.Fx_YetiHurt);
                entity.PlayAnimation(Boss2.Anims.Boss2HandHurt, false);
                entity.animator.AnimationCompleted=OnHandHurtComplete;
                entity.handCollider.triggerEnter = null;
                entity.Hit(damage, 4);
            }
        }

        private void OnHandHurtComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
            entity.ChangeState(Boss2.State.Normal);
        }

        private void OnSlamCollision(Collider2D obj)
        {
            if(obj.CompareTag(GameTags.Player))
            {
                var player=obj.GetComponentInParent<PlayerScript>();
				
				//The boss is to the right, so a force must be applied to the left.
				player.Rigidbody.AddForceAtPosition(Vector2.right*-entity.slamPower, entity.Pos);
				entity.StartCoroutine(_PushPlayer(player));
				entity.slamCollider.triggerEnter=null;
			}
		}
		
		IEnumerator _PushPlayer(PlayerScript player)
		{
			var pushDuration=0.3f;
			// With slamPower 5, power is 500, so each frame adds 500 times deltaTime for 0.3
			// seconds on top of the initial push.
			var power=entity.slamPower*100;
			while(pushDuration>0 && !hasExited)
			{
				player.Rigidbody.AddForceAtPosition(Vector2.right*-power*Time.deltaTime, entity.Pos);
				pushDuration-=Time.deltaTime;
				yield return null;
			}
		}


        /// <summary>
        /// Idle after the slam has been landed.
        /// </summary>
        void OnSlamLaughComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
		{			
			entity.PlayAnimation(Boss2.Anims.Boss2SlamIdle, false);
			// The pause before returning to Normal is picked between 2 and 3.5 seconds.
			exitTime=GameManager.Time+UnityEngine.Random.Range(2f, 3.5f);
			isLaughComplete=true;
		}
		
		public override void Update()
		{
			//Wait a few seconds after laughing, then go back to normal.
			if(isLaughComplete && GameManager.Time>exitTime)
			{
                entity.ChangeState(Boss2.State.Normal);
			}
			
			//Hawk hit detection. Actually happens at frame 8, but he moves a lot.
			if(entity.animator.CurrentFrame==6)
			{
				// The hitbox is active only while frame 6 shows. Its trigger is also cleared after
				// the first player contact, so the push lands at most once.
				entity.slamCollider.gameObject.SetActive(true);
			}
			else
			{
				entity.slamCollider.gameObject.SetActive(false);
			}


			if(entity.animator.CurrentFrame==7 && !isHandDown)
            {
                //The thundering stomp, hand drop
                entity.handCollider.gameObject.SetActive(true);
                isHandDown = true;
                entity.icicles.DropAll(0f);
                entity.StartCoroutine(_CameraShake());
                Sounds.Play(Sounds.Fx_YetiSlam);
                //Stop everything for a brief moment to emphasize the hit.
                AppManager.Sleep(0.1f);
            }
		}

        IEnumerator _CameraShake()
        {
            AppManager.Camera.StartShake();
            yield return new WaitForSeconds(1f);
            AppManager.Camera.StopShake();
        }
		
		public override void Exit ()
		{
			// Clearing the callback keeps a late completion of this state's clip from firing in
			// the next state.
			entity.animator.AnimationCompleted=null;
            entity.handCollider.gameObject.SetActive(false);
			hasExited=true;
			}

    }
}
