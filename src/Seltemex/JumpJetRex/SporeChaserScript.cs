/*
 * Runs a spore enemy as a state machine: it stays a seedling until it has a hittable player
 * target, then chases by force, bites when the bite trigger fires, and is stunned by jetshots or
 * by the player's attack moves. A second hit while stunned, reflected knockback into ground, or
 * kinematic ground while stunned kills it; death notifies listeners and removes the object after
 * two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class SporeChaserScript : GameBehavior
	{
		public ColliderDispatcher bodyCollider;

		public ColliderDispatcher biteCollider, biteTriggerCollider, groundCollider;
		public Transform deathParticles;
		public Action killed;
		public enum State
		{
			Seedling, Chasing, Stunned, Attacking, Dead
		}

		State state;
		float fallEndTime;
		public float fallDuration = 2;

		List<PlayerScript> players;
		PlayerScript activeTarget;

		public float chaseAcc = 1;
		public float maxSpeed = 2;

		[HideInInspector]
		float maxChaseDistance = -1;
		UnityEngine.Rigidbody2D[] rigidbodies;

		SpriteFlasher flasher;

		/// <summary>
		/// Reflected spores die on touching ground, and setting the flag starts or stops the
		/// flasher.
		/// </summary>
		public bool IsReflected
		{
			get { return isReflected; }
			set
			{
				isReflected = value;
				if (value)
					flasher.Flash(99, .05f);
				else
					flasher.StopFlash();
			}
		}
		bool isReflected;

		void Start()
		{
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			this.ErrorIfNull(animator);

			rigidbodies = GetComponentsInChildren<UnityEngine.Rigidbody2D>();

			flasher = GetComponentInChildren<SpriteFlasher>();

			players = AppManager.Players.instances;
			// Set through the property so the seedling animation plays and velocity is zeroed; the
			// animator must already be fetched.
			CurrentState = State.Seedling;
			bodyCollider.triggerEnter += OnBodyCollision;
			groundCollider.triggerEnter += OnGroundCollision;
			biteTriggerCollider.triggerEnter += OnBiteTriggered;
			biteTriggerCollider.triggerStay += OnBiteTriggered;


			if (maxChaseDistance <= 0)
				maxChaseDistance = CircleCollider.radius;

			CircleCollider.enabled = false;
		}

		private void OnGroundCollision(Collider2D obj)
		{
			if (IsStunned && obj.GetComponent<Rigidbody2D>() && obj.GetComponent<Rigidbody2D>().isKinematic)
				Die();
		}

		State CurrentState
		{
			get
			{
				return state;
			}

			set
			{
				// Every state change hides the bite hitbox and turns gravity off; Stun may turn
				// gravity back on after this setter runs.
				state = value;

				biteCollider.gameObject.SetActive(false);
				Rigidbody.gravityScale = 0;

				if (state == State.Seedling)
				{
					Rigidbody.velocity=Vector2.zero;
					animator.Play("SporeChaserSeedling");
				}
				else if (state == State.Stunned)
				{
					// The stun ends fallDuration game seconds from now (2 by default); Update
					// checks this.
					fallEndTime = GameManager.Time + fallDuration;
					animator.Play("SporeChaserSeedling");
				}
				else if (state == State.Chasing)
				{
					animator.Play("SporeChaserIdle");
				}
				else if (state == State.Attacking)
				{

					animator.Play("SporeChaserAttack");
				}
			}
		}

		public bool IsStunned
		{
			get { return CurrentState == State.Stunned; }
		}


		void OnBiteTriggered(Collider2D obj)
		{
			if (state != State.Chasing)
				return;

			CurrentState = State.Attacking;

			// The first animation event of the attack clip enables the bite hitbox and plays the
			// chomp sound, then unhooks itself so later events do nothing.
			animator.AnimationEventTriggered = (a, b, frame) =>
			{
				animator.AnimationEventTriggered = null;


				biteCollider.gameObject.SetActive(true);
				Sounds.Play(Sounds.Fx_SmallChomp);
			};

			// When the attack clip ends, the bite hitbox is hidden, motion stops and the spore
			// returns to chasing.
			animator.AnimationCompleted = (a, b) =>
			{
				biteCollider.gameObject.SetActive(false);
				Rigidbody.velocity = Vector2.zero;
				CurrentState = State.Chasing;
			};
		}

		void OnBodyCollision(Collider2D obj)
		{
			// A jetshot explodes on contact; a first hit stuns in place and makes its shooter the
			// target, and a second hit while stunned kills.
			if (obj.gameObject.CompareTag(GameTags.KillJets))
			{
				var jetshot = obj.gameObject.GetComponentInParent<JetshotScript>();
				if (!jetshot)
					return;
				jetshot.Explode(true);

				if (CurrentState == State.Stunned)
					Die();
				else
				{
					activeTarget = jetshot.owner;
					Stun(Vector2.zero);
				}

			}

			// A dash or flip pushes at 2 units/s along the player's facing, a drop pushes down at
			// 2.2 and a rocket pushes up at 1.7; a flip into a stunned spore kills it instead.
			PlayerScript player = obj.gameObject.GetComponentInParent<PlayerScript>();
			float reflectVelocity = 2;

			if (player)
			{
				Vector2 knockback = Vector2.zero;

				if (player.model.IsDashing || player.model.IsFlipping)
				{
					if (player.model.IsFlipping && CurrentState == State.Stunned)
						Die();
					else
						knockback = new Vector2(player.IsFacingRight ? reflectVelocity : -reflectVelocity, 0);
				}
				else if (player.model.IsDropping)
					knockback = new Vector2(0, -reflectVelocity * 1.1f);
				else if (player.model.IsRocketing)
					knockback = new Vector2(0, reflectVelocity * .85f);

				if (knockback != Vector2.zero)
				{
					player.model.ChangeState(PlayerStateType.Normal);
					Stun(knockback);
				}
			}
		}

		void Stun(Vector2 reflectVelocity)
		{
			CurrentState = State.Stunned;


			// Zero velocity means a jetshot stun: a short flash and a slow fall under 0.1 gravity
			// instead of a knockback.
			if (reflectVelocity != Vector2.zero)
			{
				IsReflected = true;
				Rigidbody.velocity = reflectVelocity;
			}
			else
			{
				flasher.Flash(2, .2f);
				Rigidbody.gravityScale = 0.1f;
			}
		}

		public void Die()
		{
			state = State.Dead;
			Dispatch(killed);
			Rigidbody.velocity = Vector2.zero;
			animator.gameObject.SetActive(false);
			EnableColliders(false);
			deathParticles.gameObject.SetActive(true);
			StartCoroutine(_SlowDestroy());
		}

		IEnumerator _SlowDestroy()
		{
			yield return new WaitForSeconds(2);
			Destroy(gameObject);
		}

		public bool CanChaseTarget
		{
			get
			{
				if (!activeTarget)
					return false;

				// A target that can't be hit still counts while the invincible-player flag is set.
				if (!activeTarget.model.CanBeHit(gameObject) && !AppManager.InvinciblePlayer)
					return false;

				return true;
			}
		}

		void Update()
		{
			if (state == State.Dead)
				return;

			if (GameManager.isGameFinished)
			{
				Die();
				return;
			}

			// In co-op, a dead target is swapped for the nearest hittable player unless every
			// player is dead.
			if (GameManager.IsCoop && activeTarget)
			{
				if (!activeTarget.model.IsAlive && !AppManager.Players.AllDead)
					TargetClosestPlayer();
			}

			if (state == State.Seedling)
			{
				if (CanChaseTarget)
					CurrentState = State.Chasing;
				else if (!activeTarget)
					TargetClosestPlayer();
			}

			if (state == State.Chasing && CanChaseTarget)
			{
				if ((IsFacingRight && activeTarget.Pos.x < Pos.x) || (!IsFacingRight && activeTarget.Pos.x > Pos.x))
					FlipX();
			}

			if (state == State.Stunned)
			{
				if (fallEndTime < GameManager.Time)
				{
					IsReflected = false;
					CurrentState = State.Chasing;
					Rigidbody.velocity = Vector2.zero;
				}
				else if (IsReflected && GameTileMaps.isGroundAtPosition(Pos))
					Die();
			}
		}

		void FixedUpdate()
		{
			// Without a chaseable target it holds still, except while stunned, so knockback and
			// drift continue.
			if (!CanChaseTarget)
			{
				if (!IsStunned)
					Rigidbody.velocity = Vector2.zero;

				return;
			}
			if (state == State.Chasing || state == State.Attacking)
			{
				if (activeTarget != null)
				{
					// Attacking doubles the pull; velocity is then capped at maxSpeed.
					float actualChaseAcc = state == State.Chasing ? chaseAcc : chaseAcc * 2;
					Rigidbody.AddForce((activeTarget.Pos - Pos) * actualChaseAcc * 100 * Time.smoothDeltaTime);
					Rigidbody.velocity = Vector2.ClampMagnitude(Rigidbody.velocity, maxSpeed);
				}
			}

			foreach (UnityEngine.Rigidbody2D body in rigidbodies)
				body.transform.position = Pos;
		}

		public void Chase(PlayerScript player)
		{
			activeTarget = player;

			if (animator != null)
				CurrentState = State.Chasing;
		}

		void TargetClosestPlayer()
		{
			PlayerScript target = null;
			// Only players nearer than maxChaseDistance qualify; if none do, the target becomes
			// null.
			float closestDistance = maxChaseDistance;

			foreach (PlayerScript player in players)
			{
				if (!player.model.CanBeHit(gameObject))
					continue;

				float distance = Vector2.Distance(player.Pos, transform.position);
				if (distance < closestDistance)
				{
					target = player;
					closestDistance = distance;
				}
			}

			activeTarget = target;

			// A stunned spore chases its new target once the stun ends.
			if (activeTarget != null && state != State.Stunned)
				CurrentState = State.Chasing;
		}
	}
}
