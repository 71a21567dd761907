/*
 * Small coin collected by proximity. Coins outside a bonus room register with CoinManager so the
 * level's all-coins check counts them. All coins share one static animation frame, advanced by a
 * coroutine on whichever coin first reaches that point in Update; each visible coin copies the
 * frame into its sprite. Update collects when the closest non-zombie player is near, and
 * CollectCoin unregisters the coin, credits it, awards the all-coins bonus, then either dims and
 * respawns the coin or plays particles and deactivates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class CoinScript : GameBehavior
  {
    public Transform collectParticlesPrefab;
    public Transform followParticlesPrefab;
    public System.Action<Player.PlayerScript> collected;
    public tk2dSprite coinSprite;
    public tk2dSpriteAnimator sparkle;
    public ParticleSystem followParticles;
    public ParticleSystem collectParticles;
    /// <summary>
    /// Set on collection; blocks Update and makes Respawn a no-op until cleared.
    /// </summary>
    private bool isCollected;
    /// <summary>
    /// Static fields shared by every coin: sprite IDs from the first animating coin's sprite
    /// collection, the coin running the frame coroutine, and the current frame index.
    /// </summary>
    static int[] coinFrames;
    static CoinScript animationCounter;
    static int currentFrame;
    /// <summary>
    /// Starts at -1 so the first visible Update always sets a sprite.
    /// </summary>
    int prevFrame = -1;
    private Player.PlayerScript activePlayer;
    /// <summary>
    /// Shown multiplied by combo bonus plus one: bonus 2 floats +300.
    /// </summary>
    public static int ALL_COIN_BONUS = 100;
    public bool autoRespawn;
    public int respawnDelay;

    private void Start()
    {
      // Coins spawned while a bonus room is active stay out of the all-coins count.
      if(GameManager == null || GameManager.activeBonusRoom == null)
      {
        CoinManager.RegisterCoin(this);
      }

      sparkle.gameObject.SetActive(false);
      if(collectParticles != null)
      {
        followParticles.gameObject.SetActive(false);
        collectParticles.gameObject.SetActive(false);
      }

      // Two independent coin tosses mirror the sparkle on X and Y, giving four equally likely
      // orientations.
      if(UnityEngine.Random.Range(0, 1f) < 0.5f)
      {
        sparkle.transform.localScale = Vector3.Scale(sparkle.transform.localScale, new Vector3(-1,1,1));
      }
      if (UnityEngine.Random.Range(0, 1f) < 0.5f)
      {
        sparkle.transform.localScale = Vector3.Scale(sparkle.transform.localScale, new Vector3(1, -1, 1));
      }
    }

    private void Update()
    {
      if (isCollected || AppManager.Players == null || AppManager.Players.AllDead) return;

      // Unity's overloaded == treats a destroyed owner as null, so another coin takes over the
      // shared animation then.
      if (animationCounter == null)
      {
        animationCounter = this;
        coinFrames = new int[]
        {
          coinSprite.GetSpriteIdByName("CoinSmall-0"),
          coinSprite.GetSpriteIdByName("CoinSmall-1"),
          coinSprite.GetSpriteIdByName("CoinSmall-2"),
          coinSprite.GetSpriteIdByName("CoinSmall-3"),
        };

        StartCoroutine(_UpdateCurrentFrame());
      }

      //Skip the coin if it's not visible to one of the cameras
      if(!Renderer.isVisible) return;

      // Only visible coins get here, so off-screen coins lag and catch up once seen.
      if(currentFrame != prevFrame)
      {
        coinSprite.SetSprite(coinFrames[currentFrame]);
        prevFrame = currentFrame;
      }

      //Only look for players that aren't zombies.
      activePlayer = AppManager.Players.FindClosest(Pos, float.MaxValue);
      if(activePlayer && !activePlayer.model.IsZombie)
      {
        //Make the coins easier to collect by flipping, by increasing the collection radius.
        float minRadius = activePlayer.model.IsFlipping ? 0.22f : 0.16f;

        // Example: at distance 0.2 the coin is taken only by a flipping player.
        if (Vector2.Distance(activePlayer.Pos, Pos) < minRadius)
        {
          CollectCoin(activePlayer);
        }
      }
    }

    public void CollectCoin(Player.PlayerScript activePlayer)
    {
      isCollected = true;
      Renderer.enabled = false;
      sparkle.gameObject.SetActive(true);
      sparkle.PlayFromFrame(0);
      sparkle.AnimationCompleted += OnSparkleCompleted;

      //Un-register this coin with the CoinManager so our CoinManager.AllCoinsCollected value stays updated.
      CoinManager.UnregisterCoin(this);

      if (GameManager)
      {
        GameManager.api.CollectCoin(1);

        // AllCoinsCollected reflects the unregister just above, so the last level coin triggers
        // the award.
        if(GameManager.activeBonusRoom == false && CoinManager.AllCoinsCollected)
        {
          AppManager.CurrentSave.CollectAllCoins(GameManager.LevelData);
          // Subtracting a negative Y raises this floaty 0.07 above the coin, over the bonus
          // amount.
          AppManager.Gui.Floaty(Language.Get("ALL COINS FLOATY"), transform.position - new Vector3(0, -0.07f, 0), -0.02f);
          AppManager.Gui.Floaty("+" + ALL_COIN_BONUS * (activePlayer.model.CurrentCoinBonus + 1), transform.position, 0f);
        }
      }

      Dispatch(collected, activePlayer);

      Sounds.Play(Sounds.Fx_CoinGold);

      if(autoRespawn)
      {
        //Wait for respawn delay
        StartCoroutine(_DelayedRespawn());
      }
      else
      {
        StartCoroutine(_ShowParticles());
      }
    }

    /// <summary>
    /// Shows frame 0 at 25% alpha as a placeholder for respawnDelay seconds, then restores full
    /// alpha; Respawn does not register the coin with CoinManager again.
    /// </summary>
    IEnumerator _DelayedRespawn()
    {
      Renderer.enabled = true;
      coinSprite.SetSprite(coinFrames[0]);
      coinSprite.color = new Color(coinSprite.color.r, coinSprite.color.g, coinSprite.color.b, 0.25f);
      yield return new WaitForSeconds(respawnDelay);
      coinSprite.color = new Color(coinSprite.color.r, coinSprite.color.g, coinSprite.color.b, 1);
      Respawn();
    }

    public void Respawn()
    {
      if (isCollected == false) return;

      isCollected = false;
      Renderer.enabled = true;
      gameObject.SetActive(true);
      sparkle.GetComponent<Renderer>().enabled = true;
      sparkle.Stop();
      sparkle.gameObject.SetActive(false);
      sparkle.AnimationCompleted = null;
    }

    /// <summary>
    /// Frames advance every 0.15 s and wrap after the fourth; frame 0 then holds 0.5 s more, so it
    /// shows 0.65 s and one cycle lasts 1.1 s.
    /// </summary>
    IEnumerator _UpdateCurrentFrame()
    {
      while (true)
      {
        yield return new WaitForSeconds(0.15f);
        currentFrame++;

        if (currentFrame > coinFrames.Length - 1)
        {
          currentFrame = 0;
        }

        if (currentFrame == 0)
        {
          yield return new WaitForSeconds(0.5f);
        }
      }
    }

    IEnumerator _ShowParticles()
    {
      // Read before the first yield, so this is the bonus at the moment of collection.
      int currentCoinBonus = activePlayer.model.CurrentCoinBonus;
      if(currentCoinBonus >= 1)
      {
        if (collectParticles == null)
        {
          collectParticles = Instantiate(collectParticlesPrefab, transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
          collectParticles.transform.parent = transform;
        }

        yield return new WaitForSeconds(0.1f);
        collectParticles.gameObject.SetActive(true);
        // Bonus 1 gives 20 particles at 10 per second; bonus 3 gives 120 at 60.
        collectParticles.maxParticles = 20 + 50 * (currentCoinBonus - 1);
        collectParticles.emissionRate = 10 + 25 * (currentCoinBonus - 1);

        if (currentCoinBonus == 3)
        {
          if (followParticles == null)
          {
            followParticles = Instantiate(followParticlesPrefab, transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            followParticles.transform.parent = transform;
          }

          yield return new WaitForSeconds(0.2f);
          followParticles.gameObject.SetActive(true);

          float speed = 0.5f;
          // Follow particles chase the player until within 0.05, speed starting at 0.5 units per
          // second and rising 3.75 units per second each second.
          while (Vector2.Distance(activePlayer.transform.position, followParticles.transform.position) > 0.05f)
          {
            followParticles.transform.position = Vector3.MoveTowards(followParticles.transform.position, activePlayer.transform.position, speed * Time.deltaTime);
            speed += (0.075f * Time.deltaTime * 50f);
            yield return null;
          }
        }
      }

      yield return new WaitForSeconds(0.5f);
      DisableCoin();
    }

    private void DisableCoin()
    {
      Destroy(collectParticles);
      Destroy(followParticles);

      // The animation owner stays active, since deactivating it would stop the shared frame
      // coroutine.
      if(animationCounter != this)
      {
        gameObject.SetActive(false);
      }
    }

    private void OnSparkleCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
      sparkle.GetComponent<Renderer>().enabled = false;
    }
  }
}
