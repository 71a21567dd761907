/*
 * Moves a jetshot by its velocity each frame and ends it when it reaches ground, outlives its
 * lifetime, leaves the screen, finishes its animation or meets an opposing shot. Every ending goes
 * through Explode, whose guarded coroutine stops the shot, disables its collider, waits,
 * optionally shows the scaled explosion and destroys the object. SetOwner tints it with the
 * owner's material and SetDirection aims it; a reflected shot does not explode from opposing-shot
 * contact.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

public class JetshotScript : GameBehavior {

	[HideInInspector]
	public PlayerScript owner;
	[HideInInspector]
	public Vector3 vel;
	public Transform groundChecker, exposion, shot;
	public bool isProjectile;
    public float lifetime = 1;

	bool isExploding;
	public bool IsExploding { get { return isExploding; } }

	float startTime;
    public bool canHitPlayer;
    public float age;

    bool isReflected;
    
	void Start() {
		animator = GetComponentInChildren<tk2dSpriteAnimator>();
		animator.AnimationCompleted = OnAnimationCompleted;
        startTime = Time.time;
	}

	void OnAnimationCompleted (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
		Explode(false);
	}
	
	void OnTriggerEnter2D(Collider2D obj) {
        if (obj.CompareTag(GameTags.Ground)) {
			Explode();
        }else if (obj.CompareTag(GameTags.KillJets)) {
			//If they are opposing, both explode
			var jet = obj.GetComponentInParent<JetshotScript>();
			// Shots with the same owner pass through each other; when owners differ, each
			// unreflected shot explodes, so two unreflected shots both go.
			if (jet.owner != owner) {
				//Destroy this jet if not reflected
				if (!isReflected) {
					Explode();
				}
				//Destroy the other jet shot if not reflected
				if (!jet.isReflected) {
					jet.Explode();
				}
			}
        }
    }

	/// <summary>
	/// Sets the alpha of all children sprites
	/// </summary>
	public float Alpha { set {
		var sprites = GetComponentsInChildren<tk2dSprite>(true);
		foreach (var sprite in sprites) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
		}
	} }

	internal void SetDirection(Direction direction, float speedMultiplier = 1f, bool isReflected = false) {
        age = 0;
		// Velocity is negated, and scaled by speedMultiplier, only when it points against the
		// requested direction; e.g. vel.x 5 aimed Left with multiplier 2 becomes -10, while aimed
		// Right it stays 5 and the multiplier is unused.
		if ((direction == Direction.Left && vel.x > 0) || (direction == Direction.Right && vel.x < 0)) {
			vel = vel * -1 * speedMultiplier;
		}

        this.isReflected = isReflected;
        // Reflected shots get one second of life, counted from the age reset above.
        if (isReflected) {
            lifetime = 1f;
        }
	}
	
	void Update () {
		if (!isExploding) {
            age += Time.deltaTime;
			//Keep Moving
			transform.position += vel * Time.deltaTime;

			//If at the ground, self destruct.
            if (GameTileMaps.isGroundAtPosition( groundChecker.transform.position)) {
				// A ground hit always shows the explosion, at 0.75 scale for non-projectile shots.
				Explode(true, isProjectile ? 1 : 0.75f);
			}
            //Explode after time expires
            else if (age > (lifetime)) {
                Explode(isProjectile, 0.5f);
            }
			//Handle 'farting' off screen.
			else if (!animator.GetComponent<Renderer>().isVisible) {
				Explode(false);
             }
        }
    }

    public void Explode(bool explode = true, float scale = 1, bool playSound = false) {
        // Further calls, e.g. from several triggers in one frame, do nothing; StartCoroutine runs
        // _Explode up to its first yield immediately, so isExploding is already true when it
        // returns.
        if (isExploding) {
            return;
        }

        if (playSound) {
            Sounds.Play(Sounds.Fx_BossHit);
        }

        StartCoroutine(_Explode(explode, scale));
    }

	IEnumerator _Explode (bool explode = true, float scale = 1) {
		isExploding = true;
        vel = Vector2.zero;
        Collider.enabled = false;
        //This is just so the Jetshot doesn't immedidately explode on it's owner.
        yield return new WaitForSeconds(0.1f);
        if (shot != null) {
            shot.gameObject.SetActive(false);
        }
        if (explode) {
			exposion.gameObject.SetActive(true);
			exposion.localScale = Vector2.one * scale;
			yield return new WaitForSeconds(0.4f);
		}
        Destroy(gameObject);
	}
	
	internal void SetOwner(PlayerScript player) {
		owner = player;
		var sprites = GetComponentsInChildren<tk2dSprite>(true);
		foreach (var sprite in sprites) {
			sprite.GetComponent<Renderer>().material = player.material;
			sprite.disableSharedMaterials = true;
		}
	}
}
