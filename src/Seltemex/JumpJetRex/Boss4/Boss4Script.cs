/*
 * Body of the fourth boss, coordinating its three heads and the laser and owning the final kill.
 * Each frame it shifts the heads' holder by animation frame, turns off each dead head's collider
 * and tendril, and puts everything to sleep once all players are dead. When all three heads are
 * dead it opens the door, and only then does the heart take hits; one heart hit kills the boss,
 * reports it and dispatches died after a short delay. SlowMoKill_End swaps the living body for the
 * dead one.
 */
using UnityEngine;
using System.Collections;

namespace Seltemex.JumpJetRex.Boss4 {

	public class Boss4Script : BaseBossScript
	{

		public GameObject moveWithScript;
		public tk2dSpriteAnimator body;
		public tk2dSpriteAnimator bodyDead;
		public tk2dSpriteAnimator cheek;
		public GameObject doorOpen;
		public GameObject doorClosed;
		public BoxCollider2D doorCollider;
		public NegaRexScript negaRex;

		public Boss4HeadScript topHead;
		public Boss4HeadScript midHead;
		public Boss4HeadScript bottomHead;

		public CircleCollider2D headTopCollider;
		public CircleCollider2D headMidCollider;
		public CircleCollider2D headBottomCollider;

		public Seltemex.Libs.ColliderDispatcher heartCollider;

		public GameObject tendrilTop;
		public GameObject tendrilMid;
		public GameObject tendrilBottom;


		/// <summary>
		/// One offset per body animation frame, indexed by Animation.CurrentFrame, so the clip must
		/// stay within three frames.
		/// </summary>
		internal Vector2[] animPositions;
		internal Boss4HeadScript[] heads;
		internal Seltemex.Libs.SpriteFlasher flasher;
		internal bool isAwake;
		internal bool isDead;


        public enum Anims {
            Boss4BodyIdle,
        }

        void Start () {

            isAwake = false;
            animator = body;
            health = 10;
            flasher = gameObject.AddComponent<Seltemex.Libs.SpriteFlasher>();
            heads = GetComponentsInChildren<Boss4HeadScript>();
            animPositions = new Vector2[] { Vector3.zero, new Vector2(0.02f, -0.01f), new Vector2(0.01f, 0.01f) };

			Collisions.triggerEnter += OnBodyHit;

			heartCollider.triggerEnter += OnHeartHit;
		}

		void OnHeartHit(Collider2D obj) {
			// The heart ignores every hit while the door collider is still enabled.
			if (!IsOpen) return;
			if (obj.CompareTag(GameTags.KillJets)) {
				JetshotScript shot = obj.GetComponentInParent<JetshotScript>();
				shot.Explode( true );
				Hit();
			}else if (obj.CompareTag(GameTags.FlipCollider)) {
				Hit();
			}
		}

		/// <summary>
		/// Jet shots striking the body explode without dealing damage.
		/// </summary>
		void OnBodyHit(Collider2D obj) {
			if (obj.CompareTag(GameTags.KillJets)) {
				JetshotScript shot = obj.GetComponentInParent<JetshotScript>();
				shot.Explode(true);
			}
		}
			

		// Update is called once per frame
		void Update () {
			// All per-frame work stops once the boss is dead or while the body is hidden.
			if (isDead || !body.gameObject.activeSelf) return;

			CheckDebugInput();
			moveWithScript.transform.localPosition = animPositions[Animation.CurrentFrame];

			headTopCollider.enabled = !topHead.IsDead;
			headMidCollider.enabled = !midHead.IsDead;
			headBottomCollider.enabled = !bottomHead.IsDead;

			tendrilTop.SetActive(!topHead.IsDead);
			tendrilMid.SetActive(!midHead.IsDead);
			tendrilBottom.SetActive(!bottomHead.IsDead);

			if (isAwake && AppManager.Players.AllDead) {
				Sleep ();
			}

			// Runs once: disabling doorCollider makes IsOpen true, which also makes the laser
			// destroy itself. Setting numLives to -1 keeps dead heads from respawning.
			if (!IsOpen && !isDead && topHead.IsDead && midHead.IsDead && bottomHead.IsDead) {
				Animation.Stop();
				foreach(var spriteAnim in cheek.GetComponentsInChildren<tk2dSpriteAnimator>()) {
					spriteAnim.Stop();
				}
				doorOpen.SetActive(true);
				doorClosed.SetActive(false);
				doorCollider.enabled = false;
				foreach(var head in heads) {
					head.numLives = -1;
				}
			}

		}


