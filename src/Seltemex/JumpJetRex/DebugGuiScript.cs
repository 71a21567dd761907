/*
 * Debug hotkeys that run only in the editor or when AppManager.enableDebugMode is set. Update
 * polls keys every frame and calls helpers that change time scale, players, lives, coins, stars,
 * language, GUI visibility and saves. Other helpers post and fetch ghost runs through the
 * highscore service. Several helpers end by reloading the current level. A static instance set in
 * Awake exposes whether key listeners are enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Seltemex.Libs;


namespace Seltemex.JumpJetRex {
	public class DebugGuiScript : MonoBehaviour {

		public static DebugGuiScript instance;
        [ExecuteInEditMode]
        int collectibleIndex = 0;
		public bool showButtons = true;
        public bool enableKeyListeners = true;


        /// <summary>
        /// Reads the instance set in Awake, so a DebugGuiScript must have awoken first.
        /// </summary>
        public static bool EnableKeyListeners {
            get {
                return instance.enableKeyListeners;
            }
        }

		void Start () {
			// Debug builds always listen for keys. Other builds hide the buttons and follow
			// AppManager.enableDebugMode.
			enableKeyListeners = true;
			if(!Debug.isDebugBuild) {
				showButtons = false;
				enableKeyListeners = AppManager.enableDebugMode;
			}
		}
		
		void Awake() {
			instance = this;
		}
		
		void OnLevelWasLoaded() {
		}
		
		void Update() {
			if(!AppManager.enableDebugMode && !Application.isEditor) return;
			
			
			if(Input.GetAxis("Mouse ScrollWheel") != 0) {
				// Each scroll step adds its axis value to the time scale, with 0.02 as the lowest
				// value allowed, and the middle mouse button resets it to 1.
				var scale = AppManager.TimeScale + Input.GetAxis("Mouse ScrollWheel");
				AppManager.TimeScale = Mathf.Max(scale, 0.02f);
			}	
			if(Input.GetMouseButtonDown(2)) {
				AppManager.TimeScale = 1;
			}
			if(Input.GetKeyDown(KeyCode.C)) {
				AddFakeCoopPlayers();
			}
			if(Input.GetKeyDown(KeyCode.L)) {
				AddLives();
			}
			if (Input.GetKeyDown(KeyCode.I)) {
                AppManager.DebugOptions.invinciblePlayer = !AppManager.DebugOptions.invinciblePlayer;
                Sounds.Play(AppManager.DebugOptions.invinciblePlayer ? Sounds.Fx_CollectRing : Sounds.Fx_DeathBurn);
            }
			if(Input.GetKeyDown(KeyCode.M)) {
				Sounds.MuteMusic(!AppManager.DebugOptions.muteMusic);
			}
			if(Input.GetKeyDown(KeyCode.F)) {
				// F warps to the finish, and holding Shift also collects every coin in the scene.
				WarptoFinishLine();
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
                    CollectAllCoins();
                }
			}
			if (Input.GetKeyDown(KeyCode.T)) {
				TimeoutShopStocks();
			}

			if(Input.GetKeyDown(KeyCode.V)) {
				Achievements.Clear();
			}
			
			if(Input.GetKeyDown(KeyCode.G)) {
				ToggleGuiHide();
			}

			if(Input.GetKeyDown(KeyCode.U)) {
				// U adds stars on the galaxy map, or grants one collectible per press inside a
				// level.
				if(GalaxyManager.instance) UnlockGalaxy();
				else if(GameManager.instance) UnlockCollectibles();
			}

			if(Input.GetKeyDown(KeyCode.Equals)) {
				AddMoney();
			}
			
			// Wiping needs Space held plus Backspace, which reloads this scene, or Escape, which
			// goes to the main menu.
			if(Input.GetKey(KeyCode.Space)) {
				if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape)) {
					WipeSaves();
				}
			}

			#region i18n
			if(Input.GetKeyDown(KeyCode.F1)) {
				Language.SwitchLanguage(LanguageCode.EN);
			}
			if(Input.GetKeyDown(KeyCode.F2)) {
				Language.SwitchLanguage(LanguageCode.DE);
			}
			if(Input.GetKeyDown(KeyCode.F3)) {
				Language.SwitchLanguage(LanguageCode.FR);
			}
			if(Input.GetKeyDown(KeyCode.F4)) {
				Language.SwitchLanguage(LanguageCode.IT);
			}
			if(Input.GetKeyDown(KeyCode.F5)) {
				Language.SwitchLanguage(LanguageCode.RU);
			}
			if(Input.GetKeyDown(KeyCode.F6)) {
				Language.SwitchLanguage(LanguageCode.ES);
			}
			if (Input.GetKeyDown(KeyCode.F7)) {
				Language.SwitchLanguage(LanguageCode.KO);
			}
			if (Input.GetKeyDown(KeyCode.F8)) {
				Language.SwitchLanguage(LanguageCode.JA);
			}
			#endregion i18n
			if (Input.GetKeyDown(KeyCode.F9)) {
				DownloadGhost();
			}
			if (Input.GetKeyDown(KeyCode.F10)) {
				ForceUploadGhost();
			}
		}

		/// <summary>
		/// Credits each CoinScript in the scene to player 1, so it needs a running GameManager.
		/// </summary>
		void CollectAllCoins() {
            var coins = FindObjectsOfType<CoinScript>();
            foreach (var coin in coins)
            {
                coin.CollectCoin(GameManager.instance.player1);
            }
        }

		void TimeoutShopStocks() {
            if (!GalaxyManager.instance) return;
			AppManager.CurrentSave.RestockStores();
        }

		void ForceUploadGhost() {
			// Saves the current ghost recording and posts it with a forced update. It then
			// downloads the ghost again by the returned Steam UGC handle, logging each step.
			var levelName = GameManager.instance.LevelData.SceneName;
			var ghostBytes = GameManager.GhostRecorder.SaveToDisk();
			Debug.Log("PostScore (" + levelName + "), ghostBytes.length = " + (ghostBytes != null ? ghostBytes.Length : 0));
			Highscores.PostTime(GameManager.instance.LevelData.name, 198, ghostBytes, Highscores.UpdateMethod.forceUpdate, delegate(HighscoreEntry entry) {
				if (entry == null) Debug.Log("[DebugGuiScript] PostScore Error");
				else {
					Debug.Log("[DebugGuiScript] PostScore: OK");
					Debug.Log("[DebugGuiScript] GetGhost... " + entry.steamUgcHandle);
					Highscores.GetSteamGhost(new Steamworks.UGCHandle_t(entry.steamUgcHandle),entry.steamId, delegate(GhostRideData ghostData) {
						if (ghostData != null) Debug.Log("[DebugGuiScript] GetGhost: OK " + ghostData);
						else Debug.Log("[DebugGuiScript] Download ghost failed; ");
					});
				}
			}, true);

		}

		void DownloadGhost() {
			// Fetches the player's own entry, and a handle of 0 means no ghost. Otherwise it
			// downloads that ghost, starts a ghost run with it and reloads the level.
			Highscores.GetOwnScore(GameManager.instance.LevelData.name, delegate(HighscoreEntry entry) {
				if (entry == null) Debug.Log("[DebugGuiScript] GetScores Error");
				else {
					if (entry.steamUgcHandle != 0) {
						Debug.Log("[DebugGuiScript] GetGhost - " + entry.steamUgcHandle);
						Highscores.GetSteamGhost(new Steamworks.UGCHandle_t(entry.steamUgcHandle), entry.steamId, delegate(GhostRideData ghostRun) {
							if (ghostRun != null) {
								Debug.Log("[DebugGuiScript] Ghostrun Loaded. finishTime = " + ghostRun.finishTime);
								GameManager.instance.api.StartGhostRun(ghostRun);
								AppManager.LoadLevel(Application.loadedLevelName);
							}
							else {
								Debug.LogError("[DebugGuiScript] Ghostrun Load Failed.");
							}
						});
					}
				}
			});
		}


		void WipeSaves() {
			AppManager.ClearSaves();
			// After clearing, the current save is verified again inside levels and recorded ghosts
			// are deleted. The main menu is then set to wait for a start press before the reload.
			if (GameManager.instance)
				AppManager.VerifyCurrentSave();
			if (GameManager.instance && GameManager.GhostRecorder) {
				GameManager.GhostRecorder.DeleteAllGhosts();
			}

			MainMenuManager.waitingForStartPress = true;

			// Still true in the frame Update called this from, so Escape picks the main menu over
			// reloading.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				AppManager.LoadLevel(LevelNames.MainMenu);
			}
			else {
				AppManager.LoadLevel(Application.loadedLevelName);
			}
		}

		void AddMoney() {
			AppManager.CurrentSave.NumCoins += 1000000;
			Sounds.Play(Sounds.Fx_BonusCoins);
		}
		
		void UnlockCollectibles() {
			// Each press grants the next item in this fixed list of eight. After the eighth, only
			// the spin sound plays.
			var collectibles = new List<CollectibleType>{CollectibleType.BaconPoster, CollectibleType.Bookshelf, CollectibleType.DinoEgg, CollectibleType.DinoLamp, CollectibleType.JurassicStaff, CollectibleType.RatcoonPoster, CollectibleType.TFPoster, CollectibleType.TopHat };
			if(collectibleIndex < collectibles.Count) {
				AppManager.CurrentSave.CollectItem(collectibles[collectibleIndex], GameManager.instance.LevelData.SceneName);
				collectibleIndex++;
				Sounds.Play(Sounds.Fx_StarGet);
			}
			
			Sounds.Play(Sounds.Fx_RingSpin);
		}
		
		void UnlockGalaxy() {
			
			if(Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)) {
				// With Shift held, every timed level except the tutorial gets its normal star. It
				// also gets the no-deaths and time-trial stars unless single-star mode is on.
				foreach(GalaxyPlanetScript planet in GalaxyManager.allPlanets) {
					if(planet.SceneName == (LevelNames.Tutorial)) continue;
					if(!planet.LevelData.isTimedLevel) continue;
					LevelProgress level = AppManager.CurrentSave.GetLevelProgress(planet.LevelData);
					level.CollectStar(StarType.normal);
					if(!AppManager.CurrentSave.SingleStarMode) {
						level.CollectStar(StarType.noDeaths);
						level.CollectStar(StarType.timeTrial);
					}
				}
			}
			else {
				// Without Shift, normal stars go to fake level entries: 15 on Easy, 22 otherwise,
				// or 7 in single-star mode. Then the first of Level-Boss-1 to Level-Boss-4 that
				// lacks its normal star gets one.
				int count = AppManager.CurrentSave.Difficulty == GameDifficulty.Easy ? 15 : 22;
				if(AppManager.CurrentSave.SingleStarMode) count = 7;
				
				while(count-- > 0) {
					LevelData data = new LevelData("FAKE" + UnityEngine.Random.Range(0,999) + ".unity");
					LevelProgress level = AppManager.CurrentSave.GetLevelProgress(data);
					level.CollectStar(StarType.normal);
				}
				
				for(int i=1; i<5; i++) {
					LevelData data = new LevelData("Level-Boss-" + i + ".unity");
					LevelProgress level = AppManager.CurrentSave.GetLevelProgress(data);
					if(!level.IsStarCollected(StarType.normal)) { //Only give one star
						level.CollectStar(StarType.normal);
						break;
					}
				}
			}

			Sounds.Play(Sounds.Fx_StarGet);
			AppManager.LoadLevel(Application.loadedLevelName);
		}

		void ToggleGuiHide() {
			GameGuiScript.debugHide = !GameGuiScript.debugHide;
            GalaxyGuiScript.debugHide = !GalaxyGuiScript.debugHide;
		}
		
		void WarptoFinishLine() {
			var finish = FindObjectOfType<FinishSpinnerScript>();
			var player = AppManager.Players.Player1.Instance;
			if(finish && player) {
				if (GameManager.instance) {
					// The clock is set to one below the level's target time, and the run is
					// flagged as cheated.
					GameManager.ClockTime = GameManager.instance.LevelData.targetTime - 1;
				}
				GameManager.instance.cheaterDetected = true;
				player.Pos = finish.Pos;
			}
		}

		void AddFakeCoopPlayers() {
			if(!GameManager.instance) return;
			// Fills empty player slots 2 to 4 with player 1's input source, switches to co-op and
			// reloads the level.
			if(AppManager.Players.Player2 == null) 
				AppManager.Players.AddPlayer(AppManager.Players.Player1.InputSource);
			if(AppManager.Players.Player3 == null) 
				AppManager.Players.AddPlayer(AppManager.Players.Player1.InputSource);
			if(AppManager.Players.Player4 == null) 
				AppManager.Players.AddPlayer(AppManager.Players.Player1.InputSource);

			AppManager.gameType = GameType.Coop;
			AppManager.LoadLevel(Application.loadedLevelName);
		}
		
		void AddLives() {
			AppManager.CurrentSave.NumLives += 5;
		}
		
	}
}
