/*
 * Runs a hovering enemy that fires spinning fireshots and, when its hitpoints run out, becomes a
 * drifting physics body. Without trackPlayer it bobs vertically between ground checks and shoots
 * whenever the cooldown ends. Otherwise, unless it is a chaser, it shoots at a player level with
 * it and in front of it, or slides vertically toward one. activeShots tracks live shots so
 * maxShots can cap them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex {
	public class BeholderScript : GameBehavior
	{
		/// <summary>
		/// Static and shared: every instance parents its shots under the same object.
		/// </summary>
		private static GameObject fireShotContainer;
		public tk2dSpriteAnimator mainSprite;
		public SpinningFireshotsScript fireshotsPrefab;
		public bool trackPlayer = true;
		public float moveSpeed = 1f;
		public Transform topGroundCheck;
		public Transform bottomGroundCheck;
		public int hitpoints = 6;
		public float shotCooldown = 1.5f;
		public float shotSpeed = 0.8f;
		/// <summary>
		/// Zero or less means no cap on live shots; see Shoot.
		/// </summary>
		public int maxShots = -1;
		[HideInInspector]
		public PlayerScript activeTarget;
		[HideInInspector]
		public bool isChaser;
		public bool alwaysFacePlayer = true;

		public List<SpinningFireshotsScript> activeShots = new List<SpinningFireshotsScript>();

		private SpriteFlasher flasher;
		private string animSuffix = string.Empty;
		private float startX;
		private bool isShooting;
		private bool isDead;
		private bool isCoolingDown;
		private float currentVel;


		void Start() {
			if(!fireShotContainer) {
				fireShotContainer = new GameObject("FireShots");
			}
			flasher = gameObject.AddComponent<SpriteFlasher>();

			isFacingRight = transform.localScale.x < 0;
			currentVel = moveSpeed;

			animSuffix = isChaser ? "Purple" : string.Empty;
			startX = Pos.x;
			fireshotsPrefab.gameObject.SetActive(false);

			animator = mainSprite;
			animator.Play("BeholderIdle" + animSuffix);

			Collisions = GetComponentInChildren<ColliderDispatcher>();
			Collisions.triggerEnter += OnTrigger;
		}

		void OnTrigger(Collider2D obj) {
			if(obj.CompareTag(GameTags.KillJets)) {
				// A flash doubles as brief invulnerability, because hits during it are ignored.
				if(!flasher.IsFlashing) {
					obj.GetComponentInParent<JetshotScript>().Explode(true);
					Hit(1);
				}
			}
			else if(obj.CompareTag(GameTags.FlipCollider)) {
				if(!flasher.IsFlashing) {
					Hit(1);
				}
			}

			Debug.Log("TRIGGER!" + obj.name + ", " + obj.GetComponentInParent<SpinningFireshotsScript>());
			var shot = obj.GetComponentInParent<SpinningFireshotsScript>();
			// A seeking shot's missile that touches the enemy is destroyed and deals four damage,
			// against one for a jet shot or a flip collider.
			if(shot && shot.IsSeekActivated) {
				var missile = obj.GetComponent<LauncherBulletScript>();
				if(missile && !missile.IsDestroyed) {
					missile.DestroyBullet();
				Hit(4);
				}
			}
		}

		void Hit(int amount = 1) {
			if(isDead) {
				animator.Play("BeholderDeadHit" + animSuffix);
			} else {
				flasher.Flash(2, 0.05f);
				hitpoints -= amount;
				if(hitpoints <= 0) {
					Die();
				}
			}
		}

		void Die() {
			isDead = true;
			// Death turns the enemy into a gravity-affected, freely rotating body tagged
			// SpaceBall. It also clears the completion callback so the idle animation is not
			// restored.
			StopAllCoroutines();
			Destroy(mainSprite.GetComponent<Rigidbody2D>());
			Tag = GameTags.SpaceBall;
			Rigidbody.isKinematic = false;
			Rigidbody.fixedAngle = false;
			Rigidbody.GetComponent<Rigidbody2D>().gravityScale = 0.25f;
			animator.Stop();
			animator.Sprite.SetSprite("BeholderDead" + animSuffix);
			animator.AnimationCompleted = null;
		}

		IEnumerator _SpawnFireshots() {
			isShooting = true;
			// isShooting clears when the attack animation completes, and isCoolingDown clears
			// after shotCooldown seconds; the two run independently.
			isCoolingDown = true;
			animator.Play("BeholderAttack" + animSuffix);
			// Each animation event in the attack clip spawns one shot moving horizontally in the
			// facing direction.
			animator.AnimationEventTriggered = (a, b, c) => {
				var shot = Instantiate(fireshotsPrefab, fireshotsPrefab.transform.position, fireshotsPrefab.transform.rotation);
				shot.destroyed += OnShotDestroyed;
				shot.transform.parent = fireShotContainer.transform;
				var speed = IsFacingRight ? shotSpeed : -shotSpeed;
				shot.startVel = new Vector2(speed, 0);
				shot.gameObject.SetActive(true);
				shot.owner = this;
				activeShots.Add(shot);
			};
			animator.AnimationCompleted = (a, b) => {
				animator.Play("BeholderIdle" + animSuffix);
				isShooting = false;
			};

			yield return new WaitForSeconds(shotCooldown);
			isCoolingDown = false;
		}

		void OnShotDestroyed(SpinningFireshotsScript shot) {
			if(activeShots.IndexOf(shot) != -1) {
				activeShots.Remove(shot);
			}
		}

		void Update() {
			if(isDead) {
				return;
			}

			if(alwaysFacePlayer) {
				if(!activeTarget || !activeTarget.model.IsAlive) {
					activeTarget = AppManager.Players.FindClosest(Pos);
				}
				if(!isShooting) {
					FacePlayer();
				}
			}

			if(isShooting) {
				return;
			}

			if(!trackPlayer) {
				if(!isCoolingDown) {
					Shoot();
				}
				if(!IsGroundAbove || !IsGroundBelow) {
					// Moving up into ground above turns it down, and moving down onto ground below
					// turns it up; with ground at both checks it stays put.
					if(currentVel > 0 && IsGroundAbove) {
						currentVel = -moveSpeed;
					}
					if(currentVel < 0 && IsGroundBelow) {
						currentVel = moveSpeed;
					}
					Pos = new Vector2(Pos.x, Pos.y + currentVel * Time.deltaTime);
				}
			}
			else if(!isChaser) {
				// Keeps the current target while it is still shootable; otherwise it takes the
				// first shootable player, falling back to the closest one.
				if(!activeTarget || !CanTarget(activeTarget)) {
					activeTarget = FindTarget();
				}
				if(!activeTarget) {
					activeTarget = AppManager.Players.FindClosest(Pos);
				}

				if(activeTarget) {
					if(CanTarget(activeTarget)) {
						if(!isCoolingDown) {
							Shoot();
						}
					}
					else if(CanMoveTowards(activeTarget.transform.position) && Mathf.Abs(activeTarget.Y - Y) > 0.1f){
						// It only slides when the way toward the target's height is free and the
						// two heights differ by more than 0.1.
						var y = (moveSpeed * Time.deltaTime) * (activeTarget.Pos.y > Pos.y ? 1 : -1);
						Pos = new Vector2(Pos.x, Pos.y + y);
					}
				}
			}
		}

		public void Shoot() {
			if(isShooting) {
				return;
			}
			if(maxShots > 0 && activeShots.Count >= maxShots) {
				return;
			}
			StartCoroutine(_SpawnFireshots());
		}

		public bool IsDead {
			get {
				return isDead;
			}
		}

		public override void FacePlayer(Transform transform, PlayerScript player = null) {
			if(activeTarget == null) {
				return;
			}
			// Flips the passed transform when the target lies on the side opposite the facing.
			if(Pos.x < activeTarget.Pos.x && !IsFacingRight || Pos.x > activeTarget.Pos.x && IsFacingRight) {
				transform.FlipScaleX();
				IsFacingRight = !IsFacingRight;
			}
		}

		PlayerScript FindTarget() {
			foreach(var player in AppManager.Players.instances) {
				if(CanTarget(player)) {
					return player;
				}
			}
			return activeTarget;
		}

		bool CanTarget(PlayerScript p) {
			if(!p.model.CanBeHit(gameObject)) {
				return false;
			}
			// A target must be at least 0.25 units past the centre on the facing side and within
			// 0.1 units vertically.
			if(IsFacingRight && p.X < X + 0.25f || !IsFacingRight && p.X > X - 0.25f) {
				return false;
			}
			return Mathf.Abs(Y - p.Y) < 0.1f;
		}

		bool CanMoveTowards(Vector3 pos) {
			if(pos.y > Pos.y) {
				return !IsGroundAbove;
			}
			return !IsGroundBelow;
		}

		bool IsGroundAbove {
			get {
				return GameTileMaps.isGroundAtPosition(topGroundCheck.position);
			}
		}

		bool IsGroundBelow {
			get {
				return GameTileMaps.isGroundAtPosition(bottomGroundCheck.position);
			}
		}
	}
}
