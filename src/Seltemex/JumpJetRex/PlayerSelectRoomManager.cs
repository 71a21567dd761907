/*
 * Runs the join lobby. On start it destroys leftover player objects and empties every slot. Each
 * frame, the first non-busy device with a button press gets a slot and warps in at that slot's
 * spawn point. A player killed in the room loses the slot, which frees the device to join again.
 * The start door stays locked until two players are present, and once entered it fades out and
 * loads the lobby for the game type; the title door resets to a single player.
 */
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
    public class PlayerSelectRoomManager : GameBehavior
    {
        public Transform[] warpInPositions;
        public WarpDoorScript titleScreenWarp;
        public WarpDoorScript startGameWarp;

        private PlayersManager playerManager;
        private bool disableInputs;

        private void Start()
        {
            ErrorIfNull(titleScreenWarp);
            ErrorIfNull(startGameWarp);

            var players = FindObjectsOfType<PlayerScript>();
            for (int i = players.Length - 1; i >= 0; i--)
            {
                players[i].Destroy();
            }

            AppManager.VerifyCurrentSave();
            // Clearing the slots also releases each slot's device from the busy set, so every
            // device can join fresh.
            AppManager.Players.ClearPlayers();
            titleScreenWarp.warpTriggered += OnTitleScreenWarp;
            startGameWarp.warpTriggered += OnStartWarpTriggered;

            playerManager = AppManager.Players;

            AppManager.Camera.CoopMode(true);

            AppManager.ScreenFader.FadeFromBlack();
        }

        void OnStartWarpTriggered()
        {
            if (disableInputs) return;
            // Set before the fade so a second trigger during it is ignored and nobody can join.
            disableInputs = true;
            AppManager.ScreenFader.FadeToBlack(0.5f, () =>
            {
                if (AppManager.gameType == GameType.PvP)
                {
                    AppManager.LoadLevel(LevelNames.PvPLobby);
                }
                else if(AppManager.gameType == GameType.Racing)
                {
                    AppManager.LoadLevel(LevelNames.PvPRaceLobby);
                }
                else
                {
                    AppManager.LoadLevel(LevelNames.RexsRoom);
                }
            });
        }

        void OnTitleScreenWarp()
        {
            disableInputs = true;
            AppManager.Players.InitPlayers();
        }

        IEnumerator _WarpInPlayers()
        {
            disableInputs = true;
            yield return new WaitForSeconds(1);
            disableInputs = false;
            for(int i=0;i<playerManager.sources.Count;i++)
            {
                if(playerManager.sources[i])
                    WarpInPlayer(playerManager.sources[i]);
                yield return new WaitForSeconds(0.25f);
            }
        }

        void Update()
        {
            // Re-evaluated every frame so the start warp locks again if players leave or die; set
            // only on a change, since setting it shows the normal door over the active one.
            var locked = playerManager.instances.Count <= 1;
            if (startGameWarp.IsLocked != locked)
            {
                startGameWarp.IsLocked = locked;
            }

            if (disableInputs) return;

            foreach (var device in InputManager.Devices)
            {
                // Keyboards also join on any key press through KeyboardUtils; the break lets at
                // most one device join per frame.
                if (device.AnyButton.WasPressed || (IsKeyboard(device) && KeyboardUtils.anyKeyDown))
                {
                    // Devices in the busy set are skipped, so a device that already joined does
                    // not take a second slot.
                    if (InputManager.IsDeviceBusy(device)) continue;

                    CreatePlayerForDevice(device);
                    FindPlayerForCamera();
                    break;
                }
            }
        }

        private bool IsKeyboard(InputDevice device)
        {
            var unityInput = device as UnityInputDevice;
            return unityInput != null && unityInput.Profile is KeyboardAndMouseProfile;
        }

        /// <summary>
        /// If all four slots are taken, the device is ignored (AddPlayer would mark it busy and
        /// return null).
        /// </summary>
        void CreatePlayerForDevice(InputDevice device)
        {
            if (playerManager.sources.Count >= 4 && !playerManager.sources.Contains(null))
            {
                return;
            }

            var input = new InputSource(device);
            input.useKeyboard = IsKeyboard(device);

            var playerSource = playerManager.AddPlayer(input);
            WarpInPlayer(playerSource);
        }

        void WarpInPlayer(PlayerSource player)
        {
            player.Instantiate();

            // Removing the slot on death frees both the slot and its device, so the same device
            // can rejoin.
            player.Instance.actions.killed = (PlayerScript p, GameObject k) =>
            {
                playerManager.RemovePlayer(player);
            };

            player.Instance.actions.deathAnimCompleted = (PlayerScript p) =>
            {
                // After the death animation the corpse is dropped and the camera re-picks a living
                // player, since the one it followed may be this one.
                player.Instance.api.DropCorpse(PlayerHitType.Fire);
                FindPlayerForCamera(true);
            };
            // warpInPositions is indexed by slot, so it needs an entry for each of the four slots.
            player.Instance.api.WarpToPosition(warpInPositions[player.PlayerIndex].position);

        }

        void FindPlayerForCamera(bool force=false)
        {
            // Keeps an existing target unless forced. Otherwise the last alive player in list
            // order wins, because each match overwrites the one before; with none alive the target
            // stays as it was.
            if (AppManager.Camera.FollowTarget != null && !force) return;

            playerManager.instances.ForEach(p =>
            {
                if (p.model.IsAlive)
                {
                    AppManager.Camera.FollowTarget = p.gameObject;
                }
            });
        }
    }
}
