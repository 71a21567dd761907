/*
 * Turns a ring into a collectible that players pass through. The ring registers with GameManager,
 * and is collected by a player touching its body trigger, or by a player or their jet shot
 * reaching its center, which also awards coins and sends particles to the player. In coop, each
 * player's trigger is counted, with a per-player cooldown, and collection runs once the count
 * reaches the number of players. Each collection reports to GameManager and either dims the ring
 * to wait for a respawn, while respawnCount allows, or marks it collected and deactivates it after
 * the sparkle. RespawnWhenReady lets outside code bring back a waiting ring.
 */
using Seltemex.Libs;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Seltemex.JumpJetRex.Player;


namespace Seltemex.JumpJetRex {
  public class RingControlScript : GameBehavior {
    public int respawnCount;
    public int groupId;
    public CoopRingMarkersScript coopMarkers;

    public tk2dClippedSprite TopRing;
    public tk2dSprite BottomRing;
    public tk2dSpriteAnimator sparkle;
    public GameObject middleSparkles;
    public ColliderDispatcher centerCollider;
    public Transform middleFollowPrefab;
    public int centerCoinValue;

    /// <summary>
    /// Time of each player's last counted trigger; it is written only on the coop path and read by
    /// CanBeTriggeredBy.
    /// </summary>
    private Dictionary<PlayerScript, float> cooldownTimesByPlayer;
    float triggerCooldown = 0.8f;

    private bool isCollected;
    private int numTimesCollected;

    public int numTimesTriggered;

    private PlayerScript owner;

    /// <summary>
    /// Setting this turns the ring's CircleCollider2D components off when collected and back on
    /// when cleared.
    /// </summary>
    public bool IsCollected {
      get { return isCollected; }
      set {
        isCollected = value;
        var colliders = GetComponentsInChildren<CircleCollider2D>();
        foreach (var col in colliders) {
          col.enabled = !value;
        }
      }
    }

    private bool readyToRespawn;
    private bool isWaitingForRespawn;
    /// <summary>
    /// Clearing the wait resets the coop trigger count, and the alpha goes to 0.2 while waiting and
    /// back to 1 after.
    /// </summary>
    public bool IsWaitingForRespawn {
      get { return isWaitingForRespawn; }
      set {
        if (!value) {
          numTimesTriggered = 0;
        }
        isWaitingForRespawn = value;
        SetAlpha(value ? 0.2f : 1);
      }
    }

    private bool isAnimating;
    public bool IsAnimating {
      get { return isAnimating; }
    }

    void Start() {
      if (this.GameManager) {
        this.GameManager.api.RegisterRing(this);
      }
      cooldownTimesByPlayer = new Dictionary<PlayerScript, float>();
      centerCollider.triggerEnter += OnCenterTriggered;
    }

    void OnCenterTriggered(Collider2D obj) {
      if (!CanBeCollected) {
        return;
      }
      var trigger = false;
      PlayerScript player = null;
      if (IsPlayer(obj.gameObject)) {
        player = obj.GetComponentInParent<PlayerScript>();
        if (CanBeTriggeredBy(player)) {
          trigger = true;
          // A player dashing through the center also receives a ring boost.
          if (player.model.IsDashing) {
            player.api.RingBoost();
          }
        }
      }
      else if (obj.CompareTag(GameTags.KillJets)) {
        var shot = obj.GetComponentInParent<JetshotScript>();
        // Jet shots are checked against their owner, so ownership and cooldown apply to the
        // shooter.
        player = shot.owner;
        if (CanBeTriggeredBy(player)) {
          trigger = true;
          shot.Explode(true, 1);
        }
      }

      // Center coins are paid on every accepted center trigger, so in coop each player's pass pays
      // coins before the ring itself is collected.
      if (trigger) {
        AwardCenterCoins(player);
        CollectRing(player, true);
      }
    }

    public void SetOwner(PlayerScript player) {
      owner = player;
      // Player index 0 gives the layer Camera + 1, index 1 gives Camera + 2, and so on.
      SetLayer(GamePhysicsLayers.Camera + (player.PlayerIndex + 1));
    }
    /// <summary>
    /// Body contact does not boost or pay center coins, and it ignores players in stasis.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
      if (!CanBeCollected) {
        return;
      }

      if (col.gameObject.CompareTag("Player")) {
        var player = col.gameObject.GetComponentInParent<PlayerScript>();
        if (CanBeTriggeredBy(player) && !player.model.IsInStasis) {
          CollectRing(player);
        }
      }
    }

    void CollectRing(PlayerScript player, bool centerTriggered = false) {
      if (!CanBeCollected) {
        return;
      }

      Sounds.Play(Sounds.Fx_CollectRing);
      Sounds.Play(Sounds.Fx_CollectRing, 1, 0.1f);

      if (!GameManager.IsCoop) {
        StartCoroutine(_CollectRing(centerTriggered));
      }
      else {
        // The count goes up per accepted trigger, not per distinct player. With two players, two
        // triggers collect the ring, even if one player passes twice more than 0.8 s apart.
        numTimesTriggered++;
        cooldownTimesByPlayer[player] = Time.time;
        if (numTimesTriggered >= AppManager.Players.NumPlayers) {
          StartCoroutine(_CollectRing(centerTriggered));
        }
      }
    }

