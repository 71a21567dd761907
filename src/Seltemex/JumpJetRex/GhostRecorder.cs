/*
 * Records a player's run as timed GhostState snapshots, and saves and loads them as ghost files.
 * Awake starts a sampling loop. That loop snapshots only after StartRecording has supplied a
 * player and only while the game clock advances. StartRecording also creates fresh GhostRideData
 * holding a skin clone, difficulty, scene, user and seed. Finish stamps the finish time.
 * SaveToDisk writes through UniversalFile to a path chosen by scene and difficulty under SaveDir.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using FullSerializer;
using globals;
using Seltemex.Libs;
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
    public class GhostRecorder : GameBehavior
    {
        public GhostRideData runData;
        public byte[] savedBytes;
        public bool blockPlayback = false;
        PlayerScript player;
        GhostState prevState;
        int fps = 30;
        bool enableLogging;
        PlayerSkin skin;

        void Awake()
        {
            StartCoroutine(_UpdateGhost());
        }

        public void StartRecording(PlayerScript player, int seed, bool enableLogging = false)
        {
            this.player = player;
            this.enableLogging = enableLogging;
            runData = new GhostRideData();
            runData.skin = player.model.skin.Clone();
            runData.difficulty = AppManager.CurrentSave.Difficulty;
            runData.sceneName = GameManager.LevelData.SceneName;
            runData.userName = SteamManager.UserName;
            runData.steamId = SteamManager.SteamId;
            runData.seed = seed;
        }

        IEnumerator _UpdateGhost()
        {
            while (true)
            {
                // A wait of 0.034 s gives roughly 29 samples per second.
                yield return new WaitForSeconds(0.034f);
                // Nothing is recorded while the game clock is stopped, so pauses add no snapshots.
                if (GameManager.DeltaClockTime > 0)
                {
                    RecordState();
                }
            }
        }

        void RecordState()
        {
            // No snapshots are taken until StartRecording has supplied a player.
            if (player == null) return;

            GhostState state = new GhostState();

            state.posX = player.Pos.x;
            state.posY = player.Pos.y;
            state.rotZ = player.bodyColliders.transform.eulerAngles.z;
            // prevState holds the value stored in the last snapshot, so animation is written as
            // null whenever the current name equals that stored value.
            if (player.model.currentAnimation == prevState.animation)
            {
                state.animation = null;
            }
            else
            {
                state.animation = player.model.currentAnimation;
            }

            state.blockPlayback = blockPlayback;
            state.stateType = player.model.CurrentState;
            state.isFacingRight = player.IsFacingRight;
            state.clockTime = GameManager.ClockTime;

            state.hzBoost = player.model.currentHzBoost;
            state.vtBoost = player.model.currentVtBoost;
            state.inputState = player.model.input;

            runData.states.Add(state);

            prevState = state;
        }

        public static string SaveDir
        {
            get
            {
                return AppManager.SaveDir + "Ghosts/";
            }
        }

        public static string getFilePath(string sceneName, GameDifficulty difficulty)
        {
            string file = SaveDir + sceneName;

            // A scene named S saves as S-Ez.ghost on Easy; every other difficulty shares S.ghost.
            if (difficulty == GameDifficulty.Easy)
            {
                file += "-Ez";
            }
            file += ".ghost";
            return file;
        }

        public static byte[] SaveToDisk(GhostRideData instance)
        {
            Seltemex.Libs.Logger.Log("GhostRun - Saved!");
            return UniversalFile.Instance.Save(instance, getFilePath(instance.sceneName, instance.difficulty), true);
        }

        public static GhostRideData LoadFromDisk(string sceneName, GameDifficulty difficulty)
        {
            return UniversalFile.Instance.Load<GhostRideData>(getFilePath(sceneName, difficulty), true);
        }

        public void DeleteAllGhosts()
        {
            // Deletes the folder with everything in it and recreates it empty, so the folder
            // exists afterwards even if it did not before.
            if (Directory.Exists(SaveDir))
            {
                Directory.Delete(SaveDir, true);
            }
            Directory.CreateDirectory(SaveDir);
        }

        internal void Finish()
        {
            runData.finishTime = GameManager.ClockTime;
        }

        /// <summary>
        /// Needs StartRecording first, since that call creates runData.
        /// </summary>
        public byte[] SaveToDisk()
        {
            return SaveToDisk(runData);
        }
    }
}
