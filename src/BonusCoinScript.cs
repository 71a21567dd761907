/*
 * Bonus coin collected when a player collider enters its child trigger: it disables the trigger,
 * plays two sounds, adds coins through the game API and floats the amount, bursts sparkle
 * particles and dispatches collected with the player. With a positive respawnDelay the coin is
 * dimmed and reactivated after that many seconds; otherwise it hides and destroys itself two
 * seconds later.
 */
using System;
using System.Collections;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;

public class BonusCoinScript : GameBehavior
{
  public Transform sparkle;
  public System.Action<PlayerScript> collected;
  public Transform coin;
  public int value;
  public int respawnDelay;
  private FloatyScript floaty;

	void Start()
  {
    Collisions = GetComponentInChildren<ColliderDispatcher>();
    ErrorIfNull(Collisions);
    // Plain assignment, so this replaces any handler already set on the dispatcher.
    Collisions.triggerEnter = OnCoinTriggered;

    floaty = GetComponentInChildren<FloatyScript>();
    ErrorIfNull(floaty);
  }

  private void OnCoinTriggered(Collider2D obj)
  {
    if (IsPlayer(obj.gameObject))
    {
      // Disabling the dispatcher blocks repeat pickups until _Respawn re-enables it.
      Collisions.enabled = false;
      StartCoroutine(_CollectCoin());

      PlayerScript player = obj.GetComponentInParent<PlayerScript>();
      Dispatch(collected, player);
    }
  }

  IEnumerator _CollectCoin()
  {
    Sounds.Play(Sounds.Fx_CoinGold, 1, 0, 1f);
    Sounds.Play(Sounds.Fx_BonusCoins, 0.5f, 0, 1f);
    if (GameManager)
    {
      // Floats the count the API returns rather than value itself.
      int numCoins = GameManager.api.CollectCoin(value, true);
      floaty.Float("+" + numCoins);
    }
    else
    {
      AppManager.Gui.Floaty("+" + value, Pos, 0.05f);
    }
    sparkle.gameObject.SetActive(true);
    ParticleSystem particles = sparkle.GetComponentInChildren<ParticleSystem>();
    particles.Clear();
    particles.Play();

    if(respawnDelay > 0)
    {
      coin.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.35f);
      StartCoroutine(_Respawn());
    }
    else
    {
      coin.gameObject.SetActive(false);      
      yield return new WaitForSeconds(2f);
      Destroy(gameObject);
    }
  }

  IEnumerator _Respawn()
  {
    yield return new WaitForSeconds(respawnDelay);
    coin.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
    Collisions.enabled = true;
  }
}
