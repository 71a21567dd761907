/*
 * Caps an icicle's fall speed and passes groundHit or playerHit to Dispatch when it finds ground
 * just below it or touches a player.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex {
	public class FallingIcicleCollisionScript : GameBehavior
	{

		public delegate void Delegate();

		public System.Action groundHit;
		public System.Action playerHit;
		public float maxYVelocity = 4.5f;

		void FixedUpdate() {
			// Max y velocity
			if(Mathf.Abs(Rigidbody.velocity.y) > maxYVelocity) {
				// Any vertical speed over the limit, up or down, becomes a straight fall at
				// maxYVelocity, with horizontal speed zeroed.
				Rigidbody.velocity = new Vector2(0, -maxYVelocity);
			}
		}

		void Update() {
			if(GameTileMaps.isGroundAtPosition(transform.position + Vector3.up * -0.1f)) {
				Dispatch(groundHit);
			}
		}

		void OnTriggerEnter2D(Collider2D col) {
			if(col.gameObject.CompareTag(GameTags.Player)) {
				Dispatch(playerHit);
			}

			if(col.gameObject.CompareTag(GameTags.Ground)) {
				Dispatch(groundHit);
			}
		}
	}
}
