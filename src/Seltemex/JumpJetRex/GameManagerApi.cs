using UnityEngine;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The game-play calls the level scripts make (GameManager.api). GameManager holds the state;
	/// this class registers checkpoints, rings and warp doors, collects coins, rings, stars and
	/// items, respawns players, and finishes, restarts, pauses or leaves the mission.
	/// </summary>
	public class GameManagerApi
	{
		/// <summary>
		/// Horizontal space between players warped in side by side.
		/// </summary>
		const float PlayerSpread = 0.075f;

		GameManager manager;
		LevelData level;
		PlayerScript player1;

		/// <summary>
		/// The screen that was up when the pause screen opened; closing the pause returns to it.
		/// </summary>
		GuiScreen screenBeforePause = GuiScreen.Game;

		public GameManagerApi(GameManager manager, LevelData level, PlayerScript player1)
		{
			this.manager = manager;
			this.level = level;
			this.player1 = player1;

			// Until a checkpoint or warp door is reached, players respawn where they started.
			manager.checkpointPos = manager.initialSpawnPos - manager.warpInOffset;

			// Retries count only while the same mission is restarted.
			if (!GameManager.wasRestarted) {
				Stats.mission.numRetries = 0;
			}
		}

		#region Properties
		/// <summary>
		/// A Rage Quit Rex run is over once the last life is gone.
		/// </summary>
		public bool IsRageQuitGameOver {
			get {
				var save = AppManager.CurrentSave;
				return save.GameMode == GameModes.RageQuitRex && save.NumLives < 0;
			}
		}

		Vector3 RespawnPos {
			get { return manager.checkpointPos + manager.warpInOffset; }
		}
		#endregion

		#region Opening popups
		/// <summary>
		/// The save holds no pending difficulty choice, so no popup is opened here.
		/// </summary>
		public bool CheckDifficulty()
		{
			return false;
		}

		/// <summary>
		/// The save holds no pending early-access reward, so no popup is opened here.
		/// </summary>
		public bool CheckEarlyAccessReward()
		{
			return false;
		}
		#endregion

		#region Registration
		public void RegisterCheckpoint(CheckpointPlatformScript checkpoint)
		{
			if (manager.checkpoints.Contains(checkpoint)) return;
			manager.checkpoints.Add(checkpoint);
			checkpoint.triggered += manager.OnCheckpointTriggered;
		}

		public void RegisterWarpDoor(InLevelWarpDoorScript door)
		{
			if (manager.warpdoors.Contains(door)) return;
			manager.warpdoors.Add(door);
			door.triggered += manager.OnWarpDoorTriggered;
		}

		public void RegisterRing(RingControlScript ring)
		{
			if (!manager.rings.Contains(ring)) {
				manager.rings.Add(ring);
			}
		}
		#endregion

		#region Collecting
		/// <summary>
		/// Adds coins to the save and extends player 1's coin combo. With applyCoinBonus the value
		/// is multiplied by the combo level + 1. Returns the number of coins added.
		/// </summary>
		public int CollectCoin(int value, bool applyCoinBonus = false)
		{
			int amount = value;
			if (applyCoinBonus && player1) {
				amount = value * (player1.model.CurrentCoinBonus + 1);
			}
			AppManager.CurrentSave.NumCoins += amount;
			if (player1) {
				player1.api.CollectCoin();
			}
			return amount;
		}

		/// <summary>
		/// Called once a ring is collected (in coop, once every player has passed it). The other
		/// rings of its group that wait for a respawn come back.
		/// </summary>
		public void CollectRing(RingControlScript ring)
		{
			foreach (RingControlScript other in manager.rings) {
				if (!other || other == ring || other.groupId != ring.groupId) continue;
				if (other.IsWaitingForRespawn) {
					other.RespawnWhenReady();
				}
			}
		}

		public void CollectStar(StarType type)
		{
			AppManager.CurrentSave.GetLevelProgress(level).CollectStar(type);
		}

		public bool IsStarCollected(StarType type)
		{
			return AppManager.CurrentSave.IsStarCollected(level, type);
		}

		public void CollectItem(CollectibleType item, string scene)
		{
			AppManager.CurrentSave.CollectItem(item, scene);
		}
		#endregion

		#region Clock
		public void PauseClock(bool value = true)
		{
			manager.clockPaused = value;
		}
		#endregion

		#region Respawn
		/// <summary>
		/// Dead players and zombies warp in side by side at the current checkpoint, with full
		/// health; the dead leave a corpse.
		/// </summary>
		public void RespawnDeadPlayers()
		{
			var players = new List<PlayerScript>();
			foreach (PlayerScript p in AppManager.Players.instances) {
				if (!p || p.model.IsGhost) continue;
				if (!p.model.IsAlive || p.model.IsZombie) {
					players.Add(p);
				}
			}
			if (players.Count == 0) return;

			Vector3 pos = RespawnPos;
			AppManager.Camera.MoveToPosition(pos);
			pos.x -= PlayerSpread * ((players.Count - 1) * 0.5f);
			foreach (PlayerScript p in players) {
				if (!p.model.IsAlive) {
					p.api.DropCorpse(p.model.deadState.hitType);
				}
				if (p.model.IsZombie) {
					p.api.EnableZombieMode(false);
				}
				p.api.InitHealth();
				p.api.WarpToPosition(pos, 0f);
				pos.x += PlayerSpread;
			}
		}
		#endregion

		#region Finishing
		/// <summary>
		/// The crossing point becomes the checkpoint, zombies are revived and the other players
		/// are brought to the line.
		/// </summary>
		public void CrossFinishLine(PlayerScript player, Vector3 pos)
		{
			if (manager.isGameFinished) return;

			manager.CloseAllCheckpoints();
			manager.checkpointPos = pos;

			foreach (PlayerScript p in AppManager.Players.instances) {
				if (!p || p == player || p.model.IsGhost) continue;
				if (p.model.IsZombie) {
					p.api.EnableZombieMode(false);
				}
				p.api.InitHealth();
			}
			AppManager.Players.WarpToPosition(RespawnPos, 0f, PlayerSpread, false, player);
		}

		/// <summary>
		/// Freezes the clock and ends the mission for the given player. A timed level stores the
		/// time, saves a best run's ghost, posts the time, then shows the level-finish screen; any
		/// other level is left once the players have warped out.
		/// </summary>
		public void CompleteMission(PlayerScript player, object unused, bool isTimed)
		{
			if (manager.isGameFinished) return;

			manager.isGameFinished = true;
			manager.clockPaused = true;
			manager.winningPlayer = player;
			AppManager.Camera.StopAutoScroll();

			float time = GameManager.ClockTime;
			if (manager.missionCompleted != null) {
				manager.missionCompleted(player);
			}

			if (isTimed) {
				var save = AppManager.CurrentSave;
				float best = save.GetBestLevelTime(level);
				bool isNewBest = float.IsNaN(best) || time < best;
				save.SetLevelTime(time, level, true);

				byte[] ghostBytes = null;
				GhostRecorder recorder = manager.ghostRecorder;
				if (recorder != null && recorder.runData != null) {
					recorder.Finish();
					if (isNewBest) {
						ghostBytes = recorder.SaveToDisk();
					}
				}

				if (!manager.cheaterDetected) {
					Highscores.PostTime(level.name, time, ghostBytes, Highscores.UpdateMethod.keepBest, entry => {
						if (entry != null) {
							AppManager.CurrentSave.SetLevelRank(entry.rank, level);
						}
					});
				}
			}

			// On a timed level the players rest while the level-finish screen is up; the game runs
			// on, as its buttons warp them out before restarting or leaving.
			if (isTimed) {
				AppManager.Players.Chill();
				AppManager.Gui.ShowScreen<WarpOutGui>(false, false);
			} else {
				AppManager.Players.WarpOut(p => {
					ExitLevel(true, true);
				});
			}

			manager.SaveGameStats();
		}

		/// <summary>
		/// Saves and leaves the mission. completed marks the level's planet as just completed;
		/// loadScene fades out and loads the galaxy map, otherwise the scene stays (e.g. the
		/// asteroid's exit ship, whose ending follows).
		/// </summary>
		public void ExitLevel(bool completed, bool loadScene)
		{
			GameManager.isLeavingMission = true;
			if (completed) {
				GalaxyPlanetScript.planetJustCompleted = level.SceneName;
			}
			AppManager.Save();

			if (loadScene) {
				AppManager.ScreenFader.FadeToBlack(0.5f, () => {
					AppManager.LoadLevel(LevelNames.GalaxyMap);
				});
			}
		}

		/// <summary>
		/// Reloads the mission; the next start counts as a retry.
		/// </summary>
		public void RestartLevel()
		{
			if (GameManager.isLeavingMission) return;

			GameManager.isLeavingMission = true;
			GameManager.wasRestarted = true;
			Stats.mission.numRetries++;
			AppManager.LoadLevel(Application.loadedLevelName);
		}
		#endregion

		#region Screens
		public void ShowMissionStartGui()
		{
			AppManager.Gui.ShowScreen<MissionStartGui>();
		}

		/// <summary>
		/// true opens the mission pause screen (the game is paused); false returns to the screen
		/// that was up before it.
		/// </summary>
		public void ShowPauseScreen(bool value = true)
		{
			if (value) {
				if (AppManager.Gui.ActiveGui is NGUI_MissionPause) return;
				screenBeforePause = AppManager.Gui.currentScreen;
				manager.isGamePaused = true;
				AppManager.Gui.ShowNGUI<NGUI_MissionPause>(true, true);
			} else {
				manager.isGamePaused = false;
				if (screenBeforePause == GuiScreen.WarpOutGui) {
					AppManager.Gui.ShowScreen<WarpOutGui>(false, false);
				} else {
					AppManager.Gui.ShowGameGui(manager.gameGui);
				}
			}
		}
		#endregion

		#region Ghosts
		/// <summary>
		/// Starts a ghost replaying the run and keeps the run for the next start of the mission.
		/// A run that already has a ghost is not started again.
		/// </summary>
		public void StartGhostRun(GhostRideData run)
		{
			if (run == null) return;

			if (!GameManager.activeGhostRuns.Contains(run)) {
				GameManager.activeGhostRuns.Add(run);
			}
			foreach (GhostRider r in manager.ghostRiders) {
				if (r && r.runData == run) return;
			}

			GhostRider rider = manager.InstantiateGhost();
			manager.ghostRiders.Add(rider);
			rider.StartRun(run);
		}

		/// <summary>
		/// Removes every ghost and forgets the runs.
		/// </summary>
		public void ClearGhosts()
		{
			foreach (GhostRider r in manager.ghostRiders) {
				if (r) r.Destroy();
			}
			manager.ghostRiders.Clear();
			GameManager.activeGhostRuns.Clear();
		}
		#endregion
	}
}
