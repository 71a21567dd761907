/*
 * Crystal that lights its active sprite for 0.25 seconds whenever one of the player's butt, head,
 * rocket, flip or kill-jets colliders enters its trigger, and makes a jetshot that hit it explode.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

public class CrystalCollectibleScript : GameBehavior
{
  public GameObject activeSprite;

	// Use this for initialization
	void Start()
  {
    // Subscribes with += to the inherited Collisions dispatcher; the active sprite starts hidden.
    Collisions.triggerEnter += OnCrystalTriggered;
    activeSprite.SetActive(false);
  }

  private void OnCrystalTriggered(Collider2D obj)
  {
    if (obj.CompareTag(GameTags.ButtCollider) || obj.CompareTag(GameTags.HeadCollider) || obj.CompareTag(GameTags.RocketCollider) || obj.CompareTag(GameTags.FlipCollider) || obj.CompareTag(GameTags.KillJets))
    {
      StartCoroutine(_Activate());

      JetshotScript jetshot = obj.GetComponentInParent<JetshotScript>();
      if(jetshot)
      {
        jetshot.Explode();
      }
    }
  }

  private IEnumerator _Activate()
  {
    activeSprite.SetActive(true);
    yield return new WaitForSeconds(0.25f);
    activeSprite.SetActive(false);
  }
}
