/*
 * Drives one planet on the galaxy map. It finds the planet's level data from its scene name and
 * works out a display state from the current save. It then shows the matching GUI child:
 * required-star count, progress stars, new label, dark overlay or completion flag. UpdateState
 * picks the state, and the private PlanetState setter stores it and rebuilds the visuals.
 * CheckBossLock can force a boss lock that UpdateState then leaves unchanged, and tapping the
 * planet asks the galaxy manager to move to it.
 */
using UnityEngine;
using System.Collections;
using Seltemex.Libs;
using System;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Gui;
using TMPro;

namespace Seltemex.JumpJetRex
{
    public class GalaxyPlanetScript : GameBehavior
    {
        public static string planetJustCompleted;
        
        [HideInInspector]
        public string levelName;
        public string SceneName;
        public UnityEngine.Object sceneToLoad;

        /// <summary>
        /// Kept equal to planetState by the PlanetState setter. IsLocked reads this field.
        /// </summary>
        public State state;

        public tk2dSprite planetSprite;
        public tk2dSprite planetOverlay;
        public Transform completedFlag;
        public Transform dockPoint;
        public bool disablePlanetFade;
        public bool isBossPlanet;
        public bool isHighscorePlanet;
        public bool includeInDemo;
        public bool triggerGalaxyGui = true;
        public bool disableDynamicStarCount;

        public TextMeshPro editorText;


        private LevelData levelData;
        /// <summary>
        /// Looked up on the first read by SceneName plus ".unity" and then cached. For example,
        /// "Moon" looks up "Moon.unity".
        /// </summary>
        public LevelData LevelData
        {
            get
            {
                if(levelData == null)
                {
                    levelData = AppManager.GameLevels.GetLevelByScene(SceneName + ".unity");
                }
                return levelData;
            }
        }
        
		[HideInInspector]
		public State planetState;

        private GalaxyManager galaxyManager;
        private float lockAlpha = 0.6f;
        private TextMeshPro requiredStarText;
        private SimpleTouchControl touchControl;

        private Transform requiredStars;
        private Transform progressStars;
        private Transform newText;


        void Awake()
        {
            // Deactivating the object here means Start does not run until the object is activated
            // again.
            if (isHighscorePlanet && !Highscores.IsInitialized)
                gameObject.SetActive(false);
        }

        void Start()
        {
            touchControl = GetComponentInChildren<SimpleTouchControl>();
            this.ErrorIfNull(touchControl);
            // Taps on the touch control go through the same handler as a mouse click.
            touchControl.TouchStarted += () => { OnMouseDown();  };

            levelName = LevelData.name;
            galaxyManager = GalaxyManager.instance;

            // The overlay copies the planet's sprite, position and scale, so the dark lock shade
            // covers the planet exactly.
            if (planetOverlay)
            {
                planetOverlay.spriteId = planetSprite.spriteId;
                planetOverlay.transform.position = planetSprite.transform.position;
                planetOverlay.transform.localScale = planetSprite.transform.localScale;
            }

            // UI/Guis
            var gui = GetComponentInChildren<GalaxyPlanetGui>();
            if (gui != null)
            {
                requiredStars = gui.requiredStars;
                requiredStarText = gui.GetComponentInChildren<TextMeshPro>();
                progressStars = gui.progressStars;
                newText = gui.newText;

                // Inactive children are included, so the first star GUI gets this level's data
                // even while hidden.
                var starGuis = gui.GetComponentsInChildren<StarGuiScript>(true);
                if(starGuis.Length > 0)
                {
                    starGuis[0].LevelData = LevelData;
                }
            }

            UpdateState();
        }

        public bool IsLocked
        {
            get
            {
                return state == State.LOCKED || state == State.BOSS_LOCKED;
            }
        }

        public int NumStarsRequired
        {
            get
            {
                return (int)LevelData.numStarsRequired;
            }
            // Writes straight into the level data, then runs the boss-lock check before the state
            // update.
            set
            {
                LevelData.numStarsRequired = value;
                CheckBossLock();
                UpdateState();
            }
        }

        public int NumStarsCollected
        {
            get
            {
                return AppManager.CurrentSave.NumStarsCollected(LevelData);
            }
        }

