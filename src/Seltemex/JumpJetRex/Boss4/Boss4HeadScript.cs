/*
 * One head of the fourth boss, run by a five-state machine whose states read and change this
 * script's fields. Hits arrive through the head's trigger: jet shots deal 0.5 and reflected globs
 * 3 against a pool of 6, and Hit picks the resulting state. The owning body calls WakeUp and
 * Sleep, while the states call the face helpers, ShootGoop and Respawn.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss4
{

	public class Boss4HeadScript : GameBehavior
	{

		public string animPrefix = "Top";
		public tk2dSpriteAnimator head;
		public GlobBouncerScript bouncerPrefab;
		public Transform deathSplatPrefab;
		public int shotAngle;
		public float spawnDelay = 2f;
		public float initialWait;

		internal SpriteFlasher flasher;
		internal bool isAwake;
		internal float health;
		/// <summary>
		/// Lives left for respawning; the dead state only brings the head back while this is above
		/// zero, so -1 keeps it down for good.
		/// </summary>
		internal int numLives = 2;
		internal int attackCount;
		internal float respawnTime = 6f;

		internal Boss4HeadIdleState idleState;
		internal Boss4HeadAttackState attackState;
		internal Boss4HeadDeadState deadState;
		internal Boss4HeadHitState hitState;
		internal Boss4HeadSleepState sleepState;

		FiniteStateMachine<Boss4HeadScript, State> states;
		/// <summary>
		/// Copy of the machine's state kept by ChangeState, because IsHit and IsDead read it.
		/// </summary>
		State currentState;

		void Start() {
			bouncerPrefab.gameObject.SetActive(false);
			flasher = gameObject.AddComponent<SpriteFlasher>();
			flasher.parent = head.gameObject;

			states = new FiniteStateMachine<Boss4HeadScript, State>(this);

			idleState = new Boss4HeadIdleState();
			states.Register(idleState);

			attackState = new Boss4HeadAttackState();
			states.Register(attackState);

			hitState = new Boss4HeadHitState();
			states.Register(hitState);

			deadState = new Boss4HeadDeadState();
			states.Register(deadState);

			sleepState = new Boss4HeadSleepState();
			states.Register(sleepState);

			Collisions.triggerEnter += OnHeadHit;


			Sleep();
			ResetHealth();

		}


		public bool IsHit {
			get{ return currentState == State.Hit; }
		}

		public bool IsDead {
			get{ return currentState == State.Dead; }
		}

		void OnHeadHit(Collider2D obj) {
			if (IsDead) return;

			JetshotScript jet = obj.GetComponentInParent<JetshotScript>();
			if (jet) {
				jet.Explode(true);
				Hit(0.5f);
			}else {
				GlobBouncerScript glob = obj.GetComponentInParent<GlobBouncerScript>();
				if (glob && glob.isReflected) {
					glob.Explode();
					Hit(3);
				}

			}

		}



		/// <summary>
		/// Hits are ignored while dead or already in the hit state. Flashes are 1 plus rounded
		/// damage: a jet's 0.5 rounds to 0 under Unity's round-half-to-even, giving 1, and a glob's
		/// 3 gives 4. Only damage above 2 enters the hit state, so jets wear health down without
		/// interrupting an attack; twelve jets or two globs empty 6 health.
		/// </summary>
		internal void Hit(float damage) {
			if (IsDead || IsHit) return;
			health -= damage;
			flasher.Flash(1 + Mathf.RoundToInt(damage));
			if (health <= 0) {
				ChangeState(State.Dead);
			} else if (damage > 2) {
				ChangeState(State.Hit);
			}
		}

		void Update() {
			if(AppManager.Players.AllDead) {
				isAwake = false;
			}

			states.Update();
		}


		internal void ChangeState(State newState) {
			states.ChangeState(newState);
			currentState = newState;
		}


		internal void WakeUp () {
			isAwake = true;
			attackCount = 0;
			ChangeState(State.Idle);
		}

		internal void Sleep () {
			isAwake = false;
			// Unlike ChangeState this leaves currentState as it was, so IsDead still reports the
			// state held before sleeping.
			states.ChangeState(State.Sleep);
		}


		public void ResetHealth() {
			health = 6;
		}

		/// <summary>
		/// Each call spends a life and refills health; with idle false the head keeps its current
		/// state.
		/// </summary>
		public void Respawn(bool idle = true) {
			numLives--;
			ResetHealth();
			if (idle) ChangeState(State.Idle);
		}

		internal void ShootGoop(int shotAngle = 180) {
			GlobBouncerScript glob = Clone(bouncerPrefab, true);
			glob.MoveToAngle(shotAngle, 1f);
		}

		internal void Idle () {
			head.Play("Boss4" + animPrefix + "Idle");
		}

		internal void ShowShootFace() {
			head.Stop();
			head.Sprite.SetSprite("Boss4Head" + animPrefix + "Attack");
		}

		internal void ShowHitFace() {
			head.Stop();
			head.Sprite.SetSprite("Boss4Head" + animPrefix + "Hurt");
		}

		internal void ShowDeadFace(bool isStunned = false) {
			head.Stop();
			if (!isStunned) {
				head.Sprite.SetSprite("Boss4Head" + animPrefix + "Dead");
			}else {
				head.Sprite.SetSprite("Boss4Head" + animPrefix + "Stunned");
			}

			Clone(deathSplatPrefab, true);
		}

        internal enum State {
			Idle = 0,
			Hit,
			Dead,
			Attack,
			Sleep
		}
    }
}
