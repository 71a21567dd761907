/*
 * Runs a boss that rests at its start position until its sprite is seen. It then gives a one-time
 * speech, fires through a child launcher and patrols three world points in a loop. Jet shots and
 * flip colliders cost one health each, at most once per 0.35 seconds. Below 5 health it opens and
 * moves faster, and at 0 it dispatches died for BossFightManager. If every player dies it stops
 * and glides back to start.
 */
using UnityEngine;
using System.Collections;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class NegaRexScript : BaseBossScript
	{
		public tk2dSprite sprite;
		public Transform movePt1, movePt2, movePt3;

		BossFightManager bossManager;

		LauncherTargetScript launcher;

		float cooldownEnd;

		Vector2 startPos;
		bool isAwake, isOpened;

		bool hasGivenSpeech;

		SpriteFlasher flasher;

		void Start()
		{
			bossManager = FindObjectOfType<BossFightManager>();

			launcher = GetComponentInChildren<LauncherTargetScript>();
			launcher.disableShot = true;

			//Remove transform parents so the don't move with the boss
			movePt3.transform.parent = movePt2.transform.parent =
					movePt1.transform.parent = null;

			flasher = gameObject.AddComponent<SpriteFlasher>();

			Collisions.triggerEnter += OnCollision;

			startPos = Pos;
			// Ten accepted hits kill it; the sixth, leaving 4, opens it.
			health = 10;
			Sleep();
			Sounds.PlayMusic(Sounds.Music_SpaceSound);
		}


		public override void Die()
		{
			StopAllCoroutines();

			Sounds.Play(Sounds.Fx_BossCry);
			Sounds.Play(Sounds.Fx_YetiHurt);
			Sounds.Play(Sounds.Fx_Boss1FinalHit);
			Sounds.Play(Sounds.Fx_Thud);
			Sounds.Play(Sounds.Fx_YetiRoar, 1, 0, .5f);

			Dispatch(died);
			AppManager.Players.Invincible(true);
		}

		public override void SlowMoKill_End()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// Called by BossFightManager at start of slow mo kill
		/// </summary>
		public override void SlowMoKill_Start()
		{
		}

		void OnCollision(Collider2D obj)
		{
			if (obj.CompareTag(GameTags.KillJets))
			{
				var jetshot = obj.GetComponentInParent<JetshotScript>();

				Hit(1);
				jetshot.Explode();
			}

			if (obj.CompareTag(GameTags.FlipCollider))
			{
				Hit(1);
			}
		}

		void Hit(int value)
		{
			if (health <= 0) return;
			// The shared cooldown means a shot and a flip collider landing together count only
			// once.
			if (GameManager.Time < cooldownEnd) return;

			cooldownEnd = GameManager.Time + .35f;
			
			health -= value;
			flasher.Flash(3, .05f);
			
			if (health < 5)
			{
				AppManager.Sleep(.1f);
				sprite.SetSprite("Boss4NegaRexOpen");
				isOpened = true;
			}
			else
			{
				AppManager.Sleep(.05f);
			}

			if (health <= 0)
			{
				Die();
			}
		}


		/// <summary>
		/// Stops every coroutine, patrol included, then glides back to startPos at 1 unit per
		/// second.
		/// </summary>
		void Sleep()
		{
			isAwake = false;
			launcher.disableShot = true;
			StopAllCoroutines();
			StartCoroutine(_Sleep());
		}


		IEnumerator _Sleep()
		{
			while (Vector2.Distance(Pos, startPos) > .05f)
			{
				Pos = Vector2.MoveTowards(Pos, startPos, Time.deltaTime);
				yield return null;
			}
		}


		public override void WakeUp()
		{
			if (health <= 0) return;

			// Setting isAwake before the speech keeps Update from calling WakeUp again while the
			// speech is open.
			isAwake = true;

			StopAllCoroutines();

			// Re-registering makes this boss the one whose died event BossFightManager listens to.
			bossManager.SetBoss(this);

			bossManager.openDoorWhenDead = true;

			if (hasGivenSpeech)
			{
				StartFighting();
			}
			else
			{
				AppManager.Gui.ShowNGUI<NGUI_NegaRexSpeech>(false, false).closed = () =>
				{
					hasGivenSpeech = true;
					AppManager.Gui.ShowGameGui(GameManager.gameGui);
					AppManager.Players.Disable(false);
					StartFighting();
				};
				AppManager.Players.Disable();
			}
		}


		void StartFighting()
		{
			launcher.disableShot = false;
			launcher.ResetSchedule();
			StartCoroutine(_MoveBackAndForth());
			Sounds.PlayMusic(Sounds.Music_BossFight2);
		}


		/// <summary>
		/// Each leg reads isOpened as it starts. After a half-second pause it moves to movePt1 at
		/// 0.7 (1.2 opened), then to movePt2 and movePt3 at 1 (1.5 opened). A fresh coroutine then
		/// repeats the cycle.
		/// </summary>
		IEnumerator _MoveBackAndForth()
		{
			var speed = isOpened ? 1.2f : .7f;
			yield return new WaitForSeconds(.5f);
			while (Vector2.Distance(Pos, movePt1.transform.position) > .1f)
			{
				Pos = Vector2.MoveTowards(Pos, movePt1.transform.position, Time.deltaTime * speed);
				yield return null;
			}

			yield return new WaitForSeconds(.5f);
			
			speed = isOpened ? 1.5f : 1f;
			while (Vector2.Distance(Pos, movePt2.transform.position) > .1f)
			{
				Pos = Vector2.MoveTowards(Pos, movePt2.transform.position, Time.deltaTime * speed);
				yield return null;
			}
			
			speed = isOpened ? 1.5f : 1f;
			while (Vector2.Distance(Pos, movePt3.transform.position) > .1f)
			{
				Pos = Vector2.MoveTowards(Pos, movePt3.transform.position, Time.deltaTime * speed);
				yield return null;
			}
			
			StartCoroutine(_MoveBackAndForth());
		}

		void Update()
		{
			if (health <= 0) return;

			if (AppManager.Players.AllDead && isAwake)
			{
				Sleep();
			}
			
			if (!isAwake && !AppManager.Players.AllDead)
			{
				// isVisible is true while any camera renders the sprite, so the boss wakes once it
				// comes into view.
				if (sprite.gameObject.GetComponent<Renderer>().isVisible)
				{
					WakeUp();	
				}
			}
		}
	}
}
