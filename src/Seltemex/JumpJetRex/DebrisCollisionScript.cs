/*
 * Makes a physics debris piece that air or flip colliders knock up and to the right. It destroys
 * itself in Start if it spawned inside ground.
 */
namespace Seltemex.JumpJetRex
{
	using Seltemex.Libs;
	using UnityEngine;

	public class DebrisCollisionScript : GameBehavior 
	{
		public ColliderDispatcher dispatcher;
		private float hitTime;
		private float hitCooldown = .25f;
		public float power = .08f;

		public bool ParticleMode
		{
			set
			{
				// Switches every child circle collider between trigger and solid.
				CircleCollider2D[] colliders = GetComponentsInChildren<CircleCollider2D>();
				foreach(CircleCollider2D col in colliders)
					col.isTrigger = value;
			}
		}

		private void Start ()
		{
			dispatcher.triggerEnter += OnTriggerEntered;
			if(GameTileMaps.isGroundAtPosition(transform.position))
				Destroy(gameObject);
		}
		
		void OnTriggerEntered(Collider2D obj) 
		{
			// Any trigger, whatever its tag, restarts this 0.25 s cooldown at the end of the
			// method.
			if(Time.time < hitTime + hitCooldown) return;
			
			if(obj.CompareTag(GameTags.AirCollider) || obj.CompareTag(GameTags.FlipCollider)) 
			{
				Vector3 pos = obj.transform.position;
				pos.x += Random.Range(-.3f, .3f);

				float force = Random.Range(.1f, .2f);
				// Flip hits push harder (0.22–0.25) than air hits (0.1–0.2).
				if(obj.CompareTag(GameTags.FlipCollider)) force = Random.Range(.22f, .25f);

				Rigidbody.AddForceAtPosition(Vector2.right*force, pos);
				// The upward push is 1.25 times the sideways push; for example, a force of 0.2
				// gives 0.25 up.
				Rigidbody.AddForceAtPosition(Vector2.up*force*1.25f, pos);
			}

			hitTime = Time.time;
		}
	}
}
