/*
 * A collectible star. If the save already has this star type, it becomes a gem that pays 25 coins
 * instead. Touching it as a non-zombie player records the collection, hides the star, plays the
 * sparkle and particles, and fires triggered. When the sparkle finishes, collected fires. On
 * missionCompleted the star tweens to the player unless it is locked or collected.
 */
using System;

using Seltemex.Sound;
using UnityEngine;
using Seltemex.JumpJetRex.Player;
using DG.Tweening;

namespace Seltemex.JumpJetRex {
	public enum StarType {
		normal,
		sideMission,
		beamStar,
		jetless,
		timeTrial,
		noDeaths,
		roundTable
	}
	
	public class StarScript : GameBehavior {
		public StarType type;
		public tk2dSpriteAnimator star;
		public tk2dSpriteAnimator sparkle;
		public Transform particles;

		public Action animateOutComplete;
		public Action collected;
		public Action triggered;

		public bool isLocked;
		public bool isCollected;

		bool gemMode;
		Tweener activeTween;
		
		/// <summary>
		/// Every assignment restarts the matching animation, even if the value is unchanged.
		/// </summary>
		public bool GemMode {
			get {return gemMode;} 
			set {
				this.gemMode = value;
				if(value) {
					star.Play("EndStarGem");
				} else {
					star.Play("EndStar");
				}
			}
		}
		
		void Start () {
            
            // Disable particles
            particles.gameObject.SetActive(false);

			// Is this star already collected?
			if (GameManager) {
				if(GameManager.api.IsStarCollected(type)) {
					GemMode = true;
				}
				GameManager.missionCompleted += TweenToPlayer;
			}
		}

		/// <summary>
		/// Unhooking here stops the manager from calling TweenToPlayer on a destroyed star.
		/// </summary>
		void OnDestroy() {
			if (GameManager) {
				GameManager.missionCompleted -= TweenToPlayer;
			}
		}

		void TweenToPlayer(PlayerScript player) {
			if (isLocked || isCollected) return;

			// The target is the player's position at this moment; the star does not follow later
			// movement and arrives after 1 second.
			activeTween = transform.DOMove (player.Pos, 1).SetEase(Ease.InOutQuart);
		}

		void OnTriggerEnter2D(Collider2D col) {
			if (isLocked || isCollected) return;

			if(col.gameObject.CompareTag(GameTags.Player)) {
				PlayerScript p = col.GetComponentInParent<PlayerScript> ();
				if (p.model.IsZombie) {
					return;
				}

                // If the star is already collected, give the player coins instead
				if(GameManager) {
					if(gemMode) {
						GameManager.api.CollectCoin(25);
					} else {
						GameManager.api.CollectStar(type);
					}
				}

				Sounds.Play(Sounds.Fx_StarGet, 1, 0, 1);

				// The flag, the disabled collider and the hidden renderer together keep a second
				// touch from collecting again.
				isCollected = true;
				Collider.enabled = false;
				Renderer.enabled = false;

				sparkle.gameObject.SetActive (true);
				sparkle.Play (gemMode ? "EndStarGemSparkle" : "EndStarSparkle");
				// Plain assignment replaces any earlier completion handler.
				sparkle.AnimationCompleted = OnSparkleCompleted;

				particles.gameObject.SetActive (true);
                Dispatch(triggered);
            }
        }

		void OnSparkleCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
			Dispatch(collected);

			if (activeTween != null) {
				// Passing false stops the tween where it is instead of jumping to its end.
				activeTween.Kill (false);
			}
		}
	}
}
