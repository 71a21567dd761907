/*
 * Three states of the third boss's state machine, each given the boss as entity, driving its
 * animation and colliders through Enter, Update and Exit. The seed-shot state plays the spit
 * animation for spitDuration seconds and then hands over to WaitAndAttack. The stunned state drops
 * the boss to the ground, opens its weak spot to damage for stunDuration seconds and then wakes
 * it. The dead state stops the animator, and ShowCorpse lays out a body that only reacts to hits.
 * All three share the animator's AnimationCompleted and AnimationEventTriggered slots, so each
 * state clears or replaces callbacks left by the state before it.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Boss3;

namespace Seltemex.JumpJetRex.Boss3 {
	class SeedShotState : FSMState<Boss3,Boss3.State> {

		public override Boss3.State Id {
			get {
				return Boss3.State.SeedShot;
			}
		}

		/// <summary>
		/// Absolute Time.time at which Update leaves the state, set again on each Enter.
		/// </summary>
		float spitEndTime;

		public SeedShotState() {
		}

		public override void Enter() {
			// Clears a completion callback left by an earlier state so it cannot fire when the
			// spit clip ends.
			entity.animator.AnimationCompleted = null;
			entity.PlayAnimation(Boss3.Anims.Boss3SpitAttack);
			// The seed shooter is switched on by the clip's animation event rather than at Enter,
			// so seeds only appear from the spit frame on.
			entity.animator.AnimationEventTriggered = this.OnSpitEvent;
			spitEndTime = Time.time + entity.spitDuration;
		}

		public override void Update() {
			if(Time.time > spitEndTime) {
				entity.ChangeState(Boss3.State.WaitAndAttack);
			}
		}


		void OnSpitEvent(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2, int arg3) {
			entity.seedShooter.gameObject.SetActive(true);
		}

		/// <summary>
		/// Turns the shooter off and unhooks the event even when the state is left before the timer
		/// runs out.
		/// </summary>
		public override void Exit() {
			entity.seedShooter.gameObject.SetActive(false);
			entity.animator.AnimationEventTriggered = null;
		}
	}
    internal class StunnedState : FSMState<Boss3, Boss3.State>
    {
        public override Boss3.State Id
        {
            get
            {
                return Boss3.State.Stunned;
            }
        }

        float fallSpeed;
        bool isGrounded;
        float recoveryTime;
        bool isRecovering;


        public StunnedState()
        {
        }

        public override void Enter()
        {
            // Resets every per-stun flag, because the same state object is reused on each stun.
            this.isRecovering = false;
            this.isGrounded = false;
            fallSpeed = 0;

            entity.EnableMovCollider(true);
            entity.copterCollider.gameObject.SetActive(false);

            entity.animator.AnimationCompleted = null;
            entity.PlayAnimation(Boss3.Anims.Boss3Falling);
            Achievements.Submit(Achievements.Type.seedslam);
        }

        public override void Update()
        {
            if(!isGrounded) {
                // Falls from rest with a constant acceleration of 3 units per second squared;
                // after one second the speed is about 3 and the drop about 1.5 units, the exact
                // figure depending on frame timing.
                fallSpeed += 3 * Time.deltaTime;
                entity.transform.position -= new Vector3(0, fallSpeed, 0) * Time.deltaTime;
                // Landing is found by a tile lookup at the groundChecker point, not by physics, so
                // the boss keeps falling until that point is inside a ground tile.
                if(GameTileMaps.isGroundAtPosition(entity.groundChecker.position)) {
                    entity.CameraShake();
                    isGrounded = true;
                    recoveryTime = Time.time + entity.stunDuration;
                    entity.EnableGroundBody(true);
                    entity.PlayAnimation(Boss3.Anims.Boss3GroundSmash);
                    // The weak spot is subscribed only when the smash clip reaches its event
                    // frame, so hits during the fall or early in the smash do nothing; the
                    // callback clears itself so the subscription happens once.
                    entity.animator.AnimationEventTriggered = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c) {
                        entity.animator.AnimationEventTriggered = null;
                        entity.weakSpotCollider.triggerEnter+= OnWeakSpotHit;
                    };
                    entity.animator.AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
                        entity.animator.AnimationCompleted = null;
                        entity.PlayAnimation(Boss3.Anims.Boss3GroundIdle);
                    };
                }
            }else {
                // isRecovering makes the recover clip start only once; the boss wakes only after
                // that clip completes.
                if (!isRecovering && Time.time > recoveryTime) {
                    isRecovering = true;
                    entity.PlayAnimation(Boss3.Anims.Boss3GroundRecover);
                    entity.animator.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
                        entity.animator.AnimationCompleted = null;
                        entity.EnableGroundBody(false);
                        entity.WakeUp();
                    };
                }
            }
        }

        /// <summary>
        /// Damage is a share of weakSpotDamage chosen by tag: with weakSpotDamage 8, butt, head or
        /// rocket give 2, flip gives 4, and a jet shot gives 8 as a projectile and 4 otherwise; any
        /// other tag deals nothing.
        /// </summary>
        void OnWeakSpotHit(Collider2D obj) {
            float damage = 0;
            if (obj.CompareTag(GameTags.ButtCollider) ||
                obj.CompareTag(GameTags.HeadCollider) ||
                obj.CompareTag(GameTags.RocketCollider)
               ) {
                damage = entity.weakSpotDamage * 0.25f;
            }
            else if (obj.CompareTag(GameTags.FlipCollider)) {
                damage = entity.weakSpotDamage * 0.5f;
            }
            else if (obj.CompareTag(GameTags.KillJets)) {
                JetshotScript shot = obj.GetComponentInParent<JetshotScript>();
                damage = entity.weakSpotDamage * (shot.isProjectile? 1f : 0.5f);
                shot.Explode(true);
            }

            if (damage > 0) {
                entity.Hit(damage, 3);
                // While recovering, the hit clip is skipped so the recover clip's completion
                // callback, which wakes the boss, is not replaced.
                if (!isRecovering) {
                    entity.PlayAnimation(Boss3.Anims.Boss3GroundHit);
                    entity.animator.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
                        entity.animator.AnimationCompleted = null;
                        entity.PlayAnimation(Boss3.Anims.Boss3GroundIdle);
                    };
                }
            }

        }

        public override void Exit()
        {
            entity.weakSpotCollider.triggerEnter -= OnWeakSpotHit;
            // The ground body is switched off only while health remains; at zero health it stays
            // enabled.
            if (entity.health > 0) {
                entity.EnableGroundBody(false);
            }
        }
    }

    internal class DeadState : FSMState<Boss3, Boss3.State>
    {
        public override Boss3.State Id
        {
            get
            {
                return Boss3.State.Dead;
            }
        }

        public DeadState()
        {
        }

        public override void Enter()
        {
            // Sets the inherited isLocked flag and stops the animator with no completion callback
            // left pending.
            this.isLocked = true;
            entity.animator.AnimationCompleted = null;
            
            entity.animator.Stop();
        }

        /// <summary>
        /// The boss is moved back to startPosition and given its ground body only when normalBody
        /// is active; the idle clip plays and the weak spot is subscribed in either case.
        /// </summary>
        public void  ShowCorpse() {
            if (entity.normalBody.gameObject.activeSelf) {
                entity.transform.position = entity.startPosition;
                entity.EnableGroundBody(true);
            }
            entity.PlayAnimation(Boss3.Anims.Boss3GroundIdle);

            entity.weakSpotCollider.triggerEnter += OnCollision;

        }

        /// <summary>
        /// Hits with the listed tags only play a hit reaction that returns to ground idle; no
        /// damage is applied here.
        /// </summary>
        void OnCollision(Collider2D obj) {
            if (obj.CompareTag(GameTags.KillJets) ||
                obj.CompareTag(GameTags.HeadCollider) ||
                obj.CompareTag(GameTags.ButtCollider) ||
                obj.CompareTag(GameTags.FlipCollider) ||
                obj.CompareTag(GameTags.RocketCollider)) {

                entity.PlayAnimation(Boss3.Anims.Boss3GroundHit);
                entity.animator.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
                    entity.animator.AnimationCompleted = null;
                    entity.PlayAnimation(Boss3.Anims.Boss3GroundIdle);
                };
            }
        }
    }
}
