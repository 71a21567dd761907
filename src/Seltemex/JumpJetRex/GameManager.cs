/*
 * Runs one level scene as a singleton. Awake seeds the random generator, finds this scene's level
 * data, finds or creates the player, GUI and spawn point, and subscribes to each player's stasis
 * and death events. Start resets the clocks and static flags, places or warps the players in, sets
 * up ghost recording and playback for timed single-player runs, and starts the music. Each frame,
 * Update handles pause and restart input, advances the static clocks and passes ring counts to
 * star doors. Player events then drive the camera scroll, clock unpausing, death counting and
 * respawning.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy; the static accessors and ring counters
		/// dereference it, so they need a live GameManager.
		/// </summary>
		public static GameManager instance = null;
		/// <summary>
		/// Both flags are static, so they outlive a scene; Start clears them for each new level.
		/// </summary>
		public static bool isLeavingMission = false;
		public static bool wasRestarted = false;
		public Transform GUIPrefab;
		[HideInInspector] public PlayerScript player1;
		[HideInInspector] public GameGuiScript gameGui;
		[HideInInspector] public BonusRoomManager activeBonusRoom;
		[HideInInspector] public DebugOptions debugOptions = null;
		[HideInInspector] public GhostRecorder ghostRecorder = null;
		public GameLevelsData levels;
		/// <summary>
		/// Backing value for ClockTime, advanced in UpdateVars only while the game is neither
		/// finished nor clock-paused.
		/// </summary>
		private static float clockTime = 0;
		internal int numStartCoins;

		/// <summary>
		/// Static, so runs survive scene reloads; StartGhostRiders clears them when the first entry
		/// belongs to another scene.
		/// </summary>
		public static List<GhostRideData> activeGhostRuns = new List<GhostRideData>();
		/// <summary>
		/// While this list is non-empty, StartGhostRiders skips loading a ghost from disk.
		/// </summary>
		public static List<ulong> selectedGhosts = new List<ulong>();
		public static bool autoLoadGhost = true;

		// public API
		[HideInInspector] public GameManagerApi api;
		[HideInInspector] public Action<PlayerScript> missionCompleted;

		#region Properties
		public static bool IsCoop {
			get { return AppManager.gameType == GameType.Coop; }
		}
		public static bool IsRacing {
			get { return AppManager.gameType == GameType.Racing; }
		}
		public LevelData LevelData { get; private set; }
		public static GhostRecorder GhostRecorder {
			get { return instance.ghostRecorder; }
		}
		public static List<GhostRider> GhostRunners {
			get { return instance.ghostRiders; }
		}
		#endregion
		
		#region Hidden Properties
		internal GameObject startPlatform;
		internal CameraScript cameraScript;
		internal List<CheckpointPlatformScript> checkpoints;
		internal List<InLevelWarpDoorScript> warpdoors;
		internal List<GhostRider> ghostRiders;
		internal Vector3 checkpointPos;
		internal Vector3 initialSpawnPos;
		internal bool isGameFinished = false;
		internal bool isGamePaused = false;
		internal bool clockPaused = false;
		internal float remoteHighScore = 0;
		internal List<RingControlScript> rings;
		internal List<StarDoorScript> starDoors;
		public PlayerScript winningPlayer;
		public int allDeathCount = 0;
		public static float Time { get; set; }
		public static float DeltaTime { get; set; }
		public static float RealTime { get; set; }
		public static float DeltaRealTime { get; set; }
		public bool cheaterDetected;
		public int randomSeed;
		/// <summary>
		/// Added to the start platform position, so a platform at (0, 0, 0) gives a spawn at (0,
		/// 0.14, 0).
		/// </summary>
		internal Vector3 warpInOffset = new Vector3(0, .14f, 0);
		#endregion
		
		#region Unity Methods
		// ----------------------------------------------------------
		void Awake ()
		{
			
			instance = this;
            checkpoints = new List<CheckpointPlatformScript>();
			warpdoors = new List<InLevelWarpDoorScript>();
            rings = new List<RingControlScript>();
			starDoors = new List<StarDoorScript>(FindObjectsOfType<StarDoorScript>());
            ghostRiders = new List<GhostRider>();
			// The seed is kept in randomSeed so that Start can pass it to the ghost recorder along
			// with the run.
			randomSeed = UnityEngine.Random.Range(0, int.MaxValue);
			UnityEngine.Random.seed = randomSeed;
			CoinManager.Init();

			if (AppManager.Instance == null) {
				Debug.LogError("AppManager is missing, or hasn't been instantiated yet. Make scriptExecutionOrder is not set.");
			}

			// The level is looked up by file name, so a loaded scene "Level1" is searched as
			// "Level1.unity".
			string levelScene = Application.loadedLevelName + ".unity";
			LevelData = AppManager.GameLevels.GetLevelByScene(levelScene);

			AppManager.VerifyCurrentSave();
			
			// Must come before the api is built, because player1 is only assigned inside
			// CreateGameObjects.
			CreateGameObjects();
			api = new GameManagerApi(instance, this.LevelData, player1);
			// These handlers are removed again in Destroy.
			AppManager.Players.instances.ForEach(p => {
				p.actions.stasisCompleted += OnPlayerStasisCompleted;
				p.actions.killed += OnPlayerDied;
			});
			Logger.Log("[GameManager] Awake Completed.");
		}

		public void Destroy()
		{
			Sounds.Stop(Sounds.CurrentMusic);
			AppManager.Players.instances.ForEach(p => {
				p.actions.stasisCompleted -= OnPlayerStasisCompleted;
				p.actions.killed -= OnPlayerDied;
			});
			Destroy(gameObject);
		}

		void CreateGameObjects ()
		{
			cameraScript = AppManager.Camera;
			if (!cameraScript) {
				Debug.LogError("Missing AppManager.camera");
			}

			debugOptions = AppManager.DebugOptions;
			if (!debugOptions) {
				Debug.LogError("Missing <debugOptions>");
			}

			// A PlayerScript placed in the scene takes priority. Otherwise one is instantiated,
			// and ignoreStartPlatform is forced off so the new player spawns on the start
			// platform.
			player1 = FindObjectOfType<PlayerScript>();
			if (!player1) {
				debugOptions.ignoreStartPlatform = false;
				player1 = AppManager.Players.InstantiateRex();
			}
			AppManager.Players.Player1.RegisterInstance(player1);
            
			// Device none control mode for non-player-controlled Rexes
			if (!IsCoop && !IsRacing) {
				AppManager.Players.Player1.InputSource.Device = null;
			} else if (IsCoop) {
				AppManager.Camera.CoopMode(true);
				AppManager.Players.InstantiateAll();
			}
			AppManager.Players.Update();
			Highscores.numPlayers = AppManager.Players.NumPlayers;

			gameGui = FindObjectOfType(typeof(GameGuiScript)) as GameGuiScript;
			if (!gameGui) {
				gameGui = (Instantiate(GUIPrefab, Vector3.zero, Quaternion.identity) as Transform).GetComponent(typeof(GameGuiScript)) as GameGuiScript;
			}
			gameGui.transform.parent = transform;
			// The GUI stays hidden until ShowGameGui or the mission start screen brings it up in
			// Start.
			gameGui.gameObject.SetActive(false);
            

			// The spawn defaults to the player's scene position unless a Respawn-tagged platform
			// exists and isn't ignored.
			initialSpawnPos = player1.transform.position;
			startPlatform = GameObject.FindGameObjectWithTag(GameTags.Respawn);
			if (startPlatform && !debugOptions.ignoreStartPlatform) {
				initialSpawnPos = startPlatform.transform.position + warpInOffset;
			}
		}
		// ----------------------------------------------------------
		void Start ()
		{
			AppManager.CurrentSave.SetLevelPlayed(LevelData);
			// The chained assignment zeroes the rounded clock, both static timers and the raw
			// clock together.
			ClockTime = Time = RealTime = clockTime = 0;
			allDeathCount = 0;
			isGameFinished = false;
			// The clock starts paused; OnPlayerStasisCompleted unpauses it once the player leaves
			// stasis outside a bonus room.
			clockPaused = true;
			// Baseline for SaveGameStats, which reports the coins gained as the current count
			// minus this value.
			numStartCoins = AppManager.CurrentSave.NumCoins;
			// Reset Statics
			GameManager.wasRestarted = false;
			GameManager.isLeavingMission = false;
			AppManager.CurrentSave.GameStats.numGamesPlayed++;
			AppAnalytics.MissionStart(LevelData.SceneName, false);

			// Remote high-score
			remoteHighScore = -1f;
			// A value of -1 marks the lookup as pending; the callback stores the fetched score, or
			// float.MaxValue when none exists.
			Highscores.GetOwnScore(LevelData.name, score => {
				remoteHighScore = score == null ? float.MaxValue : score.score;
			});

			// The screen starts fully covered and fades clear over 0.35 s after two end-of-frame
			// waits.
			AppManager.ScreenFader.Alpha = 1f;
			StartCoroutine(_FadeInNextFrame());
			// Untimed levels show the GUI and place players directly; timed levels warp them in,
			// at speed 1 on the first attempt and 0.25 on any retry, unless skipWarpIn places them
			// in stasis instead.
			if (!LevelData.isTimedLevel) {
				AppManager.Gui.ShowGameGui(gameGui);
				AppManager.Players.SetPosition(initialSpawnPos, 0.075f);
			} else {
				if (!LevelData.skipWarpIn) {
					float warpInSpeed = Stats.mission.numRetries == 0 ? 1f : 0.25f;
					AppManager.Players.WarpToPosition(initialSpawnPos, warpInSpeed, 0.075f, false);
				} else {
					AppManager.Players.SetPosition(initialSpawnPos, 0.075f);
					AppManager.Players.SetState(PlayerStateType.Stasis);
				}
				if (AppManager.CurrentSave.GameMode == GameModes.ArcadeRex) {
					api.ShowMissionStartGui();
				} else {
					AppManager.Gui.ShowGameGui(gameGui);
				}
				// Skins and ghosts apply only to non-coop timed levels.
				if (!IsCoop) {
					// Only load the skin for a single-player run
					player1.LoadSkin();
					// Ghosts
					if (ghostRecorder == null) {
						// The recorder component is added once and reused by later Start calls on
						// this object.
						ghostRecorder = gameObject.AddComponent<GhostRecorder>();
					}
					// Start ghost recording
					ghostRecorder.StartRecording(player1, randomSeed, true);
					// Ghosts
					StartGhostRiders();
				}
			}

			// Play level music
			if (LevelData.bgMusic != null && (LevelData.bgMusic != Sounds.CurrentMusic)) {
				Sounds.PlayMusic(LevelData.bgMusic);
			}
			Sounds.FadeMusicTo();

			CheckOpeningPopups();

			Logger.Log("[GameManager] Start Completed.");
		}

		IEnumerator _FadeInNextFrame()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			AppManager.ScreenFader.FadeTo(0f, 0.35f);
		}


		void CheckOpeningPopups()
		{
            // The early-access reward check runs only when the difficulty check reports that no
            // popup is already playing.
            bool playingPopupAlready = api.CheckDifficulty();
            if (!playingPopupAlready)
            {
                playingPopupAlready = api.CheckEarlyAccessReward();
            }
		}

		void StartGhostRiders()
		{
			// Only the first run's scene is compared; a mismatch discards every stored run.
			if (activeGhostRuns.Count > 0) {
				if (activeGhostRuns[0].sceneName != LevelData.SceneName) {
					activeGhostRuns.Clear();
				}
			}
			// Preload Ghosts
			if (autoLoadGhost && selectedGhosts.Count == 0) {
				Logger.Log("Loading Ghost: " + LevelData.SceneName + ", " + AppManager.CurrentSave.Difficulty);
				GhostRideData g = GhostRecorder.LoadFromDisk(LevelData.SceneName, AppManager.CurrentSave.Difficulty);
				if (g != null) {
					activeGhostRuns.Clear();
					activeGhostRuns.Add(g);
					Logger.Log("Loading Ghost Success: " + g);
				} else {
					Logger.Log("Loading Ghost Failed");
				}
			}
			// Startup Ghosts
			foreach (GhostRideData g in activeGhostRuns) {
				api.StartGhostRun(g);
			}
		}
		// ----------------------------------------------------------
		void Update()
		{
			CheckInputs();
			UpdateVars();
            // Each frame, star doors without disableRingCheck receive the total ring count and the
            // collected count across all groups.
            for (int i = 0; i < starDoors.Count; i++) {
                if (!starDoors[i].disableRingCheck) {
					starDoors[i].SetRingCount(NumRings(), NumRingsCollected());
                }
            }
			AppManager.Players.instances.ForEach(p => {
				p.snapToPixels = cameraScript.snapToPixels;
			});
		}

		void CheckInputs() 
		{
			// No pause or restart input is handled while leaving a mission. Pausing is allowed on
			// three screens, and restarting on only two of them.
			if (isLeavingMission) {
				return;
			}
			if (AppManager.MenuInputs.WasStartPressed) {
				if(AppManager.Gui.currentScreen == GuiScreen.Game || AppManager.Gui.currentScreen == GuiScreen.MissionStart || AppManager.Gui.currentScreen == GuiScreen.WarpOutGui) {
					api.ShowPauseScreen();
				}
			}
			if (AppManager.MenuInputs.WasRestartPressed) {
				if (AppManager.Gui.currentScreen == GuiScreen.Game || AppManager.Gui.currentScreen == GuiScreen.MissionStart) {
					api.RestartLevel();
				}
			}
		}

		void UpdateVars()
		{
			// The deltas are zeroed first, so DeltaClockTime stays 0 on frames where the clock is
			// paused or the game is finished.
			DeltaClockTime= DeltaTime = 0;
			// Camera auto-scroll stops whenever every player is in stasis or dead.
			if (AppManager.Players.AllInStasis || AppManager.Players.AllDead) {
				cameraScript.StopAutoScroll();
			}
			if (!isGameFinished && !clockPaused) {
				clockTime += UnityEngine.Time.deltaTime;
				DeltaClockTime = UnityEngine.Time.deltaTime;
			}
			// totalTimeInGame only grows until the game is completed, while totalTime always
			// grows. Time uses scaled deltas and RealTime unscaled ones.
			if (!AppManager.CurrentSave.HasCompletedGame) {
				AppManager.CurrentSave.GameStats.totalTimeInGame += UnityEngine.Time.deltaTime;
			}
			AppManager.CurrentSave.GameStats.totalTime += UnityEngine.Time.deltaTime;
			GameManager.RealTime += UnityEngine.Time.unscaledDeltaTime;
			GameManager.Time += UnityEngine.Time.deltaTime;
			DeltaRealTime = UnityEngine.Time.unscaledDeltaTime;
			DeltaTime = UnityEngine.Time.deltaTime;
		}

		public void SaveGameStats()
		{
			if (LevelData != null) {
				// Coins collected this level, e.g. 57 now minus 40 at start gives 17.
				AppAnalytics.CollectCoins(LevelData.SceneName, AppManager.CurrentSave.NumCoins - numStartCoins);
			}
			AppManager.CurrentSave.ShopTimeElapsed(Time);
			AppManager.Save();
			AppAnalytics.TimePlayed(AppManager.CurrentSave.TotalTimeInGame);
		}
		#endregion
		
		public static float ClockTime {
			// Rounds to milliseconds, so a raw 12.3456 becomes 12346 * 0.001 = 12.346.
			get { return Mathf.RoundToInt(clockTime * 1000) * 0.001f; }
			set{ clockTime = value; }
		}

		public static float DeltaClockTime { get; set; }

		/// <summary>
		/// A groupId of -1 matches every group; otherwise only rings in that group count.
		/// </summary>
		public static int NumRingsCollected(int groupId = -1)
		{
			int total = 0;
			List<RingControlScript> items = instance.rings;
			for (int i = items.Count; i-- > 0;) {
				if(items[i].groupId == groupId || groupId == -1){
					total += items[i].NumTimesCollected;
				}
			}
			return total;
		}
		public static int NumRings(int groupId = -1)
		{
			int total = 0;
			List<RingControlScript> items = instance.rings;
			for (int i = items.Count; i-- > 0;) {
                if(items[i].groupId == groupId || groupId == -1){
					// Each ring counts once plus once per respawn, so a ring with respawnCount 2
					// adds 3.
					total += 1 + items[i].respawnCount;
                }
			}
			return total;
		}

		private void OnPlayerStasisCompleted(PlayerScript player)
		{
			AppManager.Gui.ShowGameGui(gameGui);
			// Scroll Camera
			// There'll be an active BonusRoom manager if the player entered a bonus room when passing stasis
			if (! activeBonusRoom ) {
				api.PauseClock(false);
				CameraMode mode = LevelData.cameraMode;
				if(IsCoop) mode = CameraMode.Normal;
				cameraScript.StartAutoScroll(mode, LevelData.cameraScrollSpeed);
			} else {
				cameraScript.StartAutoScroll(activeBonusRoom.cameraMode, activeBonusRoom.scrollSpeedStart);
			}
		}

		void OnPlayerDied(PlayerScript player, GameObject killer)
		{
			// Nothing happens until every player is dead; then deaths and lives are counted once
			// for the group.
			bool allDead = AppManager.Players.AllDead;
			if (allDead) {
				allDeathCount++;
				Stats.PlayerDied();
				// Rage Quit Rex mode, reduce lives per player death
				if (AppManager.CurrentSave.GameMode == GameModes.RageQuitRex) {
					AppManager.CurrentSave.NumLives--;
					AppManager.Save();
				}
				// Only listen for the first player death
				player.actions.deathAnimCompleted = OnPlayerDeathAnimationCompleted;
			}
		}
		
		public void OnPlayerDeathAnimationCompleted(PlayerScript player)
		{
			// Wait until both dead animations have completed
			if (!AppManager.Players.AllDead) return;
			
			// A rage-quit game over shows the ending screen instead of respawning; the kill is
			// reported in either case.
			if (api.IsRageQuitGameOver) {
				var gui = AppManager.Gui.ShowNGUI<NGUI_GameOver>();
				gui.ShowEnding(GameEndingType.RageQuit);
			} else {
				api.RespawnDeadPlayers();
			}
            AppAnalytics.PlayerKilled(LevelData.SceneName);
		}

		public void OnWarpDoorTriggered(InLevelWarpDoorScript door)
		{
			// A triggered warp door becomes the only active checkpoint, and dead players respawn
			// at once.
			checkpointPos = door.warpInPos.position;
			CloseAllCheckpoints();
			door.IsCheckpointActive = true;
			api.RespawnDeadPlayers();
		}
		
		public void OnCheckpointTriggered(CheckpointPlatformScript checkpoint, PlayerScript player)
		{
			// Opening a new checkpoint closes all others first, so only one is open at a time;
			// touching the open one just flashes it.
			if (! checkpoint.IsOpen) {
				checkpointPos = checkpoint.Pos;
				CloseAllCheckpoints();
				checkpoint.Open();
			} else {
				checkpoint.Flash();
			}
		}
		
		/// <summary>
		/// Resets both kinds of respawn point: checkpoints are closed and warp doors lose their
		/// checkpoint flag.
		/// </summary>
		public void CloseAllCheckpoints()
		{
			foreach (CheckpointPlatformScript checkpoint in checkpoints) {
				checkpoint.Close();
			}
			foreach (InLevelWarpDoorScript door in warpdoors) {
				door.IsCheckpointActive = false;
			}
		}
		// ----------------------------------------------------------
		void OnDestroy()
		{
			// Static clocks and instance outlive the object, so they are zeroed here for the next
			// level.
			ClockTime = Time = RealTime = clockTime = 0;
			instance = null;
		}
		#region Ghost RUNNING
		// ----------------------------------------------------------
		public GhostRider InstantiateGhost()
		{
			// Spawns the ghost prefab at the player's position and returns the GhostRider found
			// under it.
			return (Instantiate(player1.prefabs.ghostPrefab, player1.Pos, Quaternion.identity) as Transform).GetComponentInChildren<GhostRider>();
			
		}
		#endregion
		#region Ghost RECORDING
		internal RexCollectible[] FindCollectibles()
		{
			// Searches the whole scene for active collectibles on each call.
			return GameObject.FindObjectsOfType<RexCollectible>();
		}
		#endregion
	}
}
