/*
 * Plays the player's death and reports when it has finished. Enter records the body's kinematic
 * flag and mass so Exit can restore them. It fires the killed event and starts one of three
 * coroutine sequences chosen by hitType: Electric and Fire use fry-and-fall, Glob uses the glob
 * sequence, and any other type uses the generic one. Each sequence ends by dispatching
 * deathAnimCompleted. When every player is dead, a second coroutine pauses the game clock and may
 * turn on a skip, letting a Drop press dispatch deathAnimCompleted early. Exit stops the active
 * sequence and resets the visuals, colliders and rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Seltemex.JumpJetRex.Player {
	[System.Serializable]
    public class PlayerDeadState : FSMState<PlayerScript, PlayerStateType>
    {
        /// <summary>
        /// Set before Enter; it decides which death sequence runs.
        /// </summary>
        public PlayerHitType hitType;
        /// <summary>
        /// Passed along with the killed event in Enter.
        /// </summary>
        public GameObject hitSource;
        public bool wasKinematic;
        public float origMass;
        /// <summary>
        /// True during the glob sequence. It stops _StopClock from turning on the skip, because the
        /// glob sequence turns on the skip itself.
        /// </summary>
        public bool isGlobbedUp;
        /// <summary>
        /// While true, Update lets a Drop press end the death early. It is cleared after one use
        /// and again in Exit.
        /// </summary>
        public bool enableSkip;
        /// <summary>
        /// The death sequence coroutine, kept so Exit can stop it. The _StopClock coroutine is not
        /// stored here.
        /// </summary>
        Coroutine activeCoroutine;
        Transform globDeath;
        float respawnDelay;

        public override PlayerStateType Id
        {
            get { return PlayerStateType.Dead; }
        }

        public override void Enter()
        {
            enableSkip = false;
            wasKinematic = entity.Rigidbody.isKinematic;
            origMass = entity.Rigidbody.mass;
            entity.deathCount++;
            entity.api.ResetBoosts();
            entity.animator.AnimationCompleted = null;
            // Seconds spent in the final phase of each sequence: 0.8 in PvP and Racing, 2.1 in
            // every other game type.
            respawnDelay = AppManager.gameType == GameType.PvP || AppManager.gameType == GameType.Racing ? 0.8f : 2.1f;
            entity.Dispatch(entity.actions.killed, entity, hitSource);

            if(hitType == PlayerHitType.Electric || hitType == PlayerHitType.Fire) {
                activeCoroutine = entity.StartCoroutine(_FryAndFallSequence());
            } else if(hitType == PlayerHitType.Glob) {
                activeCoroutine = entity.StartCoroutine(_GlobAndFallSequence());
            } else {
                activeCoroutine = entity.StartCoroutine(_GenericDeathSequence());
            }
            if(AppManager.Players.AllDead) {
                entity.StartCoroutine(_StopClock());
            }
        }

        public override void Update ()
        {
            // Until a sequence disables inputs, the player can still turn and jump. The glob
            // sequence leaves inputs on for its first 1.5 seconds.
            if( ! entity.DisableInputs) {
                entity.api.FaceControllerDirection();
                if(entity.model.input.jumpWasTapped) {
                    entity.api.Jump(1);
                }
            }
            if(enableSkip) {
                if(entity.inputSource != null && entity.inputSource.WasDropPressed) {
                    // Ends the death early through the same event the sequences send at their end.
                    entity.Dispatch(entity.actions.deathAnimCompleted, entity);
                    enableSkip = false;
                }
            }
        }

        IEnumerator _StopClock() {
            if(entity.GameManager != null) {
                // Runs only when entity.GameManager is set: bumps the static ClockTime by one and
                // pauses the game clock.
                GameManager.ClockTime++;
                entity.GameManager.api.PauseClock(true);
            }
            yield return new WaitForSeconds(0.358f);
            //Platformer level, prevent soft locks
            if( ! isGlobbedUp && GameManager.instance) {
                enableSkip = true;
            }
        }

        public override void Exit() {
            if(activeCoroutine != null) {
                // Only the death sequence is stopped here, so a _StopClock that is still running
                // can turn on enableSkip afterwards.
                entity.StopCoroutine(activeCoroutine);
            }
            entity.DisableInputs = false;
            entity.animator.AnimationCompleted = null;
            enableSkip = false;
            isGlobbedUp = false;
            // Removes the glob effect if the player leaves this state before the glob sequence has
            // destroyed it.
            if(globDeath) {
                entity.Destroy(globDeath.gameObject);
            }
            entity.api.SetVisible(true);
            entity.bodyColliders.localPosition = Vector2.zero;
            entity.bodyColliders.localScale = new Vector2(1,1);
            entity.bodyColliders.gameObject.SetActive(true);
            entity.Rigidbody.fixedAngle = true;
            entity.Rigidbody.mass = origMass;
            entity.transform.rotation = Quaternion.identity;
            // Restores the kinematic flag saved in Enter, which undoes the changes the fry
            // sequence makes.
            entity.Rigidbody.isKinematic = wasKinematic;
        }

        IEnumerator _GenericDeathSequence() {
            entity.DisableInputs = true;
            entity.api.PlayAnimation (RexAnims.Dead);
            if(AppManager.gameType == GameType.Platformer) {
                AppManager.Sleep(0.15f);
            }
            var currentCameraTarget = AppManager.Camera.FollowTarget;
            // When everyone is dead outside PvP and Racing, the camera stops following and the
            // music fades down. The earlier target is kept so following can resume later.
            if(AppManager.Players.AllDead && AppManager.gameType != GameType.PvP && AppManager.gameType != GameType.Racing) {
                AppManager.Camera.FollowTarget = null;
                Sounds.FadeMusicTo(0.65f, 0.5f);
            }
            Sounds.Play(Sounds.Music_DeathJingle, 0.8f);
            entity.bodyColliders.gameObject.SetActive(false);
            // This local copy shadows the field. It lets the body freeze for 0.25 seconds and then
            // return to its state from just before the freeze, after which it gets an upward pop
            // of 200.
            var wasKinematic = entity.Rigidbody.isKinematic;
            entity.Rigidbody.isKinematic = true;
            yield return new WaitForSeconds(0.25f);
            entity.Rigidbody.isKinematic = wasKinematic;
            entity.Rigidbody.AddForce(Vector2.up * 200f);
            yield return new WaitForSeconds(respawnDelay);
            Sounds.FadeMusicTo(1f, 1);
            // Camera following resumes only if there was a target at the start and all players are
            // still dead.
            if(currentCameraTarget != null && AppManager.Players.AllDead) {
                AppManager.Camera.FollowPlayer();
            }            
            
            entity.bodyColliders.gameObject.SetActive(true);
            entity.Dispatch(entity.actions.deathAnimCompleted, entity);
        }

        IEnumerator _FryAndFallSequence() {
            entity.DisableInputs = true;
            if(hitType == PlayerHitType.Fire) {
                Sounds.Play (Sounds.Fx_DeathLaser);
                entity.api.PlayAnimation (RexAnims.Burn);
            } else {
                Sounds.Play (Sounds.Fx_DeathLaser);
                entity.api.PlayAnimation (RexAnims.Zap);
            }
            if(AppManager.gameType == GameType.Platformer) {
                AppManager.Sleep(0.1f);
            }
            bool hasLanded = false;
            // Detects landing from a moving average: the last 30 vertical speeds are summed each
            // frame, and the body counts as landed when the absolute average is below 0.01. For
            // example, 30 frames at speed 0 give an average of 0.
            int framesToCount = 30;
            List<float> speeds = new List<float>();
            while(!hasLanded) {
                speeds.Add(entity.Rigidbody.velocity.y);
                float sum = 0;
                if(speeds.Count >= framesToCount) {
                    var i = speeds.Count;
                    // Starts at speeds.Count and decrements before reading, so the loop sums
                    // indices Count-1 down to Count-30, exactly 30 values.
                    while(i-- > speeds.Count - framesToCount) {
                        sum += speeds[i];
                    }
                    var avg = Mathf.Abs(sum / framesToCount);
                    if(avg < 0.01) {
                        hasLanded = true;
                    }
                }
                yield return null;
            }
            entity.Rigidbody.velocity = Vector2.zero;
            if(hitType == PlayerHitType.Electric) {
                entity.api.PlayAnimation(RexAnims.Pile);
            } else {
                entity.api.PlayAnimation(RexAnims.PileBurnt);
            }
            yield return new WaitForSeconds(0.1f);
            Sounds.Play (Sounds.Fx_DeathBurn);
            // Flattens the body colliders to between 0.7 and 0.8 of full height for the pile pose,
            // with gravity acting on the body again.
            entity.bodyColliders.localScale = new Vector2(1, 0.7f + Random.Range(0, 0.1f));
            entity.Rigidbody.isKinematic = false;
            yield return new WaitForSeconds(respawnDelay);
            // After the delay, shrinks the colliders to 5% and makes the body kinematic before
            // reporting that the death is done.
            entity.bodyColliders.localScale = new Vector2(0.05f, 0.05f);
            entity.Rigidbody.isKinematic = true;
            entity.Dispatch(entity.actions.deathAnimCompleted, entity);
        }

        IEnumerator _GlobAndFallSequence() {
            // Doubles the mass while globbed. Exit restores the value saved in Enter.
            entity.Rigidbody.mass = origMass * 2;
            isGlobbedUp = true;
            entity.api.PlayAnimation(RexAnims.Idle);

            globDeath = entity.Instantiate(entity.prefabs.globDeath.transform);
            globDeath.gameObject.SetActive(true);
            globDeath.transform.position = entity.Pos;
            globDeath.transform.localScale = entity.transform.localScale;
            // Parented to the player's view, so the glob moves with the player.
            globDeath.transform.parent = entity.view.transform;
            var globAnim = globDeath.GetComponentInChildren<tk2dSpriteAnimator>();
            globAnim.Play();
            // The first animation event of the glob effect hides the player sprite.
            globAnim.AnimationEventTriggered = (_, __, ___) => {
                entity.api.SetVisible(false);
            };
            // For 1.5 seconds the player can still turn and jump inside the glob. After that
            // inputs lock, the skip turns on and the body may rotate.
            yield return new WaitForSeconds(1.5f);
            entity.DisableInputs = true;
            enableSkip = true;
            entity.Rigidbody.fixedAngle = false;
            yield return new WaitForSeconds(respawnDelay);
            entity.Destroy(globDeath.gameObject);
            entity.Dispatch(entity.actions.deathAnimCompleted, entity);
        }
        
    }
}
