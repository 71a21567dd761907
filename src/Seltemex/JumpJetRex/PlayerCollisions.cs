/*
 * Turns physics contacts and tile lookups into player state and hits. Awake caches the
 * PlayerScript on the same object, and Start subscribes to the dash-head and flip dispatchers, so
 * both must be assigned in the scene. Each Update refreshes the grounded and ceiling flags by
 * testing the tile map at the checker transforms. Collisions, triggers and flip hits all funnel
 * into CheckPlayerHit, which maps the hitter's tag to a hit type for HitPlayer.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class PlayerCollisions : GameBehavior {

		// Main collider that prevents the player from going through ground
		public Transform groundChecker;
		public Transform ceilingChecker;
		public Transform wallChecker;
		public ColliderDispatcher dashHeadCollider;
		public ColliderDispatcher flipCollider;
		Player.PlayerScript owner;

		void Awake()
		{
			owner = GetComponent<Player.PlayerScript>();
		}

		void Start()
		{
			dashHeadCollider.triggerEnter += OnDashHeadTriggered;
			flipCollider.triggerEnter += OnFlipTriggered;
		}

		void OnFlipTriggered(Collider2D obj)
		{
			// Flip-o-matic!
			var jetShot = obj.GetComponentInParent<JetshotScript>();
			// The player's own shots pass through. Another player's shot is taken over and sent
			// back the way it came: a shot at x 2 against an owner at x 5 is sent Left, at 1.1
			// times speed.
			if(jetShot && jetShot.owner != owner)
			{
				jetShot.SetOwner(owner);
				// Set direction based on relative position to incoming shot
				jetShot.SetDirection(obj.transform.position.x < owner.Pos.x ? Direction.Left : Direction.Right,
					1.1f, true);
			}
            // Player!
            else if (obj.GetComponentInParent<Player.PlayerScript>() is Player.PlayerScript player
                && player != this.owner && player.model.enableRexocide && player.model.CanBeHit(owner.gameObject))
            {
				// This player is in Rexocide mode! - The flipping player kills it
				player.api.HitPlayer(Player.PlayerHitType.Fire, owner.gameObject);
                Sounds.Play(Sounds.Fx_DeathLaser);
            }
            // Check to see if we have collided with a launcher bullet.
            else if (obj.GetComponentInParent<LauncherBulletScript>() is LauncherBulletScript bullet)
            {
                bullet.DestroyBullet();
            }
            else
            {
                CheckPlayerHit(obj.gameObject);
            }
		}

		/// <summary>
		/// Only solid, untagged-for-skip geometry counts as a head bump; debris, space balls,
		/// players, air colliders, robos and trigger colliders are ignored.
		/// </summary>
		void OnDashHeadTriggered(Collider2D col)
		{
			if (col.gameObject.CompareTag(GameTags.Debris)) {
				return;
			}

			if (col.gameObject.CompareTag(GameTags.SpaceBall)) {
				return;
			}

			if (col.gameObject.CompareTag(GameTags.Player)) {
				return;
			}

			if (col.gameObject.CompareTag(GameTags.AirCollider)) {
				return;
			}

			if (col.gameObject.CompareTag(GameTags.Robo))
			{
				return;
			}

			var collider2d = col.gameObject.GetComponent<Collider2D>();
			if (collider2d && collider2d.isTrigger) {
				return;
			}

            owner.Dispatch (owner.actions.hitWallWithHead, owner);
		}

		/// <summary>
		/// While dashing, both contact flags are forced false so the dash is not stopped by ground
		/// or ceiling. isFacingWall is cleared every frame, so it stays true only when something
		/// sets it again.
		/// </summary>
		void Update()
		{
			// We are in dash mode, easy passage!
			if (owner.model.IsDashing)
			{
				owner.model.IsGrounded = false;
				owner.model.isTouchingCeiling = false;
			}
			else
			{
				// Otherwise, HARD code check for hitting the ceiling
				owner.model.isTouchingCeiling = GameTileMaps.isGroundAtPosition(ceilingChecker.transform.position);
				owner.model.IsGrounded = GameTileMaps.isGroundAtPosition(groundChecker.transform.position);
			}
			owner.model.isFacingWall = false;
		}

		void OnCollisionEnter2D(Collision2D col)
		{
			CheckCollision(col);
		}

		/// <summary>
		/// Stay contacts are rechecked every physics step, so a hazard still touching the player
		/// hits again once HitPlayer's cooldown has ended.
		/// </summary>
		void OnCollisionStay2D(Collision2D col)
		{
			CheckCollision(col);
		}

		void CheckCollision(Collision2D col)
		{
            // Debris doesn't hurt player
            if (col.gameObject.CompareTag(GameTags.Debris))
            {
                return;
            }

			CheckPlayerHit(col.gameObject);
		}

		void OnTriggerEnter2D(Collider2D col)
		{
			CheckPlayerHit(col.gameObject);
		}

		void CheckPlayerHit(GameObject hitter)
		{
			if (!enabled || !owner.model.CanBeHit(hitter))
			{
                return;
			}


			// Jetshots hurt only when canHitPlayer is set, which FireJetshot copies from
			// enableRexocide, and never hurt their owner.
			if (hitter.CompareTag(GameTags.KillJets))
			{
				var jetshot = hitter.GetComponent<JetshotScript>();
				if (!jetshot.canHitPlayer || jetshot.owner == owner)
				{
					return;
				}
			}

			// Default kill condition
			if (hitter.CompareTag(GameTags.KillPlayer) || hitter.CompareTag(GameTags.KillPlayerCrush))
			{
				// Crush hazards use the Normal hit type, the same as plain kill hazards.
				owner.api.HitPlayer(Player.PlayerHitType.Normal, hitter);
			}
			else if (hitter.CompareTag(GameTags.KillPlayerElectric))
			{
				owner.api.HitPlayer(Player.PlayerHitType.Electric, hitter);
			}
			else if (hitter.CompareTag(GameTags.KillPlayerFire))
			{
				owner.api.HitPlayer(Player.PlayerHitType.Fire, hitter);
			}
			else if (hitter.CompareTag(GameTags.KillJets))
			{
				// Hit by another player
				owner.api.HitPlayer(Player.PlayerHitType.Fire, hitter);
			}
		}
	}
}
