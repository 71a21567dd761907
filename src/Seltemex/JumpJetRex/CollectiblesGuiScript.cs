/*
 * Shows or hides a level's coin and poster icons from a LevelData. Assigning a non-null LevelData
 * refreshes both pairs, and OnEnable pulls the current level from GameManager when one exists.
 * Each normal/disabled sprite pair is shown only if the level has hidden items of that kind. For
 * posters, the disabled sprite is also hidden once the save reports every poster collected.
 */
namespace Seltemex.JumpJetRex
{
    using UnityEngine;

    public class CollectiblesGuiScript : GameBehavior
    {
        public tk2dSprite coinSprite, coinDisabledSprite;
        public tk2dSprite posterSprite, posterDisabledSprite;

        private LevelData levelData;
        public LevelData LevelData
        {
            get
            {
                return this.levelData;
            }
            set
            {
                // Null is ignored, leaving the previous data and icon states unchanged.
                if (value == null) return;
                this.levelData = value;
                this.UpdateCoins();
                this.UpdatePosters();
            }
        }

        void OnEnable()
        {
            if (GameManager != null)
            {
                LevelData = GameManager.LevelData;
            }
        }

        private void UpdateCoins()
        {
            var gameSave = AppManager.CurrentSave;
            if (this.levelData.hiddenCoins.Count == 0)
            {
                this.coinSprite.gameObject.SetActive(false);
                this.coinDisabledSprite.gameObject.SetActive(false);
            }
            else
            {
                this.coinSprite.gameObject.SetActive(true);
                this.coinDisabledSprite.gameObject.SetActive(true);
            }
        }

        private void UpdatePosters()
        {
            var gameSave = AppManager.CurrentSave;
            if (this.levelData.hiddenPosters.Count == 0)
            {
                this.posterSprite.gameObject.SetActive(false);
                this.posterDisabledSprite.gameObject.SetActive(false);
            }
            else
            {
                this.posterSprite.gameObject.SetActive(true);
                this.posterDisabledSprite.gameObject.SetActive(true);
                // Stops at the first poster the save reports as uncollected.
                bool anyUncollected = false;
                foreach (var poster in this.levelData.hiddenPosters)
                {
                    if (!gameSave.IsItemCollected(poster.type))
                    {
                        anyUncollected = true;
                        break;
                    }
                }
                // With every poster collected, the disabled sprite is hidden and only posterSprite
                // stays active; an empty poster list never reaches this point.
                if (anyUncollected == false)
                {
                    this.posterDisabledSprite.gameObject.SetActive(false);
                }
            }
        }
    }
}
