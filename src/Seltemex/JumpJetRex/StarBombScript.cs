/*
 * A bomb that waits at its spawn point until a player touches it, then follows that player until a
 * core arms it, after which it drifts into the core and fades out. Start records the spawn point
 * and hooks PositionStar to the camera's updateCompleted event, so the bomb moves after the camera
 * has updated. Every state change goes through SetState, which stops all coroutines, so a running
 * fade ends on any change. Update calls Explode once starCount reaches zero while a player or core
 * holds the bomb, the bomb is not disabled and not all players are dead.
 */
using System;
using System.Collections;

using UnityEngine;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex {

	public class StarBombScript : GameBehavior {

		public enum State {
			Disabled,
			Active,
			Armed
		}

		public PlayerScript activePlayer;
		public AsteroidCoreScript activeCore;
		public float lightPower;
		public float starCount;
		public bool isExploding;

		public Action exploded;
		public Action armed;

		Vector3 spawnPt;
		public State state;
		bool isLockedInCore;

		/// <summary>
		/// Setting true starts the fade; setting false stops coroutines and restores full opacity
		/// and scale. The child oscillator is toggled on every set, even when the value is
		/// unchanged.
		/// </summary>
		public bool IsLockedInCore {
			get { return isLockedInCore; }

			set {
				if (isLockedInCore != value) {
					if (value) {
						StartCoroutine(_FadeOut ());
					} else {
						StopAllCoroutines ();
						Animation.Sprite.color = new Color (1, 1, 1, 1);
						transform.localScale = Vector3.one;
					}
				}
				isLockedInCore = value;
				GetComponentInChildren<OscillateScript> ().enabled = !isLockedInCore;
			}
		}

		/// <summary>
		/// Alpha falls 0.5 per second and scale 0.25 per second, so from alpha 1 the fade lasts 2 s
		/// and the scale ends near 0.5.
		/// </summary>
		IEnumerator _FadeOut() {
			while (Animation.Sprite.color.a > 0) {
				Color c = Animation.Sprite.color;
				c.a -= Time.deltaTime * 0.5f;
				Animation.Sprite.color = c;

				float scaleAmt = Time.deltaTime * 0.25f;
				transform.localScale = new Vector3 (transform.localScale.x - scaleAmt, transform.localScale.y - scaleAmt, 1);
				yield return null;
			}
		}

		public bool IsDisabled {
			get { return state == State.Disabled; }
			// Only true does anything; assigning false leaves the state as it is.
			set {
				if (value) {
					SetState (State.Disabled);
				}
			}
		}

		void Start() {
			spawnPt = Pos;
			AppManager.Camera.updateCompleted += PositionStar;
			Respawn ();
		}

		public void Respawn() {
			StopAllCoroutines ();
			SetState (State.Disabled);
			// Clearing IsLockedInCore here restores the sprite colour and scale if the bomb was
			// fading in a core.
			isExploding = IsLockedInCore = false;
			lightPower = 0;
			activePlayer = null;
			activeCore = null;
			Pos = spawnPt;
			EnableColliders (true, null);
			// The handler is added again on each respawn, because OnPlayerTriggered clears the
			// event after the first touch.
			Collisions.triggerEnter += OnPlayerTriggered;
			Sounds.PlayMusic (Sounds.Music_SpaceSound, 1, false);
		}

		void Update() {
			// Light drains at 1 per second once disabled; PositionStar holds it at 1 while the
			// bomb follows a player.
			if (IsDisabled && lightPower > 0) {
				lightPower -= Time.deltaTime;
			}

			if (!activePlayer && !activeCore) return;
			if (isExploding || IsDisabled) return;

			if (AppManager.Players.AllDead) return;

			// Negative counts are clamped to zero. Setting isExploding in Explode stops the call
			// from repeating on later frames.
			if (starCount <= 0) {
				starCount = 0;
				Explode ();
			}
		}

		void Explode() {
			StopAllCoroutines ();
			Sounds.Play (Sounds.Fx_LongExplosion, 1);

			// Six explosions start 0.2 s apart (0 to 1.0 s) and six slams start 0.25 s apart (0 to
			// 1.25 s).
			for (int i = 0; i < 6; i++) {
				Sounds.Play (Sounds.Fx_Explosion0, 1, i * 0.2f);
				Sounds.Play (Sounds.Fx_YetiSlam, 1, i * 0.25f);
			}

			isExploding = true;
			Dispatch (exploded);
		}

		void OnPlayerTriggered(Collider2D obj) {
			SetState (State.Active);
			// Setting the event to null removes every subscriber, so later touches do not change
			// the carrier.
			Collisions.triggerEnter = null;
			activePlayer = obj.GetComponentInParent<PlayerScript> ();
			activePlayer.actions.killed += OnPlayerDied;
			Sounds.PlayMusic (Sounds.Music_BossFight2, 1, false);
		}

		void OnPlayerDied(PlayerScript player, GameObject killer) {
			if (activePlayer) {
				activePlayer.actions.killed -= OnPlayerDied;
			}
			// The search range is unlimited, so any living player takes over the bomb. If none is
			// found, the bomb is disabled and the ambient music returns.
			activePlayer = AppManager.Players.FindClosest(Pos, float.MaxValue);
			if (activePlayer) {
				activePlayer.actions.killed += OnPlayerDied;
			} else {
				SetState (State.Disabled);
				Sounds.PlayMusic (Sounds.Music_SpaceSound, 1, false);
			}
		}

		/// <summary>
		/// Unhooking the death handler stops a later player death from reassigning the bomb.
		/// Setting activeCore sends PositionStar down its core branch.
		/// </summary>
		public void ArmBomb(AsteroidCoreScript core) {
			if (activePlayer) {
				activePlayer.actions.killed -= OnPlayerDied;
			}
			activePlayer = null;
			activeCore = core;

			SetState (State.Armed);
		}


		void PositionStar() {
			if (IsLockedInCore || IsDisabled) return;

			// The bomb moves toward the core at 0.5 units per second, with player input disabled.
			// Within 0.01 units, input is re-enabled once (the DisableInputs check) and the bomb
			// locks, which starts the fade.
			if (activeCore) {
				if (Vector2.Distance (activeCore.Pos, Pos) > 0.01f) {
					Pos = Vector2.MoveTowards (Pos, activeCore.Pos, Time.deltaTime * 0.5f);

					AppManager.Players.Disable (true);
				} else if (AppManager.Players.DisableInputs) {
					AppManager.Players.Disable (false);
					IsLockedInCore = true;
				}
			} else if (state != State.Armed && activePlayer) {
				int dir = activePlayer.IsFacingRight ? -1 : 1;

				// When facing right, dir is -1 and the goal is the player's position plus (-0.2,
				// 0.2), so the bomb trails behind and above the player. Each camera update closes
				// 7% of the gap.
				Vector3 goalPos = activePlayer.Pos + new Vector3(0.2f * dir, 0.2f, 0);
				Pos += (goalPos - Pos) * 0.07f;

				float d = Vector2.Distance (Pos, activePlayer.Pos );

				lightPower = 1;
			}
		}

		/// <summary>
		/// Polls once per frame until any player is alive, then respawns.
		/// </summary>
		IEnumerator _WaitForRespawn() {
			while (AppManager.Players.AllDead) {
				yield return null;
			}
			Respawn ();
		}

		void SetState(State state) {
			StopAllCoroutines ();

			if (state == State.Disabled) {
				Animation.Stop ();
				Animation.Sprite.SetSprite ("BombDisabled");
				transform.localScale = Vector3.one;
			}
			if (state == State.Active) {
				Animation.Play ("BombActive");
				GetComponentInChildren<OscillateScript> ().enabled = true;
				transform.localScale = Vector3.one;
			}
			if (state == State.Armed) {
				Animation.Play ("BombArmed");
				// The armed event fires before this.state is assigned, so listeners that read
				// state still see the previous value.
				Dispatch (armed);
			}
			this.state = state;
		}

		public bool IsArmed {
			get { return state == State.Armed; }
		}
	}
}
