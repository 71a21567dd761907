using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Seltemex.Libs;
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
    // =========================================================================
    // Galaxy Manager
    // -------------------------------------------------------------------------
    //  Main behavior for the scene that controls it. If the GalaxyShip is
    //  docked with a planet & presses the interact button, will take them to 
    //  the corresponding level.
    // =========================================================================

    public class GalaxyManager : GameBehavior
    {

        // =========================================================================



        // =========================================================================
        // Properties
        // =========================================================================

        [HideInInspector]
        public GalaxyShipScript shipScript;

        [HideInInspector]
        public CameraScript cameraScript;

        [HideInInspector]
        public GalaxyPlanetScript currentPlanet;

        [HideInInspector]
        public LevelData CurrentLevel;

        [HideInInspector]
        public List<LevelData> LevelList = new List<LevelData>();


        // =========================================================================



        // =========================================================================
        // Global State Properties
        // =========================================================================
        public GalaxyPlanetScript homeBase;

        public Transform asteroid;
        public static bool showAsteroidOnLoad;

        public static List<GalaxyPlanetScript> allPlanets = new List<GalaxyPlanetScript>();
        public static List<GalaxyPlanetScript> timedPlanets = new List<GalaxyPlanetScript>();
        public static List<GalaxyPlanetScript> bossPlanets = new List<GalaxyPlanetScript>();
        public static GalaxyManager instance;

        public GameObject GalaxyBg;

        static List<string> allLevels = new List<string>(3);

        // =========================================================================



        // -------------------------------------------------------------------------
        // properties
        // -------------------------------------------------------------------------
        public bool isLoadingLevel = false;

        // -------------------------------------------------------------------------
        // references
        // -------------------------------------------------------------------------
        public InputSource inputSource;
        public GalaxyGuiScript galaxyGui;
        GameSaveApi save;


        // =========================================================================
        // Initialization
        // =========================================================================

        void Awake()
        {
            instance = this;

            AppManager.VerifyCurrentSave();
            save = AppManager.CurrentSave;

            bool allTreasuresFound = true;
            // allPlanets is static and is rebuilt on every scene load. The boss and timed lists
            // are also recreated so entries from an earlier load are not kept.
            allPlanets = FindObjectsOfType<GalaxyPlanetScript>().ToList();

            bossPlanets = new List<GalaxyPlanetScript>();
            timedPlanets = new List<GalaxyPlanetScript>();
            // Reset before summing, because each planet's treasures are added again on every load.
            save.NumItemsTotal = 0;
            int numLevelsWithAllItems = 0;

            foreach (var planet in allPlanets)
            {
                // Highscore planets are not real levels, so they are left out of the treasure,
                // boss and timed lists.
                if (planet.isHighscorePlanet == true)
                {
                    continue;
                }

                // Check if the level is a boss type. Add this level if so.
                if (planet.isBossPlanet == true)
                    bossPlanets.Add(planet);

                // Check if the level is a timed level. This is used for checking
                // is all timed levels are mastered.
                if (planet.LevelData.isTimedLevel == true)
                    timedPlanets.Add(planet);

                // Check items for achievement area
                save.NumItemsTotal += planet.LevelData.numTreasures;
                if (save.IsAllTreasuresFound(planet.LevelData) == true)
                {
                    numLevelsWithAllItems++;
                }
                else
                {
                    allTreasuresFound = false;
                }
            }

            // Check for at least 1 level w/ all items
            if (numLevelsWithAllItems > 0)
            {
                Achievements.Submit(Achievements.Type.fedrex);
            }


            // Check and submit for rexbox achievement
            if (allTreasuresFound == true)
            {
                Achievements.Submit(Achievements.Type.rexbox);
            }


            // Sort boss list
            bossPlanets = bossPlanets.OrderBy(p => p.Pos.x).ToList();


            // Check master achievements:
            bool isAllTimedLevelsMastered = true;
            int numMasteredLevels = 0;
            foreach (var tp in timedPlanets)
            {
                if (save.IsLevelMastered(tp.LevelData) == true)
                {
                    numMasteredLevels++;
                }
                else
                {
                    isAllTimedLevelsMastered = false;
                }
            }

            // Check for at least 1 mastered level
            if (numMasteredLevels > 0)
            {
                Achievements.Submit(Achievements.Type.masterone);
            }

            // Check for full set of mastered levels
            if (isAllTimedLevelsMastered == true)
            {
                Achievements.Submit(Achievements.Type.masterall);
            }
        }

        // Use this for initialization
        void Start()
        {
            GalaxyBg.SetActive(true);
            InitScene();
            UpdateStarCount();

            // Show the demo thanks screen if this is a demo and they've just completed all levels
            if (AppManager.enableDemoMode)
            {
                LevelData level = new LevelData(LevelNames.Boss2 + ".unity");
                // In demo mode, the thanks screen appears once all stars of Boss2 are collected.
                bool isComplete = AppManager.CurrentSave.IsAllStarsCollected(level);
                if (isComplete == true)
                {
                    ShowDemoThanks();
                }
            }
        }



        // =========================================================================



        // =========================================================================
        // Updates
        // =========================================================================

        // Update is called once per frame
        void Update()
        {
            if (isLoadingLevel == false)
            {
                CheckInputs();
                if (Input.GetKey(KeyCode.Alpha1))
                {
                    if (DebugGuiScript.EnableKeyListeners == true)
                    {
                        ShowAsteroid();
                    }
                }
            }

            // track time no not saved in global state
            if (save.HasCompletedGame == false)
            {
                save.GameStats.totalTimeInGame += Time.deltaTime;
            }
        }

        void ShowAsteroid()
        {
            // Blocks input and level loading while the camera pans. The DOTween callback clears
            // the flag only after the 2 s delay plus the 8 s move.
            isLoadingLevel = true;
            cameraScript.FollowTarget = null;

            // The -100 z offset keeps the camera in front of the 2D scene while it pans from the
            // asteroid to the ship.
            var startPos = asteroid.position + new Vector3(0, 0, -100);
            var endPos = shipScript.transform.position + new Vector3(0, 0, -100);
            cameraScript.Pos = startPos;

            cameraScript.transform.DOMove(endPos, 8).SetDelay(2).OnComplete(() =>
            {
                cameraScript.FollowTarget = shipScript.gameObject;
                isLoadingLevel = false;
            });
        }



        // =========================================================================



        // =========================================================================
        // Initialization
        // =========================================================================

        void InitScene()
        {
            // Find and position GalaxyShip
            shipScript = FindObjectOfType<GalaxyShipScript>();
            if (shipScript == null)
            {
                Debug.LogError("GalaxyShip is missing from the scene!?");
            }

            // Find and position Camera
            cameraScript = FindObjectOfType<CameraScript>();
            if (cameraScript == null)
            {
                Debug.LogError("Camera is missing from the scene!?");
            }

            // Assign camera target
            if (cameraScript != null && shipScript != null)
            {
                cameraScript.FollowTarget = shipScript.gameObject;
            }

            // Set GUI
            galaxyGui = FindObjectOfType<GalaxyGuiScript>();
            this.ErrorIfNull(galaxyGui);

            AppManager.Gui.ShowGalaxy(galaxyGui);

            // Setup inputs
            inputSource = AppManager.MenuInputs;

            // Play music
            Sounds.PlayMusic(Sounds.Music_GalaxyMap);

            StartCoroutine(_InitScene());
        }

        private IEnumerator _InitScene()
        {
            // Use the stored position.
            var state = save.GalaxyState;
            // A stored position of exactly (0,0) is taken to mean nothing was saved, so the ship
            // starts at the home base dock. A ship really parked at the origin would also be moved
            // there.
            if(state == null || (state.xPos == 0 && state.yPos == 0))
            {
                shipScript.SetCurrentPosition(homeBase.dockPoint.transform.position);
            }
            else
            {
                shipScript.SetCurrentPosition(new Vector2(state.xPos, state.yPos));
            }
			
            if(showAsteroidOnLoad == true)
            {
                ShowAsteroid();
                // Cleared after use so the asteroid pan plays only on the first galaxy load after
                // the flag is set.
                showAsteroidOnLoad = false;
            }

            // Fade out & start music
            AppManager.ScreenFader.Alpha = 1f;

            // wait for the scene to re-initialize and set planet score lock/unlock states
            yield return new WaitForEndOfFrame();
            // Runs one frame late so the planets have finished their own initialization before
            // their lock states and requirements are set. Boss requirements must be computed
            // before the per-level interpolation.
            CalculateRequiredStars();

            AppManager.ScreenFader.FadeFromBlack(speed: 1f);
        }

        void OnDestroy()
        {
            instance = null;
        }



        // =========================================================================



        // =========================================================================
        // Inputs
        // =========================================================================

        void CheckInputs()
        {
            // Ignore inputs while fading out
            if (AppManager.ScreenFader.isFadeComplete == false)
                return;

            if (AppManager.Gui.currentScreen == GuiScreen.Galaxy)
            {

                // Cancel/Pause Button
                if (AppManager.MenuInputs.WasStartPressed || Input.GetKeyDown(KeyCode.Escape))
                {
                    ShowPauseMenu();
                }
                else if (galaxyGui.CurrentPlanet && galaxyGui.CurrentPlanet.isHighscorePlanet)
                {
                    if (AppManager.MenuInputs.WasOkPressed || AppManager.MenuInputs.WasLeaderboardPressed)
                    {
                        if (save.GameMode == GameModes.RageQuitRex)
                        {
                            ShowHighscores(new LevelData(Highscores.RageQuitLeaderboard));
                        }
                        else if (save.GameMode == GameModes.SpeedRun)
                        {
                            ShowHighscores(new LevelData(Highscores.SpeedRunLeaderboard));
                        }
                        else
                        {
                            ShowHighscores(new LevelData(Highscores.AdventureLeaderboard));
                        }
                    }
                }
                // High-scores w/ Special buttons
                else if (AppManager.MenuInputs.WasLeaderboardPressed)
                {
                    if (galaxyGui.CurrentPlanet && !galaxyGui.CurrentPlanet.IsLocked)
                    {
                        ShowHighscores(galaxyGui.CurrentPlanet.LevelData);
                    }
                }

                // Load Level Button
                else if (AppManager.MenuInputs.WasOkPressed && galaxyGui.CurrentPlanet && !galaxyGui.CurrentPlanet.IsLocked)
                {
                    LoadLevel(galaxyGui.CurrentPlanet);
                }
            }
        }

        public void ShowDemoThanks()
        {
            // Each Show method returns early if its screen is already active, so repeated presses
            // do not stack screens. Closing the screen always goes back to the galaxy GUI.
            if (AppManager.Gui.ActiveGui is NGUI_DemoThanks)
                return;

            var nguiScreen = AppManager.Gui.ShowNGUI<NGUI_DemoThanks>(true, true);
            nguiScreen.closed = () =>
            {
                AppManager.Gui.ShowGalaxy(galaxyGui);
            };
        }

        public void ShowPauseMenu()
        {
            if (AppManager.Gui.ActiveGui is NGUI_GalaxyPause)
                return;

            var nguiScreen = AppManager.Gui.ShowNGUI<NGUI_GalaxyPause>(true, true);
            nguiScreen.closed = () =>
            {
                AppManager.Gui.ShowGalaxy(galaxyGui);
            };
        }

        public void ShowHighscores(LevelData level)
        {
            // Leaderboards are unavailable until Highscores reports that it is initialized.
            if (Highscores.IsInitialized == false)
                return;

            if (AppManager.Gui.ActiveGui is NGUI_HighscoreScript)
                return;

            var nguiScreen = AppManager.Gui.ShowNGUI<NGUI_HighscoreScript>(true, true);
            nguiScreen.SetLevel(level);
            nguiScreen.closed = () =>
            {
                AppManager.Gui.ShowGalaxy(galaxyGui);
            };
        }

        void UpdateStarCount()
        {
            int numStarsTotal = 0;
            allLevels = new List<string>();
            foreach (var planet in allPlanets)
            {
                if (planet.isHighscorePlanet == true)
                {
                    continue;
                }

                if (planet.LevelData.isTimedLevel == true)
                {
                    // Each timed level is worth 1 star in single-star mode and 3 otherwise. This
                    // must match the per-level value used in CalculateRequiredStars.
                    numStarsTotal += save.SingleStarMode == true ? 1 : 3;
                    allLevels.Add(planet.LevelData.SceneName);
                }
            }

            save.NumStarsTotal = numStarsTotal;
        }

        public void MoveToPlanet(GalaxyPlanetScript planetScript, bool facePlanet = true)
        {
            // Ship movement is accepted only while the galaxy GUI is the active screen, not while
            // a menu is open over it.
            if (AppManager.Gui.ActiveGui != galaxyGui)
                return;

            shipScript.SetTargetPos(planetScript.dockPoint.position);
        }

        public void LoadLevel(GalaxyPlanetScript currentPlanet)
        {
            if (AppManager.Gui.ActiveGui != galaxyGui)
                return;

            if (isLoadingLevel)
                return;

            // Set before the fade so repeated OK presses during the fade do not start a second
            // load. Update also stops reading input while it is true.
            isLoadingLevel = true;

            AppManager.ScreenFader.FadeToBlack(0.5f, () =>
            {
                // Store the current planet
                save.GalaxyState.xPos = shipScript.transform.position.x;
                save.GalaxyState.yPos = shipScript.transform.position.y;
                AppManager.Save();

                // Clear ghosts
                GameManager.selectedGhosts.Clear();
                GameManager.autoLoadGhost = !AppManager.Settings.disableAutoGhost;

                AppManager.LoadLevel(currentPlanet.SceneName);
            });
        }

        // This function assigns the number of stars that the player must acquire to access
        // The planet indicated.
        void CalculateRequiredStars()
        {

            #region Boss Calculations

            // Loop through all the boss planets and determine the stars needed
            for (int i = 0; i < bossPlanets.Count; i++)
            {

                int stars = 0;
                GalaxyPlanetScript boss = bossPlanets[i];

                // Count common stars
                foreach (var p in timedPlanets)
                {
                    // Only timed planets to the left of this boss count toward its requirement.
                    // The map is read left to right by x, which is also why bossPlanets is sorted
                    // by x in Awake and why index i matches boss order.
                    if (p.Pos.x < boss.Pos.x && p.LevelData.isTimedLevel == true)
                    {
                        // if single star mode is not enabled add all 3 stars of level to achieve balanced gameplay
                        stars += (save.SingleStarMode == true) ? 1 : 3;
                    }
                }


                // If this isn't the adventure (splitscreen) mode, set the difficulty
                if (save.GameMode != GameModes.RageQuitRex)
                {

                    // Get the ratio used for the specified difficulty
                    var ratio = 0.7f;
                    // Easy lowers the share of reachable stars required from 70% to 60%.
                    if (save.Difficulty == GameDifficulty.Easy)
                    {
                        ratio = 0.6f;
                    }

                    // Get rounded rating          
                    stars = Mathf.RoundToInt(stars * ratio) + 1;

                    // Manually reduce 2nd boss
                    if (i == 1) stars -= 4;
                    // The per-boss reductions are absolute star counts applied after scaling. A
                    // boss with few stars before it can end up with a low or negative requirement.
                    // Example: 20 earlier stars at ratio 0.7 gives 14 + 1 = 15, and with i == 2 it
                    // becomes 7.
                    if (i == 2) stars -= 8;
                    if (i == 3) stars -= 10;
                }


                // Assign the boss numStarsRequired unchanged star amount
                boss.NumStarsRequired = stars;
            }

            #endregion


            #region Level Calculations

            // Loop through all the global stars and determine the difficult values
            foreach (var s in allPlanets)
            {

                // check boss lock state
                s.CheckBossLock();

                // Ignore high score planets
                if (s.isBossPlanet == true || s.isHighscorePlanet == true || s.LevelData.isTimedLevel == false || s.disableDynamicStarCount == true)
                    continue;

                // Reset boss references
                GalaxyPlanetScript prevTargetBoss = null;
                GalaxyPlanetScript nextTargetBoss = null;

                // Reset boss distances
                foreach (var b in bossPlanets)
                {

                    // Check if check boss is before the current global star
                    if (b.Pos.x < s.Pos.x)
                    {

                        // Fix for multiple of the same values
                        if (prevTargetBoss && prevTargetBoss.Pos.x >= b.Pos.x)
                            continue;

                        // Assign the boss to previous target
                        prevTargetBoss = b;
                    }

                    // Check if the current boss is after the current global star
                    if (b.Pos.x > s.Pos.x)
                    {

                        // Fix for multiple of the same values
                        if (nextTargetBoss && nextTargetBoss.Pos.x <= b.Pos.x)
                            continue;

                        // Assign check boss to next target
                        nextTargetBoss = b;
                    }
                }

                // Abort if no boss has been assigned
                if (prevTargetBoss == null || nextTargetBoss == null)
                    continue;

                // Interpolation starts from the previous boss's requirement. This is why the boss
                // loop above must run first, since it fills NumStarsRequired for every boss.
                int numPerStar = prevTargetBoss.NumStarsRequired;
                // The +2 makes the last planets before a boss need slightly more than the previous
                // boss did, so the requirement keeps rising through the gap between two bosses.
                int diff = nextTargetBoss.NumStarsRequired - prevTargetBoss.NumStarsRequired + 2;
                // Fraction of the way from the previous boss to the next one, shifted back by 0.75
                // units. Example: previous boss at x=10 needing 10, next at x=30 needing 20,
                // planet at x=20.75: diff = 20 - 10 + 2 = 12, ratio = (20.75 - 10 - 0.75) / 20 =
                // 0.5, so the planet needs RoundToInt(10 + 6) = 16 stars.
                float ratio = (s.Pos.x - prevTargetBoss.Pos.x - 0.75f) / (nextTargetBoss.Pos.x - prevTargetBoss.Pos.x);


                // Set the stars to be collected for the global star
                s.NumStarsRequired = Mathf.RoundToInt(numPerStar + (diff * ratio));
            }

            #endregion
        }

        #region Calculating Planets And Setting Direction

        // This function uses allPlanets to find the 'distance' to the nearest planet 
        // that is within the given angleRange. 
        GalaxyPlanetScript FindClosestPlanetByAngle(float angle, float angleRange, int maxDistance)
        {
            GalaxyPlanetScript targetPlanet = null;
            // maxDistance is an exclusive upper bound. A planet is returned only if it is strictly
            // closer than this and within angleRange degrees of the given angle.
            float targetPlanetDistance = maxDistance;

            foreach (var p in allPlanets)
            {
                // Disregard the target planet as a calculable planet
                if (p == currentPlanet)
                {
                    continue;
                }

                // Get the position of the current planet
                Vector2 curPlanetPos = currentPlanet.transform.position;

                // Get planet pos
                Vector2 planetPos = p.transform.position;

                float targetPlanetAngle = Mathf.Atan2(planetPos.y - curPlanetPos.y, planetPos.x - curPlanetPos.x) * Mathf.Rad2Deg;

                // DeltaAngle wraps across ±180, so for example 179 and -179 count as 2 degrees
                // apart.
                if (Mathf.Abs(Mathf.DeltaAngle(targetPlanetAngle, angle)) < angleRange)
                {
                    var distance = Vector2.Distance(curPlanetPos, planetPos);
                    if (distance < targetPlanetDistance)
                    {
                        targetPlanetDistance = distance;
                        targetPlanet = p;

                        Debug.Log("Planet(" + p.gameObject.name + ") Found at angle: " + targetPlanetAngle + ", for given angle: " + angle + " with distance of: " + distance);
                    }
                }
            }

            return targetPlanet;
        }

        #endregion
    }
}
