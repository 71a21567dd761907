/*
 * Flashes a child marker when the punch is struck: jet shots tagged KillJets are exploded and
 * flash the burnt marker, and head, butt or flip colliders flash the hit marker. While isBusy is
 * set, further hits are ignored.
 */
using Seltemex.JumpJetRex;
using UnityEngine;
using System.Collections;

public class RexPunchScript : GameBehavior {
  public Transform normal;
  public Transform hit;
  public Transform burnt;

  bool isBusy;

  void Start() {
    Collisions.triggerEnter += OnHit;
  }

  void OnHit(Collider2D obj) {
    if (isBusy) {
      return;
    }

    if (obj.CompareTag(GameTags.KillJets)) {
      var shot = obj.GetComponentInParent<JetshotScript>();
      if (shot) {
        shot.Explode(true, 1);
      }
      Burnt();
    }
    else if (obj.CompareTag(GameTags.HeadCollider) || obj.CompareTag(GameTags.ButtCollider) || obj.CompareTag(GameTags.FlipCollider)) {
      Hit();
    }
  }

  void Burnt() {
    StartCoroutine(_Flash(burnt.gameObject));
  }

  void Hit() {
    StartCoroutine(_Flash(hit.gameObject));
  }

  /// <summary>
  /// Two on and off cycles of 0.1 s each keep isBusy set for about 0.4 s.
  /// </summary>
  IEnumerator _Flash(GameObject gameObject) {
    isBusy = true;
    for (int i = 0; i < 2; i++) {
      gameObject.SetActive(true);
      yield return new WaitForSeconds(0.1f);
      gameObject.SetActive(false);
      yield return new WaitForSeconds(0.1f);
    }

    isBusy = false;
  }
}
