/*
 * Runs a crusher that waits at its start and slams in one direction when a player lines up in
 * front of it. When it strikes something solid, it either returns to its start or reverses
 * direction. Update works as a small state machine: hitting moves it after a warning delay,
 * resetting returns it, and otherwise a player check starts a hit once the cooldown has passed.
 * Only the wall collider facing CurrentDir is active, and its trigger ends the slam.
 */
using System.Collections.Generic;
using UnityEngine;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex {
	public class CrusherScript : GameBehavior
	{
		[Range(1, 3)]
		public float hitSpeed = 2;
		[Range(.1f, 1)]
		public float resetSpeed = .5f;
		public Direction startDirection = Direction.Left;
		public bool swingsBothWays = false;
		public bool lookingForAction = false;
		public float hitWarningTime = 0.35f;
		public float cooldown = 1f;

		public ColliderDispatcher downCollider;
		public ColliderDispatcher upCollider;
		public ColliderDispatcher leftCollider;
		public ColliderDispatcher rightCollider;
		public Transform crusherOn;
		public Transform crusherOff;

		private List<ColliderDispatcher> wallColliders;

		private Vector2 startPos;
		private Direction currentDir;

		private bool isHitting;
		private bool isResetting;
		private float hitStartTime;
		private float hitEndTime;

		/// <summary>
		/// Used when swingsBothWays is set: on impact the crusher turns around and waits for its
		/// next hit from where it stopped.
		/// </summary>
		private Dictionary<Direction, Direction> oppositeDir = new Dictionary<Direction, Direction>
		{
			{Direction.Left, Direction.Right},
			{Direction.Right, Direction.Left},
			{Direction.Up, Direction.Down},
			{Direction.Down, Direction.Up},
		};

		private Dictionary<Direction, ColliderDispatcher> collidersByDir;

		void Start() {
			collidersByDir = new Dictionary<Direction, ColliderDispatcher> {
				{Direction.Left, leftCollider},
				{Direction.Right, rightCollider},
				{Direction.Up, upCollider},
				{Direction.Down, downCollider}
			};
			wallColliders = new List<ColliderDispatcher>
			{
				leftCollider, rightCollider, upCollider, downCollider
			};
			wallColliders.ForEach(c => {
				c.triggerEnter += OnCollision;
			});

			// CurrentDir's setter needs wallColliders, so it must be assigned after the lists are
			// built.
			CurrentDir = startDirection;
			startPos = transform.position;
		}

		void Update() {
			if(IsHitting && !isResetting) {
				HitMove();
			}
			else if(isResetting) {
				ResetMove();
			}
			else if(IsCooldownComplete) {
				foreach(var player in AppManager.Players.instances) {
					if(IsPlayerInRange(player)) {
						IsHitting = true;
						break;
					}
				}
			}
		}

		void OnCollision(Collider2D col) {
			// Trigger colliders, players and debris don't stop the slam.
			if(col.isTrigger) {
				return;
			}
			if(col.gameObject.CompareTag(GameTags.Player)) {
				return;
			}
			if(col.gameObject.CompareTag(GameTags.Debris)) {
				return;
			}
			if(!swingsBothWays) {
				isResetting = true;
			} else {
				CurrentDir = oppositeDir[CurrentDir];
				IsHitting = false;
			}
		}

		void ResetMove() {
			transform.position = Vector2.MoveTowards(transform.position, startPos, resetSpeed * Time.deltaTime);
			if(Vector2.Distance(transform.position, startPos) < .01f) {
				transform.position = startPos;
				isResetting = false;
				IsHitting = false;
			}
		}

		void HitMove() {
			// The crusher sits in its on state for hitWarningTime seconds before it moves.
			if(GameManager.Time < hitStartTime + hitWarningTime) {
				return;
			}

			if(CurrentDir == Direction.Left || CurrentDir == Direction.Right) {
				var x = (CurrentDir == Direction.Left) ? -hitSpeed : hitSpeed;
				transform.position += new Vector3(x * Time.deltaTime, 0, 0);
			} else {
				var y = (CurrentDir == Direction.Down) ? -hitSpeed : hitSpeed;
				transform.position += new Vector3(0, y * Time.deltaTime, 0);
			}
		}

		public Direction CurrentDir {
			get {
				return currentDir;
			}
			set {
				currentDir = value;
				wallColliders.ForEach(c => {
					c.gameObject.SetActive(false);
				});
				collidersByDir[currentDir].gameObject.SetActive(true);
			}
		}

		bool IsCooldownComplete {
			get {
				// A hit ending at time 10 with a cooldown of 1 allows the next hit after time 11.
				return GameManager.Time > hitEndTime + cooldown;
			}
		}
		
		bool IsPlayerInRange(PlayerScript player) {
			// With lookingForAction set, any visible renderer starts the hit, whatever the
			// player's position.
			if(lookingForAction && IsVisible) {
				return true;
			}

			var range = 0.5f;

			var xDiff = Mathf.Abs(player.X - X);
			var yDiff = Mathf.Abs(player.Y - Y);
			// A player is in range when within 0.5 units across the slam axis and no more than
			// 0.25 units behind the crusher's centre along it.
			if(currentDir == Direction.Down && xDiff < range && player.Y < (Y + 0.25f)) {
				return true;
			}
			if(currentDir == Direction.Up && xDiff < range && player.Y > (Y - 0.25f)) {
				return true;
			}
			if(currentDir == Direction.Left && yDiff < range && player.X < (X + 0.25f)) {
				return true;
			}
			if(currentDir == Direction.Right && yDiff < range && player.X > (X - 0.25f)) {
				return true;
			}
			return false;
		}

		bool IsHitting {
			get {
				return isHitting;
			}
			set {
				isHitting = value;
				// Toggling swaps the on and off visuals and stamps the start or end time used by
				// the warning delay and the cooldown.
				crusherOn.gameObject.SetActive(value);
				crusherOff.gameObject.SetActive(!value);
				if(value) {
					hitStartTime = GameManager.Time;
				} else {
					hitEndTime = GameManager.Time;
				}
			}
		}

		bool IsVisible {
			get {
				var rends = GetComponentsInChildren<Renderer>();
				foreach(var r in rends) {
					if(r.isVisible) {
						return true;
					}
				}
				return false;
			}
		}
	}
}
