/*
 * Drives a glob that bounces at constant speed and explodes after too many bounces or on a flip
 * collider. Start finds the child GlobScript and adds a sprite flasher. With autoStart it launches
 * at startAngle, then hooks the trigger handler and keeps the circle collider off for 0.25
 * seconds. FixedUpdate renormalizes the velocity every physics step and counts a bounce whenever
 * the heading turns. A jet shot hit sends the glob along the shot's direction and marks it
 * reflected, so later triggers are ignored. Explode stops the glob, shows particles and destroys
 * it half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using UnityEngine;

public class GlobBouncerScript : GameBehavior {
    /// <summary>
    /// -1 means a random angle is chosen in Start.
    /// </summary>
    public int startAngle = -1;
    /// <summary>
    /// -1 turns bounce counting off, because FixedUpdate counts only when this is 0 or more.
    /// </summary>
    public int maxBounces = -1;
    public float shotBouncePower = 1f;
    public bool autoStart = true;
    public bool flashOnHit;

	[HideInInspector]
    public bool isReflected;

    private Seltemex.Libs.SpriteFlasher flasher;
    private GlobScript glob;
    private float lastBounceTime;
    private float prevAngle;
    private int numBounces;
    private bool isExploding;
    private float movePower;

    private void Start() {
        glob = this.GetComponentInChildren<GlobScript>(true, null);
        flasher = gameObject.AddComponent<Seltemex.Libs.SpriteFlasher>();
        flasher.parent = glob.gameObject;
        if (autoStart) {
            glob.GlobIn();
            if (startAngle == -1) {
                // The integer Random.Range excludes its maximum, so the result is 0 to 358.
                startAngle = UnityEngine.Random.Range(0, 359);
            }
            MoveToAngle(startAngle);
        }
		// Assigning rather than adding replaces any handler already set on Collisions.
		Collisions.triggerEnter = new System.Action<UnityEngine.Collider2D>(OnTrigger);
		StartCoroutine(_EnableColliders());
    }

    private IEnumerator _EnableColliders() {
		CircleCollider.enabled = false;
		yield return new WaitForSeconds(0.25f);
		CircleCollider.enabled = true;
    }

    /// <summary>
    /// The angle is in degrees, counterclockwise from +x; for example, 90 with power 2 gives a
    /// velocity of (0, 2).
    /// </summary>
    public void MoveToAngle(int angle, float power = 1) {
        movePower = power;
        Vector3 rotPos = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
        rotPos.Normalize();
		Rigidbody.velocity = rotPos * movePower;
        prevAngle = angle;
    }

    private void OnTrigger(Collider2D obj) {
        if (isReflected) {
            return;
        }
        if (obj.CompareTag(GameTags.FlipCollider)) {
            Explode();
        } else if (obj.CompareTag(GameTags.KillJets)) {
            JetshotScript jetShot = obj.GetComponentInParent<JetshotScript>();
            // Hits from no shot or from an already exploding shot are ignored.
            if (jetShot == null || jetShot.IsExploding) {
                return;
            }
            Sounds.Play(Sounds.Fx_BossHit, 1f, 0f, 1f);
            float angle = Mathf.Atan2(jetShot.vel.y, jetShot.vel.x) * Mathf.Rad2Deg;
            MoveToAngle(Mathf.RoundToInt(angle), shotBouncePower);
            lastBounceTime = GameManager.Time;
            glob.Squish();
            // With maxBounces at 0 or more, the next counted bounce pushes numBounces past the
            // limit and explodes the glob.
            numBounces = maxBounces;
            if (flashOnHit) {
                glob.SetSprite("Boss4GoopBallActive");
                Seltemex.JumpJetRex.Player.PlayerSkin sk = jetShot.owner.model.skin;
                flasher.flashColor = sk.body.top.mid2.c32;
                flasher.Flash(999, 0.1f);
                var tsfs = GetComponentsInChildren<Transform>();
                foreach (var t in tsfs) {
                    t.gameObject.layer = LayerMask.NameToLayer(GamePhysicsLayers.Obstacles);
                }
            }
            isReflected = true;
            jetShot.Explode(true, 1f, false);
        }
    }

    private void Update() {
        glob.Pos = Pos;
    }

    private void FixedUpdate() {
        if (!glob.IsActive) {
            return;
        }
        
        if (glob.isAttachedToPlayer)
        {
            Destroy();
        }
        
        glob.Pos = Pos;
		// Physics contacts change the velocity, so reapplying the normalized direction times
		// movePower restores the set speed; a zero velocity stays zero.
		Vector2 normalized = Rigidbody.velocity;
		normalized.Normalize();
		Rigidbody.velocity = normalized * movePower;
        if (maxBounces >= 0) {
            float angle = Mathf.Atan2(normalized.y, normalized.x) * Mathf.Rad2Deg;
            // A turn of more than 1 degree counts as a bounce. Within 0.1 seconds of the last
            // counted bounce, the glob only squishes, so a contact that spans several steps counts
            // once.
            if (prevAngle != angle && Mathf.Abs(Mathf.DeltaAngle(prevAngle, angle)) > 1f) {
                if (GameManager.Time - lastBounceTime > 0.1f) {
                    numBounces++;
                    if (numBounces > maxBounces) {
                        Explode();
                    }
                    lastBounceTime = GameManager.Time;
                } else {
                    glob.Squish();
                }
            }
        }
        prevAngle = Mathf.Atan2(normalized.y, normalized.x) * Mathf.Rad2Deg;
    }

    public void Explode() {
        // The isExploding flag, set inside _Explode, keeps the explosion from starting twice.
        if (!isExploding)
        {
            StartCoroutine(_Explode());
        }
    }

    private IEnumerator _Explode() {
        isExploding = true;
        flasher.StopFlash();
        ParticleSystem particles = this.GetComponentInChildren<ParticleSystem>(true, null);
        particles.gameObject.SetActive(true);
        glob.gameObject.SetActive(false);
        Rigidbody.velocity = Vector2.zero;
		// Clearing the handler stops further hits from reflecting or exploding the glob while it
		// is being removed.
		Collisions.triggerEnter = null;
		Sounds.Play(Sounds.Fx_BossHit, 1f, 0f, 1f);
		yield return new WaitForSeconds(0.5f);
		Destroy();
    }

    private void Destroy() {
        Destroy(gameObject);
    }
}
