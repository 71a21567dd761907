/*
 * Runs a boss encounter: a player entering the start trigger makes the camera pan to a focus
 * point. The door then closes, the boss wakes and the music switches. The fight resets when all
 * players die, unless continuousBattleMode is set. Boss death arrives through the died event and
 * plays a slow-motion white-out before play resumes and the door opens. isFightStarted blocks
 * re-entry, wasFightStarted lets later fights skip disabling players, and a player finishing
 * stasis re-arms the trigger while the boss lives.
 */
using UnityEngine;
using System;
using System.Collections;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	public class BossFightManager : GameBehavior
	{
		public tk2dSprite whiteOutSprite;

		public Transform cameraFocusPoint;

		public Transform rightDoor;

		public ColliderDispatcher startCollider;

		public BossHealthGuiScript healthBar;

		public BaseBossScript boss;

		public bool continuousBattleMode;
		
		public bool disablePlayersEachTime = true;
		
		public bool openDoorWhenDead = true;

		public bool focusCameraOnBoss = true;

		bool isFightStarted;

		bool wasFightStarted;

		CameraScript gameCamera;

		bool isBossDead;

		PlayerScript startTriggerPlayer;


		void Start()
		{
			gameCamera = AppManager.Camera;
			foreach (var p in AppManager.Players.instances)
			{
				p.actions.stasisCompleted += OnPlayerStasisComplete;
			}
			boss.died += DetroyBoss;

			startCollider.triggerEnter += OnStartColliderTriggered;

			if (healthBar)
			{
				healthBar.gameObject.SetActive(false);
			}
		}


		/// <summary>
		/// Moves the died subscription to the new boss so only one boss ends the fight; value must
		/// not be null.
		/// </summary>
		public void SetBoss(BaseBossScript value)
		{
			if (boss)
			{
				boss.died -= DetroyBoss;
			}
			boss = value;
			boss.died += DetroyBoss;
		}


		void Update()
		{
			if (Application.isEditor && Input.GetKeyDown(KeyCode.F))
			{
				boss.Die();
			}

			// Clearing isFightStarted here lets StartFight run again when the trigger is re-armed.
			if (isFightStarted && AppManager.Players.AllDead)
			{
				EndFight();
			}

			if (GameManager.isGameFinished)
			{
				rightDoor.gameObject.SetActive(true);
			}
		}


		void OnPlayerStasisComplete(PlayerScript player)
		{
			if (!isBossDead && !continuousBattleMode)
			{
				startCollider.gameObject.SetActive(true);
			}
		}


		void DetroyBoss()
		{
			EndFight();
			isBossDead = true;
			StartCoroutine(_DestroyBoss());
		}

		void OnStartColliderTriggered(Collider2D col)
		{
			if (col.gameObject.CompareTag(GameTags.Player))
			{
				startTriggerPlayer = col.gameObject.GetComponentInParent<PlayerScript>();
				StartFight();
			}
		}


		void StartFight()
		{
			if (isFightStarted) return;
			
			isFightStarted = true;
			StartCoroutine(_StartFight());
			// Setting this after StartCoroutine matters: the coroutine runs synchronously up to
			// its first yield, so on the first fight it still reads false and disables players.
			wasFightStarted = true;
		}


		IEnumerator _StartFight()
		{
			if (GameManager.ghostRecorder)
			{
				GameManager.ghostRecorder.blockPlayback = true;
			}
			startCollider.gameObject.SetActive(false);


			// True on the first fight, or on every fight when disablePlayersEachTime is set.
			var disablePlayers =
					!wasFightStarted || disablePlayersEachTime;

			//Focus on players
			foreach (var player in AppManager.Players.instances)
			{
				if (disablePlayers)
				{
					player.DisableInputs = true;
					player.Rigidbody.velocity = Vector2.zero;
					player.api.SetState(PlayerStateType.Normal);
				}
				
				// Move player next to trigger player
				if (player != startTriggerPlayer)
				{
					// Other players land 0.1 to 0.3 units left of the player who hit the trigger.
					player.Pos = startTriggerPlayer.Pos + Vector3.right * UnityEngine.Random.Range(-0.3f, -0.1f);
				}
			}

			// Music fades out unless a boss track is already playing, so a restarted fight keeps
			// it going.
			if(Sounds.CurrentMusic != Sounds.Music_BossFight && Sounds.CurrentMusic != Sounds.Music_BossFight2)
			{
				Sounds.FadeMusicTo(0, 1);
			}

			if (focusCameraOnBoss)
			{
				gameCamera.SetScrollMode(CameraMode.NormalWithEdges);
			}
			gameCamera.FollowTarget = null;
			// The camera pans at 1 unit per second when players were stopped, else 2; z is kept so
			// the camera stays at its depth.
			int cameraSpeed = disablePlayers ? 1 : 2;
			
			//Move camera to focus area
			while (Vector2.Distance(gameCamera.transform.position, cameraFocusPoint.transform.position) > 0.01)
			{
				Vector3 newPos = Vector2.MoveTowards(
					gameCamera.transform.position,
					cameraFocusPoint.transform.position,
					cameraSpeed * Time.deltaTime
				);
				newPos.z = gameCamera.transform.position.z;
				gameCamera.transform.position = newPos;
				yield return null;
			}

			gameCamera.FollowTarget = cameraFocusPoint.gameObject;

			//Wake up boss
			rightDoor.gameObject.SetActive(true);
			Sounds.Play(Sounds.Fx_BossDoorClose);
			yield return new WaitForSeconds(.5f);

			boss.WakeUp();
			if (healthBar)
			{
				healthBar.gameObject.SetActive(true);
				healthBar.AnimateIn();
			}

			// The Boss1 level uses Music_BossFight and every other level Music_BossFight2; the
			// track restarts only if it is not already playing.
			var bossMusic = Sounds.Music_BossFight2;
			if (Application.loadedLevelName == LevelNames.Boss1)
			{
				bossMusic = Sounds.Music_BossFight;
			}

			if (Sounds.CurrentMusic != bossMusic)
			{
				Sounds.PlayMusic(bossMusic);
			}

			// Without boss focus, the camera pans back after 2 seconds and _ReturnCamera restores
			// input; otherwise input is restored here.
			if (!focusCameraOnBoss)
			{
				yield return new WaitForSeconds(2);
				StartCoroutine(_ReturnCamera());
			}
			else
			{
				AppManager.Players.DisableInputs = false;
			}
		}


		/// <summary>
		/// In continuous mode the fight stays flagged as started, so StartFight remains blocked and
		/// ghost playback stays blocked.
		/// </summary>
		void EndFight(bool isBossDead = false)
		{
			if (!continuousBattleMode)
			{
				isFightStarted = false;
				if (GameManager.ghostRecorder)
				{
					GameManager.ghostRecorder.blockPlayback = false;
				}
			}
		}


		/// <summary>
		/// Freezes players, pans the camera to the triggering player at 2 units per second, then
		/// returns to player follow and restores input.
		/// </summary>
		IEnumerator _ReturnCamera()
		{
			AppManager.Players.DisableInputs = true;
			AppManager.Players.Vel = Vector2.zero;

			gameCamera.FollowTarget = null;
			while (Vector2.Distance(gameCamera.transform.position, startTriggerPlayer.transform.position) > 0.01)
			{
				Vector3 newPos = Vector2.MoveTowards(
					gameCamera.transform.position,
					startTriggerPlayer.transform.position,
					2 * Time.deltaTime
				);
				newPos.z = gameCamera.transform.position.z;
				gameCamera.transform.position = newPos;
				yield return null;
			}
			gameCamera.FollowPlayer();
			AppManager.Players.DisableInputs = false;
		}


		/// <summary>
		/// Plays the kill: the boss's slow-mo start hook runs, time scale drops to 0.01 and a white
		/// sprite at the camera fades to opaque. Then time returns to 1 and the boss's end hook
		/// runs before the white fades out. The loops poll the tweened alpha, so each ends only
		/// when its tween nears its target.
		/// </summary>
		IEnumerator _DestroyBoss()
		{
			AppManager.Players.Disable(true);
			Sounds.FadeMusicTo(0, .1f);
			boss.SlowMoKill_Start();
			yield return new WaitForEndOfFrame();
			AppManager.TimeScale = .01f;
			whiteOutSprite.transform.position =
				new Vector2(AppManager.Camera.Pos.x, AppManager.Camera.Pos.y);
			
			DG.Tweening.DOTween.To((c) => whiteOutSprite.color = new Color(1, 1, 1, c), 0, 1, 1);
			while (whiteOutSprite.color.a < .99f)
			{
				yield return null;
			}

			// With time scale 0.01 this waits 0.01 × 0.1 = 0.001 seconds.
			yield return new WaitForSeconds(AppManager.TimeScale * .1f);
			AppManager.TimeScale = 1;
			gameCamera.FollowPlayer();
			boss.SlowMoKill_End();
			DG.Tweening.DOTween.To((c) => whiteOutSprite.color = new Color(1, 1, 1, c), 1, 0, .3f);
			while (whiteOutSprite.color.a > .01f)
			{
				yield return null;
			}
			
			Sounds.PlayMusic(Sounds.Music_SpaceSound);

			AppManager.Players.Disable(false);
			startCollider.gameObject.SetActive(false);
			if (healthBar)
			{
				healthBar.gameObject.SetActive(false);
			}
			if (openDoorWhenDead)
			{
				rightDoor.gameObject.SetActive(false);
				Sounds.Play(Sounds.Fx_BossDoorClose);
			}
		}
	}
}
