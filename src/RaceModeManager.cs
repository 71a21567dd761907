/*
 * Runs a race round. It loads the chosen race scene additively, strips the main scene's level
 * objects, gives each player their own rings and star doors, wires up checkpoints and finish
 * spinners, then warps everyone to the start. Finishers score by arrival order. Once all but one
 * have finished, a ten-second countdown scores the rest with zero, and the game ends when every
 * player has been scored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

public class RaceModeManager : GameBehavior {

    public PvPGameManager pvpManager;
    
    /// <summary>
    /// Points by finishing place; fourth and any later place get points4th.
    /// </summary>
    public int points1st = 7;
    public int points2nd = 5;
    public int points3rd = 3;
    public int points4th = 1;

    /// <summary>
    /// The last checkpoint each player touched. A player with no entry respawns at startPos.
    /// </summary>
    Dictionary<PlayerScript, CheckpointPlatformScript> checkpointsByPlayer = new Dictionary<PlayerScript, CheckpointPlatformScript>();
    Dictionary<PlayerScript, List<RingControlScript>> ringsByPlayer = new Dictionary<PlayerScript, List<RingControlScript>>();
    Dictionary<PlayerScript, List<StarDoorScript>> doorsByPlayer = new Dictionary<PlayerScript, List<StarDoorScript>>();
    /// <summary>
    /// The race time at which each player was scored, or -1 until then; read through GetTime.
    /// </summary>
    Dictionary<PlayerScript, float> timesByPlayer = new Dictionary<PlayerScript, float>();

    public List<PlayerScript> finishedPlayers = new List<PlayerScript>();

    Vector3 startPos;
    Vector3 warpInOffset = new Vector3(0f, 0.1f, 0f);

    int numRingsTotal = 0;

    float raceTime = 0;

    /// <summary>
    /// Created once so that StopDnfCountdown stops the same enumerator that StartCoroutine ran.
    /// </summary>
    System.Collections.IEnumerator dnfCoroutine;

    void Awake() {
        AppManager.gameType = GameType.Racing;
        dnfCoroutine = _StartDnfCountdown();
    }

		private bool IsKeyboard(InputDevice device) {
			var unityDevice = device as UnityInputDevice;
			return unityDevice != null && unityDevice.Profile is KeyboardAndMouseProfile;
		}

    IEnumerator Start() {

        // Load the additive scene in the background
        AsyncOperation operation = Application.LoadLevelAdditiveAsync(PvPGameManager.CurrentRace);

        while(!operation.isDone) {
            yield return null;
            Debug.Log("Loading...");
        }

        // Once additive scene is done lets kill off stuff
        pvpManager.StartGame("Race", -1, -1);
    
        // Kill all other main scene stuff
        KillGameObjects();

        // Go through each ring in the scene. For each ring we need to create a dup for each player and give it an owner
        CreateRingsAndDoors();

        // Listen for when the players crosses a checkpoint
        CheckpointPlatformScript[] checkpoints = FindObjectsOfType<CheckpointPlatformScript>();
        foreach(CheckpointPlatformScript checkpoint in checkpoints) {
            checkpoint.triggered = OnCheckpointTriggered;
        }

        // Set the spinner to multicross mode
        FinishSpinnerScript[] spinners = FindObjectsOfType<FinishSpinnerScript>();
        foreach(FinishSpinnerScript spinner in spinners) {
            spinner.enableMultiSpin = true;
            spinner.triggered = OnFinishLineCrossed;
        }

        // Warp players in
        GameObject startPlatform = GameObject.FindGameObjectWithTag(GameTags.Respawn);
        // Players respawn here, just above the respawn platform, until they reach a checkpoint.
        this.startPos = startPlatform.transform.position + warpInOffset;

        foreach(PlayerScript p in AppManager.Players.instances) {
            // Replacing the death-animation callback sends every death to OnPlayerDeath.
            p.model.health = 1;
            p.model.ChangeState(PlayerStateType.Normal);
            p.actions.deathAnimCompleted = OnPlayerDeath;

            timesByPlayer.Add(p, -1);
        }

        AppManager.Players.WarpToPosition(startPos, 1f, 0.15f, false, null, true);
    }

    void Update() {

        // Editor-only shortcut: Delete scores all players in list order, writes fixed values into
        // match scores 0 to 3 and ends the game.
        if(Application.isEditor) {
            if(Input.GetKeyDown(KeyCode.Delete)) {
                foreach(PlayerScript player in AppManager.Players.instances) {
                    AwardPointsToPlayer(player);
                }

                PvPGameManager.currentRound = 4;

                PvPGameManager.GetMatchScore(0).totalTime = 10;
                PvPGameManager.GetMatchScore(0).value = 10;

                PvPGameManager.GetMatchScore(1).totalTime = 9;
                PvPGameManager.GetMatchScore(1).value = 10;

                PvPGameManager.GetMatchScore(2).totalTime = 5;
                PvPGameManager.GetMatchScore(2).value = 5;

                PvPGameManager.GetMatchScore(3).totalTime = 10;
                PvPGameManager.GetMatchScore(3).value = 4;

                pvpManager.EndGame();
            }
        }
        
        foreach(KeyValuePair<PlayerScript, List<RingControlScript>> pair in ringsByPlayer) {
            PlayerScript p = pair.Key;
            List<RingControlScript> rings = pair.Value;

            int numCollected = 0;
            // numCollected is the total number of collections across this player's ring copies, checked
            // against numRingsTotal by each door.
            for(int j = rings.Count - 1; j > -1; j--) {
                numCollected += rings[j].NumTimesCollected;
            }

            // Each player's doors see only that player's ring copies, so one player's collections
            // never open another player's doors.
            foreach(StarDoorScript door in doorsByPlayer[p]) {
                door.SetRingCount(numRingsTotal, numCollected);
            }
        }

        raceTime += Time.deltaTime;
    }

    void CreateRingsAndDoors() {
        RingControlScript[] playerRings = FindObjectsOfType<RingControlScript>();
        numRingsTotal = 0;
        for(int i = playerRings.Length - 1; i > -1; i--) {
            // Each ring counts once plus its respawnCount, so a ring with respawnCount 2 adds 3 to
            // the total the doors compare against.
            numRingsTotal += 1 + playerRings[i].respawnCount;
        }

        StarDoorScript[] doors = FindObjectsOfType<StarDoorScript>();

        for(int i = 0; i < AppManager.Players.NumPlayers; i++) {
            PlayerScript p = AppManager.Players.instances[i];

            // Initialize the ring and door dictionaries
            ringsByPlayer.Add(p, new List<RingControlScript>());

            // Go through each ring and duplicate. Track in the dictionary stuffs
            foreach(RingControlScript ring in playerRings) {
                // Player 0 keeps the originals and every other player gets clones; with 3 players
                // and 5 rings that makes 15 rings, each with one owner.
                RingControlScript copy = i == 0 ? ring : Clone<RingControlScript>(ring);
                copy.SetOwner(p);
                ringsByPlayer[p].Add(copy);
            }

            doorsByPlayer.Add(p, new List<StarDoorScript>());
            foreach(StarDoorScript door in doors) {
                StarDoorScript copy = i == 0 ? door : Clone<StarDoorScript>(door);
                copy.SetOwner(p);
                doorsByPlayer[p].Add(copy);
            }
        }
    }

    void OnFinishLineCrossed(PlayerScript player) {
        AwardPointsToPlayer(player);

        // With 4 players, the third finisher makes Count 3 and starts the countdown; the fourth
        // makes Count 4 and stops it.
        if(finishedPlayers.Count == AppManager.Players.NumPlayers - 1) {
            StartCoroutine(dnfCoroutine);
        } else if(finishedPlayers.Count == AppManager.Players.NumPlayers) {
            StopDnfCountdown();
        }
    }

    /// <summary>
    /// Counts down from 10 in two half-second steps per number. The first half beeps once time is
    /// below 9 and the second once it is below 4, so the last three numbers beep twice. At zero,
    /// each unfinished player is scored as not finished, which ends the game once all are listed.
    /// </summary>
    IEnumerator _StartDnfCountdown() {
        int time = 10;
        pvpManager.gamegui.ShowClock(true);

        while(true) {
            pvpManager.gamegui.gameClockText.text = time + "";
            pvpManager.gamegui.gameClockText.color = Color.red;;

            if(time < 9) {
                Sounds.Play(Sounds.Fx_DetonatorBeep);
            }
            yield return new WaitForSeconds(0.5f);

            if(time < 4) {
                Sounds.Play(Sounds.Fx_DetonatorBeep);
            }
            yield return new WaitForSeconds(0.5f);

            time--;
            if(time == 0) {

                foreach(PlayerScript player in AppManager.Players.instances) {
                    if(finishedPlayers.IndexOf(player) == -1) {
                        AwardPointsToPlayer(player, true);
                    }
                }

                yield break;
            }
        }
    }

    void StopDnfCountdown() {
        StopCoroutine(dnfCoroutine);
        pvpManager.gamegui.ShowClock(false);
        pvpManager.gamegui.gameClockText.color = Color.white;;
    }

    void AwardPointsToPlayer(PlayerScript player, bool didNotFinish = false) {
        if(finishedPlayers.IndexOf(player) != -1) return;
        finishedPlayers.Add(player);

        int points = points4th;
        // Place is the count after adding, so the second finisher gets points2nd, 5 by default.
        switch(finishedPlayers.Count) {
            case 1: points = points1st; break;
            case 2: points = points2nd; break;
            case 3: points = points3rd; break;
        }

        // A player who did not finish still takes a place, which counts toward ending the game,
        // but earns nothing.
        if(didNotFinish) points = 0;
        
        pvpManager.AddPoints(player, points);
        // raceTime grows on every Update of this manager and is added to the player's accumulated
        // match time.
        PvPGameManager.GetMatchScore(player).totalTime += raceTime;

        Debug.Log("[RaceCompleted] Player" + player.PlayerIndex + " Time = " + PvPGameManager.GetMatchScore(player).totalTime);

        // Making the player invincible keeps them from dying during the one-second wait before
        // warping out.
        player.model.isInvincible = true;
        StartCoroutine(_WarpOutFinishedPlayer(player));
        timesByPlayer[player] = raceTime;

        if(finishedPlayers.Count >= AppManager.Players.NumPlayers) {
            pvpManager.EndGame();
        }
    }

    IEnumerator _WarpOutFinishedPlayer(PlayerScript player) {
        yield return new WaitForSeconds(1f);
        player.api.WarpOut();
    }

    public float GetTime(PlayerScript p) {
        return timesByPlayer[p];
    }

    /// <summary>
    /// The new checkpoint opens and becomes this player's latest. The previous one closes only if
    /// no other player still holds it as their latest, so if A and B were both at C1 and A moves
    /// on, C1 stays open.
    /// </summary>
    void OnCheckpointTriggered(CheckpointPlatformScript checkpoint, PlayerScript player) {
        CheckpointPlatformScript c;
        checkpointsByPlayer.TryGetValue(player, out c);
        checkpoint.Open();
        checkpointsByPlayer[player] = checkpoint;

        if(c && !checkpointsByPlayer.ContainsValue(c)) {
            c.Close();
        }
    }

    /// <summary>
    /// Respawns through the PvP manager, then warps to the last checkpoint, slightly raised, or to
    /// the start.
    /// </summary>
    void OnPlayerDeath(PlayerScript player) {
        
        pvpManager.SpawnPlayer(player);

        Vector2 warpPos = startPos;
        if(checkpointsByPlayer.ContainsKey(player)) {
            warpPos = checkpointsByPlayer[player].Pos + warpInOffset;

        }

        player.api.WarpToPosition(warpPos, 0f);
    }

    /// <summary>
    /// Removes the main scene's game manager and its GUI, its star, exit and bonus platforms, its
    /// stars and its active coins, so the race scene's objects drive play.
    /// </summary>
    void KillGameObjects() {
        GameManager game = FindObjectOfType<GameManager>();
        GameGuiScript gui = this.GetComponentInChildren<GameGuiScript>(true, game.gameObject);
        Destroy(gui.gameObject);

        game.Destroy();

        FindAndDestroy<StarPlatformNoKillsScript>();
        FindAndDestroy<StarPlatformTimeScript>();
        FindAndDestroy<ExitPlatformScript>();
        FindAndDestroy<BonusWarpScript>();
        FindAndDestroy<StarScript>();

        foreach(CoinScript coin in CoinManager.activeCoins) {
            Destroy(coin.gameObject);
        }
    }
}
