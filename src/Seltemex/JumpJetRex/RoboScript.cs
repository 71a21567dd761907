/*
 * Robot enemy with three states. In Normal it follows waypoints, optionally faces the player,
 * mirrors its explosion particles with its scale, and dies on touching ground. Body contacts kill
 * it: jets or flips, the head collider (which boosts the player's dash), the butt collider (which
 * pushes the player up) and destructible blocks (which also explode). The flame burns players who
 * are neither dashing nor dropping. Dying leads to Exploding, then after 1 s to WaitingForRespawn.
 * It respawns once its view is off camera, unless respawn is blocked or the game is a race.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;
using System.Collections;
using System;

namespace Seltemex.JumpJetRex {
	public class RoboScript : GameBehavior {

		public float playerBoostPower = 1f;
		public float moveSpeed = 0.5f;
		public State currentState;
		public ColliderDispatcher bodyCollider;
		public ColliderDispatcher flameCollider;
		public Transform explodeParticles;
		public Action destroyed;
		public Transform view;
		public bool blockRespawn;


		private WaypointFollowerScript waypoints;
		private PlayerScript activePlayer;
		public bool alwaysFacePlayer = true;

		public enum State {
			Normal,
			Exploding,
			WaitingForRespawn,
		}

		void Start() {
			// A negative x scale means the robot faces right.
			IsFacingRight = transform.localScale.x < 0;
			flameCollider.triggerEnter += OnFlameCollision;
			bodyCollider.collisionEnter += OnBodyCollision;
			// Solid collisions and trigger entries both go to the same Collider2D handler.
			bodyCollider.triggerEnter += (col) => {
				OnBodyCollision(col);
			};
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			waypoints = GetComponentInChildren<WaypointFollowerScript>();
		}

		void OnFlameCollision(Collider2D obj) {
			if (!IsPlayer(obj.gameObject))  {
				return;
			}
			var player = obj.GetComponentInParent<PlayerScript>();
			if (!player.model.IsDashing && !player.model.IsDropping) {
				player.api.HitPlayer(PlayerHitType.Fire);
			}
		}

		void Update() {
			if (currentState == State.Normal)  {
				if (alwaysFacePlayer) {
					FacePlayer();
				}
				waypoints.Move(transform, moveSpeed * Time.deltaTime);
				if (transform.localScale.x < 0) {
					explodeParticles.transform.localScale = new Vector2(-1, 1);
				} else {
					explodeParticles.transform.localScale = Vector2.one;
				}
				if (GameTileMaps.isGroundAtPosition(transform.position)) {
					Die(false);
				}
			} else if (currentState == State.WaitingForRespawn && !blockRespawn && AppManager.gameType != GameType.Racing) {
				var f = 0.05f;
				var p = AppManager.Camera.Camera.WorldToViewportPoint(view.transform.position);
				// The margin is 5% of the viewport. Example: p.x −0.06 counts as off screen, while
				// 1.03 does not.
				if (p.x < -f || p.x > 1 + f || p.y < -f || p.y > 1 + f) {
					Respawn();
				}
			}
		}

		void OnBodyCollision(Collision2D obj) {
			OnBodyCollision(obj.collider);
		}

		void OnBodyCollision(Collider2D obj) {
			if (obj.gameObject.CompareTag(GameTags.KillJets) || obj.gameObject.CompareTag(GameTags.FlipCollider)) {
				Die(true);
			}
			// activePlayer is replaced on every body contact and is null when the contact is not
			// part of a player.
			activePlayer = obj.GetComponentInParent<PlayerScript>();
			if (obj.CompareTag(GameTags.HeadCollider))  {
				activePlayer.model.dashState.Boost();
				Die(true);
			}
			if (obj.CompareTag(GameTags.ButtCollider)) {
				StartCoroutine(_BoostPlayer());
				Die(true);
			}
			// Hitting a block explodes the block, but the death is not counted as a kill.
			if (obj.GetComponentInParent<DestructibleBlockScript>() != null) {
				var block = obj.GetComponentInParent<DestructibleBlockScript>();
				block.Explode();
				Die(false);
			}
		}

		IEnumerator _BoostPlayer() {
			activePlayer.Rigidbody.velocity = Vector2.zero;
			// After zeroing velocity, five upward pushes are applied 0.02 s apart, each scaled by
			// playerBoostPower × 100 × deltaTime.
			for (int loops = 5; loops > 0; loops --) {
				activePlayer.Rigidbody.AddForce(Vector2.up * playerBoostPower * 100f * Time.deltaTime);
				yield return new WaitForSeconds(0.02f);
			}
		}

		void Die(bool killedByPlayer = false) {
			Sounds.Play(Sounds.Fx_Explosion0);
			animator.gameObject.SetActive(false);
			EnableColliders(false);
			StartCoroutine(_FireParticles());
			currentState = State.Exploding;
			Dispatch(destroyed);
			// Only player kills are counted in stats; ground and block deaths pass false.
			if(killedByPlayer){
				Stats.RoboKilled();
			}
		}

		IEnumerator _FireParticles() {
			explodeParticles.gameObject.SetActive(true);
			var systems = explodeParticles.GetComponentsInChildren<ParticleSystem>();
			foreach (var s in systems) {
				// Each particle system is rewound so the full burst replays after every death.
				s.time = 0;
				s.Play();
			}
			yield return new WaitForSeconds(1f);
			currentState = State.WaitingForRespawn;
		}

		/// <summary>
		/// Visuals and colliders are restored where the robot died; its position is not changed.
		/// </summary>
		public void Respawn() {
			animator.gameObject.SetActive(true);
			EnableColliders(true);
			currentState = State.Normal;
			explodeParticles.gameObject.SetActive(false);
		}

		public bool IsVisible {
			get {
				return animator.GetComponent<Renderer>().isVisible;
			}
		}
	}
}
