/*
 * Manages a pair of fireballs launched together: either they swing vertically in opposite phase
 * about this object, or, when seeking, they fly off diagonally and steer toward the nearest
 * player. Each fireball clears its own reference when destroyed, and once both are gone the holder
 * waits a second, notifies its listener and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class SpinningFireshotsScript : GameBehavior
	{
		public float moveSpeed = 1;
		public float maxHeight = .25f;
		public LauncherBulletScript topFireball, bottomFireball;
		public bool seekToPlayer;

		public Action<SpinningFireshotsScript> destroyed;
		public BeholderScript owner;
		public Vector2 startVel;

		Player.PlayerScript activePlayer;
		bool isDestroyed;
		public float timeSinceLaunch;
		float height = .15f;


		void Start()
		{
			// Unparenting the fireball and nulling the field lets Update and FixedUpdate stop
			// driving it and detect when both are gone.
			topFireball.destroyed += () => { topFireball.transform.parent = null; topFireball = null; };
			bottomFireball.destroyed += () => { bottomFireball.transform.parent = null; bottomFireball = null; };

			// Starting at 1 means IsSeekActivated (above 0.1) holds from the first frame.
			timeSinceLaunch = 1;

			if (seekToPlayer && owner)
			{
				activePlayer = AppManager.Players.FindClosest(Pos, float.MaxValue);

				float horizontalVel = owner.IsFacingRight ? .25f : -.25f;
				topFireball.GetComponent<Rigidbody2D>().velocity = new Vector2(horizontalVel, 0.25f);
				bottomFireball.GetComponent<Rigidbody2D>().velocity = new Vector2(horizontalVel, -0.25f);
			}
			else if (Rigidbody)
				Rigidbody.velocity = startVel;
		}

		void FixedUpdate()
		{
			if (activePlayer && IsSeekActivated)
			{
				if (topFireball)
					SeekToPlayer(topFireball);

				if (bottomFireball)
					SeekToPlayer(bottomFireball);
			}
		}

		void SeekToPlayer(LauncherBulletScript bullet)
		{
			Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

			if (!rb)
				return;

			float acc = 1.5f;
			float maxSpeed = 1f;

			rb.AddForce((activePlayer.Pos2d - rb.position) * acc * 200 * Time.smoothDeltaTime);
			rb.velocity = Vector2.ClampMagnitude(rb.velocity, maxSpeed);
		}

		void Update()
		{
			if (isDestroyed)
				return;

			timeSinceLaunch += Time.deltaTime * (moveSpeed * .75f);

			if (!seekToPlayer)
			{

				if (topFireball && bottomFireball)
				{
					// Once the fireballs have crossed, the amplitude widens from 0.15 to
					// maxHeight.
					if (topFireball.transform.localPosition.y < bottomFireball.transform.localPosition.y && height != maxHeight)
						height = maxHeight;
				}

				if (topFireball)
					topFireball.transform.localPosition = new Vector2(0, height) * Mathf.Sin(timeSinceLaunch);

				if (bottomFireball)
					bottomFireball.transform.localPosition = new Vector2(0, height) * Mathf.Sin(timeSinceLaunch) * -1;
			}

			// The coroutine sets isDestroyed at once, so the early return above stops it being
			// started again each frame.
			if (!topFireball && !bottomFireball)
				StartCoroutine(_SlowDestroy());
		}

		IEnumerator _SlowDestroy()
		{
			isDestroyed = true;
			yield return new WaitForSeconds(1);
			this.Dispatch(destroyed, this);
			destroyed = null;
			Destroy(gameObject);
		}

		public bool IsSeekActivated
		{
			get { return timeSinceLaunch > .1f; }
		}
	}
}
