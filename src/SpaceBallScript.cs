/*
 * Makes a space ball that switches to low gravity on its first collision and takes as owner any
 * player that touches it. In pvpMode, setting the owner tints the sprite with that player's skin
 * color.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

public class SpaceBallScript : GameBehavior {
  PlayerScript owner;
  public bool pvpMode;

  void Start() {
    Collisions.collisionEnter = OnBallCollision;
    Sprite = GetComponentInChildren<tk2dSprite>();
    Sprite.disableSharedMaterials = true;
  }

  void OnBallCollision(Collision2D obj) {
    // Every collision sets 0.1, so the ball keeps the low gravity from its first contact on.
    Rigidbody.gravityScale = 0.1f;
    if (obj.gameObject.CompareTag(GameTags.Player)) {
      Owner = obj.gameObject.GetComponentInParent<PlayerScript>();
    }
  }

  public PlayerScript Owner {
    get {
      return owner;
    }
    set {
      owner = value;

      if (pvpMode) {
        Sprite.color = owner.model.skin.MainColor;
      }
    }
  }
}
