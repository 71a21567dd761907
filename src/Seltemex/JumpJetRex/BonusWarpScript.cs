/*
 * Warp pad that sends a live, non-zombie player into a bonus room while the in-game GUI is
 * showing. _WarpToBonusRoom pauses the clock, disables players, warps them out and fades to black
 * at timed steps, then CreateBonusRoom spawns the room prefab and hands it the player. When the
 * room reports completion the pad switches to its off sprite and the room is hidden five seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Gui;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class BonusWarpScript : GameBehavior
  {
    public GameObject OnSprite;
    public GameObject OffSprite;
    public Transform bonusRoomPrefab;
    
    private Transform room;
    private BonusRoomManager bonusManager;
    private ColliderDispatcher warpTrigger;
    public bool isActive;
    private PlayerScript activePlayer;

    private void Start()
    {
      warpTrigger = GetComponentInChildren<ColliderDispatcher>();
      ErrorIfNull(warpTrigger);
      warpTrigger.triggerEnter += OnWarpTriggered;

      OnSprite.SetActive(true);
      OffSprite.SetActive(false);
    }
    
    private void OnWarpTriggered(Collider2D obj)
    {
      if (AppManager.Gui.ActiveGui is GameGuiScript == false) return;
      
      if(obj.CompareTag(GameTags.Player))
      {
        activePlayer = obj.GetComponentInParent<PlayerScript>();
        if(activePlayer.model.IsAlive && activePlayer.model.IsZombie == false)
        {
          // Clearing every handler makes the warp fire only once.
          warpTrigger.triggerEnter = null;
          StartCoroutine(_WarpToBonusRoom());
        }
      }
    }

    IEnumerator _WarpToBonusRoom()
    {
      GameManager.api.PauseClock();
      AppManager.Players.Disable();
      // Timeline: 0.25 s after disabling players they warp out, 1 s later the screen fades, 0.35 s
      // later the room is built, 1.6 s in all.
      yield return new WaitForSeconds(0.25f);

      AppManager.Players.WarpOut();
      yield return new WaitForSeconds(1f);

      AppManager.ScreenFader.FadeToBlack();
      yield return new WaitForSeconds(0.35f);

      CreateBonusRoom();
    }

    private void CreateBonusRoom()
    {
      Vector2 pos = new Vector2(-100, 0);
      room = Instantiate(bonusRoomPrefab, pos, Quaternion.identity);
      bonusManager = room.GetComponentInChildren<BonusRoomManager>();
      bonusManager.StartBonusRoom(activePlayer);
      bonusManager.roomCompleted += OnRoomComplete;
    }

    private void OnRoomComplete()
    {
      OnSprite.SetActive(false);
      OffSprite.SetActive(true);

      StartCoroutine(_DestroyRoom());
    }

    IEnumerator _DestroyRoom()
    {
      yield return new WaitForSeconds(5);
      // The room may be gone by now; Unity's object test skips it then.
      if(room && room.gameObject)
      {
        room.gameObject.SetActive(false);
      }
    }

  }
}