		#region Actions
		public override void WakeUp() {
			isAwake = true;
			foreach(var head in heads) {
				head.WakeUp();
			}

			var laser = GetComponentInChildren<Boss4Laser>();
			if (laser) {
				laser.WakeUp();
			}

		}

		void Sleep () {
			isAwake = false;
			foreach(var head in heads) {
				head.Sleep();
			}

			var laser = GetComponentInChildren<Boss4Laser>();
			if (laser) {
				laser.Sleep();
			}
		}

		#endregion


		#region Properties
		public bool IsOpen {
			get { return !doorCollider.enabled; }
		}
		#endregion


		#region Private Methods

		void CheckDebugInput() {
			// Keys 6 to 8 deal 6 damage to one head, enough to empty a full pool, and 9 hits the
			// heart directly.
			if (!Seltemex.JumpJetRex.DebugGuiScript.EnableKeyListeners) return;
			if (Input.GetKey(KeyCode.Alpha6)) {
				topHead.Hit(6);
			}
			if (Input.GetKey(KeyCode.Alpha7)) {
				midHead.Hit(6);
			}
			if (Input.GetKey(KeyCode.Alpha8)) {
				bottomHead.Hit(6);
			}
			if (Input.GetKey(KeyCode.Alpha9)) {
				Hit();
			}
		}

		/// <summary>
		/// Any heart hit is fatal: health is zeroed and the effects play even after death, but Die
		/// runs only once.
		/// </summary>
		internal void Hit() {

			health = 0;
			flasher.Flash(99);

			Sounds.Play(Sounds.Fx_BossCry);
			Sounds.Play(Sounds.Fx_YetiHurt);
			Sounds.Play(Sounds.Fx_Boss1FinalHit);
			Sounds.Play(Sounds.Fx_Thud);

			AppManager.Sleep(0.02f);

			if (isDead) {
				return;
			}

			Die();
		}

		public override void Die() {
			if (isDead) return;
			isDead = true;
			Seltemex.Libs.AppAnalytics.KillBoss(4);
			Achievements.Submit(Achievements.Type.boss4);
			// Quick shooting is submitted only when ClockTime is below 30 at the kill.
			if (GameManager.ClockTime < 30) {
				Achievements.Submit(Achievements.Type.quickshooting);
			}
			StartCoroutine(_Die());
		}

		IEnumerator _Die() {
			Sounds.Play(Sounds.Fx_YetiRoar, 1f, 0f, 0.5f);
			// died is dispatched 1.5 seconds after the roar.
			yield return new WaitForSeconds(1.5f);
			flasher.StopFlash();

			Dispatch(died);
		}

		public override void SlowMoKill_Start() {
		}


		public override void SlowMoKill_End() {
			
			Destroy(body.gameObject);
			Sounds.Play(Sounds.Fx_BossCry);
			Sounds.Play(Sounds.Fx_Thud);
			bodyDead.gameObject.SetActive(true);
			negaRex.gameObject.SetActive(false);
			// NegaRex stays hidden until the dead body's clip completes.
			bodyDead.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
				negaRex.gameObject.SetActive(true);
			};
			AppManager.Players.SetPosition(Pos - Vector3.right, 0.075f);
		}



		#endregion
	}
}
