/*
 * Runs a flying enemy that takes a player entering its start trigger as its target, hovers beside
 * that player and fires aimed bullet bursts on a cooldown. Trigger callbacks set activeTarget,
 * Update chooses the goal position and when to shoot, and FixedUpdate pushes the body toward that
 * goal. While a burst runs or a jet-shot stun lasts, it holds still.
 */
using UnityEngine;
using System.Collections;

using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

public class BeholderPatrollerScript : GameBehavior
{
	/// <summary>
	/// Static, so all instances share one bullet parent, made by the first instance to start.
	/// </summary>
	public static Transform shotContainer;
	public LauncherBulletScript shotPrefab;
	public ColliderDispatcher startTrigger;
	public ColliderDispatcher endTrigger;
	public tk2dSpriteAnimator sprite;
	public float moveSpeed = 1f;
	public float cooldown = 2f;
	public int bulletsPerShot = 3;
	public int shotsPerBurst = 6;
	public float shotRandomness = 0.4f;
	public float shotSpeed = 1f;
	public float maxSpeed = 4;

	private Rigidbody2D[] rigidbodies;
	private PlayerScript activeTarget;
	private Vector3 startPos;
	private Vector3 targetPos;
	private bool isStunned;
	private bool isShooting;
	private float nextShootTime;
	private SpriteFlasher flasher;

	void Start() {
		rigidbodies = GetComponentsInChildren<Rigidbody2D>();
		animator = GetComponentInChildren<tk2dSpriteAnimator>();
		flasher = gameObject.AddComponent<SpriteFlasher>();
		isFacingRight = false;

		Collisions.triggerEnter += OnBodyHit;
		startTrigger.triggerEnter += OnStartTriggered;
		endTrigger.triggerExit += OnEndTriggered;

		startPos = Pos;
		if (!shotContainer) {
			shotContainer = new GameObject("PatrollerBeholderShots").transform;
		}
		targetPos = Pos;
	}

	public bool IsStunned {
		get {
			return isStunned;
		}
		set {
			isStunned = value;
			if(isStunned) {
				animator.Stop();
				sprite.Sprite.SetSprite("PatrollerBeholderStunned");
				gameObject.tag = GameTags.Untagged;
			} else {
				animator.Play();
				gameObject.tag = GameTags.KillPlayer;
			}
		}
	}

	void OnBodyHit(Collider2D obj) {
		if(obj.CompareTag(GameTags.KillJets)) {
			obj.GetComponentInParent<JetshotScript>().Explode(true);
			Stun();
		}
	}

	void Stun() {
		// Stopping coroutines cancels a running burst or an earlier stun timer, so EndShot is
		// called by hand and a new hit restarts the two-second stun.
		StopAllCoroutines();
		if(isShooting)
			EndShot();
		StartCoroutine(_Stun());
	}

	IEnumerator _Stun() {
		IsStunned = true;
		flasher.Flash(3, 0.05f);
		yield return new WaitForSeconds(2);
		IsStunned = false;
	}

	void OnEndTriggered(Collider2D obj) {
		var player = obj.GetComponentInParent<PlayerScript>();
		if(player == activeTarget) {
			activeTarget = null;
		}
		// The closest player still inside the start trigger's radius, if any, becomes the new
		// target.
		var other = AppManager.Players.FindClosest(Pos);
		if(other) {
			var col = startTrigger.GetComponent<Collider2D>() as CircleCollider2D;
			if(Vector2.Distance(other.Pos, Pos) < col.radius) {
				activeTarget = other;
			}
		}
	}

	void OnStartTriggered(Collider2D obj) {
		// A held target blocks new arrivals, and a fresh target waits one cooldown before its
		// first burst.
		if(activeTarget != null) {
			return;
		}
		activeTarget = obj.GetComponentInParent<PlayerScript>();
		nextShootTime = Time.time + cooldown;
	}

	void Update() {
		if(activeTarget && activeTarget.model.CanBeHit(gameObject)) {
			FacePlayer(activeTarget);
		} else {
			FaceMoveDirection();
		}

		if(!IsStunned && !isShooting) {
			if(activeTarget && !activeTarget.model.CanBeHit(gameObject)) {
				activeTarget = AppManager.Players.FindClosest(Pos, startTrigger.GetComponent<CircleCollider2D>().radius);
			}

			if(activeTarget) {
				targetPos = activeTarget.Pos;
				// The goal sits 0.8 units on the enemy's side of the player: with the player at X
				// 5 and the enemy at X 3, the goal X is 4.2.
				targetPos.x += (activeTarget.X > X) ? -0.8f : 0.8f;

				if(Time.time > nextShootTime) {
					Shoot();
				}
			}
			else if(Vector2.Distance(Pos, startPos) > 0.1f) {
				targetPos = Vector2.MoveTowards(Pos, startPos, moveSpeed * Time.deltaTime * 0.5f);
			}
		}
	}

	void FixedUpdate() {
		if(IsStunned) {
			return;
		}
		if(isShooting) {
			return;
		}
		if(Vector2.Distance(Pos, targetPos) > 0.1f) {
			// Force scales with the distance to targetPos, and speed is then capped at maxSpeed.
			Rigidbody.AddForce((targetPos - Pos) * moveSpeed * 100 * Time.smoothDeltaTime);
			Rigidbody.velocity = Vector2.ClampMagnitude(Vel, maxSpeed);
		}

		// Child bodies are snapped onto the main body each physics step.
		foreach(var rb in rigidbodies) {
			rb.transform.position = Pos;
		}
	}

	void Shoot() {
		isShooting = true;
		StartCoroutine(_ShootBurst());
	}

	IEnumerator _ShootBurst() {
		// Counts from shotsPerBurst down to zero inclusive, so the default 6 fires seven volleys;
		// losing the target ends the burst early.
		for(var i = shotsPerBurst; i >= 0; i--) {
			animator.Play("PatrollerBeholderAttack");

			yield return new WaitForSeconds(0.2f);

			if(activeTarget) {
				for(var x = 0; x < bulletsPerShot; x++) {
					var shot = Instantiate(shotPrefab, shotPrefab.transform.position, shotPrefab.transform.rotation);
					shot.transform.parent = shotContainer;
					shot.gameObject.SetActive(true);

					var angle = Mathf.Atan2(activeTarget.Y - shot.Y, activeTarget.X - shot.X);
					// Each heading is jittered by up to shotRandomness radians either way, which
					// spreads the volley.
					angle += Random.Range(-shotRandomness, shotRandomness);
					shot.Vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * shotSpeed;
				}
				yield return new WaitForSeconds(0.1f);
			} else {
				break;
			}
		}
		EndShot();
	}

	void EndShot() {
		animator.Play("PatrollerBeholderIdle");
		nextShootTime = Time.time + cooldown;
		isShooting = false;
	}
}
