/*
 * Runs a one-time reveal of a collectible item from a box. Start finds the child item and bonus
 * coin, hides both, and if the save already records the item, hides the box and sparkles, turns
 * off the trigger and optionally shows the coin instead. When a player enters the trigger,
 * _Collect opens the box, pauses the clock and player control, fades the item in while it drifts
 * up, then restores control and fades it out. When the close clip completes, the box warps upward,
 * the item is recorded and the game is saved.
 */
using DG.Tweening;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System.Collections;

public class RexCollectible : GameBehavior {
  private static class BoxAnims {
    public static string Idle = "CollectibleBoxIdle";
    public static string Close = "CollectibleBoxClose";
    public static string Open = "CollectibleBoxOpen";
  }

  public Transform sparkles;
  public tk2dSpriteAnimator box;
  public bool enableToonie;

  [HideInInspector]
  public RexRoomItem item;

  private BonusCoinScript toonie;
  private PlayerScript activePlayer;

  void Start() {
    // The true argument includes inactive children. With no item only this component is destroyed,
    // so the rest of the object stays in the scene.
    item = GetComponentInChildren<RexRoomItem>(true);
    if (item == null) {
      Destroy(this);
      return;
    }

    toonie = GetComponentInChildren<BonusCoinScript>(true);
    toonie.gameObject.SetActive(false);

    Collisions = GetComponentInChildren<ColliderDispatcher>(true);
    item.checkSelf = false;
    item.gameObject.SetActive(false);

    // For an already collected item, the trigger is disabled and the box hidden, so
    // OnCollectTriggered cannot start a second reveal.
    if (AppManager.CurrentSave.IsItemCollected(item.collectibleType)) {
      if (enableToonie) {
        toonie.gameObject.SetActive(true);
      }
      Collisions.enabled = false;
      box.gameObject.SetActive(false);
      sparkles.gameObject.SetActive(false);
    }

    Collisions.triggerEnter = OnCollectTriggered;
  }

  void OnCollectTriggered(Collider2D obj) {
    if (IsPlayer(obj.gameObject)) {
      activePlayer = obj.GetComponentInParent<PlayerScript>();
      Collect();
    }
  }

  void Collect() {
    StartCoroutine(_Collect());
  }

  IEnumerator _Collect() {
    Sounds.PauseMusic(true);
    Sounds.Play(Sounds.Music_Treasure);

    // The close callback below records the item in every level, so in Rex's room that is the only
    // place it is recorded.
    if (Application.loadedLevelName != LevelNames.RexsRoom)
      GameManager.api.CollectItem(item.collectibleType, GameManager.LevelData.SceneName);

    GameManager.api.PauseClock(true);
    AppManager.Players.Disable(true);

    box.Play(BoxAnims.Open);
    // Turning the trigger off right after the open clip starts keeps a second contact from
    // starting another _Collect coroutine.
    Collisions.enabled = false;
    var sparks = sparkles.GetComponentInChildren<ParticleSystem>();
    sparks.loop = false;

    yield return new WaitForSeconds(0.25f);

    Sounds.Play(Sounds.Fx_CollectRing);
    activePlayer.api.PlayAnimation(RexAnims.Victory, false, 0);
    item.gameObject.SetActive(true);
    EnableColliders(false, item.gameObject);
    // Zero gravity keeps a physics-driven item from falling while the loop below moves it by hand.
    if (item.GetComponentInChildren<Rigidbody2D>()) {
      item.GetComponentInChildren<Rigidbody2D>().gravityScale = 0;
    }

    ColorizeText(item.gameObject, Color.clear);

    // Unpaused: the reveal below runs on scaled time (the clock is paused on its own).
    AppManager.Gui.ShowNGUI<NGUI_ItemFound>(false, false);
    item.Alpha = 0;
    // Alpha grows by deltaTime each frame, so the fade-in takes about one second and lifts the
    // item about 0.05 units.
    while (item.Alpha < 1) {
      item.Alpha += Time.deltaTime;
      item.transform.position += Vector3.up * Time.deltaTime * 0.05f;
      yield return null;
    }

    yield return new WaitForSeconds(1.5f);
    GameManager.api.PauseClock(false);
    AppManager.Players.Disable(false);
    AppManager.Players.PlayAnimation(RexAnims.Idle);
    AppManager.Gui.ShowGameGui(GameManager.gameGui);
    Sounds.PauseMusic(false);

    // Alpha drops at 5 per second, so this takes about 0.2 s and lowers the item about 0.05 units,
    // roughly undoing the earlier rise.
    while (item.Alpha > 0) {
      item.transform.position -= Vector3.up * Time.deltaTime * 0.25f;
      item.Alpha -= Time.deltaTime * 5;
      yield return null;
    }

    box.Play(BoxAnims.Close);
    box.AnimationCompleted = (f, b) => {
      StartCoroutine(_BoxWarp());
      GameManager.api.CollectItem(item.collectibleType, GameManager.LevelData.SceneName);
      AppManager.Save();
    };
  }

  /// <summary>
  /// The box rises 5 units per second for about one second, about 5 units in all, and then the
  /// whole collectible object is deactivated.
  /// </summary>
  IEnumerator _BoxWarp() {
    Sounds.Play(Sounds.Fx_WarpIn);
    float t = 0;
    while (t < 1) {
      t += Time.deltaTime;
      box.transform.position += Vector3.up * Time.deltaTime * 5;
      yield return null;
    }

    this.gameObject.SetActive(false);
  }

  void Update() {
  }
}
