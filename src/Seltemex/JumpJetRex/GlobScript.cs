/*
 * Makes a glob latch onto a player who touches it. On a trigger from a player that can be hit, it
 * drops its trigger handler and colliders, sets isAttachedToPlayer and dispatches triggered. It
 * then parents itself to the player's view and drifts to the player's origin at seekSpeed units
 * per second. On arrival it hits the player with a glob hit if the player is still hittable, then
 * destroys itself. Animation helpers and a scale pulse serve the bouncer and conveyor scripts.
 */
using System;
using System.Collections;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class GlobScript : GameBehavior
	{
		public Action triggered;

		public float seekSpeed = 0.01f;

		private PlayerScript activePlayer;

		public bool isAttachedToPlayer;

		private void Start()
		{
			isFacingRight = true;
			Collisions.triggerEnter += OnTrigger;
		}

		private void OnTrigger(Collider2D obj)
		{
			activePlayer = obj.GetComponentInParent<PlayerScript>();
			if (activePlayer && activePlayer.model.CanBeHit(base.gameObject))
			{
				StartCoroutine(_AttachToPlayer());
				// Clearing the handler and disabling colliders means each glob attaches only once.
				Collisions.triggerEnter = null;
				EnableColliders(false, null);
				isAttachedToPlayer = true;
				Dispatch(triggered);
			}
		}

		private IEnumerator _AttachToPlayer()
		{
			base.transform.parent = activePlayer.view.transform;
			if (Rigidbody)
			{
				// Removing the rigidbody leaves the parented position under the coroutine's
				// control alone.
				UnityEngine.Object.Destroy(Rigidbody);
			}
			while (Vector2.Distance(Vector3.zero, base.transform.localPosition) > 0.02f)
			{
				base.transform.localPosition = Vector2.MoveTowards(base.transform.localPosition, Vector3.zero, seekSpeed * Time.deltaTime);
				yield return null;
			}
			// The player is checked again because they may have become unhittable during the
			// approach.
			if (activePlayer && activePlayer.model.CanBeHit(base.gameObject))
			{
				activePlayer.api.HitPlayer(PlayerHitType.Glob, null);
			}
			Destroy(base.gameObject);
		}

		public void SetSprite(string spriteName)
		{
			Animation.Stop();
			Animation.Sprite.SetSprite(spriteName);
		}

		public void GlobIn()
		{
			Animation.Play("GlobIn");
			Animation.AnimationCompleted = delegate
			{
				// Clearing the callback keeps the looping Glob clip from restarting itself on
				// every completion.
				Animation.AnimationCompleted = null;
				Animation.Play("Glob");
			};
		}

		public void GlobOut()
		{
			Animation.Play("GlobOut");
		}

		public void Squish()
		{
			StartCoroutine(_Squish());
		}

		private IEnumerator _Squish()
		{
			// Two pulses to 1.35 scale, 0.05 seconds apart, last 0.15 seconds in total.
			base.transform.localScale = Vector2.one * 1.35f;
			yield return new WaitForSeconds(0.05f);
			base.transform.localScale = Vector2.one;
			yield return new WaitForSeconds(0.05f);
			base.transform.localScale = Vector2.one * 1.35f;
			yield return new WaitForSeconds(0.05f);
			base.transform.localScale = Vector2.one;
		}
	}
}
