/*
 * Checkpoint platform: in RageQuitRex mode it removes itself, otherwise it registers with the game
 * API and replays its idle animation every two seconds while closed. A player, flip collider or
 * kill-jets collider touching it dispatches triggered with the player, taking a jetshot's owner
 * and ignoring zombies; Open and Close then drive its state.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class CheckpointPlatformScript : GameBehavior
  {
    public tk2dSpriteAnimator platform;
    public System.Action<CheckpointPlatformScript, PlayerScript> triggered;
    public bool IsOpen { get; private set; }
    protected float openDelayMs;
    bool isOpening = false;

    private void Start()
    {
      if(AppManager.CurrentSave.GameMode == GameModes.RageQuitRex)
      {
        // Destroy is deferred to the end of the frame, so the rest of Start still runs, including
        // registration.
        Destroy(gameObject);
      }

      IsOpen = false;

      StartCoroutine(_Idle());
      

      if(GameManager && GameManager.api != null)
      {
        GameManager.api.RegisterCheckpoint(this);
      }
    }

    /// <summary>
    /// Each pass starts a fresh coroutine; IsOpen is checked before and after the wait so the loop
    /// ends once the platform opens.
    /// </summary>
    private IEnumerator _Idle()
    {
      if (IsOpen)
      {
        yield break;
      }

      platform.Play("CheckpointIdle");
      yield return new WaitForSeconds(2);

      if (IsOpen)
      {
        yield break;
      }

      StartCoroutine(_Idle());
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
      if (col.gameObject.CompareTag(GameTags.Player) || col.gameObject.CompareTag(GameTags.FlipCollider) || col.gameObject.CompareTag(GameTags.KillJets))
      {
        var jetshot = col.GetComponentInParent<JetshotScript>();
        var player = jetshot ? jetshot.owner : col.GetComponentInParent<PlayerScript>();

        //Ignore zombies.
        if(player && !player.model.IsZombie)
        {
          Dispatch(triggered, this, player);
        }
      }
    }

    public void Open()
    {
      if(IsOpen)
      {
        Flash();
        return;
      }

      IsOpen = true;
      platform.Stop();
      platform.Play("CheckpointIn");
      platform.AnimationCompleted = OnOpenCompleted;
      isOpening = true;

      Sounds.Play(Sounds.Fx_SwitchOpen, 1f, 0.25f, 1);
      Sounds.Play(Sounds.Fx_Checkpoint);
    }

    private void OnOpenCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
      isOpening = false;
    }

    /// <summary>
    /// IsOpen stays true until the out animation finishes, so an Open call during closing only
    /// flashes.
    /// </summary>
    public void Close()
    {
      if (IsOpen)
      {
        platform.Play("CheckpointOut");
        platform.AnimationCompleted = OnCloseCompleted;
        isOpening = false;
      }
    }

    private void OnCloseCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
      IsOpen = false;
      platform.AnimationCompleted = null;
      StartCoroutine(_Idle());
    }

    private void Update()
    {
    }

    internal void Flash()
    {
      // Replays the current clip from frame 8.
      platform.PlayFromFrame(8);
    }
  }
}
