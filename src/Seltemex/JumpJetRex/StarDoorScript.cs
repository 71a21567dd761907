/*
 * A door that opens when the collected rings reach the total, sliding its sprite aside and
 * clipping it so it looks like it retracts. Start computes the slide target from the collider size
 * and gathers the child dialogs. SetRingCount supplies counts and forwards the remaining number to
 * each dialog. Update calls Open once the count is met, then animates each frame until the sprite
 * is within 0.02 of the target, after which Update returns at once. Open disables all child
 * colliders and hides the dialogs. Close resets the sprite and re-enables the colliders, but
 * leaves the opening flags unchanged.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	public class StarDoorScript : GameBehavior {
		public bool isVertical;
		public bool closeOnSpinner = true;
		public bool disableRingCheck;
		public int numRingsCollected;
		public int numRingsTotal;

		bool isOpening;
		bool openCompleted;
		protected tk2dClippedSprite sprite;
		Vector2 closedPos;
		StarDoorDialogScript[] dialogs;

		public bool IsOpening { get { return isOpening; } }
		public bool IsClosed { get { return !isOpening && !openCompleted; } }

		void Start() {
			sprite = GetComponentInChildren<tk2dClippedSprite> ();
			BoxCollider2D col = GetComponentInChildren<BoxCollider2D> ();
			if (!isVertical) {
				// A horizontal door slides left by 90% of the collider width (width 2 gives (-1.8,
				// 0)). A vertical door slides up by the full height.
				closedPos = new Vector2 (-col.size.x * 0.9f, 0);
			} else {
				closedPos = new Vector2 (0, col.size.y);
			}

			// Passing true also collects dialogs that are currently inactive.
			dialogs = GetComponentsInChildren<StarDoorDialogScript> (true);
		}

		/// <summary>
		/// Layer names are built by appending PlayerIndex + 1. The door goes on the owner's camera
		/// layer. The owner's player layer then ignores the camera layers of every other player.
		/// IgnoreLayerCollision changes the global physics matrix.
		/// </summary>
		public void SetOwner(PlayerScript player) {
			SetLayer (GamePhysicsLayers.Camera + (player.PlayerIndex + 1), true);
			int playersLayer = LayerMask.NameToLayer ( GamePhysicsLayers.Player + (player.PlayerIndex + 1));
			foreach (PlayerScript p in AppManager.Players.instances) {
				if (p == player) continue;
				string p2CameraLayer = GamePhysicsLayers.Camera + (p.PlayerIndex + 1);
				Physics2D.IgnoreLayerCollision(playersLayer, LayerMask.NameToLayer(p2CameraLayer));
			}
		}
		
		void Update () {
			if (openCompleted) return;

			if (!isOpening) {
				// If both counts are still zero, the check passes and the door opens on its first
				// Update.
				if (!disableRingCheck && numRingsCollected >= numRingsTotal) {
					Open ();
				}
			} else {
				
				// The sprite moves 2.5 units per second toward the target.
				float step = 2.5f * Time.deltaTime;
				sprite.transform.localPosition = Vector2.MoveTowards (sprite.transform.localPosition, closedPos, step);
				float dist = Vector2.Distance (sprite.transform.localPosition, closedPos);

				if (isVertical) {
					// As dist shrinks to 0, the vertical clip offset goes from 0 to -1 and the
					// horizontal offset goes from 0 to 1, uncovering less of the sprite.
					sprite.ClipRect = new Rect (0, -1 + dist / closedPos.y, 1,1);
				} else {
					sprite.ClipRect = new Rect (1 - dist / -closedPos.x, 0, 1,1);
				}
				if (dist < 0.02f) {
					openCompleted = true;
				}
			}
		}

		public void Close() {
			sprite.transform.localPosition = Vector2.zero;
			sprite.ClipRect = new Rect (0, 0, 1, 1);
			Sounds.Play (Sounds.Fx_BossDoorClose, 1, 0, 1);

			BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D> ();
			foreach (BoxCollider2D col in colliders) {
				col.enabled = true;
			}
		}
		
		public void Open() {
			isOpening = true;
			foreach (StarDoorDialogScript dialog in dialogs) {
				dialog.gameObject.SetActive (false);
			}

			BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D> ();
			foreach (BoxCollider2D col in colliders) {
				col.enabled = false;
			}
		}

		internal void SetRingCount(int numRings, int numRingsCollected) {
			numRingsTotal = numRings;
			this.numRingsCollected = numRingsCollected;

			foreach (StarDoorDialogScript dialog in dialogs) {
				// Dialogs show the rings still needed: a total of 10 with 7 collected shows 3.
				dialog.SetRingCount (numRings - numRingsCollected);
			}
		}
	}
}
