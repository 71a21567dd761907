/*
 * An ice block that a player's head or flip collider knocks sideways and that breaks on kill-jets
 * or crush contact. A knock ends the player's dash, makes the block a trigger, drops its gravity
 * and slides it away from the player at 1.5 units per second with the side collider on its leading
 * edge enabled. Hitting anything other than another ice rock stops the slide and explodes it.
 * Exploding turns off its colliders, swaps the block for puffs and destroys the object half a
 * second later.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

namespace Seltemex.JumpJetRex {
public class IceBlockScript : GameBehavior {

    public tk2dSprite iceBlock;
    public GameObject puffs;

    public Seltemex.Libs.ColliderDispatcher blockCollider;
    public Seltemex.Libs.ColliderDispatcher rightCollider;
    public Seltemex.Libs.ColliderDispatcher leftCollider;

    // state
    public bool isReflected;

    // Use this for initialization
    void Start() {
        // Fetched from the children, which replaces any value assigned in the inspector.
        blockCollider = GetComponentInChildren<Seltemex.Libs.ColliderDispatcher>();
        ErrorIfNull(blockCollider);

        rightCollider.gameObject.SetActive(false);
        // Assigned with = rather than +=, so this is the only handler for these collisions.
        rightCollider.collisionEnter = OnCollisionEntered;

        leftCollider.gameObject.SetActive(false);
        leftCollider.collisionEnter = OnCollisionEntered;

        blockCollider.triggerEnter += OnTriggeredEntered;
    }

    void OnTriggeredEntered(Collider2D col) {

        // Hits on a block that is not visible on screen are ignored.
        if (!iceBlock.GetComponent<Renderer>().isVisible) {
            return;
        }

        if (col.gameObject.CompareTag(GameTags.HeadCollider) || col.gameObject.CompareTag(GameTags.FlipCollider)) {
            // Clearing triggerEnter makes the block react to at most one hit.
            blockCollider.triggerEnter = null;
            isReflected = true;

            Player.PlayerScript ps = col.GetComponentInParent<Player.PlayerScript>();
            // moveRight is true when the player is left of the block, so the block slides away
            // from them.
            StartCoroutine(_ShootBlock(ps, ps.Pos.x < Pos.x));
        }

        if (col.gameObject.CompareTag(GameTags.KillJets) || col.gameObject.CompareTag(GameTags.KillPlayerCrush)) {
            blockCollider.triggerEnter = null;

            Explode();
        }
    }

    public void Explode() {
        StartCoroutine(_ExplodeBlock());
    }

    System.Collections.IEnumerator _ShootBlock(Player.PlayerScript ps, bool moveRight) {
        // Ends the dash of the player who hit the block.
        ps.api.ExitDash();

        iceBlock.gameObject.GetComponent<Collider2D>().isTrigger = true;

        Rigidbody.gravityScale = 0;
        Rigidbody.velocity = Vector2.zero;

        float speed = 1.5f * (moveRight ? 1 : -1);
        if (moveRight) {
            rightCollider.gameObject.SetActive(true);
        }
        else {
            leftCollider.gameObject.SetActive(true);
        }

        while (true) {
            // Moves the transform directly each frame; the loop only ends when StopAllCoroutines
            // or destruction stops it.
            transform.position = Pos + new Vector3(speed * Time.deltaTime, 0, 0);
            yield return null;
        }
    }

    void OnCollisionEntered(Collision2D obj) {
        // Touching another ice rock lets the slide go on.
        if (obj.gameObject.CompareTag(GameTags.IceRock)) return;

        rightCollider.gameObject.SetActive(false);
        leftCollider.gameObject.SetActive(false);
        // Stops the endless _ShootBlock loop before the explosion starts.
        StopAllCoroutines();
        StartCoroutine(_ExplodeBlock());
    }

    System.Collections.IEnumerator _ExplodeBlock() {
        Rigidbody.velocity = Vector2.zero;
        Rigidbody.gravityScale = 0;
        blockCollider.EnableColliders(false);
        iceBlock.gameObject.SetActive(false);
        puffs.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    void Update() {
        if (leftCollider.triggerEnter != null) {
            Debug.Log("SSS");
        }
    }

}
}
