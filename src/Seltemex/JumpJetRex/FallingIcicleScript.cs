/*
 * Drops an icicle when the player enters a trigger, shows a puff when it lands, and can respawn
 * it. Start caches the icicle's sprite and animator, subscribes to its groundHit event and calls
 * Reset, which holds the icicle kinematic at its local origin. Drop disables the trigger and plays
 * the icicle animation. After the delay it makes the body non-kinematic so physics moves it.
 * OnGroundHit hides and freezes the icicle and plays the puff. When respawn is set, Reset follows
 * a second later. isReadyToFall and hasHitGround make each drop and each landing run once.
 */
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class FallingIcicleScript : GameBehavior
	{
		private tk2dSpriteAnimator icicleAnimation;

		public tk2dSpriteAnimator puffAnimation;

		public Collider2D triggerCollider;

		public FallingIcicleCollisionScript icicle;

		private bool hasHitGround;

		private tk2dSprite icicleSprite;

		private bool isReadyToFall = true;

		public bool respawn = true;

		private void Awake()
		{
		}

		private void Start()
		{
			icicleSprite = icicle.GetComponentInChildren<tk2dSprite>();
			icicleAnimation = icicle.GetComponentInChildren<tk2dSpriteAnimator>();
			icicle.groundHit += OnGroundHit;
			Reset();
		}

		private void OnGroundHit()
		{
			// Ground events are ignored while the icicle rests at its spawn and after the first
			// landing of a drop.
			if (isReadyToFall || hasHitGround)
			{
				return;
			}
			hasHitGround = true;
			icicle.GetComponent<Collider2D>().enabled = false;
			icicle.GetComponent<Rigidbody2D>().isKinematic = true;
			icicle.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			icicleSprite.GetComponent<Renderer>().enabled = false;
			puffAnimation.gameObject.SetActive(true);
			puffAnimation.PlayFrom(0f);
			// Assigning rather than adding means repeated landings don't stack callbacks.
			puffAnimation.AnimationCompleted = delegate
			{
				puffAnimation.gameObject.SetActive(false);
			};
			if (respawn)
			{
				StartCoroutine(_ResetAfterDelay());
			}
		}

		private IEnumerator _ResetAfterDelay()
		{
			yield return new WaitForSeconds(1f);
			Reset();
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			if (col.gameObject.CompareTag(GameTags.Player))
			{
				// Player contact waits half a second before the icicle falls; direct callers can
				// pass 0 to drop at once.
				Drop(0.5f);
			}
		}

		public void Drop(float delay = 0f)
		{
			if (isReadyToFall)
			{
				isReadyToFall = false;
				triggerCollider.enabled = false;
				icicleAnimation.Play();
				StartCoroutine(_DropIcicle(delay));
			}
		}

		private IEnumerator _DropIcicle(float delay = 0f)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			icicle.GetComponent<Rigidbody2D>().isKinematic = false;
		}

		public void Reset()
		{
			isReadyToFall = true;
			triggerCollider.enabled = true;
			icicle.GetComponent<Collider2D>().enabled = true;
			// The Vector2 converts to a Vector3 with z 0, putting the icicle back on its parent's
			// origin.
			icicle.transform.localPosition = Vector2.zero;
			icicleSprite.GetComponent<Renderer>().enabled = true;
			icicle.GetComponent<Rigidbody2D>().isKinematic = true;
			icicleAnimation.Stop();
			puffAnimation.gameObject.SetActive(false);
			hasHitGround = false;
		}
	}
}