        private void UpdateState()
        {
            // A boss lock is kept here and is never replaced by any other state.
            if (PlanetState == State.BOSS_LOCKED)
                return;

            // Without the required-star GUI or the flag, the planet is simply shown as in
            // progress.
            if (requiredStars && completedFlag)
            {
                GameSaveApi save = AppManager.CurrentSave;
                // The checks run in order: demo exclusion first, then single-star mode for
                // non-boss planets, then the save-wide star gate. Only after that does the level's
                // own progress count, where 3 or more stars means completed and an unplayed level
                // is new.
                if (AppManager.enableDemoMode && !includeInDemo)
                {
                    PlanetState = State.BOSS_LOCKED; // Use same locked state
                }
                else if (!isBossPlanet && save.SingleStarMode)
                    PlanetState = State.IN_PROGRESS;
                else if (save.NumStarsCollected() < LevelData.numStarsRequired)
                {
                    // Counts stars across the whole save. For example, 12 collected against 15
                    // required locks the planet and writes "15" into the required-star text.
                    PlanetState = State.LOCKED;
                    TextMeshPro nsrText =
                        requiredStars.GetComponentInChildren<TextMeshPro>();
                    if (nsrText)
                        nsrText.text = LevelData.numStarsRequired.ToString();
                }
                else if (save.NumStarsCollected(LevelData) >= 3)
                    PlanetState = State.COMPLETED;
                else if (!save.GetLevelPlayed(LevelData))
                    PlanetState = State.NEW;
                else
                    PlanetState = State.IN_PROGRESS;
            }
            else
            {
                PlanetState = State.IN_PROGRESS;
            }
        }

        void OnMouseDown()
        {
            galaxyManager.MoveToPlanet(this, true);
        }

        /// <summary>
        /// Locks this planet if a timed boss planet to its left has no stars collected.
        /// </summary>
        public void CheckBossLock()
        {
            float x = transform.position.x;
            var boss = GalaxyManager.bossPlanets;
			
            foreach (var b in boss)
            {
                if (b.LevelData.isTimedLevel == false)
                    continue;
                float bx = b.transform.position.x;
                // Only timed boss planets further left, with a smaller x, count. The first of
                // these with zero stars locks this planet, clears triggerGalaxyGui and ends the
                // search.
                if (bx < x && b.NumStarsCollected == 0)
                {
                    PlanetState = State.BOSS_LOCKED;
                    triggerGalaxyGui = false;
                    break;
                }
            }
        }

        public void ShowRenderer(bool value)
        {
            // Toggles only the renderer of the first tk2dSprite found on this object or its
            // children.
            GetComponentInChildren<tk2dSprite>().GetComponent<Renderer>().enabled = value;
        }

        public State PlanetState
        {
            get
            {
                return this.planetState;
            }

            private set
            {
                // Every visual child is hidden first, so only the one for the new state is turned
                // back on. This happens only when both requiredStars and planetOverlay exist.
                state = planetState = value;
                if (requiredStars && planetOverlay)
                {
                    requiredStars.gameObject.SetActive(false);
                    completedFlag.gameObject.SetActive(false);
                    progressStars.gameObject.SetActive(false);
                    newText.gameObject.SetActive(false);
                    planetOverlay.gameObject.SetActive(false);

                    switch (planetState)
                    {
                        case State.BOSS_LOCKED:
                            planetOverlay.gameObject.SetActive(true);
                            // Boss planets, and planets with fading turned off, keep the overlay's
                            // current colour instead of black at 0.6 alpha.
                            if(!disablePlanetFade && !isBossPlanet)
                                planetOverlay.color = new Color(0, 0, 0, lockAlpha);
                            break;
                        case State.LOCKED:
                            requiredStars.gameObject.SetActive(true);
                            requiredStarText.text = LevelData.numStarsRequired + string.Empty;
                            planetOverlay.gameObject.SetActive(true);
                            if (!disablePlanetFade && !isBossPlanet)
                                planetOverlay.color = new Color(0, 0, 0, lockAlpha);
                            break;
                        case State.NEW:
                            newText.gameObject.SetActive(true);
                            break;
                        case State.IN_PROGRESS:
                            progressStars.gameObject.SetActive(true);
                            break;
                        case State.COMPLETED:
                            {
                                progressStars.gameObject.SetActive(true);
                                var save = AppManager.CurrentSave;
                                // The flag needs more than three stars: all coins must also be
                                // collected, plus at least the level's number of treasures.
                                if (save.IsAllCoinsCollected(LevelData)
                                    && LevelData.numTreasures <= save.NumTreasuresCollected(LevelData.SceneName))
                                {
                                    StartCoroutine(_ShowFlag());
                                }
                                break;
                            }
                    }
                }
            }

        }

        private IEnumerator _ShowFlag()
        {
            // After half a second, shows the flag and restarts any progress-star animation from
            // frame 0.
            yield return new WaitForSeconds(0.5f);
            completedFlag.gameObject.SetActive(true);
            var animator = progressStars.GetComponentInChildren<tk2dSpriteAnimator>();
            if (animator)
            {
                animator.PlayFrom(0);
            }
        }

        public void SetSceneName(string name)
        {
            this.SceneName = name;
        }

        /// <summary>
        /// LOCKED depends on the save's total star count. BOSS_LOCKED covers both boss locks and
        /// planets left out of demo mode.
        /// </summary>
        public enum State { LOCKED, BOSS_LOCKED, NEW, IN_PROGRESS, COMPLETED };
    }
}
