/*
 * Implements a breakable tile. It is destroyed when certain player or jet colliders touch it, or
 * when the player hits its underside while moving upward. Both hits come in through trigger
 * callbacks that are subscribed in Start. A hit removes the matching tilemap tile and starts the
 * explode coroutine, which hides the block, plays particles and destroys the object two seconds
 * later. Colliders stay on only while the renderer is visible.
 */
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System.Collections;

public class DestructibleBlockScript : GameBehavior 
{
	public ParticleSystem particles;
	public ColliderDispatcher bottomCollider;
	private bool isCollidersEnabled = true;


	public bool IsCollidersEnabled
	{
		get { return isCollidersEnabled; }
	}

	private void Start ()
	{
		Collisions.triggerEnter += OnPlayerCollision;
		bottomCollider.triggerEnter += OnBottomCollision;
		// The cached flag starts true, so this call really disables the colliders; Update turns
		// them back on once the block is visible.
		EnableColliders(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		EnableColliders(Renderer.isVisible);
	}
	
	void OnBottomCollision(Collider2D obj)
	{
		if(IsPlayer(obj.gameObject))
		{
			var player = obj.GetComponentInParent<PlayerScript>();
			if(player.model.IsDashing || player.model.IsDropping || player.model.IsRocketing)
				return;

			// Only a player moving up breaks the block from below, and that upward speed is set to
			// zero.
			if(player.Rigidbody.velocity.y > 0.01f)
			{
				player.Rigidbody.velocity = new Vector2(player.Rigidbody.velocity.x, 0);
				GameTileMaps.RemoveTileAt(transform.position);
				StartCoroutine(_Explode());
			}
		}
	}

	public override void EnableColliders(bool value=true, GameObject parent=null)
	{
		// Forwards to the base only when the requested state differs from the cached flag, so the
		// per-frame call from Update does nothing when the state is unchanged.
		if((value && !isCollidersEnabled) || (!value && isCollidersEnabled))
		{
			isCollidersEnabled = value;
			base.EnableColliders(value, parent);
		}
	}

	void OnPlayerCollision(Collider2D obj)
	{
		if(obj.gameObject.CompareTag(GameTags.HeadCollider) 
		   || obj.gameObject.CompareTag(GameTags.ButtCollider) 
		   || obj.gameObject.CompareTag(GameTags.RocketCollider)
		   || obj.gameObject.CompareTag(GameTags.FlipCollider)
		   || obj.gameObject.CompareTag(GameTags.KillJets))
		{
			GameTileMaps.RemoveTileAt(transform.position);
			StartCoroutine(_Explode());
		}
	}

	public void Explode()
	{
		StartCoroutine(_Explode());
	}

	IEnumerator _Explode()
	{
		Sounds.Play(Sounds.Fx_BossHit);
		
		Renderer.enabled = false;
		// With the renderer disabled, isVisible reads false, so Update keeps the colliders off
		// during the wait.
		EnableColliders(false);
		
		particles.gameObject.SetActive(true);
		yield return new WaitForSeconds(2f);
		
		Destroy(gameObject);
	}
}