    IEnumerator _CollectRing(bool centerTriggered) {
      if (this.GameManager) {
        this.GameManager.api.CollectRing(this);
      }

      numTimesCollected++;

      isAnimating = true;
      // With respawnCount 1, the first collection gives numTimesCollected 1 and waits for a
      // respawn, and the second gives 2 and collects the ring for good.
      if (numTimesCollected <= respawnCount) {
        IsWaitingForRespawn = true;
      }
      else {
        IsCollected = true;
      }

      yield return new WaitForSeconds(0.1f);
      middleSparkles.gameObject.SetActive(true);
      var sparkles = middleSparkles.GetComponentsInChildren<tk2dSpriteAnimator>();
      foreach (var s in sparkles) {
        s.gameObject.SetActive(true);
        s.PlayFromFrame(0);
        // Whichever sparkle clip finishes first hides the whole middle sparkle group.
        s.AnimationCompleted = (arg0, arg1) => middleSparkles.gameObject.SetActive(false);
      }

      if (centerTriggered) {
        var particles = centerCollider.GetComponentInChildren<ParticleSystem>();
        particles.Play();
      }
      yield return new WaitForSeconds(0.1f);

      SetVisible(false);

      sparkle.gameObject.SetActive(true);
      sparkle.PlayFromFrame(0);
      sparkle.AnimationCompleted = OnSparkleComplete;

      if (numTimesCollected <= respawnCount) {
        // A ring waiting for a respawn is shown again at the dimmed alpha set by
        // IsWaitingForRespawn.
        SetVisible(true);
        // Example: a group of 5 rings with 3 collected leaves 2; with respawnCount 2 and one
        // collection, respawnsLeft is 1, and 2 <= 2 brings the ring back after one second.
        // Otherwise it stays dim until RespawnWhenReady.
        var ringsLeft = GameManager.NumRings(groupId) - GameManager.NumRingsCollected(groupId);
        var respawnsLeft = respawnCount - numTimesCollected;
        if (ringsLeft <= respawnsLeft + 1 || readyToRespawn) {
          yield return new WaitForSeconds(1);
          readyToRespawn = false;
          IsWaitingForRespawn = false;
          isAnimating = false;
        }
        else {
          isAnimating = false;
        }
      }
    }

    public bool CanBeCollected {
      // The ring can be collected only when it is not animating, not waiting for a respawn and not
      // collected.
      get { return !isAnimating && !isWaitingForRespawn && !isCollected; }
    }

    public int NumTimesCollected {
      get { return numTimesCollected; }
    }

    bool CanBeTriggeredBy(PlayerScript player) {
      if (player.model.IsZombie) {
        return false;
      }
      
      // An owned ring accepts only its owner.
      if (owner && player != owner) {
        return false;
      }

      if (!cooldownTimesByPlayer.ContainsKey(player)) {
        return true;
      }

      // Check Cooldowns;
      if (cooldownTimesByPlayer[player] + triggerCooldown < Time.time) {
        return true;
      }

      return false;
    }

    void AwardCenterCoins(PlayerScript player) {
      AppManager.Gui.Floaty("+" + centerCoinValue, transform.position);
      if (this.GameManager) {
        this.GameManager.api.CollectCoin(centerCoinValue);
      }

      StartCoroutine(_AnimateCenterParticles(player));
    }

    IEnumerator _AnimateCenterParticles(PlayerScript player) {
      var followParticles = Instantiate(middleFollowPrefab, transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
      followParticles.gameObject.SetActive(true);

      yield return new WaitForSeconds(0.1f);
      var speed = 0.75f;
      // Speed starts at 0.75 and grows by 3.75 units per second each second, so the particles
      // catch up with a moving player and stop within 0.05 units.
      while (Vector2.Distance(player.transform.position, followParticles.transform.position) > 0.05f) {
        followParticles.transform.position = Vector3.MoveTowards(followParticles.transform.position, player.transform.position, speed * Time.deltaTime);
        speed += 0.075f * Time.deltaTime * 50;
        yield return null;
      }

      // Emission stops first, so the particles already alive get one second before the object is
      // destroyed.
      followParticles.enableEmission = false;
      yield return new WaitForSeconds(1);
      Destroy(followParticles.gameObject);
    }

    void OnSparkleComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
      sparkle.gameObject.SetActive(false);
      // Only a ring collected for good is deactivated, one second after its sparkle ends.
      if (IsCollected) {
        StartCoroutine(_SlowDestroy());
      }
    }

    IEnumerator _SlowDestroy() {
      yield return new WaitForSeconds(1);
      gameObject.SetActive(false);
    }

    void SetVisible(bool value) {
      TopRing.GetComponent<Renderer>().enabled = BottomRing.GetComponent<Renderer>().enabled = value;
      if (GameManager.IsCoop) {
        coopMarkers.gameObject.SetActive(value);
      }
    }

    void SetAlpha(float value) {
      TopRing.color = BottomRing.color = new Color(TopRing.color.r, TopRing.color.g, TopRing.color.b, value);
    }

    /// <summary>
    /// If the collect coroutine is still running, the respawn is left to it through readyToRespawn;
    /// otherwise the ring comes back at once.
    /// </summary>
    public void RespawnWhenReady() {
      if (IsWaitingForRespawn) {
        if (isAnimating) {
          readyToRespawn = true;
        }
        else {
          IsWaitingForRespawn = false;
        }
      }
    }
  }
}
