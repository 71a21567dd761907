/*
 * Cookie pickup taken by the closest non-zombie player within 0.16 units. CollectCoin plays a
 * sparkle, dispatches collected with the cookie and player, plays a bite sound at a random pitch
 * of 0.9 to 1.1 and dims the sprite to 25% alpha. Nothing here schedules its return; it only comes
 * back when DelayedRespawn or Respawn is called, which restore full alpha and reset the sparkle.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class CookieCoinScript : GameBehavior
  {
    public System.Action<CookieCoinScript, Player.PlayerScript> collected;
    public tk2dSprite coinSprite;
    public tk2dSpriteAnimator sparkle;
    bool isCollected;
    private Player.PlayerScript activePlayer;
    public int respawnDelay;

    private void Start()
    {
      sparkle.gameObject.SetActive(false);
    }

    private void Update()
    {
      // isCollected keeps a dimmed cookie from being collected again before Respawn.
      if (isCollected || AppManager.Players == null || AppManager.Players.AllDead) return;

      //Only look for players that aren't zombies.
      activePlayer = AppManager.Players.FindClosest(Pos, float.MaxValue);
			if (activePlayer && !activePlayer.model.IsZombie)
			{
        if(Vector2.Distance(activePlayer.Pos, Pos) < 0.16f)
        {
          CollectCoin(activePlayer);
        }
      }
    }

    public void CollectCoin(Player.PlayerScript activePlayer)
    {
      isCollected = true;
      sparkle.gameObject.SetActive(true);
      sparkle.PlayFromFrame(0);
      sparkle.AnimationCompleted += OnSparkleCompleted;

      Dispatch(collected, this, activePlayer);

      Sounds.Play(Sounds.Fx_FoodBite, 0.65f, 0f, Random.Range(0.9f, 1.1f));

      coinSprite.color = new Color(coinSprite.color.r, coinSprite.color.g, coinSprite.color.b, 0.25f);
    }

    /// <summary>
    /// Waits respawnDelay whole seconds before calling Respawn.
    /// </summary>
    public void DelayedRespawn()
    {
      StartCoroutine(_DelayedRespawn());
    }

    IEnumerator _DelayedRespawn()
    {
      yield return new WaitForSeconds(respawnDelay);
      Respawn();
    }

    public void Respawn()
    {
      // Does nothing unless the cookie was collected.
      if (isCollected == false) return;

      isCollected = false;
      Renderer.enabled = true;
      coinSprite.color = new Color(coinSprite.color.r, coinSprite.color.g, coinSprite.color.b, 1f);
      gameObject.SetActive(true);
      sparkle.GetComponent<Renderer>().enabled = true;
      sparkle.Stop();
      sparkle.gameObject.SetActive(false);
      sparkle.AnimationCompleted = null;
    }

    private void OnSparkleCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
      sparkle.GetComponent<Renderer>().enabled = false;
    }
  }
}
